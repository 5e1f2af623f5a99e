/*
 * Starts frmAgentes in each application mode as the program would, with one Load and one timer
 * tick, after Servidores.ApuntarServicio redirects the mode's web service. Each start-up test
 * checks both the month's send log and the database change the send must leave. Other tests set
 * private controls of FormIntentos and frmConectarBD, then invoke their private click handlers
 * through reflection. Modo creates the database for a mode and adds one ws_config row.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace VelvaTro.Tests
{
    [Collection("Servidores")]
    public class InicioTests
    {
        static T Campo<T>(object objeto, string nombre)
        {
            // GetField returns null for a wrong name, and GetValue then throws. A field of another
            // type makes the cast throw.
            return (T)objeto.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objeto);
        }

        static void Llamar(object objeto, string metodo)
        {
            objeto.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(objeto, new object[] { null, EventArgs.Empty });
        }

        static string ConfigBD(string elemento)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Entorno.RutaConfig);
            return doc.SelectSingleNode("root/config_bd/" + elemento).InnerText;
        }

        /// <summary>
        /// The form as Program creates it: Load, then one tick of its timer. Returns the send log
        /// of the month, log(M_YYYY).txt.
        /// </summary>
        static string Arrancar()
        {
            // DateTime.Month is written without padding, so March gives "3" and not "03".
            string log = Path.Combine(Environment.CurrentDirectory, "log(" + DateTime.Today.Month + "_" + DateTime.Today.Year + ").txt");
            // Deleting the log first means the returned text comes only from this start.
            File.Delete(log);
            // Only frmAgentes is disposed here. A window it opens, such as
            // FormDocumentosPrincipal, stays open for the test to find.
            using (frmAgentes formulario = new frmAgentes())
            {
                Llamar(formulario, "frmAgentes_Load");
                Llamar(formulario, "timer1_Tick");
            }
            return File.ReadAllText(log);
        }

        static void Modo(string aplicacion, string extraConfig = "")
        {
            Servidores.NuevaBD(aplicacion, extraConfig);
            // Only aplicacion varies between modes. The settings tests check that usuario calvidor
            // and password clave123 survive a save.
            Servidores.Ejecutar("insert into ws_config (aplicacion, version, licencia, usuario, password, nit_empresa, cantIntentos, tiempo_auto, tiempo_envio, simulacion, fecha, region, empresa) values ('" + aplicacion + "', '30', '', 'calvidor', 'clave123', '900123456', 3, 0, 2000, 1, '', '2', '15')");
        }

        [Fact]
        public void PrevisoraEnviaEnElPrimerTick()
        {
            Modo("previsora");
            Servidores.ApuntarServicio("MeldeDor_ServicioWebPrevisora_Service", "/previsora/Service.asmx");
            // The manifest number comes from the clock so that each run inserts a fresh number.
            Servidores.Ejecutar("insert into prev_manifiesto (numero, compania, placa, mod, fecha, pitt, cant_int) values (" + DateTime.Now.Ticks % 100000000 + ", 'B', 'ABC123', 'I', getdate(), 0, 0)");
            Assert.Contains("Comenzado proceso de envío", Arrancar());
            // After the send, pitt is expected to begin with the current year.
            Assert.StartsWith(DateTime.Today.Year.ToString(), Servidores.Escalar("select pitt from prev_manifiesto").ToString());
        }

        [Fact]
        public void TransEnviaEnElPrimerTick()
        {
            Modo("trans");
            Servidores.ApuntarServicio("MeldeDor_ServicioWebMinTrans_IBPMServicesservice", "/rndc/soap/IBPMServices");
            Servidores.Ejecutar("insert into terceros (terTipoid, terIdentificacion, terNombre, terPrimerApellido, terCiudadCodigo, estadoReg, cantIntentos) values ('C', '" + DateTime.Now.Ticks % 100000000 + "', 'ANA', 'GOMEZ', '11001000', 0, 0)");
            Assert.Contains("Metodo Enviar Tercero", Arrancar());
            // estadoReg must change from 0 to 1 once the tercero is sent.
            Assert.Equal(1, Convert.ToInt32(Servidores.Escalar("select estadoReg from terceros")));
        }

        [Fact]
        public void SatrackEnviaEnElPrimerTick()
        {
            Modo("satrack");
            Servidores.ApuntarServicio("MeldeDor_ServicioWebSatrack_WSControlTrafico", "/satrack/WSControlTrafico.asmx");
            // Trn_TraManifiesto lives in the separate database dbmov. It is emptied here so that
            // the select below sees only this row.
            Servidores.Ejecutar("delete from dbmov.dbo.Trn_TraManifiesto");
            long n = DateTime.Now.Ticks % 1000000000;
            Servidores.Ejecutar("insert into dbmov.dbo.Trn_TraManifiesto (pla_num, pla_cia, pla_veh, pla_fec, PLA_NRA, pla_int) values (" + n + ", 'A', 'DEF456', getdate(), 0, 0)");
            Assert.Contains("Comenzado proceso de envío", Arrancar());
            Assert.Equal(1, Convert.ToInt32(Servidores.Escalar("select PLA_NRA from dbmov.dbo.Trn_TraManifiesto")));
        }

        [Fact]
        public void SicomEnviaEnElPrimerTick()
        {
            Servidores.NuevaBD("sicom");
            Servidores.ApuntarServicio("MeldeDor_ServicioWebOrdenPedido_wsService", "/sicom/services/ws");
            // The same random value serves as both the authorization code and the authorization
            // number.
            string c = "OP" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Servidores.Ejecutar("insert into configuracion (cantIntentos, multipedido) values (3, 0)");
            Servidores.Ejecutar("insert into Usuario (usuario, passwordSicom) values ('1001', 'clave123')");
            Servidores.Ejecutar("insert into MotivoRechazo (codigo, descripcion) values (7, 'Sin cupo')");
            Servidores.Ejecutar("insert into Pedido (numeroOrdenPedido, codigoAutorizacionOP, numeroAutorizacionOP, codigoAgente) values (1, '" + c + "', '" + c + "', 1001)");
            // A rejected order in state ENVIAR with reason 7 must end up as RECHAZADO after the
            // tick.
            Servidores.Ejecutar("insert into PedidoRechazado values (1, '" + c + "', 'ENVIAR', 0, 7)");
            Assert.Contains("comenzando pedidos simples", Arrancar());
            Assert.Equal("RECHAZADO", Servidores.Escalar("select estadoOrdenPedido from PedidoRechazado").ToString());
        }

        [Fact]
        public void AlarmasEnviaEnElPrimerTick()
        {
            Servidores.NuevaBD("alarmas");
            // With enviar_al_ejecutarse 1 and a last run far in the past, the alarms are expected
            // to run on this first tick.
            Servidores.Ejecutar("insert into config_email (remitente, servidor, usuario, pass, puerto, ssl, fecha_ejecucion, fecha_ult_ejecucion, enviar_al_ejecutarse) values ('alarmas@prueba.local', '127.0.0.1', '', '', " + Servidores.PuertoSmtp + ", 0, getdate(), '2000-01-01', 1)");
            Servidores.Ejecutar("create table venc (placa varchar(10), vence datetime)");
            // The plate expires in 5 days, matching dias_aviso 5, so one sent alarm must be
            // logged.
            Servidores.Ejecutar("insert into venc values ('P1', '" + DateTime.Today.AddDays(5).ToString("yyyy-MM-dd") + " 00:00:00.000')");
            Servidores.Ejecutar("insert into alarma (nombre, dias_aviso, sql, dias_rep, cant_rep, asunto, encab, pie, columna_fecha, inactivo, sqlProp) values ('SOAT', 5, 'select placa, vence from venc', 1, 1, 'Vencimientos', 'E', 'P', 1, 0, '')");
            Servidores.Ejecutar("insert into destinatario_alarma (id_alarma, nombre, email, inactivo) values (1, 'Flota', 'flota@prueba.local', 0)");
            Assert.Contains("Procesando alarmas...", Arrancar());
            Assert.Equal(1, Convert.ToInt32(Servidores.Escalar("select count(*) from log_alarma where enviado = 1")));
        }

        [Fact]
        public void DocumentosAbreSuVentanaConLaCuentaDeCorreo()
        {
            Servidores.NuevaBD("repdoc");
            Servidores.Ejecutar("insert into config_email (remitente, servidor, usuario, pass, puerto, ssl, fecha_ejecucion, fecha_ult_ejecucion, enviar_al_ejecutarse) values ('docs@prueba.local', '127.0.0.1', '', '', " + Servidores.PuertoSmtp + ", 0, getdate(), getdate(), 0)");
            // The server is cleared so that the final assert proves the start loaded it from
            // config_email.
            emailClass.servidor = "";
            Arrancar();
            Form principal = Application.OpenForms["FormDocumentosPrincipal"];
            Assert.NotNull(principal);
            principal.Close();
            Assert.Equal("127.0.0.1", emailClass.servidor);
        }

        [Fact]
        public void EnvioDeshabilitadoModoDesconocidoYPasswordInicial()
        {
            // No mode matches "otra", and habilitadoEnvio is set to 0 in the file, so the log must
            // report both problems.
            Modo("otra", "");
            string config = File.ReadAllText(Entorno.RutaConfig).Replace("<habilitadoEnvio>1</habilitadoEnvio>", "<habilitadoEnvio>0</habilitadoEnvio>");
            File.WriteAllText(Entorno.RutaConfig, config);
            // A fresh start: leerConfigXML only ever turns sending on.
            BD.habilitadoEnvio = false;
            string log = Arrancar();
            Assert.Contains("Variable Aplicación configurada incorrectamente o no se pudo leer.", log);
            Assert.Contains("El envío no está habilitado.", log);
            XmlDocument doc = new XmlDocument();
            doc.Load(Entorno.RutaConfig);
            // After the start, config/password must hold the ws_config user calvidor, encrypted
            // with Encript.
            Assert.Equal(Encript.Encriptar("calvidor"), doc.SelectSingleNode("root/config/password").InnerText);
        }

        [Fact]
        public void ConfiguracionEnvioEnSatrackGuardaIntentosYTiempoYDejaLoDemas()
        {
            Modo("satrack");
            // A date is stored, and BDPrev's static user, password and start date are cleared. The
            // save must then write only the attempts and the time and leave these columns as they
            // were.
            Servidores.Ejecutar("update ws_config set fecha = '2026-01-01'");
            BDPrev.usuario = BDPrev.password = BDPrev.fechaInicio = "";
            using (FormIntentos formulario = new FormIntentos())
            {
                Campo<NumericUpDown>(formulario, "numericUpDownIntentos").Value = 5;
                Campo<NumericUpDown>(formulario, "numericUpDownTiempo").Value = 7;
                Llamar(formulario, "buttonGuardar_Click");
            }
            System.Data.DataRow fila = Servidores.Tabla("select cantIntentos, tiempo_envio, usuario, password, fecha from ws_config").Rows[0];
            // A value of 7 in the time box is stored as tiempo_envio 7000, seconds times 1000,
            // while the user, password and date keep their values.
            Assert.Equal("5 7000 calvidor clave123 2026-01-01", string.Join(" ", fila.ItemArray));
        }

        [Fact]
        public void ConfiguracionEnvioEnTransGuardaUnTiempoConDecimalesEnCulturaDeComa()
        {
            Modo("trans");
            // The trans settings are loaded first so the form starts from the stored row.
            BDTrans.leerConfig();
            System.Globalization.CultureInfo cultura = System.Threading.Thread.CurrentThread.CurrentCulture;
            // es-CO uses a comma as its decimal separator. The value 2.5 must still be saved as
            // 2500 with no message in labelEstado.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-CO");
            try
            {
                using (FormIntentos formulario = new FormIntentos())
                {
                    Campo<NumericUpDown>(formulario, "numericUpDownTiempo").Value = 2.5m;
                    Llamar(formulario, "buttonGuardar_Click");
                    Assert.Equal("", Campo<Label>(formulario, "labelEstado").Text);
                }
            }
            finally
            {
                // The original culture is restored in finally so later tests do not run under
                // es-CO.
                System.Threading.Thread.CurrentThread.CurrentCulture = cultura;
            }
            Assert.Equal(2500, Convert.ToInt32(Servidores.Escalar("select tiempo_envio from ws_config")));
        }

        [Fact]
        public void ConectarBDGuardaUnaConexionQueFuncionaYRechazaLaQueFalla()
        {
            Servidores.NuevaBD("sicom");
            string servidor = BD.servidorBD;
            using (frmConectarBD formulario = new frmConectarBD())
            {
                // Nothing is expected to answer on port 1 of localhost. The save must fail and
                // leave both config.xml and BD.servidorBD unchanged.
                Campo<TextBox>(formulario, "textBoxServidor").Text = "127.0.0.1,1";
                Llamar(formulario, "buttonGuardar_Click");
                Assert.StartsWith("No se pudo conectar con la base de datos", Campo<Label>(formulario, "labelEstado").Text);
                Assert.Equal(servidor, ConfigBD("servidor"));
                Assert.Equal(servidor, BD.servidorBD);

                Campo<TextBox>(formulario, "textBoxServidor").Text = servidor;
                // A reachable server with a new password must be saved with the password encrypted
                // and read back in plain text.
                Campo<TextBox>(formulario, "textBoxPassword").Text = "Nueva1";
                Llamar(formulario, "buttonGuardar_Click");
            }
            Assert.Equal("1", ConfigBD("encriptada"));
            Assert.NotEqual("Nueva1", ConfigBD("password"));
            BD.leerConfigXML();
            Assert.Equal("Nueva1", BD.passwordBD);
        }
    }
}
