/*
 * Keeps the shared state of one exchange with the RNDC web service and the helpers around it.
 * CrearXML builds the request from the credentials in BDTrans and from "|"-separated names and
 * values. procesarXML_Respuesta stores the returned ingresoid and ErrorMSG texts, and
 * procesarErroresWS checks a lone error for signs of a service fault. GuardarLogRespuestas writes
 * the accumulated response lines to a monthly log file. The methods pass data through static
 * fields rather than return values, so the lists must be created first; on a null list, a method
 * that reads it records the failure in BD.listaSucesos through its catch instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Xml;
using System.Windows.Forms;

namespace VelvaTro
{
    /// <summary>
    /// Descripción breve de AgenteTrans.
    /// </summary>
    public static partial class AgenteTrans
    { 
        // Variables para xml rndc
        public static string rutaXMLDatos = "";
        public static List<string> listaVariables = null;
        // Variables para el trato de respuestas rndc
        public static List<string> listaRespuesta = null;
        /// <summary>
        /// Error texts collected by procesarXML_Respuesta and read by procesarErroresWS; nothing
        /// here clears it, so texts from earlier answers remain unless the caller empties it.
        /// </summary>
        public static List<string> listaErroresWS = null;
        public static string ingresoId="";
        public static string errorMSG = "";
        public static string codigoError = "";
        /// <summary>
        /// Decremented by one in procesarErroresWS when the lone error looks like a service fault;
        /// nothing in this part increments it.
        /// </summary>
        public static int cantIntentos = 0;


        /// <summary>
        /// Prepends the pending listaRespuesta lines, under a timestamp header, to the current
        /// month's log in the working directory, then empties listaRespuesta. With an empty list it
        /// writes nothing and still returns true; it returns false only when an exception reached
        /// the catch.
        /// </summary>
        public static bool GuardarLogRespuestas()
        {
            bool sw = false;

            string nombreLog = "";

            try {

              // The month has no leading zero, so March gives "log_Respuestas_mes_3_" followed by
              // the year, and a new file starts each month.
              nombreLog =  "log_Respuestas_mes_" + DateTime.Today.Month.ToString() + "_" + DateTime.Today.Year.ToString() + ".txt";

              if (listaRespuesta.Count > 0)
              {



                  ArrayList respuestas = new ArrayList();

                  // A missing file on the first write of a month is expected, and this catch lets
                  // the log start with no old lines. Any other read error goes to the outer catch,
                  // so the old lines are not overwritten.
                  try
                  {
                      StreamReader file = new StreamReader(System.Environment.CurrentDirectory + "\\" + nombreLog);

                      string readText = "";

                      while ((readText = file.ReadLine()) != null)
                      {

                          if (readText != null)
                              respuestas.Add(readText);
                      }

                      file.Close();
                  }
                  catch (FileNotFoundException) { }


                  // Opening the writer truncates the file, which is why the old lines were read
                  // into memory first; new entries go on top and the old content follows the
                  // separator, so the newest block is always first.
                  StreamWriter fileOut = new StreamWriter(System.Environment.CurrentDirectory + "\\" + nombreLog);

                  fileOut.WriteLine("   ");
                  fileOut.WriteLine("-------------------------------------->> fecha: " + DateTime.Now.ToString() + " <<------------------------------------");
                  fileOut.WriteLine("   ");


                  if (listaRespuesta.Count > 0)
                  {
                      for (int i = 0; i < listaRespuesta.Count; i++)
                      {
                          fileOut.WriteLine(listaRespuesta[i].ToString());
                      }

                      // Clearing after writing keeps the same lines from being logged again on the
                      // next call.
                      listaRespuesta.Clear();
                  }

                  if (respuestas.Count > 0)
                  {
                      fileOut.WriteLine("------------------------------------------------------------------------------------------------------------------");

                      for (int i = 0; i < respuestas.Count; i++)
                      {
                          fileOut.WriteLine(respuestas[i].ToString());
                      }
                  }

                  fileOut.Flush();
                  fileOut.Close();
              }


                sw = true;

            }
            catch (Exception ex) { BD.listaSucesos.Add("Error guardando log de resultados: " + ex.Message); }

            return sw;
        }


        /// <summary>
        /// Flags a web-service fault only when exactly one error was returned and it contains one
        /// of the listed texts; the match is case-sensitive, and with two or more errors nothing is
        /// flagged. On a match it sets BD.envioWSError and BD.aumentarTiempoEnvio and adds a note
        /// to listaRespuesta for the log.
        /// </summary>
        public static bool procesarErroresWS()
        {
            bool sw = false;
            bool esWebServices = false;


            try {
                if (listaErroresWS.Count == 1)
                {
                    if (listaErroresWS[0].ToString().Contains("ORA-12520"))
                        esWebServices = true;

                    if (listaErroresWS[0].ToString().Contains("Driver already registered"))
                        esWebServices = true;

                    if (listaErroresWS[0].ToString().Contains("operation has timed"))
                        esWebServices = true;

                    if (listaErroresWS[0].ToString().Contains("Access violation at address"))
                        esWebServices = true;

                    if (listaErroresWS[0].ToString().Contains("Connection refused"))
                        esWebServices = true;

                    if (listaErroresWS[0].ToString().Contains("solicitar sesión para el servicio"))
                        esWebServices = true;

                    if (listaErroresWS[0].ToString().Contains("Invalid pointer operation"))
                        esWebServices = true;

                    if (listaErroresWS[0].ToString().Contains("Invalid variant type"))
                        esWebServices = true;

                    if (listaErroresWS[0].ToString().Contains("Not Found"))
                        esWebServices = true;

                    if (listaErroresWS[0].ToString().Contains("Error de la solicitud"))
                        esWebServices = true;
                    

                }


                if (esWebServices)
                {
                    cantIntentos--;
                    BD.envioWSError = true;
                    BD.aumentarTiempoEnvio = true;
                    listaRespuesta.Add("Posible error del Web Services RNDC.");
                }
            }
            catch (Exception ex) { BD.listaSucesos.Add("Error procesando errores método procesarErroresWS: " + ex.Message); }

            return sw;
        }


        /// <summary>
        /// Builds the RNDC request: root/acceso (username, password, ambiente), solicitud (tipo,
        /// procesoid) and variables, one element per name of the "|"-separated nombres with the
        /// value at the same place in valores. The last two arguments are not used (callers pass "").
        /// </summary>
        public static XmlDocument CrearXML(int tipo, int procesoid, string nombres, string valores, string nodoConHijos, string datosHijos)
        {
            XmlDocument doc = new XmlDocument();
            // The declaration only labels the encoding; the bytes actually produced depend on how
            // the caller serializes the document.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "iso-8859-1", null));
            XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("root"));
            XmlElement acceso = (XmlElement)root.AppendChild(doc.CreateElement("acceso"));
            acceso.AppendChild(doc.CreateElement("username")).InnerText = BDTrans.usuario;
            acceso.AppendChild(doc.CreateElement("password")).InnerText = BDTrans.password;
            acceso.AppendChild(doc.CreateElement("ambiente")).InnerText = BDTrans.ambiente;
            XmlElement solicitud = (XmlElement)root.AppendChild(doc.CreateElement("solicitud"));
            solicitud.AppendChild(doc.CreateElement("tipo")).InnerText = tipo.ToString();
            solicitud.AppendChild(doc.CreateElement("procesoid")).InnerText = procesoid.ToString();
            XmlElement variables = (XmlElement)root.AppendChild(doc.CreateElement("variables"));
            // Names and values are paired by position: nombres "a|b" with valores "1|2" gives
            // <a>1</a><b>2</b>. Fewer values than names throws IndexOutOfRangeException, extra
            // values are ignored, and a blank name or one containing spaces makes CreateElement
            // throw.
            string[] nombresN = nombres.Split('|');
            string[] valoresN = valores.Split('|');
            for (int i = 0; i < nombresN.Length; i++)
                variables.AppendChild(doc.CreateElement(nombresN[i].Trim())).InnerText = valoresN[i].Trim();
            return doc;
        }

        /// <summary>
        /// Reads the RNDC answer: an ingresoid element sets ingresoId, each ErrorMSG element goes to
        /// listaErroresWS. Returns false when the answer is not XML.
        /// </summary>
        public static bool procesarXML_Respuesta(string respuesta)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(respuesta);
                // With several ingresoid elements the last one wins; with none, ingresoId keeps
                // its earlier value.
                foreach (XmlNode nodo in doc.GetElementsByTagName("ingresoid"))
                    ingresoId = nodo.InnerText.Trim();
                foreach (XmlNode nodo in doc.GetElementsByTagName("ErrorMSG"))
                    listaErroresWS.Add(nodo.InnerText.Trim());
                return true;
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error leyendo la respuesta del RNDC: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The RNDC's date format, DD/MM/AAAA, whatever BD.formatoFecha says (unlike
        /// ClassUtil.formatearFecha). A value that is not a date throws.
        /// </summary>
        public static string convertirFechaDDMMAAAA(string fecha)
        {
            // InvariantCulture keeps "/" as the literal separator, since in a custom format "/" is
            // otherwise replaced by the current culture's date separator. Parsing still uses the
            // current culture, so how day and month are read from the input depends on the machine
            // settings.
            return Convert.ToDateTime(fecha).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static int convertirAEntero(string valor)
        {
            return Convert.ToInt32(ClassUtil.devolver_entero(valor, 0));
        }
    }

}
