using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using Xunit;

namespace VelvaTro.Tests
{
    /// <summary>
    /// The xUnit collection runs these tests one at a time, because they share static state, the
    /// database and the local servers.
    /// </summary>
    [Collection("Servidores")]
    public class TransTests
    {
        const string ClaveUrl = "MeldeDor_ServicioWebMinTrans_IBPMServicesservice";
        /// <summary>
        /// A numeric suffix of up to eight digits that Preparar sets again for each test.
        /// </summary>
        static string n;

        static void Preparar()
        {
            Servidores.NuevaBD("trans");
            // Loads one configuration row. Its cantIntentos of 3 matches the attempt count at
            // which the retry test's manifiestos row is no longer read.
            Servidores.Ejecutar("insert into ws_config (aplicacion, version, licencia, usuario, password, nit_empresa, cantIntentos, tiempo_auto, tiempo_envio, simulacion) values ('trans', '40', '', 'calvidor', 'clave123', '900123456', 3, 0, 2000, 1)");
            // As frmAgentes_Load does in trans mode.
            BDTrans.leerConfig();
            Servidores.ApuntarServicio(ClaveUrl, "/rndc/soap/IBPMServices");
            // Clears the static flag so that a later assertion that it is true shows the current
            // pass set it.
            BD.aumentarTiempoEnvio = false;
            // For example, ticks of 1234567890123 modulo 100000000 give "67890123".
            n = (DateTime.Now.Ticks % 100000000).ToString();
        }

        /// <summary>
        /// Builds the INSERT by plain string concatenation, so callers pass values already quoted.
        /// The defaults of 0 and 0 leave a row pending with no attempts.
        /// </summary>
        static void Fila(string tabla, string columnas, string valores, int estado = 0, int intentos = 0)
        {
            Servidores.Ejecutar("insert into " + tabla + " (" + columnas + ", estadoReg, cantIntentos) values (" + valores + ", " + estado + ", " + intentos + ")");
        }

        static DataRow Unica(string tabla)
        {
            // Returns the first row only. Each test inserts at most one row per table into a fresh
            // database.
            return Servidores.Tabla("select * from " + tabla).Rows[0];
        }

        [Fact]
        public void EnviaCadaRegistroYGuardaSuIngresoId()
        {
            Preparar();
            string[,] filas = {
                { "terceros", "terTipoid, terIdentificacion, terNombre, terPrimerApellido, terCiudadCodigo", "'C', '" + n + "', 'PEDRO', 'PEREZ', '11001000'" },
                { "vehiculos", "NUMPLACA, FECHAVENCIMIENTOSOAT", "'V" + n + "', '2030-12-31'" },
                { "infoCarga", "CONSECUTIVOINFORMACIONCARGA", "'" + n + "'" },
                { "infoViaje", "CONSECUTIVOINFORMACIONVIAJE, NUMPLACA", "'" + n + "', 'ABC123'" },
                { "remesas", "CONSECUTIVOREMESA", "'" + n + "'" },
                { "manifiestos", "NUMMANIFIESTOCARGA, NUMPLACA", "'" + n + "', 'ABC123'" },
                { "cumplirRemesa", "CONSECUTIVOREMESA", "'" + n + "'" },
                { "cumplirManifiesto", "NUMMANIFIESTOCARGA", "'" + n + "'" },
                { "anularInfoCarga", "CONSECUTIVOINFORMACIONCARGA, MOTIVOANULACIONINFOCARGA", "'" + n + "', 'D'" },
                { "anularInfoViaje", "CONSECUTIVOINFORMACIONVIAJE, MOTIVOANULACIONINFOVIAJE", "'" + n + "', 'D'" },
                { "anularRemesa", "CONSECUTIVOREMESA, MOTIVOANULACIONREMESA", "'" + n + "', 'D'" },
                { "anularManifiesto", "NUMMANIFIESTOCARGA, MOTIVOANULACIONMANIFIESTO", "'" + n + "', 'S'" },
            };
            for (int i = 0; i < filas.GetLength(0); i++)
                Fila(filas[i, 0], filas[i, 1], filas[i, 2]);

            // One pass is expected to handle all twelve tables.
            AgenteTrans.consumirWS();

            for (int i = 0; i < filas.GetLength(0); i++)
            {
                DataRow fila = Unica(filas[i, 0]);
                // An empty ingresoId means no id came back. The failure message carries msgError
                // to show why.
                Assert.True(fila["ingresoId"].ToString() != "", filas[i, 0] + ": " + fila["msgError"]);
                Assert.Equal(1, Convert.ToInt32(fila["estadoReg"]));
            }
            // One web-service log entry with proceso = 1 for each of the twelve rows.
            Assert.Equal(12, Convert.ToInt32(Servidores.Escalar("select count(*) from ws_log where tipo_log = 'WS' and proceso = 1")));
            string[] registro = Servidores.Registro("rndc").Split('\n');
            Assert.Equal(12, registro.Count(l => l.Contains("\"" + n + "\"") || l.Contains("\"V" + n + "\"")));
            // Shows that the sent request turns the date 2030-12-31 into 31/12/2030 and adds the
            // company id from ws_config.
            Assert.Contains(registro, l => l.Contains("\"NUMPLACA\":\"V" + n + "\"") && l.Contains("\"FECHAVENCIMIENTOSOAT\":\"31/12/2030\"") && l.Contains("\"NUMNITEMPRESATRANSPORTE\":\"900123456\""));
            // The log file name uses the month without padding, so March gives "mes_3".
            string log = File.ReadAllText(Path.Combine(Environment.CurrentDirectory, "log_Respuestas_mes_" + DateTime.Today.Month + "_" + DateTime.Today.Year + ".txt"));
            Assert.Contains("<CONSECUTIVOREMESA>" + n + "</CONSECUTIVOREMESA>", log);
            // The logged request masks the password.
            Assert.Contains("<password>*****</password>", log);
        }

        [Fact]
        public void SinCambiosYaEnviadoSeMarcaRepetidoYCambiadoSeEnviaOtraVez()
        {
            Preparar();
            Fila("terceros", "terTipoid, terIdentificacion, terNombre", "'C', '" + n + "', 'PEDRO'");
            Fila("vehiculos", "NUMPLACA", "'V" + n + "'");
            AgenteTrans.consumirWS();

            // Sets the rows back to pending with no data change. This checks that an unchanged
            // record is not sent twice.
            Servidores.Ejecutar("update terceros set estadoReg = 0");
            Servidores.Ejecutar("update vehiculos set estadoReg = 0");
            AgenteTrans.consumirWS();

            foreach (string tabla in new[] { "terceros", "vehiculos" })
            {
                Assert.Equal("REPETIDO", Unica(tabla)["codError"]);
                Assert.Equal(1, Convert.ToInt32(Unica(tabla)["estadoReg"]));
            }
            // Still two web-service entries, so the second pass made no call.
            Assert.Equal(2, Convert.ToInt32(Servidores.Escalar("select count(*) from ws_log where tipo_log = 'WS'")));

            // Changing one column makes the record differ from what was sent. It then goes out
            // again as an update.
            Servidores.Ejecutar("update vehiculos set CODCOLORVEHICULOCARGA = '7', estadoReg = 0");
            AgenteTrans.consumirWS();

            Assert.Equal("OK", Unica("vehiculos")["codError"]);
            Assert.Contains(Servidores.Registro("rndc").Split('\n'), l => l.Contains("\"CODCOLORVEHICULOCARGA\":\"7\"") && l.Contains("\"actualizacion\":true"));
        }

        [Fact]
        public void RespuestaConErrorCuentaUnIntentoYAlLimiteNoSeLee()
        {
            Preparar();
            // Without MOTIVOANULACIONREMESA the RNDC refuses the annulment.
            Fila("anularRemesa", "CONSECUTIVOREMESA", "'" + n + "'");
            // A row already at -1 with 3 attempts. The pass must skip it.
            Fila("manifiestos", "NUMMANIFIESTOCARGA, NUMPLACA", "'" + n + "', 'ABC123'", -1, 3);

            AgenteTrans.consumirWS();

            DataRow fila = Unica("anularRemesa");
            // A refused record stays at -1, and its attempts rise from 0 to 1.
            Assert.Equal(-1, Convert.ToInt32(fila["estadoReg"]));
            Assert.Equal(1, Convert.ToInt32(fila["cantIntentos"]));
            Assert.Equal("ERROR", fila["codError"]);
            Assert.Contains("MOTIVOANULACIONREMESA", fila["msgError"].ToString());
            fila = Unica("manifiestos");
            Assert.Equal(3, Convert.ToInt32(fila["cantIntentos"]));
            // A null codError shows the skipped row was never processed.
            Assert.Equal(DBNull.Value, fila["codError"]);
            Assert.DoesNotContain("\"NUMMANIFIESTOCARGA\":\"" + n + "\"", Servidores.Registro("rndc"));
        }

        [Fact]
        public void FallaDelServicioDevuelveElIntentoYAumentaElTiempoDeEnvio()
        {
            Preparar();
            // Starts at -1 with one attempt, so it can show that a service failure does not use up
            // an attempt.
            Fila("infoCarga", "CONSECUTIVOINFORMACIONCARGA", "'" + n + "'", -1, 1);
            // An RNDC whose database is down answers its Oracle error in ErrorMSG.
            HttpListener servicio = Servidores.ServicioQueResponde(ClaveUrl, "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body soap:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"><NS1:AtenderMensajeBPMResponse xmlns:NS1=\"urn:BPMServicesIntf-IBPMServices\"><return xsi:type=\"xsd:string\">&lt;root&gt;&lt;ErrorMSG&gt;ORA-12520: TNS:listener could not find available handler&lt;/ErrorMSG&gt;&lt;/root&gt;</return></NS1:AtenderMensajeBPMResponse></soap:Body></soap:Envelope>");

            AgenteTrans.consumirWS();
            // Stops the replacement listener after the pass.
            servicio.Stop();

            DataRow fila = Unica("infoCarga");
            Assert.Equal(-1, Convert.ToInt32(fila["estadoReg"]));
            // Still 1 rather than 2, because the failed attempt is given back.
            Assert.Equal(1, Convert.ToInt32(fila["cantIntentos"]));
            Assert.Contains("ORA-12520", fila["msgError"].ToString());
            Assert.True(BD.aumentarTiempoEnvio);
        }

        [Fact]
        public void EliminarLogViejoMaxGuardaLosMasNuevos()
        {
            Preparar();
            // Ten rows, alternating proceso 0 and 1.
            Servidores.Ejecutar("insert into ws_log (proceso) values (0), (1), (0), (1), (0), (1), (0), (1), (0), (1)");
            // The five-way self join of those 10 rows inserts 10^5 = 100000 more, so 100010 rows
            // in all, about half with proceso = 1.
            Servidores.Ejecutar("insert into ws_log (proceso) select a.proceso from ws_log a, ws_log b, ws_log c, ws_log d, ws_log e");
            long max = Convert.ToInt64(Servidores.Escalar("select max(id) from ws_log"));

            Assert.True(BDTrans.eliminarLogViejoMax());

            // The newest 20000 stay; older ones stay only unprocessed, and none older than 50000 back.
            Assert.Equal(20001, Convert.ToInt32(Servidores.Escalar("select count(*) from ws_log where id >= " + (max - 20000))));
            // Nothing is older than 50000 ids back, and no processed row is older than 20000 ids
            // back.
            Assert.Equal(0, Convert.ToInt32(Servidores.Escalar("select count(*) from ws_log where id < " + (max - 50000) + " or (proceso = 1 and id < " + (max - 20000) + ")")));
            // Some unprocessed rows between 20000 and 50000 ids back remain, so the cleanup did
            // not just keep the newest 20000.
            Assert.NotEqual(0, Convert.ToInt32(Servidores.Escalar("select count(*) from ws_log where id < " + (max - 20000))));
        }
    }
}
