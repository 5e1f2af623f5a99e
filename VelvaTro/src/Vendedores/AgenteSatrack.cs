/*
 * Sends each pending manifest row to the Satrack web service and records the outcome in three
 * places: on the row itself through BDSatrack.actualizarRespuesta, in a per-row log through
 * BD.GuardarLogPrev, and in a monthly text file of response lines. enviar drives the flow. It
 * reads pending rows with BDSatrack.leerDatosCalvidor, calls ClaseWSSatrack.consumirWebServices
 * for each row, and then writes the collected BDSatrack.listaResp to disk. That list is shared
 * state: enviar replaces it before the loop, the web service wrapper appends its connection errors
 * to it, and enviar clears it after writing. programar_itinerarioXML separately builds a request
 * XML document from pipe-separated strings.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Net.Security;
using System.IO;
using System.Xml;
using VelvaTro;

namespace Vendedores
{
    class AgenteSatrack
    {
        /// <summary>
        /// Indica si los datos se validaron OK para envio al WS
        /// </summary>
        /// <param name="errorVal"></param>
        /// <returns></returns>
        public static bool validarDatosEnvio(ref string errorVal)
        {
            // The try body only sets datosOK to true, so the method returns true with errorVal
            // left empty, and every row in enviar goes on to the web service.
            bool datosOK = false;
            string textoErrorVal = "";

            try
            {
                datosOK = true;
            }
            catch
            {
                textoErrorVal = "Error de validacion de datos: " + textoErrorVal;
                BD.listaSucesos.Add(textoErrorVal);
            }
            errorVal = textoErrorVal;

            return datosOK;
        }

        /// <summary>
        /// Envia al WS los datos pendientes y guarda el log de respuestas
        /// </summary>
        /// <param name="mensajeFinal"></param>
        /// <returns></returns>
        public static bool enviar(ref string mensajeFinal)
        {
            // mensajeFinal is only filled when fewer rows were counted as sent than were read. The
            // method returns true only when at least one row was read and the loop finished.
            mensajeFinal = "";
            bool resultOK = false;

            DataSet respuestaWS = new DataSet();
            DataTable respuestaWSTabla = new DataTable();
            // posicion holds the last step reached and is appended to error messages. If
            // leerDatosCalvidor fails, it returns a DataSet with no tables, so Tables[0] throws
            // and the outer catch logs position 1.
            string posicion = "0";
            string textoErrorVal = "";
            string traceWS = "";
            string cod_errorWS = "";
            string textoErrorWS = "";
            bool respuestaCalvidor = false;
            DataColumn dColumn = null;
            int intentos = 0;
            // Resetting before the read means a failed read leaves the pending count at zero.
            BD.cantPedidosEnviar = 0;

            int cantEnviados = 0;
            DataSet vehiculosEnviar = new DataSet();
            // The new list must exist before the loop, because consumirWebServices appends its
            // connection errors to it.
            BDSatrack.listaResp = new List<string>();

            try
            {
                vehiculosEnviar = BDSatrack.leerDatosCalvidor(BD.cantIntentosMax);

                posicion = "1";

                BD.cantPedidosEnviar = vehiculosEnviar.Tables[0].Rows.Count;
                BD.listaSucesos.Add("Cantidad por enviar:  " + Convert.ToString(vehiculosEnviar.Tables[0].Rows.Count));

                if (vehiculosEnviar.Tables[0].Rows.Count > 0)
                {
                    // loop sobre datos de Calvidor de itinerarios
                    posicion = "2";
                    foreach (DataRow row in vehiculosEnviar.Tables[0].Rows)
                    {
                        try
                        {
                            // Every per-row variable is reset so that a failure on this row cannot
                            // report the previous row's code, trace or attempt count.
                            textoErrorVal = "";
                            textoErrorWS = "";
                            traceWS = "";
                            cod_errorWS = "";
                            respuestaWS = new DataSet();
                            respuestaWSTabla = new DataTable();
                            respuestaCalvidor = false;
                            intentos = 0;
                            dColumn = vehiculosEnviar.Tables[0].Columns["cant_int"];
                            // The attempt count comes from the cant_int alias selected by
                            // leerDatosCalvidor. A non-numeric or out-of-range value throws here
                            // and goes to the inner catch, which reports position 2 on the first
                            // row and 8 on later rows, since posicion is left at "8" by the
                            // previous iteration.
                            intentos = Convert.ToInt16(row[dColumn].ToString());


                          
                            posicion = "3";

                            if (validarDatosEnvio(ref textoErrorVal))
                            {
                                posicion = "4";

                                // Each row gets its own client, and ClaseWSSatrack assigns the
                                // 60000 ms wait to the proxy's Timeout. On a connection error
                                // consumirWebServices logs it and returns an empty DataSet.
                                ClaseWSSatrack clWSSatrack = new ClaseWSSatrack(60000);           // Metodo del WS

                                respuestaWS = clWSSatrack.consumirWebServices(row["placa"].ToString(), row["numero"].ToString());         //consume el WS

                                // These defaults stand when the reply has no tables, so an empty
                                // reply is recorded as code 0 with a fixed message and counts as a
                                // failed attempt.
                                cod_errorWS = "0";
                                traceWS = "No se obtuvo resultado adecuado del WS de Satrack.";


                                if (respuestaWS.Tables.Count > 0)
                                {
                                    posicion = "5";
                                    respuestaWSTabla = respuestaWS.Tables[0];
                                    // Column 0 of the first row is taken as the code and column 1
                                    // as the message. A table with no rows throws here, and the
                                    // row falls to the inner catch at position 5.
                                    cod_errorWS = respuestaWSTabla.Rows[0][0].ToString();
                                    traceWS = respuestaWSTabla.Rows[0][1].ToString();
                                }

                                BD.listaSucesos.Add("Respuesta WS:  " + cod_errorWS + " " + traceWS);

                                textoErrorWS = textoErrorWS + ". Respuesta WS: (" + cod_errorWS + ") " + traceWS;
                                BDSatrack.listaResp.Add(cod_errorWS + " " + traceWS);
                                // The code is trimmed only after it is logged and stored in
                                // listaResp. So the comparison below accepts " 1 " as success
                                // while the log keeps the raw value.
                                cod_errorWS = cod_errorWS.Trim();

                                // Only code "1" counts as sent, and any other code adds one retry.
                                // Rows that reach cantIntentosMax are no longer selected by
                                // leerDatosCalvidor.
                                if (cod_errorWS == "1")
                                {
                                    cantEnviados = cantEnviados + 1;
                                }
                                else
                                {
                                    intentos = intentos + 1;
                                }

                                posicion = "6";
                                // The attempt count, incremented or not, is written back with the
                                // code and trace. The row is keyed by compania and numero. A false
                                // result means no row matched or the update threw, and only the
                                // success case adds an extra message.
                                respuestaCalvidor = BDSatrack.actualizarRespuesta(cod_errorWS, traceWS, row["compania"].ToString(), intentos, row["numero"].ToString());
                                if (respuestaCalvidor == false)
                                {
                                    if (cod_errorWS == "1")
                                    {
                                        textoErrorWS = textoErrorWS + ". Se retornó éxito en el envío, pero no se pudo actualizar la BD de Calvidor. ";
                                        BD.listaSucesos.Add(" Se retornó éxito en el envío, pero no se pudo actualizar la BD de Calvidor. ");
                                    }
                                }
                            }

                            textoErrorWS = textoErrorWS + " " + textoErrorVal;
                        }
                        catch (Exception ex)
                        {
                            // An exception on one row is logged with its position and does not
                            // stop the loop. respuestaCalvidor is set to false so the row's log
                            // entry is marked unsuccessful.
                            textoErrorVal = " Error enviando la información al WS. " + ex.Message + "  Posición del error: " + posicion;
                            BD.listaSucesos.Add(textoErrorVal);

                            textoErrorWS = textoErrorWS + textoErrorVal;
                            respuestaCalvidor = false;
                            posicion = "7";

                        }

                        // This runs for every row, including rows that threw, with that row's
                        // trace and its accumulated error text.
                        BD.GuardarLogPrev(traceWS, textoErrorWS, respuestaCalvidor);
                        posicion = "8";

                    } //endloop

                    // This is reached only after looping over a non-empty set. With zero pending
                    // rows, the method returns false and sets no message.
                    resultOK = true;
                }

                // For example, 5 rows read with 3 of them returning code 1 gives 5 != 3, so the
                // warning is set. With 0 read and 0 sent, no warning is set.
                if (BD.cantPedidosEnviar != cantEnviados && mensajeFinal == "")
                {
                    mensajeFinal = " Algunos datos no fueron enviados correctamente. Verifique por favor.";
                }

            }
            catch (Exception Ex)
            {
                BD.listaSucesos.Add("Error enviando información: " + Ex.Message + "  Posición del error: " + posicion);
            }
            

            



            string dirArchivoLogResp = "";
            try
            {
                if (BDSatrack.listaResp.Count > 0)
                {

                    int mes = DateTime.Today.Month;
                    // There is one file per month, relative to the current directory rather than
                    // the startup path. In March the name is logRespuestasMes_3_ followed by the
                    // year and .txt.
                    dirArchivoLogResp = "logRespuestasMes_" + mes.ToString() + "_" + DateTime.Today.Year.ToString() + ".txt";

                    ArrayList listaCopia = new ArrayList();

                    // The existing lines are read first so the file can be rewritten with the new
                    // block on top. A missing or unreadable file is ignored, leaving listaCopia
                    // empty.
                    try
                    {
                        StreamReader LecturaContenido = new StreamReader(Environment.CurrentDirectory + "\\" + dirArchivoLogResp);
                        string linea = "";
                        while (linea != null)
                        {
                            linea = LecturaContenido.ReadLine();
                            if (linea != null) listaCopia.Add(linea);
                        }
                        LecturaContenido.Close();
                    }
                    catch { }


                    // A StreamWriter built from a path alone overwrites the file. That is why the
                    // earlier lines were copied and are written back after the new block, giving
                    // newest-first order.
                    StreamWriter EscrituraLog = new StreamWriter(Environment.CurrentDirectory + "\\" + dirArchivoLogResp);

                    EscrituraLog.WriteLine("   ");
                    EscrituraLog.WriteLine("-----------------------------------------------------------------------------"
                        + " " + DateTime.Now.ToString() + " ");
                    EscrituraLog.WriteLine("   ");

                    if (BDSatrack.listaResp.Count > 0)
                    {
                        for (int i = 0; i < BDSatrack.listaResp.Count; i++)
                        {
                            EscrituraLog.WriteLine(BDSatrack.listaResp[i].ToString());
                        }

                        BDSatrack.listaResp.Clear();
                    }

                    // The previous content follows a long dashed separator line, so each run's
                    // block stays distinguishable.
                    if (listaCopia.Count > 0)
                    {
                        EscrituraLog.WriteLine("   ");
                        EscrituraLog.WriteLine("-------------------------------------------------------------------------------------------------------");
                        for (int i = 0; i < listaCopia.Count; i++)
                        {
                            EscrituraLog.WriteLine(listaCopia[i].ToString());
                        }
                    }


                    EscrituraLog.Flush();
                    EscrituraLog.Close();
                }

            }
            catch (Exception ex)
            {
                // A failure while writing the file is only recorded in BD.listaSucesos and does
                // not change the return value.
                BD.listaSucesos.Add("Error guardando log de itinerarios enviados: " + ex.Message);
            }


            return resultOK;
        }

        /// <summary>
        /// Builds a document, declared as iso-8859-1, whose root holds an acceso block (user,
        /// password and environment from BDTrans), a solicitud block with tipo and procesoid, and a
        /// variables block. variablesNodos and variablesDatos are parallel pipe-separated lists.
        /// For example, nodes "a|b" with data "1|2" give
        /// &lt;variables&gt;&lt;a&gt;1&lt;/a&gt;&lt;b&gt;2&lt;/b&gt;&lt;/variables&gt;.
        /// </summary>
        private static System.Xml.XmlDocument programar_itinerarioXML(   int tipo_proceso
                                                      , int id_proceso 
                                                      , string variablesNodos
                                                      , string variablesDatos
                                                      , string nodoConHijos
                                                      , string nombreItem
                                                      , string nombreHijo
                                                      , string datosHijos
                                                      , string parametro = ""
                                                      )
        {
            System.Xml.XmlDocument parametros = new System.Xml.XmlDocument();
            string tipo;
            System.Xml.XmlElement elemento=null;
            System.Xml.XmlElement elemento1 = null;
            string[] nodos = null ;
            string[] datosN = null;
            int cantidad=0,i,j=0;
            string textoErrorVal = "";

            try
            {
                tipo = "";
                elemento = null;
                elemento1 = null;
                nodos = null;
                datosN = null;
                cantidad = 0;
                i = 0;
                j = 0;


                parametros.LoadXml("<root></root>");
                XmlDeclaration xmldecl;
                xmldecl = parametros.CreateXmlDeclaration("1.0", "iso-8859-1", null);
                XmlElement root = parametros.DocumentElement;
                parametros.InsertBefore(xmldecl, root);

                //acceso
                elemento1 = parametros.CreateElement("acceso");
                tipo = "username";
                elemento = parametros.CreateElement(tipo);
                elemento.InnerText = BDTrans.usuario;
                elemento1.AppendChild(elemento);
                tipo = "password";
                elemento = parametros.CreateElement(tipo);
                elemento.InnerText = BDTrans.password;
                elemento1.AppendChild(elemento);
                tipo = "simulacion";
                elemento = parametros.CreateElement(tipo);
                elemento.InnerText = BDTrans.ambiente;
                elemento1.AppendChild(elemento);
                root.InsertAfter(elemento1, root.LastChild);

                //solicitud
                elemento1 = parametros.CreateElement("solicitud");
                tipo = "tipo";
                elemento = parametros.CreateElement(tipo);
                elemento.InnerText = tipo_proceso.ToString();
                elemento1.AppendChild(elemento);
                tipo = "procesoid";
                elemento = parametros.CreateElement(tipo);
                elemento.InnerText = id_proceso.ToString();
                elemento1.AppendChild(elemento);
                root.InsertAfter(elemento1, root.LastChild);

                string valoresNodos = variablesNodos;
                string valoresDatos = variablesDatos;
                

                // An empty variablesNodos leaves cantidad at 0. The else branch then puts the raw
                // variablesDatos string in as the text of variables.
                if (valoresNodos.Length > 0)
                {
                    nodos = valoresNodos.Split('|');
                    cantidad = nodos.Length;
                }

                if (valoresDatos.Length > 0)
                {
                    datosN = valoresDatos.Split('|');
                }

                elemento1 = parametros.CreateElement("variables");

                if (cantidad > 0)
                {
                    for (i = 0; i < cantidad; i++)
                    {
                        // datosN needs at least as many entries as nodos, and each node name must
                        // be a valid element name. Otherwise this throws, and the catch returns
                        // the document as built so far.
                        tipo = nodos[i].Trim();
                        elemento = parametros.CreateElement(tipo);
                        elemento.InnerText = datosN[i].Trim();
                        elemento1.AppendChild(elemento);
                        root.InsertAfter(elemento1, root.LastChild);
                    }

                    int cantidadHijos = 0;
                    string[] datosHijosN = null;

                    //itinerario sin programaciones
                    if (datosHijos.Length > 0)
                    {
                        XmlElement elementoPadre = null;
                        elementoPadre = parametros.CreateElement(nodoConHijos); //"itinerarios"
                        XmlAttribute atributo = parametros.CreateAttribute("procesoid");
                        atributo.Value = parametro;
                        elementoPadre.SetAttributeNode(atributo);
                        
                        XmlElement elementoHijo = null;
                        datosHijosN = datosHijos.Split('|');
                        cantidadHijos = datosHijosN.Length;

                        if (cantidadHijos > 0)
                        {
                            for (j = 0; j < cantidadHijos; j++)
                            {
                                XmlElement elementoar = null;
                                elementoar = parametros.CreateElement(nombreItem); //"itinerario"

                                tipo = nombreHijo.Trim();// tipo_parada
                                elementoHijo = parametros.CreateElement(tipo);
                                elementoHijo.InnerText = datosHijosN[j].Trim();
                 
                                elementoar.AppendChild(elementoHijo);
                                elementoPadre.InsertAfter(elementoar, elementoPadre.LastChild);
                            }
                        }

                        elemento1.InsertAfter(elementoPadre, elemento1.LastChild);
                    }
                } //endif
                else
                {
                    elemento1.InnerText = valoresDatos;
                }

                // Appending variables last leaves root ordered as acceso, solicitud, variables.
                root.InsertAfter(elemento1, root.LastChild);

            }
            catch (Exception ex)
            {
                // The message stays in a local variable, so the caller sees no failure except a
                // possibly incomplete document.
                textoErrorVal = ex.Message;
            }

            return parametros;
        }
    }
}
