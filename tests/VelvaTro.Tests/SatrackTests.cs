/*
 * Tests the satrack sender. Each test builds a new database, clears the manifest table in dbmov,
 * inserts rows and calls Vendedores.AgenteSatrack.enviar. It then checks PLA_NRA, pla_err and
 * pla_int on each row, the JSON that the local SOAP server recorded, and whether leerDatosCalvidor
 * still selects the rows.
 */
using System;
using System.Data;
using Xunit;

namespace VelvaTro.Tests
{
    [Collection("Servidores")]
    public class SatrackTests
    {
        static long Preparar()
        {
            Servidores.NuevaBD("satrack");
            Servidores.Ejecutar("insert into ws_config (aplicacion, version, licencia, usuario, password, cantIntentos, tiempo_auto, tiempo_envio, simulacion, fecha) values ('satrack', '30', '', 'calvidor', 'clave123', 3, 0, 2000, 1, '')");
            // Trn_TraManifiesto lives in dbmov, not in the new database, so rows left by earlier
            // tests would otherwise be sent again.
            Servidores.Ejecutar("delete from dbmov.dbo.Trn_TraManifiesto");
            // As frmAgentes_Load does in satrack mode.
            BDSatrack.leerConfig();
            Servidores.ApuntarServicio("MeldeDor_ServicioWebSatrack_WSControlTrafico", "/satrack/WSControlTrafico.asmx");
            // Gives manifest numbers that are unique per run and below 1000000000, because the
            // service record lasts the whole run.
            return DateTime.Now.Ticks % 1000000000;
        }

        static void Manifiesto(long numero, string placa, int intentos = 0)
        {
            Servidores.Ejecutar("insert into dbmov.dbo.Trn_TraManifiesto (pla_num, pla_cia, pla_veh, pla_fec, PLA_NRA, pla_int) values (" + numero + ", 'A', '" + placa + "', getdate(), 0, " + intentos + ")");
        }

        static DataRow Fila(long numero)
        {
            return Servidores.Tabla("select PLA_NRA, pla_err, pla_int from dbmov.dbo.Trn_TraManifiesto where pla_num = " + numero).Rows[0];
        }

        [Fact]
        public void EnviaCadaManifiestoYGuardaLaRespuestaEnSuFila()
        {
            long n = Preparar();
            Manifiesto(n, "ABC123");
            Manifiesto(n + 1, "XYZ987");

            Assert.True(Vendedores.AgenteSatrack.enviar(ref BD.mensajeRespuesta));

            // PLA_NRA 1 marks a row the service took, and pla_err keeps the service's answer.
            Assert.Equal("1", Fila(n)["PLA_NRA"].ToString());
            Assert.Equal("1", Fila(n + 1)["PLA_NRA"].ToString());
            Assert.NotEqual("", Fila(n)["pla_err"].ToString());
            Assert.Contains("\"codInt\":\"" + n + "\"", Servidores.Registro("satrack"));
            Assert.Contains("\"placa\":\"XYZ987\"", Servidores.Registro("satrack"));
            Assert.Equal(2, Convert.ToInt32(Servidores.Escalar("select count(*) from ws_log where proceso = 1")));
            Assert.Equal("", BD.mensajeRespuesta);
            // Rows that were sent are no longer selected for sending.
            Assert.Empty(Vendedores.BDSatrack.leerDatosCalvidor(BD.cantIntentosMax).Tables[0].Rows);
        }

        [Fact]
        public void RechazoYServicioCaidoCuentanIntentoYElLimiteNoSeLee()
        {
            long n = Preparar();
            // The test expects the service to reject placa PRUEBA1. The second row is already at
            // the limit of 3 and must not be sent.
            Manifiesto(n, "PRUEBA1");
            Manifiesto(n + 1, "ABC123", 3);

            Vendedores.AgenteSatrack.enviar(ref BD.mensajeRespuesta);

            Assert.Equal(1, Convert.ToInt32(Fila(n)["pla_int"]));
            Assert.NotEqual("1", Fila(n)["PLA_NRA"].ToString());
            Assert.Equal(3, Convert.ToInt32(Fila(n + 1)["pla_int"]));
            Assert.DoesNotContain("\"codInt\":\"" + (n + 1) + "\"", Servidores.Registro("satrack"));

            Servidores.Ejecutar("delete from dbmov.dbo.Trn_TraManifiesto");
            Manifiesto(n + 2, "ABC124");
            Manifiesto(n + 3, "ABC125");
            // Nothing is expected to listen on this loopback port, so every send fails to connect.
            Servidores.FijarUrl("MeldeDor_ServicioWebSatrack_WSControlTrafico", "http://127.0.0.1:1/satrack");

            Vendedores.AgenteSatrack.enviar(ref BD.mensajeRespuesta);

            Assert.Equal(1, Convert.ToInt32(Fila(n + 2)["pla_int"]));
            Assert.Equal(1, Convert.ToInt32(Fila(n + 3)["pla_int"]));
            // Both failed rows have 1 attempt, under the limit of 3, so they are still selected.
            Assert.Equal(2, Vendedores.BDSatrack.leerDatosCalvidor(BD.cantIntentosMax).Tables[0].Rows.Count);
        }
    }
}
