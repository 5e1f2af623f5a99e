/*
 * Turns the rows of each alarm's SQL query into HTML e-mails about coming due dates, sends them
 * over SMTP and records each send in an alarm log. procesarAlarmas runs four passes in a fixed
 * order: first sends, repeats of earlier sends, sends to owners found in the query rows, and
 * repeats for those owners. Every pass uses the same chain. llenarTablasSegunFechas sorts the
 * query rows into the static tables tabla_pasado, tabla_hoy and tabla_futuro,
 * ponerTextoEncabADatosHTML turns those tables into the body, and crearCorreo with enviarMensage
 * builds and sends the message. The three tables and posIdProp are shared static state, so the
 * fill must run right before the body is built, and two alarms handled at the same time would
 * overwrite each other's rows. Progress and errors go to BD.listaSucesos and BDAlarmas.logEmail,
 * and guardarLogEmail writes the latter to a monthly file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Net.Mail;
using System.IO;
using System.Collections;
using System.Linq;

namespace VelvaTro
{
    public static class ClaseAlarmas
    {
        /// <summary>
        /// Rows due from today up to the day before the alarm's due day; replaced by an empty copy
        /// of the query's columns on each call of llenarTablasSegunFechas and read by
        /// ponerTextoEncabADatosHTML.
        /// </summary>
        public static System.Data.DataTable tabla_pasado = new System.Data.DataTable();
        /// <summary>
        /// Rows due exactly dias_aviso days from today; a non-empty table is what lets a first send
        /// go out.
        /// </summary>
        public static System.Data.DataTable tabla_hoy = new System.Data.DataTable();
        /// <summary>
        /// Rows due after the due day, up to seven days past it.
        /// </summary>
        public static System.Data.DataTable tabla_futuro = new System.Data.DataTable();
        public static int posCicloWhile = 0;
        /// <summary>
        /// First of the three owner columns (id, name, email) that the HTML tables leave out; zero
        /// means every column is shown. The owner passes set it after a successful fill and put it
        /// back to zero at their end.
        /// </summary>
        public static int posIdProp = 0;
        public static int posColumnaFecha = 0;

        /// <summary>
        /// Builds an HTML table whose first row holds the column names and whose other rows hold
        /// each data row's values as their ToString text, so dates keep their time part here. With
        /// posDatosProp above zero, the three columns at posDatosProp, posDatosProp+1 and
        /// posDatosProp+2 are left out of both the header and the data; zero keeps them all.
        /// </summary>
        public static string llenarDatosTablaHTML(System.Data.DataTable tabla, int posDatosProp = 0)
        {
            string datos = "";
            int cont = 0;
            // Example: posDatosProp 3 gives posIni 3 and posFin 5, so in a table of seven columns
            // only indexes 0, 1, 2 and 6 are written. Indexes past the table's end simply never
            // match.
            int posIni = posDatosProp;
            int posFin = posDatosProp + 2;

            // A table with no rows yields an empty string, not an empty table;
            // ponerTextoEncabADatosHTML relies on that to drop the section and its heading.
            if (tabla.Rows.Count > 0)
            {
                datos = "<table><tr>";

                if (posDatosProp == 0)
                {
                    foreach (System.Data.DataColumn col in tabla.Columns)
                        datos += "<td>" + col.ColumnName + "</td>";
                }
                else
                {
                    foreach (System.Data.DataColumn col in tabla.Columns)
                    {
                        // The data rows below use the same index test, so header cells and data
                        // cells stay aligned.
                        if (cont < posIni || cont > posFin)
                        {
                            datos += "<td>" + col.ColumnName + "</td>";
                        }
                        cont++;
                    }
                }

                datos += "</tr>";

                if (posDatosProp == 0)
                {
                    foreach (System.Data.DataRow row in tabla.Rows)
                    {
                        datos += "<tr>";
                        foreach (object dato in row.ItemArray)
                        {
                            datos += "<td>" + dato + "</td>";
                        }
                        datos += "</tr>";
                    }
                }
                else
                {
                    foreach (System.Data.DataRow row in tabla.Rows)
                    {
                        // cont must restart for each row because it counts cells within the row,
                        // not across the table.
                        cont = 0;
                        datos += "<tr>";
                        foreach (object dato in row.ItemArray)
                        {
                            if (cont < posIni || cont > posFin)
                            {
                                datos += "<td>" + dato + "</td>";
                            }
                            cont++;
                        }
                        datos += "</tr>";
                    }
                }

                datos += "</table>";
            }

            return datos;
        }

        /// <summary>
        /// Joins the three date groups filled by llenarTablasSegunFechas into one HTML body. Each
        /// group goes under its own bold heading, in the order due day, earlier days, later days,
        /// and a group with no rows adds nothing. All three tables are rendered with the current
        /// posIdProp, so it must be set before this call when owner columns are to be hidden.
        /// </summary>
        public static string ponerTextoEncabADatosHTML(int dias_aviso)
        {
            string textoMsj = "";
            string msjError = "";
            try
            {
                string dat_pasado = llenarDatosTablaHTML(tabla_pasado, posIdProp);
                string dat_hoy = llenarDatosTablaHTML(tabla_hoy, posIdProp);
                string dat_futuro = llenarDatosTablaHTML(tabla_futuro, posIdProp);
                // Example: with dias_aviso 5 and today as day D, the later-days heading names the
                // range from D+5 to D+12, matching the seven-day window used when the rows were
                // sorted.
                DateTime fechaFin = System.DateTime.Today.AddDays(dias_aviso);
                DateTime fechaFutFin = System.DateTime.Today.AddDays(dias_aviso + 7);

                if (dat_hoy != "")
                    textoMsj = "<p><b>Vencimientos dentro de " + dias_aviso.ToString() + " días</b></p>" + dat_hoy;
                if (dat_pasado != "")
                    textoMsj = textoMsj + "<p><b>Vencimientos en menos de " + dias_aviso.ToString() + " días</b></p>" + dat_pasado;
                if (dat_futuro != "")
                    textoMsj = textoMsj + "<p><b>Próximos vencimientos (desde la fecha " + fechaFin.ToString() + " hasta la fecha " + fechaFutFin.ToString() + ") </b></p>" + dat_futuro;

            }
            catch (Exception ex)
            {
                // On failure the error goes to both logs and the text built so far is returned; an
                // empty result makes the callers skip the send.
                msjError = "Error llenando datos del cuerpo del mensaje de la alarma: " + ex.Message;
                BD.listaSucesos.Add(msjError);
                BDAlarmas.logEmail.Add(msjError);
            }
            return textoMsj;
        }

        /// <summary>
        /// Sorts the rows of tabla into tabla_pasado, tabla_hoy and tabla_futuro by the date in
        /// column column_fecha, compared to fechaVenc, which callers pass as today plus dias_aviso.
        /// With column_id_prop set, only rows whose value in that column equals id_prop are kept.
        /// Returns true when some row falls on fechaVenc itself, or, with repetido, when any row
        /// landed in one of the three groups; otherwise it returns false.
        /// </summary>
        public static bool llenarTablasSegunFechas(System.Data.DataTable tabla, DateTime fechaVenc, int column_fecha, int column_id_prop = -1, string id_prop = "", bool repetido=false)
        {
            BDAlarmas.logEmail.Add("--> Verificando fechas de elementos");

            string msjError = "";
            bool resp = false;
            bool guardar = false;
            DateTime fechaEnvio = System.DateTime.Now;
            int cantErrores = 0;
            bool terminar = false;
            bool idProp_descartado = false;
            try
            {
                // Clone copies only the column layout, so each call starts from three empty tables
                // with the query's columns, and rows can then be added by ItemArray.
                tabla_pasado = tabla.Clone();
                tabla_hoy = tabla.Clone();
                tabla_futuro = tabla.Clone();
                DataRow filaDatos = null;

                // terminar stops the scan early; only the owner filter below sets it.
                for (int a = 0; a < tabla.Rows.Count && !terminar; a++)
                {
                    filaDatos = tabla.Rows[a];
                    guardar = true;

                    // The owner filter expects all rows of one owner to sit together. After the
                    // first matching row, the next row with a different id sets terminar and the
                    // loop ends after that row. Example: ids A, B, B, C with id_prop B keep the
                    // second and third rows and stop at the fourth; ids B, A, B keep only the
                    // first row.
                    if (column_id_prop != -1)
                    {
                        string idpropActual = filaDatos[column_id_prop].ToString();
                        if (id_prop != idpropActual)
                        {
                            guardar = false;
                            if (idProp_descartado)
                                terminar = true;
                        }
                        else
                            idProp_descartado = true;
                    }

                    // The date is read for every row, including rows the owner filter rejected, so
                    // parse errors count across the whole table. The cell's text goes through
                    // Convert.ToDateTime, which uses the current culture.
                    try
                    {
                        string valConv = filaDatos[column_fecha].ToString();
                        fechaEnvio = Convert.ToDateTime(valConv);
                    }
                    catch (Exception ex)
                    {
                        guardar = false;
                        cantErrores++;
                        msjError = "Error leyendo fecha de la Alarma, es posible que no esté bien definida la ubicación de la columna fecha en la consulta SQL. " + ex.Message;
                        BDAlarmas.logEmail.Add(msjError);
                        BD.listaSucesos.Add(msjError);
                        // The fourth failed date ends the call with false and leaves the three
                        // tables partly filled; up to three bad rows are only logged and skipped.
                        if (cantErrores > 3)
                        {
                            msjError = "Se canceló la ejecución debido a que se detectó problemas con la columna fecha de vencimiento de la Alarma. " + ex.Message;
                            BDAlarmas.logEmail.Add(msjError);
                            BD.listaSucesos.Add(msjError);
                            return resp;
                        }
                    }

                    if (guardar)
                    {
                        // The window runs from midnight today to fechaVenc plus seven days, with
                        // time of day included. A row at midnight on the last day is in, a row
                        // later that same day is out, and rows dated today at any time are in.
                        if (fechaEnvio <= fechaVenc.AddDays(7) && fechaEnvio >= System.DateTime.Today)
                        {
                            BDAlarmas.logEmail.Add("Fecha fila: " + fechaEnvio.Date.ToString() + ", fecha vencimiento: " + fechaVenc.Date.ToString());

                            // The groups compare dates only. Example: dias_aviso 3 and today as
                            // day D give fechaVenc D+3; a row on D+1 goes to tabla_pasado, one on
                            // D+3 to tabla_hoy, one on D+8 to tabla_futuro, and one on D-1 or D+11
                            // to none.
                            if (fechaEnvio.Date > fechaVenc.Date)
                            {
                                tabla_futuro.Rows.Add(filaDatos.ItemArray);
                            }
                            if (fechaEnvio.Date == fechaVenc.Date)
                            {
                                tabla_hoy.Rows.Add(filaDatos.ItemArray);
                            }
                            if (fechaEnvio.Date < fechaVenc.Date)
                            {
                                tabla_pasado.Rows.Add(filaDatos.ItemArray);
                            }
                        }
                    }
                }

                BDAlarmas.logEmail.Add("Se encontraron " + tabla_hoy.Rows.Count.ToString() + " elementos que se vencen en la fecha " + fechaVenc.ToString());
                BDAlarmas.logEmail.Add("Se encontraron " + tabla_pasado.Rows.Count.ToString() + " elementos que se vencen antes de la fecha " + fechaVenc.ToString());
                BDAlarmas.logEmail.Add("Se encontraron " + tabla_futuro.Rows.Count.ToString() + " elementos que se vencen posterior de la fecha " + fechaVenc.ToString());

                // A first send only goes out on the exact due day. Rows that are merely near it do
                // not make the result true, although they still appear in the mail when it is
                // sent.
                if (tabla_hoy.Rows.Count > 0)
                {
                    resp = true;
                }
                else
                {
                    if (tabla_pasado.Rows.Count > 0 || tabla_futuro.Rows.Count > 0)
                        BDAlarmas.logEmail.Add("No se encontraron vencimientos que corresponda enviarlos HOY para esta alarma.");
                }

                // With repetido, any row in the window is enough, so a repeat can go out on days
                // when nothing falls on the due day itself.
                if(repetido)
                {
                    if (tabla_pasado.Rows.Count > 0 || tabla_futuro.Rows.Count > 0 || tabla_hoy.Rows.Count > 0)
                    {
                        resp = true;
                    }
                }

            }
            catch (Exception ex)
            {
                // An unexpected error is logged to both lists, and resp keeps the value it had
                // when the error occurred.
                msjError = "Error comparando datos según fechas: " + ex.Message;
                BD.listaSucesos.Add(msjError);
                BDAlarmas.logEmail.Add(msjError);
            }

            return resp;
        }

        public static bool generarCorreos(AlarmaCl alarma)
        {
            string msjError = "";
            bool resp = false;
            DateTime fechaEnvio = System.DateTime.Now;
            string texto_final = "";

            // Resetting posIdProp to zero makes the body show every query column.
            posCicloWhile = 0;
            posIdProp = 0;
            posColumnaFecha = 0;

            //Verificar las fechas de la Alarma y los datos

            try
            {
                msjError = "<------------> Verificando alarma: " + alarma.nombre;
                BD.listaSucesos.Add(msjError);
                BDAlarmas.logEmail.Add(msjError);

                // Here fechaEnvio is the due day compared with each row, not the time of sending.
                fechaEnvio = System.DateTime.Today.AddDays(alarma.dias_aviso);

                //Rellenar el sql con los parámetros
                alarma.sql = alarma.sql.Replace("@PARAM", (alarma.dias_aviso + 7).ToString());

                // The @PARAM in the query was just replaced with dias_aviso + 7, which changes the
                // alarm object's sql in place. Example: dias_aviso 5 puts the text 12 in place of
                // @PARAM, and the date window checked next also ends twelve days from today.
                System.Data.DataTable tabla = BD.leerDatosTabla(alarma.sql, "Alarma");

                // Only the date column's index is passed, so no owner filter applies and every
                // query row is considered.
                if (!llenarTablasSegunFechas(tabla, fechaEnvio, alarma.columna_fecha))
                {
                    msjError = "No hay vencimientos para enviar.";
                    return resp;
                }

                string cuerpoMsj = ponerTextoEncabADatosHTML(alarma.dias_aviso);

                if (cuerpoMsj.Trim() == "")
                {
                    msjError = "No hay cuerpo del mensaje para enviar el correo.";
                    return resp;
                }

                // texto_final is still empty at this point, so only the replacements after the
                // text is joined have any effect.
                texto_final = texto_final.Replace("00:00:00", "");
                texto_final = texto_final.Replace("0:00:00", "");

                // The text is joined as is, so braces in the header, footer or data stay text.
                texto_final = "<p>" + alarma.encab + "</p>" +
                                                cuerpoMsj + "<p></p><p>" + alarma.pie + "</p>";

                // This strips midnight time parts from date cells. " 00:00:00" is replaced first,
                // then " 0:00:00" from single-digit hour formats; the space keeps 10:00:00 and
                // 20:00:00 whole.
                texto_final = texto_final.Replace(" 00:00:00", "");
                texto_final = texto_final.Replace(" 0:00:00", "");

                string destinatario = "";

                //Leer los destinatarios de los correos
                System.Data.DataTable tabla2 = BDAlarmas.leerDestinatarios_Alarma(alarma.id);
                // tabla2 is read by row index: column 0 holds the recipient's id, and column 2
                // holds its address, which may list several addresses separated by commas.
                if (tabla2 == null)
                {
                    msjError = "No hay destintarios definidos para la alarma. ";
                    return resp;
                }              

                for (int a = 0; a < tabla2.Rows.Count; a++)
                {
                    destinatario = tabla2.Rows[a][2].ToString();
                    email correo = new email("", "", "", "", "", "", 0, false, false, "", "", "");

                    //llenar datos correo alarma
                    correo = llenarDatosCorreoGenerales(correo);
                    // The general settings supply the sender, credentials and server, and then
                    // html is forced to true for every alarm mail, whatever the shared setting
                    // says.
                    correo.html = true;
                    correo.asunto = alarma.asunto;
                    correo.cuerpo = texto_final;
                    correo.destinatario = destinatario;

                    //Llenar log envio alarma
                    logAlarmaCl logAl = new logAlarmaCl(0, 0, 0, DateTime.Today, 0, false, "", false, 0);
                    logAl.id_alarma = alarma.id;
                    logAl.id_dest = Convert.ToInt32(tabla2.Rows[a][0].ToString());
                    // A first send is logged with cant_intentos 2 and the alarm's configured
                    // cant_rep.
                    logAl.cant_intentos = 2;                    
                    logAl.cant_rep = alarma.cant_rep;
                     

                    //crear correo y enviar correo
                    System.Net.Mail.MailMessage mensaje = crearCorreo(correo);
                    if (enviarMensage(correo, mensaje))
                    {
                        logAl.enviado = true;
                    }

                    // The last entry of BD.listaSucesos is the outcome just added by
                    // enviarMensage, or crearCorreo's error when the message could not be built,
                    // so this read must stay directly after the send.
                    logAl.error = BD.listaSucesos[BD.listaSucesos.Count - 1];
                    // Older log entries for this alarm and recipient are deactivated only when the
                    // new entry was inserted, so a failed insert leaves the previous ones
                    // untouched.
                    if(BDAlarmas.insert_updateLogAlarma(logAl, "I"))
                    {
                        BDAlarmas.desactivarAlarmasViejas(logAl.id_alarma, logAl.id_dest, System.DateTime.Today);
                    }
                    
                }              

                // The result is true once every recipient was tried, whether or not each send
                // succeeded.
                resp = true;
            }
            catch (Exception ex)
            {
                msjError = "Error generando correo: " + ex.Message;
            }

            // Reached after a full run or an exception; the early returns above end the method
            // before this point.
            BD.listaSucesos.Add(msjError);
            BDAlarmas.logEmail.Add(msjError);

            return resp;
        }

        /// <summary>
        /// Resends to the recipients whose active log entry is at least dias_rep days old. The
        /// query is checked with repetido = true, so items in any of the date groups are enough to
        /// send.
        /// </summary>
        public static bool generarCorreosRepetidos(AlarmaCl alarma)
        {
            string msjError = "";
            bool resp = false;
            DateTime fechaEnvio = System.DateTime.Now;
            System.Data.DataTable tabla = new System.Data.DataTable();
            string destinatario = "";
            string texto_final = "";
            int id_dest = 0;
            int repRestantes = 0;
            posCicloWhile = 0;
            posIdProp = 0;
            posColumnaFecha = 0;

            try
            {
                msjError = "<------------> Verificando repeticiones de alarma: " + alarma.nombre;
                BD.listaSucesos.Add(msjError);
                BDAlarmas.logEmail.Add(msjError);

                //Leer los datos de la alarma a repetir
                DateTime desde_id_rep = System.DateTime.Today.AddDays(alarma.dias_rep * -1);
                // The cutoff is dias_rep days before today. Example: dias_rep 3 with today as day
                // D passes D-3 to leerAlarmasParaRepetir, and each returned row is one recipient
                // to mail again.
                tabla = BDAlarmas.leerAlarmasParaRepetir(alarma.id, desde_id_rep);
                
                // This count goes only to BD.listaSucesos; when it is zero the method returns
                // false without running the alarm query.
                BD.listaSucesos.Add("Se encontraron " + tabla.Rows.Count.ToString() + " alarmas para repetir en el Log.");
                if (tabla.Rows.Count == 0)
                    return resp;


                fechaEnvio = System.DateTime.Today.AddDays(alarma.dias_aviso);

                //Rellenar el sql con los parámetros
                alarma.sql = alarma.sql.Replace("@PARAM", (alarma.dias_aviso + 7).ToString());

                // The query is run again, so the repeat carries the current rows rather than those
                // of the first send, and all recipients receive this one body.
                System.Data.DataTable tabla2 = BD.leerDatosTabla(alarma.sql, "Alarma");

                //Verificar las fechas de la Alarma y los datos
                if (!llenarTablasSegunFechas(tabla2, fechaEnvio, alarma.columna_fecha, -1, "", true))
                {
                    msjError = "No hay vencimientos para enviar.";
                    return resp;
                }

                string cuerpoMsj = ponerTextoEncabADatosHTML(alarma.dias_aviso);

                if (cuerpoMsj.Trim() == "")
                {
                    msjError = "No hay cuerpo del mensaje para enviar el correo.";
                    return resp;
                }

                texto_final = "<p>" + alarma.encab + "</p>" +
                                                cuerpoMsj + "<p></p><p>" + alarma.pie + "</p>";

                texto_final = texto_final.Replace(" 00:00:00", "");
                texto_final = texto_final.Replace(" 0:00:00", "");

                destinatario = "";
                // Each log row gives the recipient id in column 0, the repetitions left in column
                // 1 and the address in column 2.
                for (int a = 0; a < tabla.Rows.Count; a++)
                {
                    id_dest = Convert.ToInt32(tabla.Rows[a][0].ToString());
                    // Convert.ToInt16 throws for text that is not a number or lies outside the
                    // short range, and that ends the whole pass for this alarm through the catch
                    // below.
                    repRestantes = Convert.ToInt16(tabla.Rows[a][1].ToString());
                    destinatario = tabla.Rows[a][2].ToString();
                    email correo = new email("", "", "", "", "", "", 0, false, false, "", "", "");

                    //llenar datos correo alarma
                    correo = llenarDatosCorreoGenerales(correo);
                    correo.html = true;
                    correo.asunto = alarma.asunto + "  (repetido)";
                    correo.cuerpo = texto_final;
                    correo.destinatario = destinatario;

                    //Llenar log envio alarma
                    logAlarmaCl logAl = new logAlarmaCl(0, 0, 0, DateTime.Today, 0, false, "", false, 0);

                    logAl.id_alarma = alarma.id;
                    logAl.id_dest = id_dest;
                    // Repeats are logged with cant_intentos 0, while the first send and both owner
                    // passes use 2.
                    logAl.cant_intentos = 0;
                    // Each repeat logs one repetition fewer and marks the entry inactive when none
                    // remain. Example: 3 left logs 2; 1 left logs 0 and sets inactivo.
                    logAl.cant_rep = repRestantes - 1;
                    if (logAl.cant_rep <= 0)
                        logAl.inactivo = true;
                    logAl.fecha = System.DateTime.Today; 

                    //crear correo y enviar correo
                    System.Net.Mail.MailMessage mensaje = crearCorreo(correo);
                    if (enviarMensage(correo, mensaje))
                    {
                        logAl.enviado = true;
                    }

                    // As in generarCorreos, the last BD.listaSucesos entry is this send's outcome
                    // or the build error, so it is read right after the send.
                    logAl.error = BD.listaSucesos[BD.listaSucesos.Count - 1];
                    if (BDAlarmas.insert_updateLogAlarma(logAl, "I"))
                    {
                        BDAlarmas.desactivarAlarmasViejas(logAl.id_alarma, logAl.id_dest, System.DateTime.Today);
                    }
                }
                resp = true;
            }
            catch (Exception ex)
            {
                msjError = "Error generando correos de alarmas repetidas: " + ex.Message;
            }

            BD.listaSucesos.Add(msjError);
            BDAlarmas.logEmail.Add(msjError);

            return resp;
        }


        /// <summary>
        /// Mails each owner found in the owner query only the rows that belong to that owner. The
        /// query must return a column named EMAIL in any letter case, with the owner's id two
        /// columns before it and the owner's name one column before it, and the rows of one owner
        /// must be next to each other. Each owner gets one mail on their due day, and the tables in
        /// it leave out the three owner columns.
        /// </summary>
        public static bool generarCorreosPropietarios(AlarmaCl alarma)
        {
            string msjError = "";
            bool resp = false;
            DateTime fechaEnvio = System.DateTime.Now;
            string destinatario = "";
            string texto_final = "";
            string idProp = "";
            string nombreProp = "";
            bool ultimaFilaProp = false;

            posCicloWhile = 0;
            posIdProp = 0;
            posColumnaFecha = 0;

            //Verificar las fechas de la Alarma y los datos

            try
            {
                msjError = "<------------> Verificando alarmas propietarios: " + alarma.nombre + "  <--------------------------------------->";
                BD.listaSucesos.Add(msjError);
                BDAlarmas.logEmail.Add(msjError);

                fechaEnvio = System.DateTime.Today.AddDays(alarma.dias_aviso);
                
                //Rellenar el sql con los parámetros
                alarma.sqlProp = alarma.sqlProp.Replace("@PARAM", (alarma.dias_aviso + 7).ToString());

                // This pass runs the owner query sqlProp, with @PARAM replaced in place just as in
                // generarCorreos.
                System.Data.DataTable tabla = BD.leerDatosTabla(alarma.sqlProp, "Alarma");

                int pos_email = -1;
                // Names are compared after ToUpper, so Email or email also match; if several such
                // columns exist, the last one wins.
                for (int a = 0; a < tabla.Columns.Count; a++)
                {
                    string nombreCol = tabla.Columns[a].ColumnName;
                    if (nombreCol.ToUpper() == "EMAIL")
                        pos_email = a;
                }

                if(pos_email == -1)
                {
                    msjError = "Error: no se encontró la columna email en la consulta del propietario";
                    return resp;                   
                }

                // Index 0 or 1 leaves no room for the id and name columns before the address; the
                // message counts positions from 1, so index 2 is its third position.
                if(pos_email < 2)
                {
                    msjError = "Error: la columna 'Email' no tiene una posición mayor o igual a 3 en la consulta SQL";
                    return resp;
                }

                // The loop walks all rows but acts once per owner, on that owner's last row, so
                // each owner's rows are gathered in a single call of llenarTablasSegunFechas.
                for(int a=0; a < tabla.Rows.Count; a++)
                {
                    ultimaFilaProp = false;

                    // Example: with EMAIL at index 5, the id is read from index 3 and, further
                    // down, the name from index 4.
                    idProp = tabla.Rows[a][pos_email - 2].ToString();
                    destinatario = tabla.Rows[a][pos_email].ToString();

                    //Evaluar si el email sea válido
                    if (ClassUtil.validar_email(destinatario))
                    {                       
                        // Only the address on the current row is checked, so a group is handled
                        // only if its last row has a valid address, and that row's address is the
                        // one mailed.
                        if(a + 1 == tabla.Rows.Count)
                        {
                            ultimaFilaProp = true;
                        }
                        else
                        {
                            // The next row's id decides whether this row closes the group; the
                            // last row of the table always closes one.
                            string temp = tabla.Rows[a + 1][pos_email - 2].ToString();

                            if (temp != idProp)
                                ultimaFilaProp = true;
                        }
                        if(ultimaFilaProp)
                        {
                            // The fill scans the whole table from the top for this owner's rows
                            // and returns true only when one of them falls on the due day.
                            if (llenarTablasSegunFechas(tabla, fechaEnvio, alarma.columna_fecha, pos_email - 2, idProp))
                            {
                                // posIdProp is set to the id column so the body drops id, name and
                                // email. With EMAIL at index 2 this value is zero, and every
                                // column stays visible.
                                posIdProp = pos_email - 2;

                                string cuerpoMsj = ponerTextoEncabADatosHTML(alarma.dias_aviso);

                                if (cuerpoMsj.Trim() != "")
                                {
                                    nombreProp = tabla.Rows[a][pos_email - 1].ToString();

                                    // Here the body sits inside its own paragraph, after a line
                                    // with the owner's id and name.
                                    texto_final = "<p>" + alarma.encab + "</p><p>Identificación: " + idProp +
                                                    "  Propietario: " + nombreProp + "</p><p>" + cuerpoMsj + "</p><p>" +
                                                    alarma.pie + "</p>";

                                    texto_final = texto_final.Replace(" 00:00:00", "");
                                    texto_final = texto_final.Replace(" 0:00:00", "");

                                    email correo = new email("", "", "", "", "", "", 0, false, false, "", "", "");

                                    //llenar datos correo alarma
                                    correo = llenarDatosCorreoGenerales(correo);
                                    correo.html = true;
                                    correo.asunto = alarma.asunto + " (Propietario)";
                                    correo.cuerpo = texto_final;
                                    correo.destinatario = destinatario;

                                    //Llenar log envio alarma
                                    logAlarmaClProp logAl = new logAlarmaClProp(0, 0, "", "", "", DateTime.Today, 0, false, "", false, 0);
                                    // The owner log stores the id, name and address instead of a
                                    // recipient id, and old entries are deactivated per alarm and
                                    // owner id.
                                    logAl.id_alarma = alarma.id;
                                    logAl.id_prop = idProp;
                                    logAl.nombre_prop = nombreProp;
                                    logAl.email_prop = destinatario;
                                    logAl.cant_intentos = 2;
                                    logAl.cant_rep = alarma.cant_rep;

                                    //crear correo y enviar correo
                                    System.Net.Mail.MailMessage mensaje = crearCorreo(correo);
                                    if (enviarMensage(correo, mensaje))
                                    {
                                        logAl.enviado = true;
                                    }

                                    logAl.error = BD.listaSucesos[BD.listaSucesos.Count - 1];                                    
                                    
                                    if (BDAlarmas.insert_updateLogAlarmaProp(logAl, "I"))
                                    {
                                        BDAlarmas.desactivarAlarmasViejasProp(logAl.id_alarma, logAl.id_prop, System.DateTime.Today);
                                    }
                                }                                    
                                else
                                    msjError = "No hay vencimientos para enviar.";
                            }
                            else
                                msjError = "No hay vencimientos de propietarios para enviar.";
                        }                        
                    }
                }

                // The result is true once the table was walked, even if no owner had anything due.
                resp = true;
            }
            catch (Exception ex)
            {
                msjError = "Error generando correo de propietarios: " + ex.Message;
            }

            // Putting posIdProp back to zero keeps this pass's column offset out of any body built
            // later without a reset.
            posIdProp = 0;
            BD.listaSucesos.Add(msjError);
            BDAlarmas.logEmail.Add(msjError);

            return resp;
        }

        /// <summary>
        /// Mails owners again from the owner log. Each log row names one owner, and that owner's
        /// rows are taken from a fresh run of the owner query. With repetido, any row in the date
        /// window for that owner is enough, and each repeat counts the remaining repetitions down
        /// by one.
        /// </summary>
        public static bool generarCorreosPropietariosRepetidos(AlarmaCl alarma)
        {
            string msjError = "";
            bool resp = false;
            DateTime fechaEnvio = System.DateTime.Now;
            string destinatario = "";
            string texto_final = "";
            string idProp = "";
            string nombreProp = "";
            int repRestantes = 0;
            System.Data.DataTable tabla = new System.Data.DataTable();

            posCicloWhile = 0;
            posIdProp = 0;
            posColumnaFecha = 0;

            //Verificar las fechas de la Alarma y los datos

            try
            {
                msjError = "<------------> Verificando alarmas repetidas de propietarios: " + alarma.nombre;
                BD.listaSucesos.Add(msjError);
                BDAlarmas.logEmail.Add(msjError);

                //Leer los datos de la alarma a repetir
                DateTime desde_id_rep = System.DateTime.Today.AddDays(alarma.dias_rep*-1);
                // The cutoff passed is today minus dias_rep days; which log rows come back depends
                // on leerAlarmasParaRepetirProp.
                tabla = BDAlarmas.leerAlarmasParaRepetirProp(alarma.id, desde_id_rep);

                BD.listaSucesos.Add("Se encontraron " + tabla.Rows.Count.ToString() + " alarmas de propietarios para repetir en el Log.");
                if (tabla.Rows.Count == 0)
                    return resp;

                fechaEnvio = System.DateTime.Today.AddDays(alarma.dias_aviso);

                //Rellenar el sql con los parámetros
                alarma.sqlProp = alarma.sqlProp.Replace("@PARAM", (alarma.dias_aviso + 7).ToString());

                //Leer datos de sql alarma
                System.Data.DataTable tabla2 = BD.leerDatosTabla(alarma.sqlProp, "Alarma");

                // Unlike the first owner pass, this one checks for a missing table and writes each
                // early exit to both lists.
                if( tabla2 == null)
                {
                    msjError = "No se leyeron los datos de la alarma de propietarios";
                    BD.listaSucesos.Add(msjError);
                    BDAlarmas.logEmail.Add(msjError);
                    return resp;
                }

                // The column is located the same way as in generarCorreosPropietarios; the id
                // column at pos_email - 2 is the one matched against the owner id from the log.
                int pos_email = -1;
                for (int a = 0; a < tabla2.Columns.Count; a++)
                {
                    string nombreCol = tabla2.Columns[a].ColumnName;
                    if (nombreCol.ToUpper() == "EMAIL")
                        pos_email = a;
                }

                if (pos_email == -1)
                {
                    msjError = "Error: no se encontró la columna email en la consulta del propietario";
                    BD.listaSucesos.Add(msjError);
                    BDAlarmas.logEmail.Add(msjError);
                    return resp;
                }

                if (pos_email < 2)
                {
                    msjError = "Error: la columna 'Email' no tiene una posición mayor o igual a 3 en la consulta SQL";
                    BD.listaSucesos.Add(msjError);
                    BDAlarmas.logEmail.Add(msjError);
                    return resp;
                }

                // The loop runs over the log rows, not the query rows, so an owner listed in the
                // log but absent from the query is skipped as having nothing due.
                for (int a = 0; a < tabla.Rows.Count; a++)
                {
                    // Log columns are 0 owner id, 1 repetitions left, 2 address and 3 owner name;
                    // the address and name mailed come from the log, not from the current query.
                    idProp = tabla.Rows[a][0].ToString();
                    repRestantes = Convert.ToInt16(tabla.Rows[a][1].ToString());
                    destinatario = tabla.Rows[a][2].ToString();
                    nombreProp = tabla.Rows[a][3].ToString();

                    //Evaluar si el email sea válido
                    if (ClassUtil.validar_email(destinatario))
                    {
                        // An owner with nothing due, or with an empty body, is skipped; the
                        // owners in later log rows of this alarm are still processed.
                        if (!llenarTablasSegunFechas(tabla2, fechaEnvio, alarma.columna_fecha, pos_email - 2, idProp, true))
                        {
                            msjError = "No hay vencimientos de propietarios para enviar.";
                            continue;
                        }
                        // Set only after a successful fill and just before the body is built, so
                        // the three owner columns are hidden.
                        posIdProp = pos_email - 2;

                        string cuerpoMsj = ponerTextoEncabADatosHTML(alarma.dias_aviso);

                        if (cuerpoMsj.Trim() == "")
                        {
                            msjError = "No hay cuerpo del mensaje para enviar.";
                            continue;
                        }

                        texto_final = "<p>" + alarma.encab + "</p><p>Identificación: " + idProp +
                                            "  Propietario: " + nombreProp + "</p><p>" + cuerpoMsj + "</p><p>" +
                                            alarma.pie + "</p>";

                        texto_final = texto_final.Replace(" 00:00:00", "");
                        texto_final = texto_final.Replace(" 0:00:00", "");

                        email correo = new email("", "", "", "", "", "", 0, false, false, "", "", "");

                        //llenar datos correo alarma
                        correo = llenarDatosCorreoGenerales(correo);
                        correo.html = true;
                        correo.asunto = alarma.asunto + " (Repetido Propietario)";
                        correo.cuerpo = texto_final;
                        correo.destinatario = destinatario;

                        //Llenar log envio alarma
                        logAlarmaClProp log = new logAlarmaClProp(0, 0, "", "", "", DateTime.Today, 0, false, "", false, 0);

                        log.id_alarma = alarma.id;
                        log.id_prop = idProp;
                        log.nombre_prop = nombreProp;
                        log.email_prop = destinatario;
                        log.cant_intentos = 2;
                        // Example: 2 repetitions left logs 1; 1 left logs 0 and marks the entry
                        // inactive.
                        log.cant_rep = repRestantes - 1;
                        if (log.cant_rep <= 0)
                            log.inactivo = true;

                        //crear correo y enviar correo
                        System.Net.Mail.MailMessage mensaje = crearCorreo(correo);
                        if (enviarMensage(correo, mensaje))
                        {
                            log.enviado = true;
                        }

                        log.error = BD.listaSucesos[BD.listaSucesos.Count - 1];
                        
                        
                        if (BDAlarmas.insert_updateLogAlarmaProp(log, "I"))
                        {
                            BDAlarmas.desactivarAlarmasViejasProp(log.id_alarma, log.id_prop, System.DateTime.Today);
                        }
                    }

                }

                resp = true;
            }
            catch (Exception ex)
            {
                msjError = "Error generando correo de propietarios: " + ex.Message;
            }

            posIdProp = 0;
            BD.listaSucesos.Add(msjError);
            BDAlarmas.logEmail.Add(msjError);

            return resp;
        }

        /// <summary>
        /// Runs generarCorreos for every active alarm and appends one summary line to
        /// BD.mensajeRespuesta. The summary reports success only when every call returned true, and
        /// generarCorreos also returns false when nothing is due today. The method returns true
        /// once the alarm table was read, whatever each alarm's outcome; it returns false only for
        /// a null table or an exception.
        /// </summary>
        public static bool verificarAlarmasDeHoy()
        {
            string msjError = "";
            bool resp = false;
            int alarmasProcesadas = 0;

            try
            {
                System.Data.DataTable tabla = BDAlarmas.leerAlarmasActivas();

                // A null table returns before the summary line, so this pass adds nothing to
                // BD.mensajeRespuesta.
                if (tabla == null)
                    return resp;

                //Verificar las alarmas
                if (tabla.Rows.Count > 0)
                {
                    for (int a = 0; a < tabla.Rows.Count; a++)
                    {
                        // cargarAlarma builds each alarm from row a of the same table.
                        AlarmaCl alarm = BDAlarmas.cargarAlarma(tabla, a);
                        if (generarCorreos(alarm))
                            alarmasProcesadas++;
                    }

                    if (alarmasProcesadas == tabla.Rows.Count)
                    {
                        msjError = "Se procesaron todas las alarmas correctamente.";
                        resp = true;
                    }
                    else
                    {
                        msjError = "Algunas alarmas no se procesaron correctamente o no hay elementos para enviar.";
                    }
                    BD.listaSucesos.Add(msjError);
                    BDAlarmas.logEmail.Add(msjError);
                }
                else
                {
                    msjError = "No hay alarmas definidas o no están activas ";
                    BD.listaSucesos.Add(msjError);
                    BDAlarmas.logEmail.Add(msjError);
                }

                resp = true;

            }
            catch (Exception ex)
            {
                msjError = "Error verificando alarmas: " + ex.Message;
                BD.listaSucesos.Add(msjError);
                BDAlarmas.logEmail.Add(msjError);
            }

            BD.mensajeRespuesta = BD.mensajeRespuesta + msjError + "\n";

            return resp;
        }

        /// <summary>
        /// Owner version of verificarAlarmasDeHoy: it reads alarms through leerAlarmasActivasProp
        /// and runs generarCorreosPropietarios only for alarms whose sqlProp is not blank.
        /// </summary>
        public static bool verificarAlarmasDePropietario()
        {
            string msjError = "";
            bool resp = false;
            int alarmasProcesadas = 0;
            int alarmasConConsultaProp = 0;

            try
            {
                System.Data.DataTable tabla = BDAlarmas.leerAlarmasActivasProp();

                if (tabla == null)
                    return resp;

                //Verificar las alarmas
                if (tabla.Rows.Count > 0)
                {
                    alarmasConConsultaProp = tabla.Rows.Count;

                    for (int a = 0; a < tabla.Rows.Count; a++)
                    {
                        AlarmaCl alarm = BDAlarmas.cargarAlarma(tabla, a);
                        // sqlProp must not be null here, because Trim on null throws and the catch
                        // then ends the pass for all remaining alarms.
                        if (alarm.sqlProp.Trim() != "")
                        {
                            if (generarCorreosPropietarios(alarm))
                                alarmasProcesadas++;
                        }
                        else
                            alarmasConConsultaProp--;
                    }

                    // Alarms without an owner query are excluded from the count. When none of them
                    // have one, alarmasConConsultaProp is zero and the result reports partial failure.
                    if (alarmasProcesadas == alarmasConConsultaProp && alarmasConConsultaProp>0)
                    {
                        msjError = "Se enviaron todas las alarmas de propietarios correctamente.";
                        resp = true;
                    }
                    else
                    {
                        msjError = "Algunas alarmas de propietario no se procesaron correctamente o no hay elementos para enviar.";
                    }
                    BD.listaSucesos.Add(msjError);
                    BDAlarmas.logEmail.Add(msjError);
                }
                else
                {
                    msjError = "No hay alarmas definidas o no están activas ";
                    BD.listaSucesos.Add(msjError);
                    BDAlarmas.logEmail.Add(msjError);
                }

                resp = true;

            }
            catch (Exception ex)
            {
                msjError = "Error verificando alarmas: " + ex.Message;
                BD.listaSucesos.Add(msjError);
                BDAlarmas.logEmail.Add(msjError);
            }

            BD.mensajeRespuesta = BD.mensajeRespuesta + msjError + "\n";

            return resp;
        }

        /// <summary>
        /// Runs generarCorreosRepetidos for every active alarm, with counting and return value as
        /// in verificarAlarmasDeHoy. An alarm with no log entries to repeat counts as not
        /// processed, since generarCorreosRepetidos returns false in that case.
        /// </summary>
        public static bool verificarAlarmasRepetidas()
        {
            string msjError = "";
            bool resp = false;
            int alarmasProcesadas = 0;

            try
            {
                System.Data.DataTable tabla = BDAlarmas.leerAlarmasActivas();

                if (tabla == null)
                    return resp;

                //Verificar las alarmas
                if (tabla.Rows.Count > 0)
                {
                    for (int a = 0; a < tabla.Rows.Count; a++)
                    {
                        AlarmaCl alarm = BDAlarmas.cargarAlarma(tabla, a);
                        if (generarCorreosRepetidos(alarm))
                            alarmasProcesadas++;
                    }

                    if (alarmasProcesadas == tabla.Rows.Count)
                    {
                        msjError = "Se procesaron todas las repeticiones de alarmas correctamente.";
                        resp = true;
                    }
                    else
                    {
                        msjError = "Algunas alarmas repetidas no se procesaron correctamente o no hay elementos para enviar.";
                    }
                    BD.listaSucesos.Add(msjError);
                    BDAlarmas.logEmail.Add(msjError);
                }
                else
                {
                    msjError = "No hay alarmas definidas o no están activas ";
                    BD.listaSucesos.Add(msjError);
                    BDAlarmas.logEmail.Add(msjError);
                }

                resp = true;

            }
            catch (Exception ex)
            {
                msjError = "Error verificando alarmas: " + ex.Message;
                BD.listaSucesos.Add(msjError);
                BDAlarmas.logEmail.Add(msjError);
            }

            BD.mensajeRespuesta = BD.mensajeRespuesta + msjError + "\n";

            return resp;
        }

        /// <summary>
        /// Repeat pass for owners; it skips alarms with a blank sqlProp exactly as
        /// verificarAlarmasDePropietario does.
        /// </summary>
        public static bool verificarAlarmasDePropietarioRepetidas()
        {
            string msjError = "";
            bool resp = false;
            int alarmasProcesadas = 0;
            int alarmasConConsultaProp = 0;

            try
            {
                System.Data.DataTable tabla = BDAlarmas.leerAlarmasActivasProp();

                if (tabla == null)
                    return resp;

                //Verificar las alarmas
                if (tabla.Rows.Count > 0)
                {
                    alarmasConConsultaProp = tabla.Rows.Count;

                    for (int a = 0; a < tabla.Rows.Count; a++)
                    {
                        AlarmaCl alarm = BDAlarmas.cargarAlarma(tabla, a);
                        if (alarm.sqlProp.Trim() != "")
                        {
                            if (generarCorreosPropietariosRepetidos(alarm))
                                alarmasProcesadas++;
                        }
                        else
                            alarmasConConsultaProp--;
                    }

                    // As in the first owner pass, the success message needs at least one alarm
                    // with an owner query.
                    if (alarmasProcesadas == alarmasConConsultaProp && alarmasConConsultaProp>0)
                    {
                        msjError = "Se enviaron todas las alarmas repetidas de propietarios correctamente.";
                        resp = true;
                    }
                    else
                    {
                        msjError = "Algunas alarmas repetidas de propietario no se procesaron correctamente o no hay elementos para enviar.";
                    }
                    BD.listaSucesos.Add(msjError);
                    BDAlarmas.logEmail.Add(msjError);
                }
                else
                {
                    msjError = "No hay alarmas definidas o no están activas ";
                    BD.listaSucesos.Add(msjError);
                    BDAlarmas.logEmail.Add(msjError);
                }

                resp = true;

            }
            catch (Exception ex)
            {
                msjError = "Error verificando alarmas: " + ex.Message;
                BD.listaSucesos.Add(msjError);
                BDAlarmas.logEmail.Add(msjError);
            }

            BD.mensajeRespuesta = BD.mensajeRespuesta + msjError + "\n";

            return resp;
        }

        /// <summary>
        /// Runs the four passes in a fixed order after resetting BD.mensajeRespuesta, so it ends up
        /// holding one summary line per pass that reached its end. The pass results are not
        /// combined: the return is true as soon as all four calls return without throwing.
        /// </summary>
        public static bool procesarAlarmas()
        {
            bool respGeneral = false;

            try
            {
                BD.mensajeRespuesta = "Resultado envío de alarmas:\n";
                // First sends run before repeats, and general alarms run before owner alarms.
                verificarAlarmasDeHoy();
                verificarAlarmasRepetidas();
                verificarAlarmasDePropietario();
                verificarAlarmasDePropietarioRepetidas();

                respGeneral = true;
            }
            catch
            {
                //Do nothing
            }

            return respGeneral;
        }

        /// <summary>
        /// Sends a mail built entirely by the caller, without llenarDatosCorreoGenerales, so correo
        /// must already carry the server, port, credentials and sender. Returns false when
        /// crearCorreo fails, since enviarMensage skips a null message.
        /// </summary>
        public static bool enviarMensajePrueba(email correo)
        {
            bool resp = false;
            string msj = "";

            try
            {
                System.Net.Mail.MailMessage mensaje = crearCorreo(correo);
                resp = enviarMensage(correo, mensaje);
            }
            catch (Exception ex)
            {
                msj = "Error enviando mensaje de prueba: " + ex.Message;
                BD.listaSucesos.Add(msj);
                BDAlarmas.logEmail.Add(msj);
            }

            return resp;
        }

        /// <summary>
        /// Copies the shared sender, account and server settings from emailClass into correo,
        /// leaving subject, body and recipient alone, and returns correo; callers assign the result
        /// back. An error is logged only to BD.listaSucesos, and the fields set before it stay set.
        /// </summary>
        public static email llenarDatosCorreoGenerales(email correo)
        {
            try
            {
                correo.remitente = emailClass.remitente;
                correo.nombreRemitente = emailClass.nombre_remitente;
                correo.usuario = emailClass.usuario;
                correo.pass = emailClass.pass;
                correo.servidor = emailClass.servidor;
                correo.html = emailClass.html;
                correo.ssl = emailClass.ssl;
                correo.puerto = emailClass.puerto;
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error llenando datos correo: " + ex.Message);
            }

            return correo;
        }
        

        /// <summary>
        /// Builds a MailMessage from correo with UTF-8 subject and body. It lowercases the
        /// recipient and sender on correo itself, so the caller's object changes. The recipient
        /// string may hold several addresses separated by commas, and each one is trimmed and added
        /// to To. Returns null on any failure, with the error logged only to BD.listaSucesos.
        /// </summary>
        public static System.Net.Mail.MailMessage crearCorreo(email correo)
        {
            string msjError = "Error no especificado";
            System.Net.Mail.MailMessage mensaje = new System.Net.Mail.MailMessage();

            try
            {
                string dest = "";
                string[] listaDest = null;

                correo.destinatario = correo.destinatario.ToLower();
                correo.remitente = correo.remitente.ToLower();

                listaDest = correo.destinatario.Split(',');
                for (int a = 0; a < listaDest.Length; a++)
                {
                    dest = listaDest[a].Trim();
                    MailAddress emailDestino = new MailAddress(dest);
                    mensaje.To.Add(emailDestino);
                }

                mensaje.From = new MailAddress(correo.remitente, correo.nombreRemitente, System.Text.Encoding.UTF8);
                mensaje.Subject = correo.asunto;
                mensaje.SubjectEncoding = System.Text.Encoding.UTF8;
                mensaje.Body = correo.cuerpo;
                mensaje.BodyEncoding = System.Text.Encoding.UTF8;
                mensaje.IsBodyHtml = correo.html;
            }
            catch (Exception ex)
            {
                // A partly built message is dropped; enviarMensage treats null as nothing to send.
                mensaje = null;
                msjError = "Error creando el correo: " + ex.Message;
                BD.listaSucesos.Add(msjError);
            }

            return mensaje;
        }

        /// <summary>
        /// Sends mensaje through a new SmtpClient set up from correo's server, port, SSL flag and
        /// credentials. Success or failure is added to both logs, and the callers read that
        /// BD.listaSucesos entry as the log's error text. A null mensaje returns false without
        /// logging anything.
        /// </summary>
        public static bool enviarMensage(email correo, System.Net.Mail.MailMessage mensaje)
        {
            bool resp = false;
            string msjError = "";

            if (mensaje != null)
            {
                System.Net.Mail.SmtpClient smtp = new System.Net.Mail.SmtpClient();
                smtp.Credentials = new System.Net.NetworkCredential(correo.usuario, correo.pass);
                smtp.Port = correo.puerto;
                smtp.Host = correo.servidor;
                smtp.EnableSsl = correo.ssl;
                try
                {
                    smtp.Send(mensaje);
                    resp = true;
                    msjError = "Correo enviado correctamente a destinatario: " + correo.destinatario;
                }
                catch (Exception ex)
                {
                    // The inner exception is appended as text, and when there is none, nothing
                    // follows Tipo.
                    msjError = "Error enviando correo a destinatario: " + correo.destinatario + ". Error: " + ex.Message + " Tipo: " + ex.InnerException;

                }
                // The send is the message's last use; both release their connection and streams.
                smtp.Dispose();
                mensaje.Dispose();
                BD.listaSucesos.Add(msjError);
                BDAlarmas.logEmail.Add(msjError);
            }

            return resp;
        }

        /// <summary>
        /// Writes the pending BDAlarmas.logEmail lines to a monthly text file in the current
        /// directory, newest block first, and then empties the list. Any error is swallowed, and an
        /// error before the last step also leaves the list as it was.
        /// </summary>
        public static void guardarLogEmail()
        {
            string nombreArchivo = "";
            try
            {
                nombreArchivo = "logEmail(";

                // Example: in month 3 of year Y the file is logEmail(3_Y).txt, with no leading
                // zero on the month.
                nombreArchivo = nombreArchivo + DateTime.Today.Month.ToString() + "_" + DateTime.Today.Year.ToString() + ").txt";

                if (BDAlarmas.logEmail.Count > 0)
                {
                    ArrayList tempLog = new ArrayList();
                    try
                    {
                        // The old content is read in full before the same file is reopened for
                        // writing, because the writer below replaces the file rather than
                        // appending. A missing file just means no old lines; other read errors end
                        // the whole method in the outer catch.
                        StreamReader myreader = new StreamReader(Environment.CurrentDirectory + "\\" + nombreArchivo);

                        string s = "";
                        while (s != null)
                        {
                            s = myreader.ReadLine();
                            if (s != null)
                                tempLog.Add(s);
                        }

                        myreader.Close();
                    }
                    catch (FileNotFoundException)
                    {
                    }

                    // The order written is two blank lines, the new entries, one blank line, then
                    // the old lines.
                    StreamWriter myWriter = new StreamWriter(Environment.CurrentDirectory + "\\" + nombreArchivo);

                    //Instert blank lines for new opening of the system
                    myWriter.WriteLine("  ");
                    myWriter.WriteLine("   ");

                    if (BDAlarmas.logEmail.Count > 0)
                    {
                        for (int i = 0; i < BDAlarmas.logEmail.Count; i++)
                        {
                            myWriter.WriteLine(BDAlarmas.logEmail[i].ToString());
                        }
                    }

                    myWriter.WriteLine("   ");

                    int numFilas = 0;

                    if (tempLog.Count > 0)
                    {
                        numFilas = tempLog.Count;
                        // Old content of 1000 lines or more is dropped entirely, not trimmed: with
                        // 999 old lines all are kept, and with 1000 the file holds only the new
                        // block.
                        if (numFilas < 1000)  //Evitar que se agigante el archivo en más de 1000 líneas
                        {
                            for (int a = 0; a < tempLog.Count; a++)
                            {
                                myWriter.WriteLine(tempLog[a].ToString());
                            }
                        }
                    }

                    myWriter.Flush();
                    myWriter.Close();
                }

                // The list is replaced even when it was empty, so a later call writes no entry
                // twice.
                BDAlarmas.logEmail = new List<string>();
            }
            catch
            {

            }            
        }
    }
}
