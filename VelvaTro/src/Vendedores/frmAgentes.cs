/*
 * Runs a hidden tray agent that, on each timer tick, sends data through one back end chosen by the
 * application name in config.xml ("trans", "previsora", "sicom", "satrack" or "alarmas"); "repdoc"
 * only opens a document window at startup. Load resets the shared static lists on BD and
 * BDAlarmas, reads the general and per-back-end settings, and starts timer1 only when BD.appOculta
 * is set. Each tick stops the timer, rereads configuration, runs enviar, picks the next interval
 * from the send counts, the back-off flag and the alarm schedule, saves the event log and restarts
 * the timer. Menu handlers pause the timer while their modal dialogs are open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using VelvaTro;

namespace Vendedores {
    public partial class frmAgentes : Form {
        /// <summary>
        /// Read after every tick: when false, the tick shows a license error balloon and sets a
        /// 20-second interval.
        /// </summary>
        public static Boolean licenciaOK = false;
        /// <summary>
        /// Time of the last "starting checks" balloon; mostrarMensajeEnviando uses it to show that
        /// balloon at most once every 3 minutes.
        /// </summary>
        public static DateTime tiempoEnvioAnterior = DateTime.Now;

        public frmAgentes() {
            InitializeComponent();
        }

        private void frmAgentes_Load(object sender, EventArgs e) {
            licenciaOK = false;
            // The designer leaves the timer enabled at 10 ms; it stays stopped until configuration
            // is read and BD.appOculta decides whether it runs.
            timer1.Enabled = false;
            BD.aumentarTiempoEnvio = false;
            // Uses BD.tiempoEnvio as it stands before leerConfigXML runs; a Timer interval must be
            // positive or the assignment throws.
            timer1.Interval = Convert.ToInt32(BD.tiempoEnvio);
            // Fresh shared lists are created before any step below adds to them.
            BD.listaSucesos = new List<string>();
            BD.logDetallado = new List<string>();
            BDAlarmas.logEmail = new List<string>();
            BD.listaSQL = new List<string>();

            BD.leerConfigXML();
            // An empty stored password is replaced by the default from the application settings
            // and written back to the config file.
            if (BD.passwordUsuario == "") {
                BD.passwordUsuario = VelvaTro.Properties.Settings.Default.passwordInicial;
                BD.modificarConfigXML();
            }

            tiempoEnvioAnterior = DateTime.Now;
            // The form stays hidden; the user works only through the tray icon.
            this.Hide();
            try {
                string v = "";
                licenciaOK = true;

                // An unknown name is only logged; none of the branches below match it, so enviar
                // does nothing on later ticks.
                if (BD.aplicacion.ToLower() != "trans" && BD.aplicacion.ToLower() != "previsora" && BD.aplicacion.ToLower() != "sicom" && BD.aplicacion.ToLower() != "satrack" && BD.aplicacion.ToLower() != "alarmas" && BD.aplicacion.ToLower() != "repdoc") {
                    v = "Variable Aplicación configurada incorrectamente o no se pudo leer.";
                    BD.listaSucesos.Add(v);
                }

                // Default tray menu; the alarms branch replaces it with the email menu.
                this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;

                if (BD.aplicacion.ToLower() == "previsora") {
                    BDPrev.leerConfig();
                    BDPrev.leerRegionEmpresa();
                }
                if (BD.aplicacion.ToLower() == "trans") {
                    BDTrans.leerConfig();
                }
                if (BD.aplicacion.ToLower() == "sicom") {
                    BD.multipedido = Errores.BDDevolverConfiguracionMultipedido();
                }
                if (BD.aplicacion.ToLower() == "satrack") {
                    BDSatrack.leerConfig();
                }
                if (BD.aplicacion.ToLower() == "repdoc") {
                    // For "repdoc" the document window is the whole job; enviar has no branch for
                    // it.
                    FormDocumentosPrincipal frm = new FormDocumentosPrincipal();
                    frm.Show();
                }
                if (BD.aplicacion.ToLower() == "alarmas") {
                    notifyIcon1.ContextMenuStrip = contextMenuStripEmail;
                    // Configuration and history stay disabled until a successful login in
                    // autenticarToolStripMenuItem_Click enables them.
                    historialDeAlarmasToolStripMenuItem.Enabled = false;
                    configurarMenuToolStripMenuItem.Enabled = false;
                    BDAlarmas.leerConfigEmail();
                    // A 1-second first interval makes the first tick check the alarm schedule
                    // almost at once.
                    timer1.Interval = 1000;
                    // If the last run falls on the scheduled day, e.g. last run at 09:15 and
                    // schedule at 08:00 the same day, the day counts as done and enviar only
                    // waits.
                    if (BDAlarmas.fechaUltEjecucion.Date == BDAlarmas.fechaEjecucion.Date)
                        BDAlarmas.ejecutado = true;
                }
            } catch (Exception ex) {
                // A failure while loading is logged and startup continues; the timer can still
                // start below.
                BD.listaSucesos.Add("Error en aplicación " + BD.aplicacion.ToLower() + ". Detalle del error: " + ex.Message);
            }
            licenciaOK = true;
            if (!licenciaOK)
                licenciaOK = BD.VerificarLic(BD.aplicacion);

            // Without appOculta the timer never starts and nothing is sent automatically.
            if (BD.appOculta)
                timer1.Enabled = true;
        }
        private void mostrarMensajeEnviando() {
            try {
                // Example: last balloon at 10:00, a call at 10:02 shows nothing, one at 10:04
                // shows it and resets the clock.
                if (DateTime.Now.Subtract(tiempoEnvioAnterior).TotalMinutes > 3) {
                    tiempoEnvioAnterior = DateTime.Now;
                    mostrarNotificacion("", "Iniciando verificaciones para comenzar envío...", "");
                }
            } catch { }
        }
        private void enviar() {
            try {
                // The counters are reset for every pass; back ends fill them and the tick's
                // interval logic reads them afterwards.
                BD.mensajeRespuesta = "";
                BD.cantPedidosEnviar = 0;
                BD.cantProcesando = 0;

                if (BD.aplicacion.ToLower() == "previsora") {
                    mostrarMensajeEnviando();
                    BD.listaSucesos.Add("----------- Comenzado proceso de envío ------------------------------------------------------------");
                    AgentePrev.enviarManifiesto(ref BD.mensajeRespuesta);
                }
                if (BD.aplicacion.ToLower() == "trans") {
                    mostrarMensajeEnviando();
                    AgenteTrans.consumirWS();
                }
                if (BD.aplicacion.ToLower() == "sicom") {
                    // With multipedido 0 the four steps run in this order, each in its own try, so
                    // a failure in one does not skip the rest; errors in them are not logged here.
                    if (BD.multipedido == 0) {
                        BD.listaSucesos.Add("----- comenzando pedidos simples ------");
                        try { Agentes.AnularOP(ref BD.mensajeRespuesta); } catch { }
                        try { Agentes.RechazarOP(ref BD.mensajeRespuesta); } catch { }
                        try { Agentes.AceptarOP(ref BD.mensajeRespuesta); } catch { }
                        try { Agentes.DespacharOP(ref BD.mensajeRespuesta); } catch { }
                    } else {
                        try { AgentesMultipedido.ProcesarOPMultipedido(ref BD.mensajeRespuesta); } catch { }
                    }
                }
                if (BD.aplicacion.ToLower() == "satrack") {
                    mostrarMensajeEnviando();
                    BD.listaSucesos.Add("----------- Comenzado proceso de envío ------------------------------------------------------------");
                    AgenteSatrack.enviar(ref BD.mensajeRespuesta);
                }
                if (BD.aplicacion.ToLower() == "alarmas") {
                    // Turning off autoregulation and back-off keeps the tick from overriding the
                    // intervals chosen for alarms.
                    BD.tiempoAutoregulado = false;
                    BD.aumentarTiempoEnvio = false;
                    if (!BDAlarmas.ejecutado) {
                        if (!BDAlarmas.enviarAlEjecutarse) {
                            // Without send-at-start, the schedule is checked each minute and
                            // alarms run once the scheduled time has passed.
                            timer1.Interval = 60000;
                            if (BDAlarmas.fechaEjecucion < DateTime.Now) {
                                contextMenuStripEmail.Close();

                                mostrarMensajeEnviando();
                                procesarAlarmas();
                            }
                        } else {
                            // With enviarAlEjecutarse set, alarms run on the first tick regardless
                            // of the scheduled time.
                            procesarAlarmas();
                        }

                    } else

                        timer1.Interval = 600000;
                    // The email log is saved on every alarms pass, whether or not alarms ran.
                    ClaseAlarmas.guardarLogEmail();
                }


                // A non-empty reply from a back end is shown as a balloon and then cleared for the
                // next pass.
                if (BD.mensajeRespuesta != "")
                    mostrarNotificacion("", BD.mensajeRespuesta, "");
                BD.mensajeRespuesta = "";
            } catch (Exception ex) {
                BD.listaSucesos.Add("Error en envío de " + BD.aplicacion.ToLower() + ". Detalle del error: " + ex.Message);
            }
        }
        private void timer1_Tick(object sender, EventArgs e) {
            // Stopping the timer keeps the pass from running again meanwhile, and re-enabling it
            // at the end starts the chosen interval from then.
            timer1.Enabled = false;
            // Configuration is reread on every tick, so edits to config.xml such as
            // habilitadoEnvio apply without a restart.
            BD.leerConfigXML();
            licenciaOK = true;
            if (licenciaOK) {
                if (BD.habilitadoEnvio) {
                    enviar();
                } else {
                    // While sending is disabled, the setting is checked again every minute.
                    timer1.Interval = 60000;
                    String t = "El envío no está habilitado. Se habilita en el archivo config.xml estableciendo el valor 1";
                    BD.listaSucesos.Add(t);
                }
            }


            // autoregulado para tiempo de consulta
            try {
                // Later assignments override earlier ones. Example: 40 to send, 5 processing gives
                // 20000, then 5000, and 35 is not under 30, so 5000 stays. With 0 to send the
                // steps reach 180000, but the last check (0 under 30, 0 under 50) sets 30000.
                if (BD.tiempoAutoregulado) {
                    if (BD.cantPedidosEnviar > 10)
                        timer1.Interval = 20000;
                    if (BD.cantPedidosEnviar > 30)
                        timer1.Interval = 5000;
                    if (BD.cantPedidosEnviar <= 10)
                        timer1.Interval = 30000;
                    if (BD.cantPedidosEnviar <= 2)
                        timer1.Interval = 120000; // 2 min
                    if (BD.cantPedidosEnviar == 0)
                        timer1.Interval = 180000; // 3 min

                    if (((BD.cantPedidosEnviar - BD.cantProcesando) < 30) && (BD.cantProcesando < 50))
                        timer1.Interval = 30000;
                }
            } catch { }
            //fin autoregulado---------------

            if (BD.aumentarTiempoEnvio) {
                // Back-off raises the interval to at least 3 minutes; the flag is cleared so it
                // applies once per report.
                if (timer1.Interval < 180000)
                    timer1.Interval = 180000;

                BD.aumentarTiempoEnvio = false;
                BD.listaSucesos.Add("Aumentado tiempo de envío por problemas en el RNDC. ");
            }

            // The event log is written to disk after every tick.
            BD.guardarSucesos();
            if (!licenciaOK) {
                mostrarNotificacion("", "Licencia sin registrar o no válida. Verifique archivo Log.txt", "E");
                timer1.Interval = 20000;
            }
            if (BD.cerrarAlTerminar) {
                mostrarNotificacion("", "Está configurado que el sistema se cierre al terminar el envío.", "W");
                // The 5-second sleep blocks the UI thread so the balloon can be read before the
                // form closes.
                Thread.Sleep(5000);
                this.Close();
            }

            timer1.Enabled = true;
        }
        /// <summary>
        /// Logs are saved before closing; closing the main form ends Application.Run.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e) {
            timer1.Enabled = false;
            if (MessageBox.Show("Seguro que desea cerrar la aplicación?", "Confirmación", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes) {

                BD.guardarSucesos();
                ClaseAlarmas.guardarLogEmail();
                this.Close();
            }
            timer1.Enabled = true;
        }
        private void procesarAlarmas() {
            ClaseAlarmas.procesarAlarmas();
            // Storing the run time and persisting it lets the same-day check in Load treat today
            // as done after a restart.
            BDAlarmas.fechaUltEjecucion = DateTime.Now;
            BDAlarmas.actualizarConfigEmail();
            BDAlarmas.ejecutado = true;
            // After a run, the tick keeps the 10-minute interval because ejecutado is now true.
            timer1.Interval = 600000; //10 min
        }

        private void Conexion_Click(object sender, EventArgs e) {
            // The timer is paused so no tick runs while the dialog is open.
            timer1.Enabled = false;
            frmConectarBD f = new frmConectarBD();
            f.ShowDialog();
            timer1.Enabled = true;
        }

        private void toolStripMenuItem1_Click_1(object sender, EventArgs e) {
            timer1.Enabled = false;
            FormIntentos f = new FormIntentos();
            f.ShowDialog();
            // The interval is reloaded from BD.tiempoEnvio after the dialog.
            timer1.Interval = Convert.ToInt32(BD.tiempoEnvio);
            timer1.Enabled = true;
        }

        private void consultaToolStripMenuItem_Click(object sender, EventArgs e) {
            timer1.Enabled = false;

            FormConsulta f = new FormConsulta();
            f.ShowDialog();

            timer1.Enabled = true;
        }
        public void mostrarNotificacion(string titulo, string texto, string tipo) {
            // tipo : I ==> Información, W==> Alerta, E ==> error
            try {
                // A null title or text throws on Length; the catch swallows it and no balloon is
                // shown.
                if (titulo.Length == 0)
                    titulo = Application.ProductName;
                if (texto.Length == 0)
                    texto = "En ejecución...";

                notifyIcon1.BalloonTipTitle = titulo;
                notifyIcon1.BalloonTipText = texto;
                // tipo "W" gives a warning icon, "E" an error icon, any other value Info.
                notifyIcon1.BalloonTipIcon = ToolTipIcon.Info;
                if (tipo == "W")
                    notifyIcon1.BalloonTipIcon = ToolTipIcon.Warning;
                if (tipo == "E")
                    notifyIcon1.BalloonTipIcon = ToolTipIcon.Error;

                notifyIcon1.ShowBalloonTip(2000);
            } catch { }
        }

        private void frmAgentes_FormClosing(object sender, FormClosingEventArgs e) {
            // Disposing the icon removes it from the tray when the form closes.
            notifyIcon1.Dispose();
        }

        /// <summary>
        /// The "Base de Datos" item of the alarms menu opens the same connection dialog as
        /// Conexion.
        /// </summary>
        private void configurarCorreoToolStripMenuItem_Click(object sender, EventArgs e) {
            timer1.Enabled = false;
            frmConectarBD form = new frmConectarBD();
            form.ShowDialog();
            timer1.Enabled = true;
        }

        private void configurarCorreoToolStripMenuItem1_Click(object sender, EventArgs e) {
            timer1.Enabled = false;
            FormConfigCorreo form = new FormConfigCorreo();
            form.ShowDialog();
            BD.guardarSucesos();
            ClaseAlarmas.guardarLogEmail();
            timer1.Enabled = true;
        }

        private void cerrarToolStripMenuItem_Click(object sender, EventArgs e) {
            timer1.Enabled = false;
            if (MessageBox.Show("Seguro que desea cerrar la aplicación?", "Confirmación", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes) {

                BD.guardarSucesos();
                ClaseAlarmas.guardarLogEmail();
                // Application.Exit ends the whole program; the timer is re-enabled only when the
                // user answers No.
                Application.Exit();
            }
            else
                timer1.Enabled = true;
        }

        private void alarmasToolStripMenuItem_Click(object sender, EventArgs e) {
            timer1.Enabled = false;
            FormConfigAlarmas form = new FormConfigAlarmas();
            form.ShowDialog();
            // Logs are saved after each settings dialog closes.
            BD.guardarSucesos();
            ClaseAlarmas.guardarLogEmail();
            timer1.Enabled = true;
        }

        private void historialDeEnvíosToolStripMenuItem_Click(object sender, EventArgs e) {
            timer1.Enabled = false;
            FormHistorial form = new FormHistorial();
            form.ShowDialog();
            BD.guardarSucesos();
            ClaseAlarmas.guardarLogEmail();
            timer1.Enabled = true;
        }

        private void autenticarToolStripMenuItem_Click(object sender, EventArgs e) {
            timer1.Enabled = false;
            // With no stored password, the user must set one first and is not logged in by that
            // step.
            if (!BDAlarmas.autenticado) {
                if (BD.passwordUsuario == "") {
                    FormCambiarPass form = new FormCambiarPass();
                    form.ShowDialog();
                } else {
                    FormLogin form = new FormLogin();
                    form.ShowDialog();
                    // A successful login enables the protected items and reopens the menu so they
                    // can be used at once.
                    if (BDAlarmas.autenticado) {
                        autenticarToolStripMenuItem.Text = "Cerrar Sesión";
                        historialDeAlarmasToolStripMenuItem.Enabled = true;
                        configurarMenuToolStripMenuItem.Enabled = true;
                        contextMenuStripEmail.Show();
                    }
                }

            } else {
                // Logging out clears both the authenticated and administrator flags and locks the
                // items again.
                BDAlarmas.autenticado = false;
                BDAlarmas.administrador = false;
                autenticarToolStripMenuItem.Text = "Autenticar";
                historialDeAlarmasToolStripMenuItem.Enabled = false;
                configurarMenuToolStripMenuItem.Enabled = false;
                System.Windows.Forms.MessageBox.Show("Cerró la sesión correctamente.",
                "Sesión cerrada",
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Information);
            }
            // A menu reopened after login keeps the timer paused until its Closed handler.
            timer1.Enabled = !contextMenuStripEmail.Visible;
        }

        private void cambiarContraseñaToolStripMenuItem_Click(object sender, EventArgs e) {
            timer1.Enabled = false;
            FormCambiarPass form = new FormCambiarPass();
            form.ShowDialog();
            BD.guardarSucesos();
            ClaseAlarmas.guardarLogEmail();
            timer1.Enabled = true;
        }

        private void contextMenuStripEmail_Opened(object sender, EventArgs e) {
            // Opening the email menu pauses sending; closing it, including the Close call in
            // enviar, restarts the timer.
            timer1.Enabled = false;
        }

        private void contextMenuStripEmail_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            timer1.Enabled = true;
        }
    }
}
