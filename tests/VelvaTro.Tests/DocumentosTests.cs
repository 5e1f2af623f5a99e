/*
 * Drives document sending end to end. Preparar builds a repdoc database with one document type FV
 * whose customer query reads a test table, points emailClass at the local SMTP server of
 * Servidores, and places an empty Factura.rpt. The tests then send through the main window,
 * through FormDocumentos directly, through the resend of FormLogEnvio, and for payroll. Afterwards
 * they check the mail files that arrived and the rows written to rep_log_rep. Correos and Pdf read
 * what was delivered, and CerrandoMensajes closes modal windows so no test blocks on a dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace VelvaTro.Tests
{
    [Collection("Servidores")]
    public class DocumentosTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own 8-character tag.
        /// Addresses built with it do not match mails that earlier runs left in the shared mail
        /// folder.
        /// </summary>
        string marca = Guid.NewGuid().ToString("N").Substring(0, 8);

        void Preparar()
        {
            Servidores.NuevaBD("repdoc");
            // La cuenta de correo que BDAlarmas.leerConfigEmail deja en emailClass.
            emailClass.servidor = "127.0.0.1";
            emailClass.puerto = Servidores.PuertoSmtp;
            emailClass.ssl = false;
            emailClass.remitente = "documentos@empresa.test";
            // An empty file is enough for the report to be found by name. A report file that is
            // missing shows up as "No existe el reporte" in the second test.
            File.WriteAllText(Path.Combine(Application.StartupPath, "Documentos", "Factura.rpt"), "");
            Servidores.Ejecutar("insert into companias (idCia, compania) values ('01', 'Empresa')");
            Servidores.Ejecutar("create table clientes_prueba (numero int, nit varchar(20), nombre varchar(100), email varchar(100), periodo varchar(10))");
            // parametros lists the report parameters Cliente and Desde, and parametrosGen their
            // sources cliente and ini. The PDF later shows these as the customer's nit and the
            // start of the range. selectCliente keeps customers numbered from @ini to @fin.
            Servidores.Ejecutar("insert into rep_tiposdoc (codigo, nombre, parametros, parametrosGen, formulas, asuntoCorreo, cuerpoCorreo, selectCliente, selectMin, selectMax, nombreFormatoCR, documento) " +
                "values ('FV', 'Factura de venta', 'Cliente,Desde', 'cliente,ini', 'FPIE', 'Su factura', 'Adjuntamos su factura.', 'select nit, nombre, email from clientes_prueba where numero between @ini and @fin', '', '', 'Factura.rpt', 1)");
        }

        string Cliente(int numero, string nit, string email, string periodo = "")
        {
            // Values are concatenated into the SQL. The name becomes "Cliente " plus the nit, and
            // the email is returned for use with Correos.
            Servidores.Ejecutar("insert into clientes_prueba values (" + numero + ", '" + nit + "', 'Cliente " + nit + "', '" + email + "', '" + periodo + "')");
            return email;
        }

        /// <summary>Los correos que recibió el servidor SMTP para la dirección.</summary>
        static List<string> Correos(string direccion)
        {
            string carpeta = Path.Combine(Servidores.CarpetaCorreo, "new");
            // A message counts for an address when its text contains "To: " followed by that
            // address. A partial address such as "tres" plus the tag therefore also matches.
            return !Directory.Exists(carpeta) ? new List<string>() : Directory.GetFiles(carpeta).Select(File.ReadAllText).Where(c => c.Contains("To: " + direccion)).ToList();
        }

        /// <summary>El texto del pdf adjunto al correo.</summary>
        static string Pdf(string correo)
        {
            // The lazy match jumps from the first application/pdf header to the blank line after
            // it, then captures the base64 lines that follow. Line breaks are stripped before
            // decoding, and the bytes are read as ASCII so the PDF text can be searched.
            Match m = Regex.Match(correo, "application/pdf.*?\r?\n\r?\n([A-Za-z0-9+/=\r\n]+)", RegexOptions.Singleline);
            return Encoding.ASCII.GetString(Convert.FromBase64String(m.Groups[1].Value.Replace("\r", "").Replace("\n", "")));
        }

        /// <summary>Ejecuta la acción cerrando las ventanas modales (MessageBox, vista previa) que abra.</summary>
        static List<string> CerrandoMensajes(Action accion)
        {
            List<string> cerradas = new List<string>();
            // A WinForms timer ticks only while the UI thread pumps messages, which a modal
            // dialog's own loop does. Every 200 ms it closes whatever modal form accion has
            // opened.
            Timer t = new Timer { Interval = 200 };
            // OpenForms is copied first because closing a form changes that collection while it is
            // being enumerated.
            t.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) if (f.Modal) { cerradas.Add(f.GetType().Name); f.Close(); } };
            t.Start();
            accion();
            t.Dispose();
            return cerradas;
        }

        static void Seleccion(int numIni, int numFin)
        {
            // Fills BD's static selection before enviarDoc: types loaded, posLista 0, company 01
            // and the number range. Dates, customer and format are cleared because the static
            // values would otherwise carry over from earlier tests.
            BDDocumentos.llenarListTipoDocFromBD(true);
            BD.posLista = 0; BD.idCia = "01"; BD.numIni = numIni; BD.numFin = numFin;
            BD.fechaIni = ""; BD.fechaFin = ""; BD.idCliente = ""; BD.nombreFormato = "";
        }

        static logRepClase LogVacio()
        {
            // enviarDoc and enviarNomina take this record by ref and write into it, as log.error
            // shows later.
            return new logRepClase(0, "", "", "", DateTime.Today, 0, false, "", false, 0, "", "", "", "", 0);
        }

        [Fact]
        public void EnviaDesdeLaVentanaPrincipalUnPdfPorCorreoACadaClienteDelRango()
        {
            Preparar();
            string uno = Cliente(1, "900", "uno" + marca + "@cliente.test");
            string dos = Cliente(2, "901", "dos" + marca + "@cliente.test");
            // Number 30 lies outside the range 1 to 10 entered below, so this customer must
            // receive nothing.
            string fuera = Cliente(30, "902", "fuera" + marca + "@cliente.test");

            // Como frmAgentes en modo repdoc.
            FormDocumentosPrincipal ventana = new FormDocumentosPrincipal();
            ventana.Show();
            ventana.Controls.Find("textBoxNumIni", true)[0].Text = "1";
            ventana.Controls.Find("textBoxNumFin", true)[0].Text = "10";
            // La vista previa muestra el documento del primer cliente sin enviar nada.
            Assert.Equal(new[] { "FormImpPrueba" }, CerrandoMensajes(() => ((Button)ventana.Controls.Find("buttonVistaPrevia", true)[0]).PerformClick()));
            Assert.Empty(Correos(uno));
            Assert.Equal(0, Convert.ToInt32(Servidores.Escalar("select count(*) from rep_log_rep")));
            CerrandoMensajes(() => ((Button)ventana.Controls.Find("buttonEnviar", true)[0]).PerformClick());
            ventana.Close();

            Assert.Single(Correos(uno));
            Assert.Single(Correos(dos));
            Assert.Empty(Correos(fuera));
            string pdf = Pdf(Correos(dos)[0]);
            Assert.StartsWith("%PDF-", pdf);
            Assert.Contains("Factura.rpt", pdf);
            Assert.Contains("Parameter Cliente = 901", pdf);
            Assert.Contains("Parameter Desde = 1", pdf);
            Assert.Contains("Formula FPIE = 'DOCUMENTO ENVIADO POR CORREO ELECTRONICO'", pdf);
            DataTable log = Servidores.Tabla("select id_cliente, email_cliente, enviado, filtros from rep_log_rep order by id_cliente");
            Assert.Equal(2, log.Rows.Count);
            Assert.Equal(dos, log.Rows[1]["email_cliente"]);
            Assert.All(log.Rows.Cast<DataRow>(), f => Assert.True((bool)f["enviado"]));
            // The first row's filter string holds type FV, company 01 and range 1 to 10. The
            // resend test stores this same string.
            Assert.Equal("1;FV;01;1;10;;", log.Rows[0]["filtros"]);
        }

        [Fact]
        public void ClienteSinCorreoQuedaNoEnviadoYReporteInexistenteNoEnviaNada()
        {
            Preparar();
            // Customer 1 has an empty email address.
            Cliente(1, "900", "");
            string dos = Cliente(2, "901", "dos" + marca + "@cliente.test");
            // A list with one malformed address is not a valid address either.
            string tres = Cliente(3, "902", "tres" + marca + "@cliente.test, sin-arroba");
            Seleccion(1, 10);
            int resultado = 0;
            logRepClase log = LogVacio();

            new FormDocumentos().enviarDoc(true, 1, ref resultado, ref log);

            // There are three log rows in id order: 900 without an address, 901 sent, and 902 with
            // an address list that is rejected.
            Assert.Equal(0, resultado);
            Assert.Single(Correos(dos));
            DataTable filas = Servidores.Tabla("select id_cliente, enviado, error from rep_log_rep order by id_cliente");
            Assert.False((bool)filas.Rows[0]["enviado"]);
            Assert.Contains("no tiene un correo", filas.Rows[0]["error"].ToString());
            Assert.True((bool)filas.Rows[1]["enviado"]);
            Assert.False((bool)filas.Rows[2]["enviado"]);
            Assert.Contains("no tiene un correo", filas.Rows[2]["error"].ToString());
            Assert.Empty(Correos("tres" + marca));

            // La compañía elige formato (TiposDocCons 'select') y el de sys_fmtdoc no existe.
            Servidores.Ejecutar("insert into TiposDocCons (idDoc, idCia, formato) values ('FV', '01', 'select')");
            // Carta.rpt is never created by Preparar, so nothing is mailed and no log row is
            // added, keeping the count at 3.
            Servidores.Ejecutar("insert into sys_fmtdoc (IdForma, idDoc, Descripcion, Formato) values (1, 'FV', 'Carta', 'Carta.rpt')");
            resultado = 0;
            new FormDocumentos().enviarDoc(true, 1, ref resultado, ref log);

            Assert.Equal(0, resultado);
            Assert.Contains("Carta.rpt", log.error);
            Assert.Contains(BD.listaSucesos, s => s.StartsWith("No existe el reporte"));
            Assert.Single(Correos(dos));
            Assert.Equal(3, Convert.ToInt32(Servidores.Escalar("select count(*) from rep_log_rep")));
        }

        [Fact]
        public void ElReenvioDelLogSoloEnviaLosFallidosYLosMarcaEnviados()
        {
            Preparar();
            string uno = Cliente(1, "900", "uno" + marca + "@cliente.test");
            string dos = Cliente(2, "901", "dos" + marca + "@cliente.test");
            // Two earlier sends are logged: 900 marked sent and 901 marked failed, both with the
            // FV selection in filtros.
            BDDocumentos.insert_updateLogRep(new logRepClase(0, "900", uno, "Cliente 900", DateTime.Today, 1, true, "Correo enviado", false, 1, "", "1;FV;01;1;10;;", "Factura.rpt", "", 0), "I");
            BDDocumentos.insert_updateLogRep(new logRepClase(0, "901", dos, "Cliente 901", DateTime.Today, 1, false, "Error enviando correo", false, 1, "", "1;FV;01;1;10;;", "Factura.rpt", "", 0), "I");

            FormLogEnvio registro = new FormLogEnvio();
            registro.Show();
            // The click handler is private, so it is invoked through reflection with a null
            // sender.
            CerrandoMensajes(() => typeof(FormLogEnvio).GetMethod("buttonReenviar_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(registro, new object[] { null, EventArgs.Empty }));
            registro.Close();

            Assert.Empty(Correos(uno));
            Assert.Single(Correos(dos));
            DataTable filas = Servidores.Tabla("select enviado, error from rep_log_rep order by id_cliente");
            Assert.Equal(2, filas.Rows.Count);
            Assert.All(filas.Rows.Cast<DataRow>(), f => Assert.True((bool)f["enviado"]));
            // The resent row keeps its old error text, with a prefix added in front.
            Assert.StartsWith("(Reenviando correctamente) Error enviando correo", filas.Rows[1]["error"].ToString());
        }

        [Fact]
        public void LaNominaSeEnviaALosEmpleadosDelPeriodo()
        {
            Preparar();
            // Both rows have number 0, so only periodo tells the two employees apart.
            string del = Cliente(0, "800", "nomina" + marca + "@cliente.test", "20240103");
            string otro = Cliente(0, "801", "otro" + marca + "@cliente.test", "20240203");
            Servidores.Ejecutar("insert into rep_tiposdoc_nom (codigo, nombre, parametros, parametrosGen, asuntoCorreo, cuerpoCorreo, selectCliente, nombreFormatoCR) " +
                "values ('NOM', 'Desprendible de nómina', 'Empleado,Mes', 'cliente,mes', 'Su desprendible', 'Adjunto.', 'select nit, nombre, email from clientes_prueba where periodo = ''@periodo''', 'Factura.rpt')");
            BD.idCliente = ""; BD.nombreFormato = "";
            // periodoNomina selects the employee, and mesNomina appears in the PDF as the Mes
            // parameter.
            BD.periodoNomina = "20240103"; BD.mesNomina = "03";
            int resultado = 0;
            logRepClase log = LogVacio();

            new FormDocumentos().enviarNomina(true, ref resultado, ref log);

            Assert.Equal(1, resultado);
            Assert.Empty(Correos(otro));
            Assert.Contains("Parameter Mes = 03", Pdf(Correos(del).Single()));
            DataTable fila = Servidores.Tabla("select id_cliente, enviado, filtros, documento from rep_log_rep");
            Assert.Equal("800", fila.Rows.Cast<DataRow>().Single()["id_cliente"]);
            Assert.Equal("20240103", fila.Rows[0]["filtros"]);
            // Payroll rows are logged with documento 4, while FV is configured with documento 1.
            Assert.Equal(4, Convert.ToInt32(fila.Rows[0]["documento"]));
        }
    }
}
