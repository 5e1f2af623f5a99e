/*
 * Processes one batch of multi-order groups. It opens a connection and a transaction, loads the
 * groups that come after the cursor BD.idMultipedidoUltimo, and then walks each group through up
 * to five stages in a fixed order: rejected, annulled, combined annulled-plus-rejected, accepted
 * and dispatched. Each stage counts the group's sub-orders in the matching table, keyed by
 * authorization code. When the count reaches cantOP, the stage calls the matching
 * EnvioSicomMultipedido send, and the result is written back with BDActualizarPedidoMulti.
 * Counters, event lists, the retry limit and the cursor all live in shared static BD state. A
 * failing row is logged and skipped, while a failure outside the loop rolls back the whole batch.
 */
using System;
using System.Linq;

using System.Data;

namespace VelvaTro
{
    public static class AgentesMultipedido
    {
        /// <summary>
        /// Método que controla la copia del multipedido dentro de un subpedido.
        /// </summary>
        /// <param name="mensajeError">El error se devuelve si es que se produce.</param>
        public static void ProcesarOPMultipedido(ref string mensajeError)
        {
            // Passed unchanged to Errores.GuardarError as the error code. codigoSicom is never
            // assigned, so it always goes out empty.
            int codigoError = -1;
            string codigoAutorizacion = "";
            string codigoSicom = "";
            int cantAnulado = 0;
            int cantAceptado = 0;
            int cantDespachado = 0;
            int cantRechazado = 0;
            int cantIntentos = 0, cantOP = 0;
            int aceptado = 0;
            int despachado = 0;
            int anulado = 0;
            int rechazado = 0;
            int estaCompleto = 0;
            int idMulti = 0;                    
            string logError = "";
            string fecha = "";
            string estadoPedidoMulti = "CREADO";
            
            // Cleared once per run. Each stage appends its current value to logError right after a
            // send attempt.
            BD.respuestaEnvioSicom = "";
            mensajeError = "";
            // Gates every stage. Once a stage has taken charge of the group, it clears this flag
            // so the stages after it are skipped in the same pass.
            bool activo = true;
            // Records the last stage reached, so that every "Pos del error" entry shows where an
            // exception came from.
            int ubicacion = 0;
            int resultadoEnvio = -1;
            try
            {
                OrdenPedidoCliente OPAplicacion = new OrdenPedidoCliente();
                EnvioSicomMultipedido wsSicom = new EnvioSicomMultipedido();
                ubicacion = 1;
                //CREAR CONEXION 
                try
                {
                    // The retry limit is read from configuration only while it is still zero, and
                    // the cached value is reused on later runs.
                    if (BD.cantIntentosMax == 0)
                    {
                        BD.cantIntentosMax = Errores.BDDevolverConfiguracionCantidadIntentos();
                    }
                    // Connection, command and transaction must exist before the queries below. The
                    // batch ends in a commit after the loop or a rollback in the catch, and both
                    // paths then disconnect.
                    BD.accesoDatos.CrearConexion(BD.cadenaConexion);
                    BD.accesoDatos.CrearComando();
                    BD.accesoDatos.CrearTransaccion();
                    BD.listaSucesos.Add("Se estableció conexión a la BD.");
                    ubicacion = 2;
                    DataSet ds = null;
                    // Loads the groups that follow the saved cursor. A cursor of 0 starts from the
                    // first group.
                    ds = OPAplicacion.BDDevolverPedidoMultiples(BD.idMultipedidoUltimo);
                    BD.listaSucesos.Add("Cantidad de pedidos multiples: " + Convert.ToString(ds.Tables[0].Rows.Count));                    
                    // The pending counter grows by the whole batch here, and each group that ends
                    // complete takes one back off after its update.
                    BD.cantPedidosEnviar = BD.cantPedidosEnviar + ds.Tables[0].Rows.Count;
                    //FECHA
                    fecha = DateTime.Now.ToString("dd/MM/yyyy");
                    if (ds.Tables[0].Rows.Count > 0)//Verifica la cantidad de multipedidos a procesar.
                    {
                        // Fewer than 100 rows resets the cursor to 0, so the next run starts again
                        // from the first group. Rows that are still unfinished then get another
                        // pass.
                        if (ds.Tables[0].Rows.Count < 100)//Si tiene menos de cien filas pone BD.idMultipedidoUltimo = 0 con el objetivo de que se ejecute nuevamente para verificar que no queden sin procesar.
                        {
                            BD.idMultipedidoUltimo = 0;
                        }
                        // Each row is one multi-order group, identified by its authorization code
                        // and its id.
                        foreach (DataRow r in ds.Tables[0].Rows)
                        {
                            try
                            {
                                ubicacion = 3;
                                // Every per-group value is reset here so that nothing from the
                                // previous row carries over. cantIntentos and the status flags are
                                // reloaded from the row just below.
                                cantAnulado = 0;
                                cantAceptado = 0;
                                cantDespachado = 0;
                                cantRechazado = 0;
                                cantOP = 0;
                                activo = true;
                                estaCompleto = 0;
                                estadoPedidoMulti = "CREADO";
                                DataColumn dc = null;

                                //consigue codigo de autorizacion
                                dc = ds.Tables[0].Columns["codigoautorizacion"];
                                // This code keys every count query and every state update for the
                                // group.
                                codigoAutorizacion = r[dc].ToString();
                                BD.listaSucesos.Add("Procesando pedidos de codigo autorizacion: " + codigoAutorizacion);

                                //cantidad de OPs
                                dc = ds.Tables[0].Columns["cantOP"];
                                // Convert.ToInt16 throws for DBNull or for values outside the
                                // 16-bit range. The row's catch then logs the error, and the group
                                // is left without an update in this pass.
                                cantOP = Convert.ToInt16(r[dc]);

                                //cantidad intentos
                                dc = ds.Tables[0].Columns["cantIntentos"];
                                cantIntentos = Convert.ToInt16(r[dc]);

                                //aceptado
                                dc = ds.Tables[0].Columns["aceptado"];
                                // A nonzero stored flag makes the acceptance stage skip the group.
                                // The dispatch flag below does the same for the dispatch stage.
                                aceptado = Convert.ToInt16(r[dc]);

                                //despachado
                                dc = ds.Tables[0].Columns["despachado"];
                                despachado = Convert.ToInt16(r[dc]);

                                //anulado
                                dc = ds.Tables[0].Columns["anulado"];
                                anulado = Convert.ToInt16(r[dc]);

                                //rechazado
                                dc = ds.Tables[0].Columns["rechazado"];
                                rechazado = Convert.ToInt16(r[dc]);


                                dc = ds.Tables[0].Columns["id"];
                                // In a full batch this id becomes the cursor before the group's
                                // stages run, so a group that fails still moves the cursor past
                                // it.
                                idMulti = Convert.ToInt32(r[dc]);
                                // A full batch of 100 leaves the cursor at its last group, so a
                                // later run resumes from it.
                                if (ds.Tables[0].Rows.Count >= 100)
                                    BD.idMultipedidoUltimo = idMulti;
                                
                                BD.listaSucesos.Add("Cantidad de subpedidos: " + cantOP.ToString());
                                BD.listaSucesos.Add("Multipedido ID =  " + idMulti.ToString());
                                BD.listaSucesos.Add("Aceptado =  " + aceptado.ToString());
                                BD.listaSucesos.Add("Despachado =  " + despachado.ToString());
                                BD.listaSucesos.Add("Anulado =  " + anulado.ToString() + " Rechazado: " + rechazado.ToString());
                                BD.listaLog.Add("Multipedido ID =  " + idMulti.ToString());
                                // Writes the daily log right after adding the group id, so each
                                // group's id is recorded before any send is tried.
                                BD.guardarLogDiario();
                                //Verifica que la cantidad de pedidos sea al menos 1
                                if (cantOP == 0)
                                {
                                    // With no sub-orders, the group is marked complete and keeps
                                    // state CREADO, and all stages are skipped. logError is
                                    // reassigned just below, so this message only reaches
                                    // listaSucesos.
                                    activo = false;
                                    logError = "Error en la cantidad de OP.";
                                    estaCompleto = 1;
                                    BD.listaSucesos.Add(logError);
                                }
                                BD.listaSucesos.Add("Procesando subpedidos...");
                                ubicacion = 4;
                                logError = "Cantidad de subpedidos: " + Convert.ToString(cantOP) + ". ";
                                // Si todos los subpedidos estan rechazados de forma correcta, avisar como rechazo multipedido
                                if (activo)
                                {
                                    // Counts this group's sub-orders found in the rejected table.
                                    cantRechazado = OPAplicacion.BDDevolverCantidadEstadoTabla("pedidorechazado", codigoAutorizacion);
                                    if (cantRechazado > 0)
                                    {
                                        estadoPedidoMulti = "PROCESANDO";
                                        logError = logError + "En proceso de rechazo. ";
                                    }
                                    // Example: with cantOP 3 and cantRechazado 3, the whole group
                                    // is sent as rejected. With 2 of 3 it only logs the count, and
                                    // the annulment stage runs next.
                                    if (cantOP == cantRechazado)
                                    {
                                        activo = false;

                                        logError = logError + "Todos rechazados, intentando enviar... ";

                                        // Result codes work the same way in every stage: 1 is
                                        // success, 0 counts one more attempt, and -1 marks ERROR
                                        // without counting an attempt. Any other value leaves the
                                        // state as it was.
                                        resultadoEnvio = wsSicom.RechazarOP(codigoAutorizacion, idMulti);
                                        if (resultadoEnvio == 1)
                                        {
                                            // After a confirmed send, the group is marked rejected
                                            // in the database and closed.
                                            estadoPedidoMulti = "RECHAZADO";
                                            OPAplicacion.BDActualizarEstadoPedidoRechazadoMulti(codigoAutorizacion);
                                            rechazado = 1;
                                            estaCompleto = 1;
                                            logError = logError + "Rechazado. ";
                                        }
                                        else if (resultadoEnvio == 0)
                                        {
                                            cantIntentos = cantIntentos + 1;
                                        }
                                        else if (resultadoEnvio == -1)
                                        {
                                            estadoPedidoMulti = "ERROR";
                                            logError = logError + "Error rechazando. ";

                                        }
                                        logError = logError + BD.respuestaEnvioSicom;
                                        // Example: with a stored count of 3, a limit of 3 and a
                                        // result of 0, the count becomes 4, which is greater than
                                        // 3, so the group becomes DESCARTADO and complete. The
                                        // check runs whatever the send returned, so a stored count
                                        // that is already above the limit also discards the group.
                                        if (cantIntentos > BD.cantIntentosMax)
                                        {
                                            estadoPedidoMulti = "DESCARTADO";
                                            estaCompleto = 1;
                                            logError = logError + "Descartado para rechazo. ";

                                        }


                                    }
                                    else
                                    {
                                        logError = logError + "Cantidad rechazados: " + Convert.ToString(cantRechazado) + ". ";
                                    }
                                }
                                ubicacion = 5;
                                //si todos los pedidos estan anulados correctamente, avisar como anulado multipedido
                                if (activo)
                                {
                                    // This stage is reached only when the rejection stage did not
                                    // take over, so cantRechazado is always known here.
                                    cantAnulado = OPAplicacion.BDDevolverCantidadEstadoTabla("pedidoanulado", codigoAutorizacion);
                                    if (cantAnulado > 0)
                                    {
                                        estadoPedidoMulti = "PROCESANDO";
                                        logError = logError + "En proceso de anulación. ";
                                    }
                                    // Example: with cantOP 2 and cantAnulado 2, AnularOP is sent.
                                    // With 1 of 2, only the count is logged.
                                    if (cantOP == cantAnulado)
                                    {
                                        activo = false;

                                        logError = logError + "Todos anulados, intentando enviar... ";

                                        // The result codes and the attempt limit work as in the
                                        // rejection stage. The success path marks the group
                                        // annulled in the database.
                                        resultadoEnvio = wsSicom.AnularOP(codigoAutorizacion, idMulti);
                                        if (resultadoEnvio == 1)
                                        {
                                            estadoPedidoMulti = "ANULADO";
                                            OPAplicacion.BDActualizarEstadoPedidoAnuladoMulti(codigoAutorizacion);
                                            anulado = 1;
                                            estaCompleto = 1;
                                            logError = logError + "Anulado. ";
                                        }
                                        else if (resultadoEnvio == 0)
                                        {
                                            cantIntentos = cantIntentos + 1;
                                        }
                                        else if (resultadoEnvio == -1)
                                        {
                                            estadoPedidoMulti = "ERROR";
                                            logError = logError + "Error anulando. ";
                                        }
                                        logError = logError + BD.respuestaEnvioSicom;
                                        if (cantIntentos > BD.cantIntentosMax)
                                        {
                                            estadoPedidoMulti = "DESCARTADO";
                                            estaCompleto = 1;
                                            logError = logError + "Descartado para anulación. ";
                                        }

                                    }
                                    else
                                    {
                                        logError = logError + "Cantidad anulados: " + Convert.ToString(cantAnulado) + ". ";
                                    }
                                }
                                ubicacion = 7;
                                //CASO COMBINADO, PREGUNTO SI LOS RECHAZADOS Y ANULADOS SON IGUALES AL TOTAL DE OP, SI SON AMBOS MULTIPEDIDOS ANULADOS
                                int combinado = 0;
                                // Example: with cantOP 4, 1 rejected and 3 annulled, neither stage
                                // alone matched, but 1 + 3 = 4, so the group is sent as annulled.
                                // Both counts are zero only if an earlier stage already cleared
                                // activo, and in that case this branch is skipped anyway.
                                combinado = cantAnulado + cantRechazado;
                                if (activo && combinado == cantOP)
                                {
                                    activo = false;

                                    logError = logError + "Todos se anularon y rechazaron combinadamente, intentando enviar... ";

                                    // A mix of rejected and annulled sub-orders is reported as an
                                    // annulment, not a rejection. A -1 result here sets ERROR but
                                    // adds no log text.
                                    resultadoEnvio = wsSicom.AnularOP(codigoAutorizacion, idMulti);
                                    if (resultadoEnvio == 1)
                                    {
                                        estadoPedidoMulti = "ANULADO";
                                        OPAplicacion.BDActualizarEstadoPedidoAnuladoMulti(codigoAutorizacion);
                                        anulado = 1;
                                        estaCompleto = 1;
                                        logError = logError + "Anulado. ";
                                    }
                                    else if (resultadoEnvio == 0)
                                    {
                                        cantIntentos = cantIntentos + 1;
                                    }
                                    else if (resultadoEnvio == -1)
                                        estadoPedidoMulti = "ERROR";
                                    logError = logError + BD.respuestaEnvioSicom;
                                    if (cantIntentos > BD.cantIntentosMax)
                                    {
                                        estadoPedidoMulti = "DESCARTADO";
                                        estaCompleto = 1;
                                        logError = logError + "Descartado para anulación y rechazo combinado. ";

                                    }
                                }
                                //si todos pasan a estado aceptado correctamente, informar a sistema externo
                                ubicacion = 7;
                                int cantidad = 0;
                                // Runs only when no earlier stage took over and the row's stored
                                // acceptance flag is still 0.
                                if (activo && aceptado == 0 && estaCompleto == 0)
                                {                                    
                                    BD.listaSucesos.Add("Revisando aceptados...");
                                    cantidad = 0;
                                    cantAceptado = OPAplicacion.BDDevolverCantidadEstadoTabla("pedidoaceptado", codigoAutorizacion);
                                    BD.listaSucesos.Add("Cantidad de aceptados: " + cantAceptado.ToString() + " para codigo autorizacion: " + codigoAutorizacion);
                                    //Cantidad de subpedidos que ya se aceptaron, tambien los anulados y rechazados ya que esos ya están cerrados
                                    cantidad = cantAnulado + cantRechazado + cantAceptado;
                                    if (cantidad > 0)
                                    {
                                        estadoPedidoMulti = "PROCESANDO";
                                        logError = logError + "En proceso de aceptación. ";
                                    }
                                    // Either every sub-order is accepted, or the accepted ones
                                    // plus the closed ones cover the whole group.
                                    if (cantOP == cantAceptado || cantOP==cantidad)
                                    {
                                        activo = false;
                                        if (cantOP == cantAceptado) logError = logError + "Todos aceptados. ";
                                        if (cantOP == cantidad && cantOP > cantAceptado) logError = logError + "Parcialmente aceptados. ";
                                        BD.listaSucesos.Add("Aceptado pedido...");
                                        resultadoEnvio = wsSicom.AceptarOP(cantOP,cantAceptado, codigoAutorizacion, idMulti);
                                        if (resultadoEnvio == 1)
                                        {
                                            BD.listaSucesos.Add("Aceptado OK");
                                            estadoPedidoMulti = "ACEPTADO";
                                            OPAplicacion.BDActualizarEstadoPedidoAceptadoMulti(codigoAutorizacion);
                                            aceptado = 1;
                                            // After a confirmed acceptance, the attempt count
                                            // restarts for the next stage. Because estaCompleto
                                            // stays 0, the group remains pending so that its
                                            // dispatch can still be reported.
                                            cantIntentos = 0;
                                            // Turning activo back on lets the dispatch stage run
                                            // in this same pass, so a group can be accepted and
                                            // dispatched in a single run.
                                            activo = true; //AHORA POR CAMBIO EN EL WEB SERVICE QUE TAMBIEN ENVIA ANULADAS PARCIALES
                                            logError = logError + "Aceptado. ";
                                        }
                                        else if (resultadoEnvio == 0)
                                        {
                                            cantIntentos = cantIntentos + 1;
                                        }
                                        else if (resultadoEnvio == -1)
                                        {
                                            BD.listaSucesos.Add("Error aceptado.");
                                            estadoPedidoMulti = "ERROR";
                                            logError = logError + "Error aceptando. ";
                                        }
                                        logError = logError + BD.respuestaEnvioSicom;
                                        // When acceptance succeeded, the count was just reset to
                                        // 0, so this check can only fire on failed attempts.
                                        if (cantIntentos > BD.cantIntentosMax)
                                        {
                                            estadoPedidoMulti = "DESCARTADO";
                                            estaCompleto = 1;
                                            logError = logError + "Descartado para aceptación. ";

                                        }

                                    }
                                    else
                                    {
                                        logError = logError + "Cantidad aceptados: " + Convert.ToString(cantAceptado) + ". ";
                                    }
                                }
                                ubicacion = 8;
                                //si todos los pedidos estan despachados correctamente, avisar como despachado multipedido
                                if (activo && despachado == 0 && estaCompleto == 0)
                                {
                                    cantDespachado = OPAplicacion.BDDevolverCantidadEstadoTabla("pedidodespachado", codigoAutorizacion);
                                    // Same closing rule as in acceptance, but dispatched
                                    // sub-orders take the place of accepted ones. Example: with 3
                                    // dispatched, 1 annulled and cantOP 4, the group is reported
                                    // as partially dispatched.
                                    cantidad = cantDespachado + cantRechazado + cantAnulado;
                                    if (cantidad > 0)
                                    {
                                        estadoPedidoMulti = "PROCESANDO";
                                        logError = logError + "En proceso de despachado. ";
                                    }
                                    // Unlike the earlier stages, this one clears activo only when
                                    // the send succeeds.
                                    if (cantOP == cantDespachado || cantOP==cantidad)
                                    {
                                        if (cantOP == cantDespachado) logError = logError + "Todos despachados. ";
                                        if (cantOP == cantidad && cantOP > cantDespachado) logError = logError + "Parcialmente despachados. ";
                                        resultadoEnvio = wsSicom.DespacharOP(codigoAutorizacion, idMulti);
                                        if (resultadoEnvio == 1)
                                        {
                                            activo = false;
                                            estadoPedidoMulti = "DESPACHADO";
                                            // Marks the group dispatched in the database. Dispatch
                                            // is the last stage, so the group is now complete.
                                            OPAplicacion.BDActualizarEstadoPedidoDespachadoMulti(codigoAutorizacion);
                                            despachado = 1;
                                            estaCompleto = 1;
                                            logError = logError + "Despachado. ";
                                        }
                                        else if (resultadoEnvio == 0)
                                        {
                                            cantIntentos = cantIntentos + 1;
                                        }
                                        else if (resultadoEnvio == -1)
                                        {
                                            estadoPedidoMulti = "ERROR";
                                            logError = logError + "Error despachando. ";

                                        }
                                        logError = logError + BD.respuestaEnvioSicom;
                                        // Failed dispatch attempts share the one cantIntentos
                                        // counter, which acceptance reset after its success.
                                        if (cantIntentos > BD.cantIntentosMax)
                                        {
                                            estadoPedidoMulti = "DESCARTADO";
                                            estaCompleto = 1;
                                            logError = logError + "Descartado para despacho. ";

                                        }

                                    }
                                    else
                                    {
                                        logError = logError + "Cantidad despachados: " + Convert.ToString(cantDespachado) + ". ";

                                    }

                                }
                                // Saves the group's outcome in one call: its state, attempts, the
                                // four flags, whether it is complete, the date and the accumulated
                                // log text.
                                int resultadoEdicionMultiPedido = OPAplicacion.BDActualizarPedidoMulti(idMulti, estadoPedidoMulti, cantIntentos, aceptado, despachado, anulado, rechazado, estaCompleto, fecha, codigoAutorizacion, logError);
                                // A result of 1 means the row was saved, 0 is logged as an error,
                                // and any other value is ignored.
                                if (resultadoEdicionMultiPedido == 1)
                                {
                                    if (estaCompleto == 1)
                                    {
                                        // Only a saved, completed group comes off the pending
                                        // counter. A group left in PROCESANDO is tallied
                                        // separately.
                                        BD.cantPedidosEnviar--;
                                    }
                                    if (estadoPedidoMulti == "PROCESANDO")
                                        BD.cantProcesando++;
                                }
                                if (resultadoEdicionMultiPedido == 0)
                                {
                                    BD.listaSucesos.Add("Error actualizando Pedido Multiple despachado:" + estadoPedidoMulti);
                                }
                                BD.listaSucesos.Add(logError);
                                BD.listaSucesos.Add("Estado pedido resultante:" + estadoPedidoMulti);
                            }
                            catch (Exception qq)
                            {
                                // The "0|" prefix marks an error inside a row. Only the last row
                                // error is kept, and it is saved once after the batch. The loop
                                // then goes on to the next group.
                                mensajeError = "0|" + qq.Message;
                                BD.listaSucesos.Add(mensajeError);
                                BD.listaSucesos.Add("Pos del error: " + ubicacion.ToString());
                            }
                        }//termina el foreach recorriendo el ds de Pedidos
                    }
                    else
                    {
                        // An empty batch sends nothing, counts nothing and leaves the cursor where
                        // it was.
                        BD.listaSucesos.Add("No hay Pedidos Aceptados pendientes de ser enviados");
                        mensajeError = "";
                        
                    }
                    // The commit runs after the whole loop, even when some rows failed inside
                    // their own catch, so the rows that did get updated are kept.
                    BD.accesoDatos.CommitTransaccion();
                    
                }
                catch (Exception proc)
                {
                    // Reached when the connection, the query or the batch table fails outside any
                    // row. The whole transaction is rolled back, and the message uses the same
                    // "0|" prefix.
                    BD.accesoDatos.RollbackTransaccion();
                    mensajeError = "0|Error: " + proc.Message;
                    BD.listaSucesos.Add(mensajeError);
                    BD.listaSucesos.Add("Pos del error: " + ubicacion.ToString());
                }
                // Runs after both the commit path and the rollback path. If it throws, the
                // outermost catch takes over.
                BD.accesoDatos.Desconectarse();
                // Saves an error only when one was recorded, tagged with the last authorization
                // code and id that were read.
                if (mensajeError != "")
                    Errores.GuardarError(codigoError, mensajeError, DateTime.Now, codigoSicom, codigoAutorizacion, idMulti);
            }
            catch (Exception qq)
            {
                // Covers failures outside the transaction block, such as creating the helper
                // objects, disconnecting or saving the error. This message has no "0|" prefix.
                mensajeError = qq.Message;
                Errores.GuardarError(codigoError, mensajeError, DateTime.Now, codigoSicom, codigoAutorizacion, idMulti);
                BD.listaSucesos.Add(mensajeError);
                BD.listaSucesos.Add("Pos del error: " + ubicacion.ToString());
            }
        }
    }
}
