/*
 * Drives the alarm mailer end to end against a fresh database and a local SMTP server. Preparar
 * stores the mail configuration, creates a due-date table, one alarm and its recipients, and
 * empties the mail drop folder. Tick repeats the scheduler's date check before procesarAlarmas.
 * Correos then reads back what the server received, and log_alarma or log_alarma_prop are queried
 * for what was recorded. Mensaje lets the login form test close the dialog that a click opens.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace VelvaTro.Tests
{
    /// <summary>
    /// xUnit runs tests in one collection one at a time, which these need because they share static
    /// BDAlarmas, emailClass and BD fields, the database and the mail folder.
    /// </summary>
    [Collection("Servidores")]
    public class AlarmasTests
    {
        /// <summary>Un tick de frmAgentes.enviar en modo alarmas (con su procesarAlarmas).</summary>
        static void Tick()
        {
            BDAlarmas.leerConfigEmail();
            // Preparar leaves fechaUltEjecucion at MinValue and fechaEjecucion at today's
            // midnight. The dates differ, the scheduled day is today and midnight is already past,
            // so the first Tick runs even when enviarAlEjecutarse is false.
            if (BDAlarmas.fechaUltEjecucion.Date != BDAlarmas.fechaEjecucion.Date && BDAlarmas.fechaEjecucion.Date == DateTime.Now.Date
                && (BDAlarmas.enviarAlEjecutarse || BDAlarmas.fechaEjecucion < DateTime.Now))
            {
                ClaseAlarmas.procesarAlarmas();
                // Recording today as the last run makes any later Tick on the same day fail the
                // first date test.
                BDAlarmas.fechaUltEjecucion = DateTime.Now;
                BDAlarmas.actualizarConfigEmail();
            }
        }

        /// <summary>
        /// BD nueva en modo alarmas; la cuenta de correo apunta al servidor SMTP; una alarma
        /// (columna fecha 1) sobre la tabla venc con los vencimientos dados en días desde hoy, y sus
        /// destinatarios.
        /// </summary>
        static void Preparar(bool enviarAlEjecutarse, int diasAviso, int diasRep, int cantRep, int[] vencimientos, params string[] destinatarios)
        {
            Servidores.NuevaBD("alarmas");
            BDAlarmas.logEmail = new List<string>();
            emailClass.remitente = "alarmas@prueba.local";
            emailClass.servidor = "127.0.0.1";
            emailClass.puerto = Servidores.PuertoSmtp;
            emailClass.ssl = false;
            BDAlarmas.fechaEjecucion = DateTime.Today;
            BDAlarmas.fechaUltEjecucion = DateTime.MinValue;
            BDAlarmas.enviarAlEjecutarse = enviarAlEjecutarse;
            // The assertion message lists BD.listaSucesos to show why saving failed.
            Assert.True(BDAlarmas.actualizarConfigEmail(), string.Join(" | ", BD.listaSucesos));
            // Cleared after saving, so only the saved configuration can carry the SMTP server and
            // port into Tick.
            emailClass.servidor = "";
            emailClass.puerto = 25;

            Servidores.Ejecutar("create table venc (placa varchar(10), vence datetime)");
            foreach (int d in vencimientos)
                Servidores.Ejecutar("insert into venc values ('P" + d + "', " + Fecha(d) + ")");
            // The recipient and log rows in these tests refer to this alarm as id 1, the first row
            // of the new database's alarma table.
            Servidores.Ejecutar("insert into alarma (nombre, dias_aviso, sql, dias_rep, cant_rep, asunto, encab, pie, columna_fecha, inactivo, sqlProp) values ('SOAT', " +
                diasAviso + ", 'select placa, vence from venc order by vence', " + diasRep + ", " + cantRep + ", 'Vencimientos SOAT', 'Encabezado', 'Pie', 1, 0, '')");
            // Recipients get ids in the order given, so id 2 is the second address.
            foreach (string d in destinatarios)
                Servidores.Ejecutar("insert into destinatario_alarma (id_alarma, nombre, email, inactivo) values (1, 'Dest', '" + d + "', 0)");
            // The folder holds every mail the server has received, so it is emptied to leave
            // Correos only this test's messages.
            string nuevos = Path.Combine(Servidores.CarpetaCorreo, "new");
            if (Directory.Exists(nuevos))
                foreach (string f in Directory.GetFiles(nuevos))
                    File.Delete(f);
        }

        static string Fecha(int dias)
        {
            // For example, Fecha(-1) gives yesterday at 00:00:00.000 as a quoted SQL literal.
            return "'" + DateTime.Today.AddDays(dias).ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";
        }

        /// <summary>Los correos que recibió el servidor SMTP: cabeceras y cuerpo decodificado.</summary>
        static List<string> Correos()
        {
            string nuevos = Path.Combine(Servidores.CarpetaCorreo, "new");
            if (!Directory.Exists(nuevos))
                return new List<string>();
            // Headers run up to the first blank line and the body after it is base64 text decoded
            // as UTF-8. A file with no "\n\n" makes Substring throw.
            return Directory.GetFiles(nuevos).Select(f => File.ReadAllText(f)).Select(t =>
                t.Substring(0, t.IndexOf("\n\n")) + Encoding.UTF8.GetString(Convert.FromBase64String(t.Substring(t.IndexOf("\n\n"))))).ToList();
        }

        [Fact]
        public void AlarmaEnviaUnCorreoHtmlPorDestinatarioConLosTresGruposYLoRegistra()
        {
            // With dias_aviso 5, P5 lands in the "dentro de" group, P2 in "en menos de" and P8 in
            // a third group, while -1 and 20 are expected in none.
            Preparar(true, 5, 3, 2, new[] { -1, 2, 5, 8, 20 }, "uno@prueba.local", "dos@prueba.local");
            // Braces in the header are text, not format items.
            Servidores.Ejecutar("update alarma set encab = 'Encabezado <style>td {color: red}</style>'");

            Tick();

            List<string> correos = Correos();
            Assert.Equal(2, correos.Count);
            foreach (string destino in new[] { "uno@prueba.local", "dos@prueba.local" })
            {
                string correo = correos.Single(c => c.Contains("X-RcptTo: " + destino));
                Assert.Contains("Content-Type: text/html", correo);
                Assert.Contains("<p>Encabezado <style>td {color: red}</style></p>", correo);
                Assert.Contains("<p><b>Vencimientos dentro de 5 días</b></p><table><tr><td>placa</td><td>vence</td></tr><tr><td>P5</td>", correo);
                Assert.Contains("<p><b>Vencimientos en menos de 5 días</b></p><table><tr><td>placa</td><td>vence</td></tr><tr><td>P2</td>", correo);
                Assert.Contains("</b></p><table><tr><td>placa</td><td>vence</td></tr><tr><td>P8</td>", correo);
                Assert.DoesNotContain("P-1", correo);
                Assert.DoesNotContain("P20", correo);
            }
            // One log row per recipient: alarm 1, sent, cant_rep copied from the alarm (2),
            // active.
            DataTable log = Servidores.Tabla("select id_alarma, id_dest, enviado, cant_rep, inactivo from log_alarma order by id_dest");
            Assert.Equal(2, log.Rows.Count);
            Assert.All(log.Rows.Cast<DataRow>(), f => Assert.Equal("1 True 2 False", f[0] + " " + f[2] + " " + f[3] + " " + f[4]));
        }

        [Fact]
        public void AlarmaSinFilasNoEnviaNada()
        {
            Preparar(true, 5, 3, 2, new int[0], "uno@prueba.local");
            Tick();
            Assert.Empty(Correos());
            Assert.Equal(0, Convert.ToInt32(Servidores.Escalar("select count(*) from log_alarma")));
        }

        [Fact]
        public void DireccionInvalidaSeRegistraYNoSeEnvia()
        {
            // sin-arroba has no @, so only uno receives a mail and the failure is logged against
            // id_dest 2.
            Preparar(true, 5, 3, 2, new[] { 5 }, "uno@prueba.local", "sin-arroba");
            Tick();
            Assert.Single(Correos());
            DataTable log = Servidores.Tabla("select enviado, error from log_alarma where id_dest = 2");
            Assert.False(Convert.ToBoolean(log.Rows[0][0]));
            Assert.StartsWith("Error creando el correo", log.Rows[0][1].ToString());
        }

        [Fact]
        public void RepeticionSaleTrasDiasRepYParaTrasCantRep()
        {
            // Nada vence en la fecha de aviso: solo salen repeticiones del envío de ayer.
            Preparar(true, 5, 2, 2, new[] { 1 }, "uno@prueba.local");
            Servidores.Ejecutar("insert into log_alarma (id_alarma, id_dest, fecha, cant_rep, enviado, error, inactivo, cant_intentos) values (1, 1, " + Fecha(-1) + ", 2, 1, '', 0, 2)");
            // The first Tick finds nothing due 5 days ahead and a log row only 1 day old, so it
            // sends nothing. The next two send a repetition each, and the fourth finds cant_rep
            // used up.
            int[] esperados = { 0, 1, 2, 2 };
            foreach (int esperado in esperados)
            {
                Tick();
                Assert.Equal(esperado, Correos().Count);
                // Pasan dos días (dias_rep).
                Servidores.Ejecutar("update log_alarma set fecha = " + Fecha(-2) + " where inactivo = 0; update config_email set fecha_ult_ejecucion = " + Fecha(-2));
            }
            Assert.All(Correos(), c => Assert.Contains("repetido", c));
            // The seeded row plus one per repetition, counting down, with every row ended
            // inactive.
            Assert.Equal("2 1 0", string.Join(" ", Servidores.Tabla("select cant_rep from log_alarma order by id").Rows.Cast<DataRow>().Select(f => f[0].ToString())));
            Assert.Equal(0, Convert.ToInt32(Servidores.Escalar("select count(*) from log_alarma where inactivo = 0")));
        }

        [Fact]
        public void RepeticionNoLlegaAUnDestinatarioBorrado()
        {
            Preparar(true, 5, 2, 2, new[] { 1 }, "uno@prueba.local", "dos@prueba.local");
            // Both recipients get a two-day-old log row, but recipient 2 is inactive and must get
            // no repetition.
            Servidores.Ejecutar("update destinatario_alarma set inactivo = 1 where id = 2");
            foreach (int dest in new[] { 1, 2 })
                Servidores.Ejecutar("insert into log_alarma (id_alarma, id_dest, fecha, cant_rep, enviado, error, inactivo, cant_intentos) values (1, " + dest + ", " + Fecha(-2) + ", 2, 1, '', 0, 2)");
            Tick();
            Assert.Contains("X-RcptTo: uno@prueba.local", Correos().Single());
        }

        [Fact]
        public void RepeticionDePropietariosSeSaltaElQueNoTieneVencimientosYSigueConLosDemas()
        {
            // No recipients and an empty venc, so only the owner query can send anything.
            Preparar(true, 5, 2, 2, new int[0]);
            Servidores.Ejecutar("create table vencp (placa varchar(10), vence datetime, prop varchar(10), nombre varchar(50), email varchar(50))");
            // Owner 900 has only a due date 30 days out, while owner 901 has dates 1 and 2 days
            // out. Ordering by prop puts 900 first, so skipping it must not stop the loop before
            // 901.
            Servidores.Ejecutar("insert into vencp values ('P30', " + Fecha(30) + ", '900', 'Renovado', 'a@prueba.local')");
            foreach (int d in new[] { 1, 2 })
                Servidores.Ejecutar("insert into vencp values ('P" + d + "', " + Fecha(d) + ", '901', 'Pendiente', 'b@prueba.local')");
            Servidores.Ejecutar("update alarma set sqlProp = 'select placa, vence, prop, nombre, email from vencp order by prop'");
            foreach (string prop in new[] { "900", "901" })
                Servidores.Ejecutar("insert into log_alarma_prop (id_alarma, id_prop, nombre_prop, email_prop, fecha, cant_rep, enviado, error, inactivo, cant_intentos) values (1, '" +
                    prop + "', 'N', '" + (prop == "900" ? "a" : "b") + "@prueba.local', " + Fecha(-2) + ", 2, 1, '', 0, 2)");
            Tick();
            string correo = Correos().Single();
            Assert.Contains("X-RcptTo: b@prueba.local", correo);
            Assert.Contains("(Repetido Propietario)", correo);
        }

        [Fact]
        public void TrasEjecutarEnElDiaProgramadoOtroTickNoEnviaDeNuevo()
        {
            // enviarAlEjecutarse is false, but fechaEjecucion is today's midnight, already past,
            // so the first Tick sends.
            Preparar(false, 5, 3, 2, new[] { 5 }, "uno@prueba.local");
            Tick();
            Assert.Single(Correos());
            // The same-day last run now blocks the second Tick.
            Tick();
            Assert.Single(Correos());
            // Reading back confirms that the last run was saved as today, not only set in memory.
            BDAlarmas.leerConfigEmail();
            Assert.Equal(DateTime.Today, BDAlarmas.fechaUltEjecucion.Date);
        }

        /// <summary>Hace la acción y cierra el MessageBox que abra; devuelve su título (null si no abrió ninguno).</summary>
        static string Mensaje(Form formulario, Action accion)
        {
            string titulo = null;
            // Forms open before the action are recorded so that only a window the action opens is
            // closed.
            List<Form> abiertos = Application.OpenForms.Cast<Form>().ToList();
            // A Windows Forms timer ticks only while a message loop runs, such as the modal loop
            // of a dialog the click opens. It is disposed once the action returns.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) => { foreach (Form f in Application.OpenForms) if (!abiertos.Contains(f)) { titulo = f.Text; f.Close(); break; } };
                timer.Start();
                accion();
            }
            return titulo;
        }

        [Fact]
        public void FormLoginRechazaContraseñaErradaYAceptaLaCorrecta()
        {
            // The expected password the form checks against.
            BD.passwordUsuario = "clave1";
            BDAlarmas.autenticado = false;
            using (FormLogin formulario = new FormLogin())
            {
                formulario.Show();
                // Controls.Find searches nested controls, and [0] throws if the named control is
                // absent.
                TextBox password = (TextBox)formulario.Controls.Find("textBoxPassword", true)[0];
                Button aceptar = (Button)formulario.Controls.Find("buttonAceptar", true)[0];

                password.Text = "clave2";
                // A wrong password opens a window titled Autenticación and leaves the form shown
                // and unauthenticated.
                Assert.Equal("Autenticación", Mensaje(formulario, aceptar.PerformClick));
                Assert.False(BDAlarmas.autenticado);
                Assert.True(formulario.Visible);

                password.Text = "clave1";
                // The right password opens no window, authenticates and hides the form.
                Assert.Null(Mensaje(formulario, aceptar.PerformClick));
                Assert.True(BDAlarmas.autenticado);
                Assert.False(formulario.Visible);
            }
        }
    }
}
