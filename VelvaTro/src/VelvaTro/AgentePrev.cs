/*
 * Sends pending manifests to a web service one row at a time and records each outcome, with all
 * working data passed through static fields on BD and BDPrev rather than parameters.
 * enviarManifiesto opens the database, reads pending rows with BDPrev.leerDatosCalvidor and copies
 * each row's plate, manifest number, company and mode into BDPrev. It then runs validarDatosEnvio
 * on those fields, calls ClaseWSPrevisora, checks the reply and stores it with
 * BDPrev.actualizarPitt and BD.GuardarLogPrev. Because validation reads the shared fields, it must
 * run after they are filled for the current row. Events go to BD.listaSucesos, and this run's
 * service replies go to a text file for the current four-month period.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;

namespace VelvaTro
{
    class AgentePrev
    {
        /// <summary>
        /// Checks the Calvidor version, then region, company, user, password, plate, compania and
        /// manifest number in that order, stopping at the first missing value. Each failed check
        /// sets its own message and throws a bare exception only to reach the catch. errorVal
        /// always receives msjErrVal, which is "" on success, and the return is true only when
        /// every check passed.
        /// </summary>
        public static bool validarDatosEnvio(ref string errorVal )
        {
            bool continuarValidar = false;

            string msjErrVal = "";

            try
            {
                // Only the exact strings "30" and "40" pass; for example "3" or "030" is rejected.
                if ((BD.versionCalvidor != "30") && (BD.versionCalvidor != "40"))
                {
                    msjErrVal = "No definida la versión de Calvidor correcta, debe ser 30 o 40.";
                    throw new Exception(); 
                }

                if ( string.IsNullOrEmpty(BDPrev.region))
                {
                    msjErrVal = "Región no definida.";
                    throw new Exception();
                }

                if (string.IsNullOrEmpty(BDPrev.empresa))
                {
                    msjErrVal = "Empresa no definida.";
                    throw new Exception();
                }

                if (string.IsNullOrEmpty(BDPrev.usuario))
                {
                    msjErrVal = "Usuario no definido.";
                    throw new Exception();
                }

                if (string.IsNullOrEmpty(BDPrev.password))
                {
                    msjErrVal = "Contraseña no definida.";
                    throw new Exception();
                }

                if (string.IsNullOrEmpty(BDPrev.placa))
                {
                    msjErrVal = "Placa no definida.";
                    throw new Exception();
                }

                if (BDPrev.compania.Length == 0)
                {
                    msjErrVal = "Compañia no definida.";
                    throw new Exception();
                }

                // A row whose numero column converts to 0 is rejected here, and 0 is also the
                // value enviarManifiesto resets it to before each row.
                if (BDPrev.numManifiesto == 0)
                {
                    msjErrVal = "Número de manifiesto no definido.";
                    throw new Exception();
                }

                continuarValidar = true;
                
            }
            catch
            {
                // The specific reason set before the throw is kept and prefixed, so the event log
                // names the first missing field.
                msjErrVal = "Error de validacion de datos: " + msjErrVal;

                BD.listaSucesos.Add(msjErrVal);
            }

            errorVal = msjErrVal;
            return continuarValidar;
        }

        /// <summary>
        /// Sends every row returned by leerDatosCalvidor, writes each result back to the database,
        /// then prepends this run's manifests to the log file for the current four-month period.
        /// mensajeError is set only on a general failure or when fewer rows were updated than were
        /// read.
        /// </summary>
        public static void enviarManifiesto(ref string mensajeError )
        {

            string respuestaWS;

            try
            {
                respuestaWS = ""; 

                BDPrev.respuestaPitt = 0;
                BDPrev.numManifiesto = 0;
                BDPrev.compania = "";
                
                DataColumn columnaActual;
                DataSet dsLocal;

                bool envioOk = false;

                string detalle = "";
                string mensajeError1 = "";
                
                int cantOk = 0;
                int cantIntent = 0;

                BD.cantPedidosEnviar = 0;

                // A new list is created on each call, so the file written at the end holds only
                // this run's service replies.
                BDPrev.listaManif = new System.Collections.Generic.List<string>();

                int cont = 0;

                try
                {
                    BDPrev.numManifiesto = 0;
                    BDPrev.compania = "";

                    detalle = detalle + ". Region: " + BDPrev.region;
                    detalle = detalle + ". Empresa: " + BDPrev.empresa;

                    // The connection opened here is closed after the loop, and that happens even
                    // if the inner block failed partway.
                    BD.accesoDatos.CrearConexion(BD.cadenaConexion);
                    BD.accesoDatos.CrearComando();

                    //preparar datos de envio...
                    dsLocal = BDPrev.leerDatosCalvidor(BD.cantIntentosMax);

                    //Guardar eventos
                    BD.cantPedidosEnviar = dsLocal.Tables[0].Rows.Count;
                    // cantPedidosEnviar is compared with cantOk at the end to detect rows whose
                    // update did not succeed.
                    BD.listaSucesos.Add("Cantidad por enviar:  " + Convert.ToString(dsLocal.Tables[0].Rows.Count));

                    if (dsLocal.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow fila in dsLocal.Tables[0].Rows)
                        {
                            // cont is the 1-based row position shown as "Fila" in the detail text.
                            cont++;

                            try
                            {
                                // detalle builds up the detail text for one row and is cleared
                                // after GuardarLogPrev, so each log entry holds only its own row
                                // (the first one also carries region and company).
                                detalle = detalle + " Fila: " + cont.ToString();

                                respuestaWS = "";
                                mensajeError1 = "";
                                envioOk = false;
                                // Reset per row so a failed conversion or an empty reply below
                                // cannot leave the previous row's manifest number, company or
                                // PITT in place.
                                BDPrev.numManifiesto = 0;
                                BDPrev.compania = "";
                                BDPrev.respuestaPitt = 0;

                                columnaActual = dsLocal.Tables[0].Columns["placa"];
                                BDPrev.placa = fila[columnaActual].ToString();
                                detalle = detalle + ". Placa: " + BDPrev.placa;

                                columnaActual = dsLocal.Tables[0].Columns["numero"];
                                // A non-numeric or null numero throws into the row catch, so that
                                // row is logged as not sent and the loop moves on to the next row.
                                BDPrev.numManifiesto = Convert.ToInt64(fila[columnaActual]);
                                detalle = detalle + ". Numero manifiesto: " + BDPrev.numManifiesto;

                                columnaActual = dsLocal.Tables[0].Columns["compania"];
                                BDPrev.compania= fila[columnaActual].ToString();

                                columnaActual = dsLocal.Tables[0].Columns["cant_int"];
                                // The attempt count from the row is incremented once below when
                                // the reply is not numeric, and it is passed to actualizarPitt.
                                cantIntent = Convert.ToInt16(fila[columnaActual].ToString());

                                detalle = detalle + ". Compañia: " + BDPrev.compania;

                                columnaActual = dsLocal.Tables[0].Columns["mod"];
                                BDPrev.modalidad = fila[columnaActual].ToString();
                                detalle = detalle + ". " + BDPrev.modalidad; 

                                string modalidadTexto = "";

                                // Any mode other than exactly "U", including an empty one, is
                                // labelled INTERURBANO in the manifest file.
                                if (BDPrev.modalidad == "U") modalidadTexto = "URBANO";
                                             else modalidadTexto = "INTERURBANO";


                                    // For example, number 123, company "AB" and mode "U" give
                                    // "123ABU".
                                    BDPrev.manifiestoEnvio = Convert.ToString(BDPrev.numManifiesto) + BDPrev.compania + BDPrev.modalidad;

                                    // When validation fails, the service is not called and no
                                    // database update is made; the row is still written by
                                    // GuardarLogPrev, as not sent.
                                    if ( validarDatosEnvio( ref mensajeError1) ) //corroborar datos
                                    {

                                        //consumir servicio.. 

                                        envioOk = false;
                                        respuestaWS = "";

                                            ClaseWSPrevisora miWSPrev = new ClaseWSPrevisora(60000);
                                            respuestaWS = miWSPrev.consumirWebServices();

                                        	BD.listaSucesos.Add(". Respuesta WS:  " + respuestaWS);
                                        	
                                        	// One line is added per service call, whatever the
                                        	// reply, so rows that failed validation never appear
                                        	// in the file.
                                        	BDPrev.listaManif.Add(BDPrev.manifiestoEnvio + "    " + modalidadTexto + "       " + respuestaWS); 

                                            detalle = detalle + ". Respuesta WS: " + respuestaWS;
                                            
                                            //validar rta.. 
                                            try
                                            {
                                                // An empty reply leaves respuestaPitt at the 0 set
                                                // for the row, which later gives estado 1.
                                                if (respuestaWS != "")
                                                    BDPrev.respuestaPitt = Convert.ToInt64(respuestaWS);
                                            }
                                            catch
                                            {
                                                //si llega difenete a lo esperado se informa.. 
                                                mensajeError1 = respuestaWS + " " + mensajeError1;

                                                // For example, a reply of "ERROR" leaves PITT at 0,
                                                // puts "ERROR" in front of the message and adds one
                                                // attempt.
                                                BDPrev.respuestaPitt = 0;
                                                
                                                cantIntent++;
                                            }

                                            try
                                            {
                                                // A numeric reply is accepted only if its first four
                                                // characters are the current year, e.g. "2024..." in
                                                // 2024; a reply shorter than 4 characters throws
                                                // into the catch below, which rejects it.
                                                string anho1 = respuestaWS.Substring(0, 4);
                                                string anhoActual = DateTime.Today.Year.ToString();

                                                // The year check applies only when a nonzero number
                                                // was parsed. For example, "2023001" read in a
                                                // different year is zeroed and flagged.
                                                if ((anhoActual != anho1) && (BDPrev.respuestaPitt != 0))
                                                {
                                                    BDPrev.respuestaPitt = 0;

                                                    mensajeError1 = mensajeError1 + " La respuesta no tiene el formato esperado. ";

                                                    BD.listaSucesos.Add(mensajeError1);
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                BDPrev.respuestaPitt = 0;
                                                mensajeError1 = mensajeError1 + " La respuesta no tiene el formato esperado. " + e.Message;
                                            }

                                            // estado is 0 only for a positive PITT. A zero,
                                            // negative or rejected reply gives 1, for example "-5"
                                            // parses but still yields 1.
                                            int estado = 1;
                                            if (BDPrev.respuestaPitt > 0) estado = 0;

                                            envioOk = BDPrev.actualizarPitt(BD.versionCalvidor, BDPrev.respuestaPitt.ToString(), 
                                                                            Convert.ToString(BDPrev.numManifiesto),
                                                                            BDPrev.compania, mensajeError1, cantIntent, estado ); 

                                            // cantOk counts rows whose database update returned
                                            // true, whatever estado was written.
                                            if (envioOk) cantOk++;

                                            if (envioOk == false)
                                            {
                                                if (BDPrev.respuestaPitt > 0)
                                                {
                                                    BD.listaSucesos.Add( "Error: Se retornó un PITT correcto pero no se pudo actualizar en la BD de Calvidor. ");
                                                }
                                            }


                                    }
                                

                                detalle = detalle + " " + mensajeError1;

                            }

                            catch (Exception e)
                            {
                                mensajeError1 = " Error ejecutando envío de manifiesto. " + e.Message + ". Detalle: " + detalle;
                                BD.listaSucesos.Add(mensajeError1);
                                detalle = detalle + mensajeError1;
                                envioOk = false;
                            }

                            // Runs for every row, including validation failures and rows that
                            // threw. In those cases respuestaWS is "" and envioOk is false.
                            BD.GuardarLogPrev(respuestaWS, detalle, envioOk);
                            detalle = "";

                        }// fin foreach

                    }//fin si hay filas


                }
                catch (Exception e)
                {

                    // Rows handled before the failure keep their updates and log entries. Only the
                    // remaining rows are skipped.
                    mensajeError1 = mensajeError1 + " Error general ejecutando envío. " + e.Message + ". Detalle: " + detalle;

                    BD.listaSucesos.Add(mensajeError1);

                    mensajeError = mensajeError1;
                }


                try
                {
                    BD.accesoDatos.Desconectarse();
                }
                catch { }

                // Applies only when no general error was reported. For example, 5 rows read and 4
                // updated gives this message.
                if ( (BD.cantPedidosEnviar != cantOk) && (mensajeError == ""))
                {
                    mensajeError = " Algunos manifiestos no fueron enviados. Verifique por favor."; 
                }
            }
            catch (Exception e)
            {
                BD.listaSucesos.Add(" Error no identificado en envío Previsora: " + e.Message);
            }

            //Guardar lista de manifiestos.. 
            string nomArchivo = "";
            try
            {
               
                // The file is touched only when at least one service call happened in this run.
                if (BDPrev.listaManif.Count > 0)
                {

                    int mes = DateTime.Today.Month;
                    string cuat = "";

                    // Months map to periods 1–4, 5–8 and 9–12. June, for example, gives
                    // "logManif_2_<year>.txt".
                    if ((1 <= mes) && (mes <= 4)) cuat = "1";
                    if ((5 <= mes) && (mes <= 8)) cuat = "2";
                    if ((9 <= mes) && (mes <= 12)) cuat = "3";

                    nomArchivo = "logManif_" + cuat + "_" + DateTime.Today.Year.ToString() + ".txt";

                    ArrayList lineasLogAct = new ArrayList();

                    // The existing content is read into memory first, because the writer below
                    // replaces the file. Only a missing file is ignored here. Other read errors go
                    // to the outer catch, and then nothing is written.
                    try                //verificar si ya existe el archivo.. 
                    {
                        System.IO.StreamReader lectorLog = new System.IO.StreamReader(System.Environment.CurrentDirectory + "\\" + nomArchivo);

                        string line = "";
                        while ((line = lectorLog.ReadLine()) != null)
                        {
                            lineasLogAct.Add(line);
                        }
                        lectorLog.Close();
                    }
                    catch (System.IO.FileNotFoundException) {}

                    // The writer opens in overwrite mode, so earlier content survives only through
                    // lineasLogAct.
                    System.IO.StreamWriter file = new System.IO.StreamWriter(System.Environment.CurrentDirectory + "\\" + nomArchivo);

                    file.WriteLine("   ");
                    file.WriteLine("----------------------------------------------------------------------------- " + DateTime.Now.ToString() + " ");
                    file.WriteLine("   ");

                    if (BDPrev.listaManif.Count > 0)
                    {
                                for (int i = 0; i < BDPrev.listaManif.Count; i++)
                                    file.WriteLine(BDPrev.listaManif[i].ToString());

                                // The list is cleared only after all its lines are written.
                                BDPrev.listaManif.Clear();
                    }

                    // The old lines go after the new block, so the newest run sits at the top of
                    // the file.
                    if (lineasLogAct.Count > 0)
                    {
                        for (int i = 0; i < lineasLogAct.Count; i++)
                            file.WriteLine(lineasLogAct[i].ToString());
                    }

                    file.Flush();
                    file.Close();

                }


            }
            catch (Exception e)
            {
                BD.listaSucesos.Add("Error guardando log de manifiestos enviados: " + e.Message);   
            }

        }// funcion enviar.. 

    }//Class
}
