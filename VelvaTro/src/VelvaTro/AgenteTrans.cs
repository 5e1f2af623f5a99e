/*
 * Sends pending transport records from local SQL tables to a web service and writes each outcome
 * back to its row. consumirWS runs one sender per table in a fixed order; enviarTercero handles
 * terceros with its own column rules, and the other tables go through enviarRegistros. Each sender
 * selects rows that are new (estadoReg 0) or failed with attempts left (estadoReg -1). It joins
 * the NIT and the row's non-empty values with "|" into a payload, builds the XML with CrearXML and
 * posts it through clienteTrans. A row counts as accepted when ingresoId is non-empty after the
 * response is processed. The senders share static fields (ingresoId, errorMSG, codigoError,
 * cantIntentos, listaRespuesta, listaErroresWS), so they must run one after another, never at the
 * same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Xml;
using System.Collections;
using System.Data;
using VelvaTro;
using CrystalDecisions.CrystalReports.Engine;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Web.Services;
using System.Windows.Forms;

namespace VelvaTro
{
   public static partial class AgenteTrans
    {
        /// <summary>
        /// Runs one full send cycle. Each sender catches its own exceptions and only logs them, so
        /// a failure in one table does not stop the tables after it. listaRespuesta is started
        /// fresh here and filled by every sender, then handed to GuardarLogRespuestas at the end.
        /// Without that reset, lines from an earlier cycle would be logged again.
        /// </summary>
        public static void consumirWS()
        {
            listaRespuesta = new List<string>();
            // The pending-order counter is reset to zero at the start of each cycle.
            BD.cantPedidosEnviar = 0;
            // The order of these calls fixes the order in which the tables are sent within one
            // cycle.
            enviarTercero();
            enviarVehiculo();
            enviarInfoCarga();
            enviarInfoViaje();
            enviarAnularInfoViaje();
            enviarAnularInfoCarga();
            enviarAnularManifiesto();
            enviarRemesa();
            enviarAnularRemesa();
            enviarManifiesto();
            enviarCumplirRemesa();
            enviarCumplirManifiesto();
            // This runs last so the log gets the lines of every table sent above.
            GuardarLogRespuestas();
        }

       public static bool actualizarDatosRepetidos(string sql,string datos)
        {
            bool res = false;
            try
            {
                BD.listaSucesos.Add("Intentanto actualizando datos de envío para Tercero o Vehículo " );
                BD.listaSucesos.Add("SQL: " + sql);
                BD.listaSucesos.Add("Datos: " + datos);
                using (SqlConnection varConexionSql = new SqlConnection(BD.cadenaConexion))
                {
                    varConexionSql.Open();
                    SqlCommand varComandoSql = new SqlCommand(sql, varConexionSql);
                    // The payload travels as a VarChar parameter, so pipes and quotes in the
                    // values reach the column unchanged.
                    SqlParameter datosParam = new SqlParameter("datos", datos);
                    datosParam.SqlDbType =SqlDbType.VarChar;
                    varComandoSql.Parameters.Add(datosParam);
                    varComandoSql.CommandType = CommandType.Text;
                    // ExecuteNonQuery returns the number of affected rows; only a positive count
                    // marks success.
                    int afec = varComandoSql.ExecuteNonQuery();
                    if (afec > 0)
                    {
                        res = true;
                        BD.listaSucesos.Add("Actualizado campo datos ");
                    }
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error actualizando datos de envío para Tercero o Vehículo repetido, datos: " + datos + "  Error: " + ex.Message);
            }
            return res;
        }

        /// <summary>
        /// Sends every pending row of the terceros table. It differs from enviarRegistros in a few
        /// ways. Each column is paired with a fixed RNDC name from cols by position, not with its
        /// own column name. The sede fields depend on the identification type read earlier in the
        /// same row. A category of "0" is dropped. The duplicate check and the stored payload are
        /// handled as separate steps. Per-row errors are logged and the loop moves on to the next
        /// row.
        /// </summary>
        public static void enviarTercero()
        {
            BD.listaSucesos.Add("--------- Metodo Enviar Tercero --------------");
            // Process code passed to CrearXML and to every GuardarLog call of this method.
            int cod = 11;
            XmlDocument doc = new XmlDocument();
            string xmlnom = "";
            string respuesta = "";
            // These class-level fields are shared with the response handling. They are cleared
            // here and again before each send, so a value left by an earlier table is never read
            // as this row's result.
            ingresoId = "";
            errorMSG = "";
            codigoError = "tercero";
            string strsql = "";
            // pos records the last step reached; every error message includes it so a failure can
            // be located.
            string pos = "0";
            cantIntentos = 0;
            bool pasa = true;
            string tabla = "";
            string mensaEnviar = "";
            string mensa = "";
            string mensaError = "";
            int envEstado = -1;
            string datosAEnviar = "";

            try
            {
                // The RNDC variable names in send order. Entry 0 is the NIT, and each later entry
                // i lines up with select column i of cols2. Column 0, the key, is never sent.
                string cols = "NUMNITEMPRESATRANSPORTE,CODTIPOIDTERCERO,NUMIDTERCERO,NOMIDTERCERO,PRIMERAPELLIDOIDTERCERO,SEGUNDOAPELLIDOIDTERCERO,NUMTELEFONOCONTACTO,NOMENCLATURADIRECCION,CODMUNICIPIORNDC,CODSEDETERCERO,NOMSEDETERCERO,NUMLICENCIACONDUCCION,CODCATEGORIALICENCIACONDUCCION,FECHAVENCIMIENTOLICENCIA";
                tabla = "terceros";
                // Select list in the order the loop reads it. terid is the key. The sent fields
                // follow, with terVencimientoLicencia aliased as fecha. Then come cantIntentos,
                // estadoReg and datos, which are read but never sent. cantIntentos must come
                // before estadoReg so a new row can reset the attempt count.
                string cols2 = "terid, terTipoid, terIdentificacion, terNombre,terPrimerApellido,terSegundoApellido, terTelefono, terdireccion,terCiudadCodigo, terSede, terSedeNombre, terLicencia, tercategorialicencia, terVencimientoLicencia fecha, cantIntentos, estadoReg, datos";
                string campoLlave = "terid";
                string llaveid = "";
                ArrayList nombresCampos = new ArrayList();
                string datosBD = "";
                string salida = "";
                SqlConnection varConexionSql = null;
                SqlCommand varComandoSql = null;
                SqlDataReader varReader = null;
                pos = "1";
                string[] nombresCols;
                char[] delimitador = new char[1];
                delimitador[0] = ',';
                // The names are split on commas and trimmed, so the spaces in cols do not reach
                // the XML.
                nombresCols = cols.Split(delimitador);
                for (int ll = 0; ll < nombresCols.Length; ll++)
                {
                    nombresCampos.Add(nombresCols[ll].Trim());
                }
                salida = "";
                datosBD = "";
                DataTable registros = new DataTable();
                DataRow drAux = null;
                using (varConexionSql = new SqlConnection(BD.cadenaConexion))
                {
                    varConexionSql.Open();
                    pos = "2";
                    // This selects new rows (estadoReg 0) and failed rows (estadoReg -1) that
                    // still have attempts left. For example, with cantIntentosMax 3, a failed row
                    // with cantIntentos 2 is sent again. After one more failure it reaches 3 and
                    // is no longer selected. Rows with estadoReg 1 are finished and are skipped.
                    strsql = "select " + cols2 + " from " + tabla + " where estadoreg = 0 or (cantIntentos < " + BD.cantIntentosMax.ToString() + " and estadoreg = -1)";
                    varComandoSql = new SqlCommand(strsql, varConexionSql);
                    varComandoSql.CommandType = CommandType.Text;
                    varReader = varComandoSql.ExecuteReader();
                    pos = "2.1";
                    // The rows are loaded into memory and the connection is closed before sending,
                    // so no reader stays open during the slow web-service calls; a failed query or
                    // load closes it too.
                    registros.Load(varReader);
                    varConexionSql.Close();
                }
                pos = "3";
                // The count line goes both to the response log and to the detailed log kept in
                // mensa.
                mensaEnviar = "Cantidad de " + tabla + " para enviar: " + registros.Rows.Count.ToString() + ". ";
                listaRespuesta.Add(mensaEnviar);
                mensa = mensa + mensaEnviar + "\r\n";
                for (int r = 0; r < registros.Rows.Count; r++)
                {
                    // These values are reset per row, so a failure or attempt count from the
                    // previous row does not carry over.
                    pasa = true;
                    envEstado = -1;
                    pos = "4";
                    drAux = registros.Rows[r];
                    llaveid = "";
                    cantIntentos = 0;
                    try
                    {
                        // If the key cannot be read, llaveid stays empty. The row is then refused
                        // further down and no status update is written for it.
                        llaveid = drAux[campoLlave].ToString();
                    }
                    catch (Exception ee)
                    {
                        mensaError = "Error en " + tabla + " leyendo llave: " + ee.Message;
                        BD.listaSucesos.Add(mensaError);
                        mensa = mensa + mensaError + "\r\n";
                        BDTrans.GuardarLog("ERROR", "", "", mensaError, false, "", cod, "", "");
                    }
                    salida = "";
                    datosBD = "";
                    datosAEnviar = "";
                    string tipoIdTer = "";
                    int j = 0;
                    // Starts at 1 to skip the key column. j is the index into nombresCampos and
                    // advances once per column, whether or not the value is empty. This keeps the
                    // names in step with the values even when a field is left out.
                    for (int i = 1; i < registros.Columns.Count; i++)
                    {
                        try
                        {
                            pos = "5";
                            string resulta = drAux[i].ToString().Trim();
                            try
                            {
                                // Dates are matched by runtime type name and converted with
                                // convertirFechaDDMMAAAA. If the conversion throws, the raw text
                                // is kept and the row still goes out.
                                if (drAux[i].GetType().ToString().ToLower().Contains("datetime") || drAux[i].GetType().ToString().ToLower().Contains("smalldatetime"))
                                    resulta = convertirFechaDDMMAAAA(resulta);
                            }
                            catch { }
                            try
                            {
                                pos = "6";
                                // The identification type is kept for the sede checks below. It is
                                // read first because terTipoid comes before terSede and
                                // terSedeNombre in the select list.
                                if (registros.Columns[i].Caption.Trim().ToLower() == "terTipoid".ToLower())
                                {
                                    tipoIdTer = resulta;
                                }
                                if (registros.Columns[i].Caption.Trim().ToLower() == "terSede".ToLower())
                                {
                                    // Only type "N" keeps its own sede. Other types send "0",
                                    // which is still non-empty and so still goes in the payload.
                                    if (tipoIdTer != "N")
                                        resulta = "0";
                                }
                                if (registros.Columns[i].Caption.Trim().ToLower() == "terSedeNombre".ToLower())
                                {
                                    // For any type other than "N" the sede name is blanked, so it
                                    // is left out of the payload.
                                    if (tipoIdTer != "N")
                                        resulta = "";
                                }
                                if (registros.Columns[i].Caption.Trim().ToLower() == "cantIntentos".ToLower())
                                {
                                    // An empty attempt count reads as 0. Non-numeric text makes
                                    // Convert.ToInt32 throw; the catch below then marks the row as
                                    // not sendable.
                                    if (resulta == "")
                                        resulta = "0";
                                    cantIntentos = System.Convert.ToInt32(resulta);
                                    resulta = "";
                                    // This j-- and the j++ in the else branch below cancel out.
                                    // Control columns therefore use up no entry of nombresCampos.
                                    j--;
                                }
                                if (registros.Columns[i].Caption.Trim().ToLower() == "estadoReg".ToLower())
                                {
                                    j--;
                                    envEstado = convertirAEntero(resulta);
                                    resulta = "";
                                    // A new row always starts counting from zero, whatever value
                                    // is stored in cantIntentos.
                                    if (envEstado == 0)
                                        cantIntentos = 0;
                                }
                                if (registros.Columns[i].Caption.Trim().ToLower() == "datos".ToLower())
                                {
                                    j--;
                                    // datos holds the payload saved after the last successful
                                    // send. It is only read here, and blanked so it is not sent.
                                    datosBD = resulta.Trim();
                                    resulta = "";
                                    if (datosBD.Length > 0)
                                        listaRespuesta.Add("Tercero con datos guardados de un envío anterior en el campo datos");
                                }
                                if (registros.Columns[i].Caption.Trim().ToLower() == "tercategorialicencia".ToLower())
                                {
                                    // A license category of "0" is treated as absent and dropped
                                    // from the payload.
                                    if (resulta == "0")
                                        resulta = "";
                                }
                            }
                            catch (Exception ex)
                            {
                                mensaError = "Error comparando variables de la tabla " + tabla + ". " + ex.Message + " POS: " + pos + ". Llave: " + llaveid + ". Valor i =" + i.ToString() + " Valor j = " + j.ToString();
                                BD.listaSucesos.Add(mensaError);
                                mensa = mensa + mensaError + "\r\n";
                                BDTrans.GuardarLog("ERROR", "", "", mensaError, false, "", cod, llaveid, "");
                                pos = "6.8";
                                // The row keeps being read, but it will not be sent.
                                pasa = false;
                            }
                            if (i == 1)
                            {
                                // The first pass starts the payload with the company NIT and the
                                // name list with entry 0. This runs before column 1's own value is
                                // appended, so every payload begins with the NIT.
                                datosAEnviar = BDTrans.nit_empresa;
                                salida = salida + nombresCampos[j];
                                j++;
                            }
                            pos = "7";
                            // Empty values are left out of both the names and the data. For
                            // example, an empty PRIMERAPELLIDOIDTERCERO omits that name and its
                            // value together, so the two lists still match one to one.
                            if (resulta.Length > 0)
                            {
                                if (datosAEnviar.Length > 0)
                                    datosAEnviar += "|";
                                datosAEnviar += resulta;
                                if (salida.Length > 0)
                                    salida = salida + "|";
                                pos = "7.1";
                                salida = salida + nombresCampos[j];
                                j++;
                                pos = "8";
                            }
                            else
                                j++;
                        }
                        catch (Exception ex)
                        {
                            mensaError = "Error recorriendo columnas de la tabla " + tabla + ". " + ex.Message + " POS: " + pos;
                            BD.listaSucesos.Add(mensaError);
                            mensa = mensa + mensaError + "\r\n";
                            BDTrans.GuardarLog("ERROR", "", "", mensaError, false, "", cod, llaveid, "");
                            pos = "9";
                            pasa = false;
                        }
                    }
                    // A row without a key is never sent, because its status could not be written
                    // back.
                    if (llaveid == "")
                        pasa = false;
                    // The send time is written into the status messages stored on the row.
                    string fechaEnv = System.DateTime.Now.ToString();
                    try
                    {
                        // The duplicate check compares the full pipe-joined text, NIT included.
                        // For example, "900|C|123|ANA" equal to the stored datos means nothing
                        // changed since the last accepted send. Any changed, added or dropped
                        // value makes the strings differ. An empty datos never matches, so a
                        // tercero that was never accepted is always sent.
                        if (datosBD.Length > 0 && datosAEnviar == datosBD)
                        {
                            pasa = false;
                            datosBD = "";
                            listaRespuesta.Add("---> Tercero no enviado por ser igual al anterior");
                            mensaError = "No se envió " + tabla + " por ser igual a uno anterior ya enviado. LLave: " + llaveid;
                            BD.listaSucesos.Add(mensaError);
                            // The row is closed as REPETIDO with estadoReg 1, so later cycles skip
                            // it. The key is escaped by doubling its single quotes.
                            string update = "update terceros set msgError = 'No enviado por tener datos iguales a un envío anterior. " + fechaEnv + "', codError = 'REPETIDO', estadoReg = 1, cantIntentos = 0  where " + campoLlave + " = '" + llaveid.Replace("'", "''") + "'";
                            bool res = BD.ejecutarSQL(update);
                            if (res == false)
                            {
                                listaRespuesta.Add("Error actualizando estadoReg de tercero " + llaveid);
                                BD.listaSucesos.Add("Error actualizando estadoReg de tercero " + llaveid);
                            }
                        }
                        else
                        {
                            if (datosBD.Length > 0 && datosAEnviar != datosBD)
                            {
                                listaRespuesta.Add("Tercero con datos diferentes a los de un envío anterior (datosBD <> vacio), se volverá a enviar el tercero");
                            }
                        }
                        // pasa is false after a column error, a missing key or a duplicate. Such
                        // rows are logged in the else branch. Apart from a duplicate, their state
                        // and cantIntentos are left unchanged, so they are selected again next
                        // cycle.
                        if (pasa)
                        {
                            xmlnom = "";
                            ingresoId = "";
                            errorMSG = "";
                            pos = "10";

                            BD.envioWSError = false;
                            // salida and datosAEnviar are passed in step: the names and the
                            // matching values, both joined with "|".
                            doc = CrearXML(1, cod, salida, datosAEnviar, "", "");
                            xmlnom = doc.OuterXml;
                            clienteTrans cliente = new clienteTrans(60000);
                            respuesta = cliente.consumirWebServices(xmlnom).ToString();
                            respuesta = respuesta.ToString();
                            listaRespuesta.Add("<----------------------------------------------> XML <------------------------------------------------------->");
                            listaRespuesta.Add("Datos xml enviados de " + tabla + ": ");
                            // The copy kept for the logs has the password masked. The request
                            // itself was already sent with the real one.
                            xmlnom = xmlnom.Replace("<password>" + BDTrans.password +  "</password>", "<password>*****</password>");
                            listaRespuesta.Add(xmlnom);
                            listaRespuesta.Add(" ");
                            pos = "11";
                            listaRespuesta.Add("Respuesta WS para " + tabla + ": ");
                            // The attempt is counted once the call has returned. If the call
                            // throws, the count is not saved, because the row-level catch skips
                            // the status update.
                            cantIntentos++;                            
                            listaErroresWS = new List<string>();
                            // listaErroresWS is created fresh just before the response is
                            // processed, so only errors from this response are collected.
                            pasa = procesarXML_Respuesta(respuesta);   
                            
                            try
                            {
                                pos = "12";
                                // If the response parsed and listed errors, those lines become the
                                // message stored on the row. Otherwise the raw response text is
                                // stored.
                                if (listaErroresWS.Count > 0 && pasa)
                                {
                                    pos = "13";
                                    procesarErroresWS();
                                    for (int i = 0; i < listaErroresWS.Count; i++)
                                    {
                                        errorMSG = errorMSG + listaErroresWS[i].ToString() + "\r\n";
                                        listaRespuesta.Add(listaErroresWS[i].ToString());
                                    }
                                    
                                }
                                else
                                {
                                    errorMSG = respuesta;
                                    listaRespuesta.Add(respuesta);
                                }

                                listaRespuesta.Add("<----------------------------------------------------------------------------------------------------->");
                            }
                            catch (Exception ex)
                            {
                                mensaError = "Error llenando lista de errores de la respuesta del WS para " + tabla + ". " + ex.Message;
                                listaRespuesta.Add(respuesta);
                                mensa = mensa + mensaError + "\r\n";
                                BD.listaSucesos.Add(mensaError);
                            }
                            // A non-empty ingresoId after processing is the only sign that the
                            // service accepted the row.
                            if (ingresoId != "")
                            {
                                pos = "14";
                                codigoError = "OK";
                                bool res = false;
                                // On acceptance the row is closed: the receipt id is stored,
                                // estadoReg is set to 1 and the attempt count is cleared.
                                string update = "update terceros set ingresoId = @ingreso, msgError = @mensaje, codError = 'OK', estadoReg = 1, cantIntentos = 0  where " + campoLlave + " = @llave";
                                try
                                {
                                    using (SqlConnection conexionIngreso = new SqlConnection(BD.cadenaConexion))
                                    {
                                        conexionIngreso.Open();
                                        SqlCommand comandoIngreso = new SqlCommand(update, conexionIngreso);
                                        SqlParameter ingresoParam = new SqlParameter("ingreso", ingresoId);
                                        ingresoParam.SqlDbType = SqlDbType.VarChar;
                                        comandoIngreso.Parameters.Add(ingresoParam);
                                        SqlParameter mensajeParam = new SqlParameter("mensaje", "IngresoID: " + ingresoId + " Registrado correctamente. " + fechaEnv);
                                        mensajeParam.SqlDbType = SqlDbType.VarChar;
                                        comandoIngreso.Parameters.Add(mensajeParam);
                                        SqlParameter llaveIngresoParam = new SqlParameter("llave", llaveid);
                                        llaveIngresoParam.SqlDbType = SqlDbType.VarChar;
                                        comandoIngreso.Parameters.Add(llaveIngresoParam);
                                        comandoIngreso.CommandType = CommandType.Text;
                                        comandoIngreso.ExecuteNonQuery();
                                        res = true;
                                    }
                                }
                                catch (Exception exIngreso)
                                {
                                    res = false;
                                    BD.listaSucesos.Add("Error actualizando ingresoId de " + tabla + ": " + exIngreso.Message);
                                }
                                // If the status update fails, the SQL is logged. The row keeps its
                                // old state, so it can be selected and sent again.
                                if (!res)
                                {
                                    pos = "14.1";
                                    mensaError = "Calvidor: Error actualizando la Base de Datos. SQL: " + update;
                                    listaRespuesta.Add(mensaError);
                                    BD.listaSucesos.Add(mensaError);
                                    mensa = mensa + mensaError + "\r\n";
                                }
                                else
                                {
                                    // The payload is stored only after the acceptance update
                                    // succeeds. datos therefore always reflects an accepted send,
                                    // which the duplicate check relies on.
                                    string updatedatos = "update terceros set datos = @datos where " + campoLlave + " = '" + llaveid.Replace("'", "''") + "'";
                                    actualizarDatosRepetidos(updatedatos, datosAEnviar);
                                }
                                // The logged request has the password masked.
                                BDTrans.GuardarLog("WS", xmlnom, respuesta, "Ingresoid:" + ingresoId, true, "", cod, llaveid, codigoError);
                            }
                            else
                            {
                                pos = "15";
                                // On rejection the log gets the request, the response and the
                                // collected error text.
                                BDTrans.GuardarLog("WS", xmlnom, respuesta, errorMSG, false, "", cod, llaveid, codigoError);
                                string update = "";
                                // Single quotes in the error text are replaced with double quotes
                                // before it is stored.
                                errorMSG = errorMSG.Replace("'", "\"");
                                try
                                {
                                    pos = "16";

                                    using (SqlConnection varConexionSql2 = new SqlConnection(BD.cadenaConexion))
                                    {
                                        pos = "17";
                                        varConexionSql2.Open();
                                        // The row is marked failed (estadoReg -1) with the new
                                        // attempt count. It stays eligible while that count is
                                        // below cantIntentosMax.
                                        update = "update terceros set msgError = @mensaje, codError = @codigo, estadoReg = -1, cantIntentos = " + cantIntentos.ToString() + " where " + campoLlave + " = @llave";
                                        SqlCommand varComandoSql2 = new SqlCommand(update, varConexionSql2);
                                        SqlParameter mensajeParam = new SqlParameter("mensaje", errorMSG);
                                        mensajeParam.SqlDbType = SqlDbType.VarChar;
                                        varComandoSql2.Parameters.Add(mensajeParam);
                                        SqlParameter codparam = new SqlParameter("codigo", "ERROR");
                                        codparam.SqlDbType = SqlDbType.VarChar;
                                        varComandoSql2.Parameters.Add(codparam);
                                        SqlParameter llaveparam = new SqlParameter("llave", llaveid);
                                        llaveparam.SqlDbType = SqlDbType.VarChar;
                                        varComandoSql2.Parameters.Add(llaveparam);
                                        varComandoSql2.CommandType = CommandType.Text;
                                        varComandoSql2.ExecuteNonQuery();
                                        mensa = mensa + "Actualizado " + tabla + "\r\n";
                                    }

                                }
                                catch (Exception ex)
                                {
                                    mensaError = "Error actualizando la Base de Datos para " + tabla + ". SQL: " + update + " Error: " + ex.Message + ". POS: " + pos + ".  Valor variable error: " + errorMSG + ". ";
                                    listaRespuesta.Add(mensaError);
                                    BD.listaSucesos.Add(mensaError);
                                    mensa = mensa + mensaError + "\r\n";
                                    BDTrans.GuardarLog("ERROR", "", "", mensaError, false, update, cod, llaveid, codigoError);
                                }
                            }
                        }
                        else
                        {
                            // This also covers duplicates, which were already closed as REPETIDO
                            // above.
                            mensaError = "No se envió " + tabla + " por problemas en la información o por ser repetido. LLave: " + llaveid;
                            BD.listaSucesos.Add(mensaError);
                            mensa = mensa + mensaError + "\r\n";
                            BDTrans.GuardarLog("ERROR", "", "", mensaError, false, "", cod, llaveid, "ERROR");
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception during one row is logged, and the loop continues with the
                        // next row.
                        mensaError = "Error enviando " + tabla + ": " + ex.Message + " POS: " + pos;
                        mensa = mensa + mensaError + "\r\n";
                        BDTrans.GuardarLog("ERROR", "", "", mensaError, false, "", cod, llaveid, "ERROR");
                    }
                }
            }
            catch (Exception ex)
            {
                // This catches failures outside the row loop, such as the select. The failing SQL
                // is logged with them.
                mensaError = "Error en ejecución de método " + tabla + ": " + ex.Message + " POS: " + pos;
                mensa = mensa + mensaError + "\r\n";
                BD.listaSucesos.Add(mensaError);
                BDTrans.GuardarLog("ERROR", "", "", mensaError, false, strsql, cod, "", "");
            }
            // mensa gathers this method's messages into one block of the detailed log.
            BD.logDetallado.Add(mensa);
            BD.logDetallado.Add("<------- fin ejecución método " + tabla + " ------------>");
        }

        /// <summary>
        /// Vehicle rows are sent under process code 12. The datos column enables the
        /// unchanged-payload check.
        /// </summary>
        public static void enviarVehiculo()
        {
            enviarRegistros(12, "vehiculos", "id, NUMPLACA, CODCONFIGURACIONUNIDADCARGA, CODMARCAVEHICULOCARGA, CODLINEAVEHICULOCARGA, ANOFABRICACIONVEHICULOCARGA, CODTIPOCOMBUSTIBLE, PESOVEHICULOVACIO, CODCOLORVEHICULOCARGA, CODTIPOCARROCERIA, CODTIPOIDPROPIETARIO, NUMIDPROPIETARIO, CODTIPOIDTENEDOR, NUMIDTENEDOR, NUMSEGUROSOAT, FECHAVENCIMIENTOSOAT, NUMNITASEGURADORASOAT, cantIntentos, estadoReg, datos");
        }

        /// <summary>
        /// Cargo information rows are sent under process code 1. There is no datos column, so every
        /// pending row is sent.
        /// </summary>
        public static void enviarInfoCarga()
        {
            enviarRegistros(1, "infoCarga", "id, CONSECUTIVOINFORMACIONCARGA, CODOPERACIONTRANSPORTE, CODNATURALEZACARGA, CANTIDADINFORMACIONCARGA, UNIDADMEDIDACAPACIDAD, CODTIPOEMPAQUE, DESCRIPCIONCORTAPRODUCTO, MERCANCIAINFORMACIONCARGA, CODTIPOIDREMITENTE, NUMIDREMITENTE, CODSEDEREMITENTE, CODTIPOIDDESTINATARIO, NUMIDDESTINATARIO, CODSEDEDESTINATARIO, PACTOTIEMPOCARGUE, HORASPACTOCARGA, MINUTOSPACTOCARGA, PACTOTIEMPODESCARGUE, HORASPACTODESCARGUE, MINUTOSPACTODESCARGUE, cantIntentos, estadoReg");
        }

        /// <summary>
        /// Trip information rows are sent under process code 2.
        /// </summary>
        public static void enviarInfoViaje()
        {
            enviarRegistros(2, "infoViaje", "id, CONSECUTIVOINFORMACIONVIAJE, CODIDCONDUCTOR, NUMIDCONDUCTOR, NUMPLACA, NUMPLACAREMOLQUE, CODMUNICIPIOORIGENINFOVIAJE, CODMUNICIPIODESTINOINFOVIAJE, VALORFLETEPACTADOVIAJE, cantIntentos, estadoReg");
        }

        /// <summary>
        /// Trip information annulments are sent under process code 8.
        /// </summary>
        public static void enviarAnularInfoViaje()
        {
            enviarRegistros(8, "anularInfoViaje", "id, CONSECUTIVOINFORMACIONVIAJE, MOTIVOANULACIONINFOVIAJE, OBSERVACIONES, cantIntentos, estadoReg");
        }

        /// <summary>
        /// Cargo information annulments are sent under process code 7.
        /// </summary>
        public static void enviarAnularInfoCarga()
        {
            enviarRegistros(7, "anularInfoCarga", "id, CONSECUTIVOINFORMACIONCARGA, MOTIVOANULACIONINFOCARGA, OBSERVACIONES, cantIntentos, estadoReg");
        }

        /// <summary>
        /// Manifest annulments are sent under process code 32.
        /// </summary>
        public static void enviarAnularManifiesto()
        {
            enviarRegistros(32, "anularManifiesto", "id, NUMMANIFIESTOCARGA, MOTIVOANULACIONMANIFIESTO, OBSERVACIONES, cantIntentos, estadoReg");
        }

        /// <summary>
        /// Remesa rows are sent under process code 3.
        /// </summary>
        public static void enviarRemesa()
        {
            enviarRegistros(3, "remesas", "id, CONSECUTIVOREMESA, CONSECUTIVOINFORMACIONCARGA, CODOPERACIONTRANSPORTE, CODNATURALEZACARGA, CANTIDADCARGADA, UNIDADMEDIDACAPACIDAD, CODTIPOEMPAQUE, DESCRIPCIONCORTAPRODUCTO, MERCANCIAREMESA, CODTIPOIDREMITENTE, NUMIDREMITENTE, CODSEDEREMITENTE, CODTIPOIDDESTINATARIO, NUMIDDESTINATARIO, CODSEDEDESTINATARIO, CODTIPOIDPROPIETARIO, NUMIDPROPIETARIO, CODSEDEPROPIETARIO, FECHACITAPACTADACARGUE, HORACITAPACTADACARGUE, FECHACITAPACTADADESCARGUE, HORACITAPACTADADESCARGUEREMESA, cantIntentos, estadoReg");
        }

        /// <summary>
        /// Remesa annulments are sent under process code 9.
        /// </summary>
        public static void enviarAnularRemesa()
        {
            enviarRegistros(9, "anularRemesa", "id, CONSECUTIVOREMESA, MOTIVOREVERSAREMESA, MOTIVOANULACIONREMESA, OBSERVACIONES, cantIntentos, estadoReg");
        }

        /// <summary>
        /// Manifest rows are sent under process code 4.
        /// </summary>
        public static void enviarManifiesto()
        {
            enviarRegistros(4, "manifiestos", "id, NUMMANIFIESTOCARGA, CONSECUTIVOINFORMACIONVIAJE, CODOPERACIONTRANSPORTE, FECHAEXPEDICIONMANIFIESTO, CODMUNICIPIOORIGENMANIFIESTO, CODMUNICIPIODESTINOMANIFIESTO, CODIDTITULARMANIFIESTO, NUMIDTITULARMANIFIESTO, NUMPLACA, NUMPLACAREMOLQUE, CODIDCONDUCTOR, NUMIDCONDUCTOR, VALORFLETEPACTADOVIAJE, RETENCIONFUENTEMANIFIESTO, RETENCIONICAMANIFIESTOCARGA, VALORANTICIPOMANIFIESTO, CODMUNICIPIOPAGOSALDO, FECHAPAGOSALDOMANIFIESTO, CODRESPONSABLEPAGOCARGUE, CODRESPONSABLEPAGODESCARGUE, OBSERVACIONES, cantIntentos, estadoReg");
        }

        /// <summary>
        /// Remesa fulfilment rows are sent under process code 5.
        /// </summary>
        public static void enviarCumplirRemesa()
        {
            enviarRegistros(5, "cumplirRemesa", "id, CONSECUTIVOREMESA, NUMMANIFIESTOCARGA, TIPOCUMPLIDOREMESA, MOTIVOSUSPENSIONREMESA, CANTIDADCARGADA, CANTIDADENTREGADA, UNIDADMEDIDACAPACIDAD, FECHALLEGADACARGUE, HORALLEGADACARGUEREMESA, FECHAENTRADACARGUE, HORAENTRADACARGUEREMESA, FECHASALIDACARGUE, HORASALIDACARGUEREMESA, FECHALLEGADADESCARGUE, HORALLEGADADESCARGUECUMPLIDO, FECHAENTRADADESCARGUE, HORAENTRADADESCARGUECUMPLIDO, FECHASALIDADESCARGUE, HORASALIDADESCARGUECUMPLIDO, OBSERVACIONES, cantIntentos, estadoReg");
        }

        /// <summary>
        /// Manifest fulfilment rows are sent under process code 6.
        /// </summary>
        public static void enviarCumplirManifiesto()
        {
            enviarRegistros(6, "cumplirManifiesto", "id, NUMMANIFIESTOCARGA, TIPOCUMPLIDOMANIFIESTO, MOTIVOSUSPENSIONMANIFIESTO, FECHAENTREGADOCUMENTOS, VALORADICIONALHORASCARGUE, VALORADICIONALHORASDESCARGUE, VALORADICIONALFLETE, MOTIVOVALORADICIONAL, VALORDESCUENTOFLETE, MOTIVOVALORDESCUENTOMANIFIESTO, VALORSOBREANTICIPO, OBSERVACIONES, cantIntentos, estadoReg");
        }

        /// <summary>
        /// What enviarTercero does for terceros, for the table of another RNDC record kind (cod is
        /// its RNDC process id). cols is the select list: the key first; then the columns sent, each
        /// as the RNDC variable of its own name after NUMNITEMPRESATRANSPORTE, empty ones left out;
        /// then cantIntentos and estadoReg, and datos where the table keeps the last payload sent
        /// (an unchanged row is then marked REPETIDO without being sent).
        /// </summary>
        static void enviarRegistros(int cod, string tabla, string cols)
        {
            BD.listaSucesos.Add("--------- Metodo Enviar " + tabla + " --------------");
            // The key is the first entry of cols, "id" in every call above. It is skipped when the
            // payload is built and used in the WHERE clause of every update.
            string campoLlave = cols.Split(',')[0].Trim();
            string strsql = "";
            string pos = "0";
            string llaveid = "";
            string mensa = "";
            string mensaError = "";
            try
            {
                DataTable registros = new DataTable();
                // Same eligibility rule as for terceros: new rows, or failed rows below
                // cantIntentosMax attempts.
                strsql = "select " + cols + " from " + tabla + " where estadoreg = 0 or (cantIntentos < " + BD.cantIntentosMax.ToString() + " and estadoreg = -1)";
                using (SqlConnection varConexionSql = new SqlConnection(BD.cadenaConexion))
                {
                    varConexionSql.Open();
                    // All rows are loaded and the connection is closed before any web-service
                    // call.
                    registros.Load(new SqlCommand(strsql, varConexionSql).ExecuteReader());
                }
                pos = "3";
                mensaError = "Cantidad de " + tabla + " para enviar: " + registros.Rows.Count.ToString() + ". ";
                listaRespuesta.Add(mensaError);
                mensa = mensa + mensaError + "\r\n";
                foreach (DataRow drAux in registros.Rows)
                {
                    try
                    {
                        pos = "4";
                        llaveid = drAux[campoLlave].ToString();
                        // codigoError starts as the table name for each row. It becomes "OK" only
                        // when the row is accepted.
                        codigoError = tabla;
                        cantIntentos = 0;
                        // The payload always starts with the NIT. Each later value is appended
                        // under its own column name, so cols must use the RNDC variable names.
                        string salida = "NUMNITEMPRESATRANSPORTE";
                        string datosAEnviar = BDTrans.nit_empresa;
                        string datosBD = "";
                        for (int i = 1; i < registros.Columns.Count; i++)
                        {
                            string columna = registros.Columns[i].Caption.Trim();
                            string resulta = drAux[i].ToString().Trim();
                            // Only values whose runtime type is DateTime are converted to text
                            // with convertirFechaDDMMAAAA.
                            if (drAux[i] is DateTime)
                                resulta = convertirFechaDDMMAAAA(resulta);
                            // The control columns are matched by name and never sent.
                            if (columna.ToLower() == "cantintentos")
                                cantIntentos = convertirAEntero(resulta);
                            else if (columna.ToLower() == "estadoreg")
                            {
                                // A new row (estadoReg 0) starts counting from zero. This relies
                                // on cantIntentos coming before estadoReg in cols.
                                if (convertirAEntero(resulta) == 0)
                                    cantIntentos = 0;
                            }
                            else if (columna.ToLower() == "datos")
                                datosBD = resulta;
                            else if (resulta.Length > 0)
                            {
                                salida = salida + "|" + columna;
                                datosAEnviar = datosAEnviar + "|" + resulta;
                            }
                        }
                        string fechaEnv = System.DateTime.Now.ToString();
                        // This only applies to tables that select datos. For the others, datosBD
                        // stays empty and the row is always sent.
                        if (datosBD.Length > 0 && datosAEnviar == datosBD)
                        {
                            listaRespuesta.Add("---> " + tabla + " no enviado por ser igual al anterior");
                            mensaError = "No se envió " + tabla + " por ser igual a uno anterior ya enviado. LLave: " + llaveid;
                            BD.listaSucesos.Add(mensaError);
                            mensa = mensa + mensaError + "\r\n";
                            // The duplicate is closed with estadoReg 1 so later cycles skip it.
                            // The parameters it does not use are sent empty or zero.
                            actualizarRegistro("update " + tabla + " set msgError = @mensaje, codError = 'REPETIDO', estadoReg = 1, cantIntentos = 0 where " + campoLlave + " = @llave", llaveid, "", "No enviado por tener datos iguales a un envío anterior. " + fechaEnv, 0, "");
                            BDTrans.GuardarLog("ERROR", "", "", mensaError, false, "", cod, llaveid, "ERROR");
                            // The duplicate gets no web-service call and its attempt count is not
                            // raised.
                            continue;
                        }
                        pos = "10";
                        // The shared result fields are cleared before each send, so an ingresoId
                        // from an earlier row cannot mark this one as accepted.
                        ingresoId = "";
                        errorMSG = "";
                        string xmlnom = CrearXML(1, cod, salida, datosAEnviar, "", "").OuterXml;
                        string respuesta = new clienteTrans(60000).consumirWebServices(xmlnom);
                        listaRespuesta.Add("<----------------------------------------------> XML <------------------------------------------------------->");
                        listaRespuesta.Add("Datos xml enviados de " + tabla + ": ");
                        // Only the logged copy of the request is masked.
                        xmlnom = xmlnom.Replace("<password>" + BDTrans.password + "</password>", "<password>*****</password>");
                        listaRespuesta.Add(xmlnom);
                        listaRespuesta.Add(" ");
                        pos = "11";
                        listaRespuesta.Add("Respuesta WS para " + tabla + ": ");
                        // The attempt is counted once the call has returned. An exception from the
                        // call skips the status update, so that attempt is not saved.
                        cantIntentos++;
                        listaErroresWS = new List<string>();
                        // listaErroresWS is created fresh above, so only this response's errors
                        // are joined into errorMSG. If parsing fails or no errors are listed, the
                        // raw response is stored instead.
                        if (procesarXML_Respuesta(respuesta) && listaErroresWS.Count > 0)
                        {
                            pos = "13";
                            procesarErroresWS();
                            foreach (string error in listaErroresWS)
                            {
                                errorMSG = errorMSG + error + "\r\n";
                                listaRespuesta.Add(error);
                            }
                        }
                        else
                        {
                            errorMSG = respuesta;
                            listaRespuesta.Add(respuesta);
                        }
                        listaRespuesta.Add("<----------------------------------------------------------------------------------------------------->");
                        // A non-empty ingresoId after processing is what marks the row as
                        // accepted.
                        if (ingresoId != "")
                        {
                            pos = "14";
                            codigoError = "OK";
                            // For tables that have datos, the payload is saved in the same
                            // statement that closes the row, so the next duplicate check sees
                            // exactly what was accepted.
                            string update = "update " + tabla + " set ingresoId = @ingreso, msgError = @mensaje, codError = 'OK', estadoReg = 1, cantIntentos = 0" + (registros.Columns.Contains("datos") ? ", datos = @datos" : "") + " where " + campoLlave + " = @llave";
                            // If this update fails, the SQL is logged. The row keeps its old state
                            // and can be selected again.
                            if (!actualizarRegistro(update, llaveid, ingresoId, "IngresoID: " + ingresoId + " Registrado correctamente. " + fechaEnv, 0, datosAEnviar))
                            {
                                mensaError = "Calvidor: Error actualizando la Base de Datos. SQL: " + update;
                                listaRespuesta.Add(mensaError);
                                BD.listaSucesos.Add(mensaError);
                                mensa = mensa + mensaError + "\r\n";
                            }
                            BDTrans.GuardarLog("WS", xmlnom, respuesta, "Ingresoid:" + ingresoId, true, "", cod, llaveid, codigoError);
                        }
                        else
                        {
                            pos = "15";
                            BDTrans.GuardarLog("WS", xmlnom, respuesta, errorMSG, false, "", cod, llaveid, codigoError);
                            // The failed row gets estadoReg -1 and the raised attempt count. It
                            // stays eligible while that count is below cantIntentosMax.
                            string update = "update " + tabla + " set msgError = @mensaje, codError = 'ERROR', estadoReg = -1, cantIntentos = @intentos where " + campoLlave + " = @llave";
                            // Single quotes in the error text are replaced with double quotes
                            // before it is stored.
                            if (actualizarRegistro(update, llaveid, "", errorMSG.Replace("'", "\""), cantIntentos, ""))
                                mensa = mensa + "Actualizado " + tabla + "\r\n";
                            else
                            {
                                mensaError = "Error actualizando la Base de Datos para " + tabla + ". SQL: " + update + ". POS: " + pos + ".  Valor variable error: " + errorMSG + ". ";
                                listaRespuesta.Add(mensaError);
                                BD.listaSucesos.Add(mensaError);
                                mensa = mensa + mensaError + "\r\n";
                                BDTrans.GuardarLog("ERROR", "", "", mensaError, false, update, cod, llaveid, codigoError);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception during one row is logged, and the loop moves on. That row's
                        // state is left as it was.
                        mensaError = "Error enviando " + tabla + ": " + ex.Message + " POS: " + pos;
                        mensa = mensa + mensaError + "\r\n";
                        BDTrans.GuardarLog("ERROR", "", "", mensaError, false, "", cod, llaveid, "ERROR");
                    }
                }
            }
            catch (Exception ex)
            {
                // This catches failures outside the row loop, such as the select. The failing SQL
                // is logged with them.
                mensaError = "Error en ejecución de método " + tabla + ": " + ex.Message + " POS: " + pos;
                mensa = mensa + mensaError + "\r\n";
                BD.listaSucesos.Add(mensaError);
                BDTrans.GuardarLog("ERROR", "", "", mensaError, false, strsql, cod, "", "");
            }
            // mensa gathers this table's messages into one block of the detailed log.
            BD.logDetallado.Add(mensa);
            BD.logDetallado.Add("<------- fin ejecución método " + tabla + " ------------>");
        }

        /// <summary>
        /// Runs one of enviarRegistros' updates of a row, its values as parameters. Returns whether
        /// it ran; a failure goes to BD.listaSucesos.
        /// </summary>
        static bool actualizarRegistro(string sql, string llave, string ingreso, string mensaje, int intentos, string datos)
        {
            // Any exception, from opening the connection or from the statement, is caught and
            // reported as false.
            try
            {
                using (SqlConnection conexion = new SqlConnection(BD.cadenaConexion))
                {
                    conexion.Open();
                    SqlCommand comando = new SqlCommand(sql, conexion);
                    // Every call adds all five parameters, whether or not the statement uses them.
                    // The caller passes empty strings or zero for the ones it does not need.
                    comando.Parameters.Add("llave", SqlDbType.VarChar).Value = llave;
                    comando.Parameters.Add("ingreso", SqlDbType.VarChar).Value = ingreso;
                    comando.Parameters.Add("mensaje", SqlDbType.VarChar).Value = mensaje;
                    // The attempt count is sent as Int and goes into @intentos only in the failure
                    // update.
                    comando.Parameters.Add("intentos", SqlDbType.Int).Value = intentos;
                    // datos is set only by the acceptance update of tables that store their last
                    // payload.
                    comando.Parameters.Add("datos", SqlDbType.VarChar).Value = datos;
                    comando.ExecuteNonQuery();
                    // Success means the statement ran. Unlike actualizarDatosRepetidos, the number
                    // of affected rows is not checked, so a key that matches no row still returns
                    // true.
                    return true;
                }
            }
            catch (Exception ex)
            {
                // The full SQL is logged with the error message.
                BD.listaSucesos.Add("Error actualizando " + sql + ": " + ex.Message);
                return false;
            }
        }
    }
}
