using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelvaTro.Tests
{
    /// <summary>
    /// The program reads config.xml beside itself (Application.StartupPath) and writes its logs in
    /// the current folder; the tests write both there and reset BD's lists as frmAgentes_Load does.
    /// </summary>
    public static class Entorno
    {
        public static string RutaConfig { get { return Path.Combine(Application.StartupPath, "config.xml"); } }

        public static void EscribirConfig(string aplicacion, string servidor, string bd, string password, string encriptada = "0", string extraConfig = "")
        {
            File.WriteAllText(RutaConfig, "<root><config><aplicacion>" + aplicacion + "</aplicacion><habilitadoEnvio>1</habilitadoEnvio><cerrar_al_terminar>0</cerrar_al_terminar>" + extraConfig +
                "</config><config_bd><servidor>" + servidor + "</servidor><bd>" + bd + "</bd><usuario>sa</usuario><password>" + password + "</password><encriptada>" + encriptada + "</encriptada></config_bd></root>");
        }

        public static void ReiniciarListas()
        {
            BD.listaSucesos = new List<string>();
            BD.logDetallado = new List<string>();
            BD.listaSQL = new List<string>();
            BD.listaLog = new List<string>();
        }
    }
}
