/*
 * Tests the previsora manifest sender against a fresh database and the local SOAP server. Each
 * test builds a database with one ws_config row, inserts prev_manifiesto rows and calls
 * AgentePrev.enviarManifiesto once or twice. It then reads back the rows, ws_log and the request
 * record the server wrote. Two tests replace the service with a listener that gives scripted
 * replies, to check how each kind of reply is judged.
 */
using System;
using System.Data;
using System.Net;
using Xunit;

namespace VelvaTro.Tests
{
    [Collection("Servidores")]
    public class PrevisoraTests
    {
        /// <summary>
        /// The ws_config row must exist before leerConfig and leerRegionEmpresa read it. The
        /// usuario parameter lets a test pick the user. Every call points the service URL back at
        /// the local SOAP server, which undoes any listener that an earlier test set.
        /// </summary>
        static void Preparar(string usuario = "calvidor")
        {
            Servidores.NuevaBD("previsora");
            Servidores.Ejecutar("insert into ws_config (aplicacion, version, licencia, usuario, password, cantIntentos, tiempo_auto, tiempo_envio, simulacion, fecha, region, empresa) values ('previsora', '30', '', '" + usuario + "', 'clave123', 3, 0, 2000, 1, '2020-01-01', '2', '15')");
            // As frmAgentes_Load does in previsora mode.
            BDPrev.leerConfig();
            BDPrev.leerRegionEmpresa();
            Servidores.ApuntarServicio("MeldeDor_ServicioWebPrevisora_Service", "/previsora/Service.asmx");
        }

        /// <summary>
        /// Inserts a pending manifest with pitt 0, compania A and mod U. cant_int holds the
        /// attempts already spent, and the tests set it to 3 to reach the cantIntentos limit.
        /// </summary>
        static void Manifiesto(long numero, string placa, int intentos = 0)
        {
            Servidores.Ejecutar("insert into prev_manifiesto (numero, compania, placa, mod, fecha, pitt, cant_int) values (" + numero + ", 'A', '" + placa + "', 'U', getdate(), 0, " + intentos + ")");
        }

        /// <summary>A Manifiesto_Insercion answer holding the text.</summary>
        static string Respuesta(string texto)
        {
            // The text is placed inside Manifiesto_InsercionResult as it is, so an empty string
            // gives an empty result element.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><Manifiesto_InsercionResponse xmlns=\"http://tempuri.org/\"><Manifiesto_InsercionResult>" + texto + "</Manifiesto_InsercionResult></Manifiesto_InsercionResponse></soap:Body></soap:Envelope>";
        }

        [Fact]
        public void EnviaLosManifiestosYGuardaSuPitt()
        {
            Preparar();
            // The manifest numbers change on each run because the service's request record lasts
            // the whole run, so old entries cannot match. The modulo keeps the numbers below
            // 100000000.
            long n = DateTime.Now.Ticks % 100000000;
            Manifiesto(n, "ABC123");
            Manifiesto(n + 1, "XYZ987");

            AgentePrev.enviarManifiesto(ref BD.mensajeRespuesta);

            DataTable filas = Servidores.Tabla("select pitt, estado, cant_int from prev_manifiesto order by numero");
            foreach (DataRow fila in filas.Rows)
            {
                // An accepted PITT begins with the current year.
                Assert.StartsWith(DateTime.Today.Year.ToString(), fila["pitt"].ToString());
                Assert.Equal(0, Convert.ToInt32(fila["estado"]));
            }
            // Expects one ws_log row with proceso 1 for each manifest sent.
            Assert.Equal(2, Convert.ToInt32(Servidores.Escalar("select count(*) from ws_log where proceso = 1")));
            // The expected request text joins region 2 and empresa 15 from ws_config with the
            // row's numero, compania A and mod U.
            Assert.Contains("2-15-" + n + "AU", Servidores.Registro("previsora"));
            Assert.Contains("2-15-" + (n + 1) + "AU", Servidores.Registro("previsora"));
            Assert.Equal("", BD.mensajeRespuesta);
        }

        [Fact]
        public void NoSeEnviaSinDatosValidosNiAlLimiteDeIntentos()
        {
            Preparar();
            long n = DateTime.Now.Ticks % 100000000;
            // An empty placa fails validation. The second row already has 3 attempts, equal to
            // cantIntentos, so neither row may be sent.
            Manifiesto(n, "");
            Manifiesto(n + 1, "ABC123", 3);

            AgentePrev.enviarManifiesto(ref BD.mensajeRespuesta);

            Assert.Contains(BD.listaSucesos, s => s == "Error de validacion de datos: Placa no definida.");
            // No row got a PITT, and neither attempt count moved: the invalid row stays at 0 and
            // the limited row stays at 3.
            Assert.Equal(0, Convert.ToInt32(Servidores.Escalar("select count(*) from prev_manifiesto where pitt <> 0 or cant_int not in (0, 3)")));
            Assert.DoesNotContain(n + "AU", Servidores.Registro("previsora"));
            Assert.DoesNotContain((n + 1) + "AU", Servidores.Registro("previsora"));
        }

        [Fact]
        public void RespuestaNoNumericaCuentaIntentoYPittDeOtroAnioNoSeGuarda()
        {
            // With user otro, the test expects the default service to answer with text that is not
            // a number. That counts one attempt and leaves estado 1 with an Error message.
            Preparar("otro");
            long n = DateTime.Now.Ticks % 100000000;
            Manifiesto(n, "ABC123");

            AgentePrev.enviarManifiesto(ref BD.mensajeRespuesta);

            DataRow fila = Servidores.Tabla("select pitt, estado, cant_int, mensaje from prev_manifiesto").Rows[0];
            Assert.Equal(0L, Convert.ToInt64(fila["pitt"]));
            Assert.Equal(1, Convert.ToInt32(fila["estado"]));
            Assert.Equal(1, Convert.ToInt32(fila["cant_int"]));
            Assert.StartsWith("Error", fila["mensaje"].ToString());

            // A service that answers a PITT of another year.
            HttpListener servicio = Servidores.ServicioQueResponde("MeldeDor_ServicioWebPrevisora_Service", Respuesta("1999000001"));

            // The year 1999 differs from the current year, so the PITT is not stored and the row
            // keeps estado 1.
            AgentePrev.enviarManifiesto(ref BD.mensajeRespuesta);
            servicio.Stop();

            fila = Servidores.Tabla("select pitt, estado, cant_int, mensaje from prev_manifiesto").Rows[0];
            Assert.Equal(0L, Convert.ToInt64(fila["pitt"]));
            Assert.Equal(1, Convert.ToInt32(fila["estado"]));
            Assert.Contains("La respuesta no tiene el formato esperado.", fila["mensaje"].ToString());
        }

        [Fact]
        public void CadaFilaTieneSuPropiaRespuesta()
        {
            Preparar();
            long n = DateTime.Now.Ticks % 100000000;
            Manifiesto(n, "ABC123");
            Manifiesto(n + 1, "ABC124");
            Manifiesto(n + 2, "ABC125");
            // An accepted PITT, then an empty reply and a number too short to hold the year.
            HttpListener servicio = Servidores.ServicioQueResponde("MeldeDor_ServicioWebPrevisora_Service", Respuesta(DateTime.Today.Year + "000001"), Respuesta(""), Respuesta("123"));

            AgentePrev.enviarManifiesto(ref BD.mensajeRespuesta);
            servicio.Stop();

            DataTable filas = Servidores.Tabla("select pitt, estado from prev_manifiesto order by numero");
            // Only the first row's PITT begins with the current year, so only it is stored, with
            // estado 0. The empty reply and the too-short reply leave pitt 0 and estado 1.
            Assert.Equal(DateTime.Today.Year + "000001 0", filas.Rows[0][0] + " " + filas.Rows[0][1]);
            Assert.Equal("0 1", filas.Rows[1][0] + " " + filas.Rows[1][1]);
            Assert.Equal("0 1", filas.Rows[2][0] + " " + filas.Rows[2][1]);
        }
    }
}
