/*
 * Runs a tray agent that uses a Windows Forms timer to perform the periodic send work for the
 * application named by BD.aplicacion: previsora, trans, sicom, satrack, alarmas or repdoc.
 * frmAgentes_Load fills the shared static lists, reads the configuration into the BD classes,
 * picks the tray icon, text and context menu for that application, and starts the timer when
 * BD.appOculta is set. Each tick stops the timer, rereads the configuration, calls enviar when
 * sending is enabled, recomputes the interval, saves the event log and restarts the timer. Menu
 * handlers pause the timer while their modal dialogs are open, and progress is reported through
 * BD.listaSucesos and tray balloons.
 */
namespace VelvaTro
{
    using SqlServer2005AccesoDatos;
    using Vendedores;
    using System;
    using System.Windows.Forms;
    using System.Threading;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Data.SqlClient;

    public partial class frmAgentes : Form
    {
        /// <summary>
        /// Static flag checked by the tick and load logic; every path shown here sets it to true
        /// before it is tested.
        /// </summary>
        public static bool licenciaOK = false;
        /// <summary>
        /// Time of the last "starting verification" balloon, used by mostrarMensajeEnviando to show
        /// at most one such balloon every three minutes.
        /// </summary>
        public static DateTime tiempoEnvioAnterior = DateTime.Now;

        #region Metodos
        public frmAgentes()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setup runs in this order: the timer is stopped, the lists are created, the configuration
        /// is read, the database script runs, and then the application-specific branches run. Later
        /// steps read BD fields that leerConfigXML fills.
        /// </summary>
        private void frmAgentes_Load(object sender, EventArgs e)
        {
            notifyIcon1.Text = "Calvidor Utilidad";
            licenciaOK = false;
            timer1.Enabled = false;
            BD.versionApp = ClassUtil.versionPrograma_Control();

            //aumentar tiempo
            BD.aumentarTiempoEnvio = false;
            // Convert.ToInt32 throws if BD.tiempoEnvio is not numeric, and this line is outside
            // the try block.
            timer1.Interval = Convert.ToInt32(BD.tiempoEnvio);

            // The lists are created before anything can log to them; BD.listaSucesos in particular
            // is written by the branches below and saved on each tick.
            BD.listaSucesos = new List<string> { };
            BD.logDetallado = new List<string> { };
            BDAlarmas.logEmail = new List<string> { };
            //importante inicializar
            BD.listaSQL = new List<string> { };
            BD.listaLog = new List<string> { };

            BD.leerConfigXML();

            //ACTUALIZAR BD
            ClassActualizarBDVersion.ejecutarScriptActualizacion();
            //FIN ACTUALIZAR BD

            #region Inicializar contraseña
            if (BD.passwordUsuario == "")
            {
                // An empty stored password is replaced with the application setting's initial
                // password and written back to the XML configuration, so later logins always have
                // a value to compare against.
                BD.passwordUsuario = Properties.Settings.Default.passwordInicial;
                BD.modificarConfigXML();
            }
            #endregion

            // Resetting the throttle here means the first "starting verification" balloon can
            // appear only after more than three minutes have passed.
            tiempoEnvioAnterior = DateTime.Now;

            this.Hide();

            try
            {
                string s = "";

                licenciaOK = true;

                if (licenciaOK)
                {

                    // The comparison ignores case because of ToLower. An unrecognised value is
                    // only logged; loading continues, no branch below matches, and the tray keeps
                    // contextMenuStrip1.
                    if (BD.aplicacion.ToLower() != "trans" && BD.aplicacion.ToLower() != "previsora" && BD.aplicacion.ToLower() != "sicom" && BD.aplicacion.ToLower() != "satrack" && BD.aplicacion.ToLower() != "alarmas" && BD.aplicacion.ToLower() != "repdoc")
                    {
                        s = "Variable Aplicación configurada incorrectamente o no se pudo leer.";
                        BD.listaSucesos.Add(s);
                    }

                    // contextMenuStrip1 is the default tray menu; the repdoc and alarmas branches
                    // replace it below.
                    notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;


                    if (BD.aplicacion.ToLower() == "previsora")
                    {
                        notifyIcon1.Text = "Calvidor Previsora";
                        BDPrev.leerConfig();
                        BDPrev.leerRegionEmpresa();
                    }

                    if (BD.aplicacion.ToLower() == "trans")
                    {
                        try
                        {
                            // Icons are loaded from the icon folder under the executable's
                            // directory. Any failure is swallowed, so the form and tray keep the
                            // icon embedded in the resources.
                            BD.nombreIcono = "trans.ico";
                            this.Icon = new Icon(Application.StartupPath + "\\icon\\" + BD.nombreIcono);
                            notifyIcon1.Icon = Icon;
                        }
                        catch
                        {

                        }

                        notifyIcon1.Text = "Calvidor MinTrans";
                        BDTrans.eliminadoLog = false;
                        BDTrans.leerConfig();
                    }

                    if (BD.aplicacion.ToLower() == "sicom")
                    {
                        notifyIcon1.Text = "Calvidor Sicom";
                        BD.idMultipedidoUltimo = 0;
                        // Caches the multipedido setting once at load time; enviar chooses between
                        // the simple and multi-order flows by testing it for 0.
                        BD.multipedido = Errores.BDDevolverConfiguracionMultipedido();
                    }

                    if (BD.aplicacion.ToLower() == "satrack")
                    {
                        notifyIcon1.Text = "Calvidor Satrack";
                        BDSatrack.leerConfig();
                    }

                    if (BD.aplicacion.ToLower() == "repdoc")
                    {
                        notifyIcon1.Text = "Calvidor Documentos";
                        // repdoc uses its own two-item tray menu, Mostrar and Salir, and opens the
                        // documents window straight away at startup.
                        notifyIcon1.ContextMenuStrip = contextMenuStripDocumentos;

                        try
                        {
                            BD.nombreIcono = "doc.ico";
                            this.Icon = new Icon(Application.StartupPath + "\\icon\\" + BD.nombreIcono);
                            notifyIcon1.Icon = Icon;
                        }
                        catch
                        {

                        }

                        BDAlarmas.leerConfigEmail();

                        FormDocumentosPrincipal formDocumentos = new FormDocumentosPrincipal();
                        formDocumentos.Show();
                    }

                    if (BD.aplicacion.ToLower() == "alarmas")
                    {

                        try
                        {
                            BD.nombreIcono = "alarma.ico";
                            this.Icon = new Icon(Application.StartupPath + "\\icon\\" + BD.nombreIcono);
                            notifyIcon1.Icon = Icon;
                        }
                        catch
                        {

                        }

                        notifyIcon1.Text = "Calvidor Alarmas";
                        // In alarm mode the history and configuration items stay disabled until
                        // autenticarToolStripMenuItem_Click reports a successful login.
                        notifyIcon1.ContextMenuStrip = contextMenuStripEmail;
                        historialDeAlarmasToolStripMenuItem.Enabled = false;
                        configurarMenuToolStripMenuItem.Enabled = false;
                        BDAlarmas.leerConfigEmail();
                        // A 1000 ms interval makes the first alarm check happen about one second
                        // after the timer starts, instead of waiting for BD.tiempoEnvio.
                        timer1.Interval = 1000;//primer envio

                        // This only logs when the last run date equals the scheduled date and both
                        // are today; the actual skip decision is made again in enviar.
                        if (BDAlarmas.fechaUltEjecucion.Date == BDAlarmas.fechaEjecucion.Date && BDAlarmas.fechaEjecucion.Date == DateTime.Now.Date)
                        {
                            BD.listaSucesos.Add("Ya fue ejecutado hoy (inicio)");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error en aplicación " + BD.aplicacion.ToLower() + ". Detalle del error: " + ex.Message);
            }

            licenciaOK = true;

            if (!licenciaOK) licenciaOK = BD.VerificarLic(BD.aplicacion);

            // When appOculta is false the timer stays off after loading. It stays off until
            // something sets Enabled, for example a menu handler after its dialog closes.
            if (BD.appOculta)
            {
                timer1.Enabled = true;
            }
        }

        /// <summary>
        /// Shows a throttled balloon. For example, with the last balloon at 10:00, a call at 10:02
        /// does nothing, and a call at 10:04 shows the balloon and moves the mark to 10:04.
        /// </summary>
        private void mostrarMensajeEnviando()
        {
            try
            {
                if (DateTime.Now.Subtract(tiempoEnvioAnterior).TotalMinutes >3)
                {
                    tiempoEnvioAnterior = DateTime.Now;
                    mostrarNotificacion("", "Iniciando verificaciones para comenzar envío...", "");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Performs one send pass for the configured application. Each branch reports through
        /// BD.listaSucesos or BD.mensajeRespuesta, and BD.cantPedidosEnviar and BD.cantProcesando
        /// are reset first so the tick's interval rules see only this pass's counts.
        /// </summary>
        private void enviar()
        {
            try
            {
                BD.mensajeRespuesta = "";

                BD.cantPedidosEnviar = 0;
                BD.cantProcesando = 0;

                // Every pass clears the alarm-menu authentication, so a login made from the alarm
                // menu lasts only until the next pass.
                BDAlarmas.autenticado = false;

                if (BD.aplicacion.ToLower() == "previsora")
                {
                    BD.listaSucesos.Add("<----------- Previsora ---------->");
                    BDPrev.leerConfig();

                    mostrarMensajeEnviando();
                    BD.listaSucesos.Add("----------- Comenzado proceso de envío ------------------------------------------------------------");

                    AgentePrev.enviarManifiesto(ref BD.mensajeRespuesta);
                }

                if (BD.aplicacion.ToLower() == "trans")
                {
                    // Old trans logs are pruned on days 1, 5, 10, 15, 20 and 25 of the month.
                    // Nothing here limits it to once a day, so it runs on every tick during those
                    // days.
                    if (DateTime.Now.Day==1 || DateTime.Now.Day == 5 || DateTime.Now.Day == 10 || DateTime.Now.Day == 15 || DateTime.Now.Day == 20 || DateTime.Now.Day == 25)
                    {
                       BDTrans.eliminarLogViejoMax();
                    }

                    mostrarMensajeEnviando();
                    AgenteTrans.consumirWS();

                }

                if (BD.aplicacion.ToLower() == "sicom")
                {
                    //verificar si el cliente usara multipedido
                    if (BD.multipedido == 0)
                    {
                        // ejecucion de como se encontraba antes
                        
                        BD.listaSucesos.Add("----- comenzando pedidos simples ------");

                        // The four operations run in order: annul, reject, accept, dispatch. Each
                        // has its own try, so a failure in one does not stop the next, and its
                        // exception is discarded without any log entry.
                        try
                        {
                            Agentes.AnularOP(ref BD.mensajeRespuesta);
                        }
                        catch { }

                        try
                        {
                            Agentes.RechazarOP(ref BD.mensajeRespuesta);
                        }
                        catch { }

                        try
                        {
                            Agentes.AceptarOP(ref BD.mensajeRespuesta);
                        }
                        catch { }

                        try
                        {
                            Agentes.DespacharOP(ref BD.mensajeRespuesta);
                        }
                        catch { }

                    }
                    else
                    {
                        //Ejecucion multipedido
                        try
                        {
                            AgentesMultipedido.ProcesarOPMultipedido(ref BD.mensajeRespuesta);
                            timer1.Interval = 0;
                        }
                        catch { }
                    }
                }

                if (BD.aplicacion.ToLower() == "satrack")
                {
                    mostrarMensajeEnviando();
                    BD.listaSucesos.Add("----------- Comenzado proceso de envío ------------------------------------------------------------");

                    AgenteSatrack.enviar(ref BD.mensajeRespuesta);
                }

                if (BD.aplicacion.ToLower() == "alarmas")
                {
                    // Turning off both interval adjustments keeps the timer tick from overriding
                    // the intervals this branch sets.
                    BD.tiempoAutoregulado = false;
                    BD.aumentarTiempoEnvio = false;

                    BDAlarmas.leerConfigEmail();

                    // Processing happens only when the alarm has not yet run on its scheduled date
                    // and that date is today. For example, if it is scheduled today at 08:00 and
                    // last ran yesterday, the alarms are processed; if the last run was earlier
                    // today, the interval just becomes two minutes.
                    if (BDAlarmas.fechaUltEjecucion.Date != BDAlarmas.fechaEjecucion.Date && BDAlarmas.fechaEjecucion.Date == DateTime.Now.Date)
                    {
                        BD.listaSucesos.Add("No se ha ejecutado la alarma");

                        if (!(BDAlarmas.enviarAlEjecutarse))
                        {
                            BD.listaSucesos.Add("Enviar al ejecutarse = false");

                            // Without "send on start", the alarm is polled every minute until its
                            // scheduled time has passed.
                            timer1.Interval = 60000;

                            if (BDAlarmas.fechaEjecucion < DateTime.Now)
                            {
                                BD.listaSucesos.Add("Procesando alarmas...");
                                // Closing the alarm menu also raises its Closed event, and the
                                // contextMenuStripEmail_Closed handler sets the timer to enabled.
                                contextMenuStripEmail.Close();

                                mostrarMensajeEnviando();

                                procesarAlarmas();
                            }
                        }
                        else
                        {
                            BD.listaSucesos.Add("Procesando alarmas...");
                            procesarAlarmas();
                        }
                    }
                    else
                    {
                        BD.listaSucesos.Add("Ya se ejecutó hoy (ejecutado = true)");
                        timer1.Interval = 120000;
                    }


                    // The email log is saved after every alarm pass, whether or not alarms were
                    // processed.
                    ClaseAlarmas.guardarLogEmail();
                }

                // Any message gathered during the pass is shown once as a balloon and then
                // cleared, so it is never repeated on the next pass.
                if (BD.mensajeRespuesta != "") mostrarNotificacion("", BD.mensajeRespuesta, "");
                BD.mensajeRespuesta = "";
            }
            catch (Exception ex)
            {
                // Any exception that escapes a branch is logged and ends the pass; the tick still
                // recomputes the interval and restarts the timer.
                BD.listaSucesos.Add("Error en envío de " + BD.aplicacion.ToLower() + ". Detalle del error: " + ex.Message);
            }
        }

        /// <summary>
        /// The timer is disabled for the whole handler and re-enabled at the end. Interval changes
        /// made during the pass therefore count from that restart, and a modal dialog that pumps
        /// messages cannot trigger a nested tick.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Enabled = false;

            // The configuration is reread on every tick, so changes to config.xml, such as the
            // enable flag, take effect without a restart.
            BD.leerConfigXML();

            licenciaOK = true;

            if (licenciaOK)
            {
                if (BD.habilitadoEnvio)
                {
                    enviar();
                }
                else
                {
                    timer1.Interval = 60000;
                    string s = "El envío no está habilitado. Se habilita en el archivo config.xml estableciendo el valor 1";
                    BD.listaSucesos.Add(s);
                }
            }
            
            #region tiempoRangoEnvioAutoregulado
            // The cascade is order-dependent and the last matching rule wins. For example, with 40
            // pending and 0 processing, the rules give 20000 then 5000, and 40 is not under 30, so
            // 5000 stays. With 20 pending and 5 processing, the rules give 20000 and then 30000
            // from the final rule. With 0 and 0, the final rule also gives 30000.
            try
            {
                if (BD.tiempoAutoregulado)
                {
                    //pedidos a enviar
                    if (BD.cantPedidosEnviar > 10) timer1.Interval = 20000;
                    if (BD.cantPedidosEnviar > 30) timer1.Interval = 5000;
                    if (BD.cantPedidosEnviar <= 10) timer1.Interval = 30000;
                    if (BD.cantPedidosEnviar <= 2) timer1.Interval = 120000;

                    //si no hay pedidos
                    if (BD.cantPedidosEnviar == 0)
                        timer1.Interval = 180000;

                    if (BD.cantPedidosEnviar - BD.cantProcesando < 30 && BD.cantProcesando < 50) timer1.Interval = 30000;
                }
            }
            catch { }
            #endregion
            #region tiempoRangoEnvioAumentado
            // Runs after autoregulation, so it takes precedence: the interval becomes at least
            // three minutes. The flag is cleared so only this one tick is stretched this way.
            if (BD.aumentarTiempoEnvio)
            {
                if (timer1.Interval < 180000) timer1.Interval = 180000;
                BD.aumentarTiempoEnvio = false;
                BD.listaSucesos.Add("Aumentado tiempo de envío por problemas en el RNDC. ");
                
            }
            #endregion

            // The event list is saved once per tick, after every branch above has added its
            // entries.
            BD.guardarSucesos();

            if (!licenciaOK)
            {
                mostrarNotificacion("", "Licencia sin registrar o no válida. Verifique archivo Log.txt", "E");
                timer1.Interval = 20000;
            }

            if (BD.cerrarAlTerminar)
            {
                mostrarNotificacion("", "Está configurado que el sistema se cierre al terminar el envío.", "W");
                // The sleep blocks the UI thread for five seconds, which leaves the warning
                // balloon visible before the form closes.
                System.Threading.Thread.Sleep(5000);
                this.Close();
            }

            timer1.Enabled = true;
        }

        /// <summary>
        /// Handles the Salir item of the default tray menu. The logs are saved before Close, and
        /// the timer is re-enabled afterwards whether or not the user confirms.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            timer1.Enabled = false;

            if (MessageBox.Show("Seguro que desea cerrar la aplicación?", "Confirmación", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                BD.guardarSucesos();
                ClaseAlarmas.guardarLogEmail();
                Close();
            }

            timer1.Enabled = true;
        }

        /// <summary>
        /// Recording the run time and persisting it makes the date check in enviar treat today's
        /// alarm as done. The two-minute interval applies until that check runs again.
        /// </summary>
        private void procesarAlarmas()
        {
            BD.listaSucesos.Add("Comenzando procesamiento de alarmas...");
            ClaseAlarmas.procesarAlarmas();

            BDAlarmas.fechaUltEjecucion = DateTime.Now;
            BDAlarmas.actualizarConfigEmail();

            timer1.Interval = 120000;
        }

        private void Conexion_Click(object sender, EventArgs e)
        {
            timer1.Enabled = false;
            frmConectarBD frm = new frmConectarBD() { };
            frm.ShowDialog();
            timer1.Enabled = true;
        }

        /// <summary>
        /// After the dialog closes, BD.tiempoEnvio is applied again as the interval, replacing
        /// whatever value the send logic or the tick rules last set.
        /// </summary>
        private void toolStripMenuItem1_Click_1(object sender, EventArgs e)
        {
            timer1.Enabled = false;
            FormIntentos frm = new FormIntentos();
            frm.ShowDialog();
            timer1.Interval = Convert.ToInt32(BD.tiempoEnvio);
            timer1.Enabled = true;
        }

        private void consultaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            timer1.Enabled = false;
            FormConsulta frm = new FormConsulta();
            frm.ShowDialog();
            timer1.Enabled = true;
        }

        /// <summary>
        /// An empty title falls back to the product name and empty text to a default message. Type
        /// "W" gives a warning icon, "E" gives an error icon, and anything else gives info. A null
        /// argument throws inside the try, so no balloon is shown.
        /// </summary>
        public void mostrarNotificacion(string titulo, string texto, string tipo)
        {
            try
            {
                if (titulo.Length == 0) titulo = Application.ProductName;
                if (texto.Length == 0) texto = "En ejecución...";

                notifyIcon1.BalloonTipTitle = titulo;
                notifyIcon1.BalloonTipText = texto;
                notifyIcon1.BalloonTipIcon = ToolTipIcon.Info;
                if (tipo == "W") notifyIcon1.BalloonTipIcon = ToolTipIcon.Warning;
                if (tipo == "E") notifyIcon1.BalloonTipIcon = ToolTipIcon.Error;
                notifyIcon1.ShowBalloonTip(2000);
            }
            catch
            {
            }
        }


        /// <summary>
        /// Disposing the tray icon removes it from the notification area as the form closes.
        /// </summary>
        private void frmAgentes_FormClosing(object sender, FormClosingEventArgs e)
        {
            notifyIcon1.Dispose();
        }
        #endregion

        /// <summary>
        /// Handles the "Base de Datos" item of the alarm menu, opening the same connection dialog
        /// as Conexion_Click.
        /// </summary>
        private void configurarCorreoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            timer1.Enabled = false;
            frmConectarBD frm = new frmConectarBD() { };
            frm.ShowDialog();

            timer1.Enabled = true;
        }

        private void configurarCorreoToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            timer1.Enabled = false;

            FormConfigCorreo frm = new FormConfigCorreo();
            frm.ShowDialog();

            BD.guardarSucesos();
            ClaseAlarmas.guardarLogEmail();

            timer1.Enabled = true;
        }

        /// <summary>
        /// Unlike the default menu's Salir, this ends the whole application with Application.Exit
        /// and re-enables the timer only when the user declines.
        /// </summary>
        private void cerrarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            timer1.Enabled = false;

            if (MessageBox.Show("Seguro que desea cerrar la aplicación?", "Confirmación", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                BD.guardarSucesos();
                ClaseAlarmas.guardarLogEmail();
                Application.Exit();
            }
            else
                timer1.Enabled = true;
        }

        private void alarmasToolStripMenuItem_Click(object sender, EventArgs e)
        {
            timer1.Enabled = false;

            FormConfigAlarmas frm = new FormConfigAlarmas();
            frm.ShowDialog();

            BD.guardarSucesos();
            ClaseAlarmas.guardarLogEmail();

            timer1.Enabled = true;
        }

        /// <summary>
        /// Handles the "Historial de alarmas" item of the alarm menu.
        /// </summary>
        private void historialDeEnvíosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            timer1.Enabled = false;

            FormHistorial frm = new FormHistorial();
            frm.ShowDialog();

            BD.guardarSucesos();
            ClaseAlarmas.guardarLogEmail();

            timer1.Enabled = true;
        }

        /// <summary>
        /// Toggles the alarm menu session. If no password is stored, the user is sent to set one
        /// instead of logging in. A successful login enables the protected items and reopens the
        /// menu so they can be used at once. Logging out clears both the authenticated and
        /// administrator flags.
        /// </summary>
        private void autenticarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            timer1.Enabled = false;

            if (!BDAlarmas.autenticado)
            {
                if (BD.passwordUsuario == "")
                {
                    FormCambiarPass frmCambiar = new FormCambiarPass();
                    frmCambiar.ShowDialog();
                }
                else
                {
                    FormLogin frm = new FormLogin();
                    frm.ShowDialog();

                    if (BDAlarmas.autenticado)
                    {
                        autenticarToolStripMenuItem.Text = "Cerrar Sesión";
                        historialDeAlarmasToolStripMenuItem.Enabled = true;
                        configurarMenuToolStripMenuItem.Enabled = true;
                        contextMenuStripEmail.Show();
                    }
                }
            }
            else
            {
                BDAlarmas.autenticado = false;
                BDAlarmas.administrador = false;
                autenticarToolStripMenuItem.Text = "Autenticar";
                historialDeAlarmasToolStripMenuItem.Enabled = false;
                configurarMenuToolStripMenuItem.Enabled = false;

                MessageBox.Show("Cerró la sesión correctamente.", "Sesión cerrada", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // A menu reopened after login keeps the timer paused until its Closed handler.
            timer1.Enabled = !contextMenuStripEmail.Visible;
        }

        private void cambiarContraseñaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            timer1.Enabled = false;

            FormCambiarPass frmCambiar = new FormCambiarPass();
            frmCambiar.ShowDialog();

            BD.guardarSucesos();
            ClaseAlarmas.guardarLogEmail();

            timer1.Enabled = true;
        }

        /// <summary>
        /// The timer is paused while the alarm menu is open, so a tick cannot run while the user is
        /// choosing an item.
        /// </summary>
        private void contextMenuStripEmail_Opened(object sender, EventArgs e)
        {
            timer1.Enabled = false;
        }

        private void contextMenuStripEmail_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            timer1.Enabled = true;
        }

        private void salirToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Each click creates and shows a new documents window; windows that are already open are
        /// not reused.
        /// </summary>
        private void mostrarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormDocumentosPrincipal formDocumentos = new FormDocumentosPrincipal();
            formDocumentos.Show();
        }

        private void buttonCerrar_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
    }
}
