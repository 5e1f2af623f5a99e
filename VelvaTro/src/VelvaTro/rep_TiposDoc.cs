/*
 * Holds one set of report-format settings as static fields, so every caller in the process reads
 * and overwrites the same values. All the strings start empty and documento starts true. Nothing
 * here checks or resets them.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.OleDb;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Drawing.Printing;

namespace VelvaTro
{
    public static class rep_TiposDoc
    {
        public static String codigo = "";
        public static String nombre = "";
        public static String sp_formato = "";
        public static String parametros = "";
        public static String formulas = "";
        public static bool documento = true;
        public static string cuerpoCorreo = "";
        public static string asuntoCorreo = "";
        public static string selectCliente = "";
        public static string nombreFormatoCR = "";
    }
}
