using System;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace VelvaTro
{
    /// <summary>
    /// Brings the database to this version of the program: runs sql\actualizacion.sql (beside the
    /// program) batch by batch through BD's connection string. A failure goes to BD.listaSucesos
    /// and never reaches the caller.
    /// </summary>
    public static class ClassActualizarBDVersion
    {
        public static void ejecutarScriptActualizacion()
        {
            string lote = "";
            try
            {
                string script = File.ReadAllText(Application.StartupPath + "\\sql\\actualizacion.sql");
                using (SqlConnection conexion = new SqlConnection(BD.cadenaConexion))
                {
                    conexion.Open();
                    foreach (string parte in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    {
                        lote = parte.Trim();
                        if (Regex.Replace(lote, @"^\s*--.*$", "", RegexOptions.Multiline).Trim() == "")
                            continue;
                        SqlCommand comando = new SqlCommand(lote, conexion);
                        comando.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error actualizando la base de datos a la versión del programa: " + ex.Message + " SQL: " + lote);
            }
        }
    }
}
