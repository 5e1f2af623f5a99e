/*
 * Checks that BD writes the database settings to config.xml with the password changed and flagged
 * as encrypted, and that reading the file back restores the plain password and the connection
 * string. A config with no config_bd section must leave an error message in BD.listaSucesos
 * instead.
 */
using System.IO;
using System.Xml;
using Xunit;

namespace VelvaTro.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void ConfigBDSeGuardaEncriptadaYSeLeeEnClaro()
        {
            Entorno.ReiniciarListas();
            // A config with other values is written first, so the asserts below pass only if
            // modificarConfigXMLBD overwrote it.
            Entorno.EscribirConfig("sicom", "viejo", "viejaBD", "x");
            BD.servidorBD = "127.0.0.1,14330"; BD.nombreBD = "calvidor"; BD.usuarioBD = "sa"; BD.passwordBD = "Secreta9";
            Assert.True(BD.modificarConfigXMLBD());

            XmlDocument doc = new XmlDocument();
            doc.Load(Entorno.RutaConfig);
            Assert.Equal("1", doc.SelectSingleNode("root/config_bd/encriptada").InnerText);
            string guardada = doc.SelectSingleNode("root/config_bd/password").InnerText;
            Assert.NotEqual("Secreta9", guardada);
            Assert.Equal("127.0.0.1,14330", doc.SelectSingleNode("root/config_bd/servidor").InnerText);

            // Both fields are cleared so the asserts that follow prove leerConfigXML rebuilt them
            // from the file.
            BD.passwordBD = ""; BD.cadenaConexion = "";
            BD.leerConfigXML();
            Assert.Equal("Secreta9", BD.passwordBD);
            Assert.Equal("calvidor", BD.nombreBD);
            Assert.Contains("Password=Secreta9", BD.cadenaConexion);
            Assert.Contains("Initial Catalog=calvidor", BD.cadenaConexion);
            Assert.Equal(BD.cadenaConexion, Errores.cadenaConexion);
            Assert.Empty(BD.listaSucesos);
        }

        [Fact]
        public void ConfigSinElementoRequeridoQuedaEnListaSucesos()
        {
            Entorno.ReiniciarListas();
            BD.cadenaConexion = "";
            // This file has a config section but no config_bd section.
            File.WriteAllText(Entorno.RutaConfig, "<root><config><aplicacion>trans</aplicacion></config></root>");
            BD.leerConfigXML();
            Assert.Contains(BD.listaSucesos, s => s.StartsWith("Error leyendo config XML: "));
        }
    }
}
