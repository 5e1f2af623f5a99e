/*
 * Runs one pass over multi-order headers, each of which groups several sub-orders under a single
 * authorization code. For each header it uses the sub-order counts to decide which single message
 * to send to SICOM through EnvioSicomMultipedido, then records the outcome. Each header row
 * returned by OrdenPedidoCliente has its rejected, annulled, accepted and dispatched sub-orders
 * counted, and the stages are tried in that order. The first stage that sends ends the header's
 * pass; a successful acceptance is the one case that lets dispatch follow in the same pass. Each
 * header is then written back with its state, attempt count and a text summary, while the static
 * BD class holds the shared data access object, event list, counters and last SICOM answer.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using VelvaTro;

namespace Vendedores
{
    public static class AgentesMultipedido
    {
        
        /// <summary>
        /// Processes the pending multi-order headers within one database transaction. On return,
        /// mensajeError is empty if nothing was caught. Errors caught per header or around the
        /// connection step begin with "0|", and the outermost handler stores the bare exception
        /// message. When several headers fail, only the last message remains.
        /// </summary>
        public static void ProcesarOPMultipedido(ref string mensajeError)
        {
            #region declaracion variables
            int n_error = -1; //Error al procesar: -1; Procesado: 0; No procesado: 1.
            string codigOPcompleto = "";//Contendrá el numero completo de la orden de pedido: codciudad-numsecuencial-año
            string trazo = ""; //str que contiene el trazado (estructura del mensaje resultado del procesado)
            int a = 0; //Cantidad de subpedidos anulados
            int r = 0; //Cantidad de subpedidos rechazados
            int c = 0; //Cantidad de subpedidos aceptados
            int d = 0; //Cantidad de subpedidos despachados
            int estadoPedido = 0; //Estado actual del Pedido
            // Flags read from the header row and set to 1 here once the matching SICOM call
            // succeeds; they are then written back with the header.
            int despachado = 0;
            int anulado = 0;
            int rechazado = 0;
            // Number of sub-orders under the authorization code; each stage compares its counts
            // against this value.
            int cantSubOP = 0;
            // Stored attempt count, raised by one each time a SICOM call returns 0 and reset to 0
            // after a successful acceptance. Once it exceeds BD.cantIntentosMax, the header is
            // marked DESCARTADO.
            int cantIntentos = 0;
            // Set to 1 when the header needs no further passes, either because its final message
            // went through or because it was discarded.
            int finalizado = 0;
            int cantOrdenesPedido = 0; //Cantidad de órdenes de pedido únicas
            long PedidoId = 0;
            string fechaDespacho = "";
            string ESTADO_PEDIDO = "CREADO"; //Estado del pedido que se actualizará
            string strErrorProcesando = ""; //Si falló [error intermitente o del sistema] se guarda el error aquí.
            BD.respuestaEnvioSicom = ""; //Almacena la respuesta recibida del Sicom
            mensajeError = "";
            // Gate shared by the stages. A stage that sends a message clears it so that later
            // stages are skipped, and only a successful acceptance sets it again.
            bool enviarOP = true;
            // Progress marker written to the event list when an exception is caught, to show which
            // stage was running.
            int pos = 0;
            // Result of a SICOM call as this method reads it: 1 is success, 0 is a failed attempt
            // that counts against the limit, and -1 is an error that sets ERROR without counting.
            int ok_tmp = -1;
            int okActualizar = 0;
            // Summary text built step by step for one header; it is saved with the header and
            // added to the event list.
            string estadoEnviadas = "";

            //Variables para procesamiento
            OrdenPedidoCliente ordenPedidoCliente;
            EnvioSicomMultipedido multiPedidoSicom;

            System.Data.DataSet ordenPedidoClienteParaDespachar;
            DateTime fecha;
            #endregion declaracion variables

            #region codigo
            try
            {
                // Both helpers are created once per call and reused for every header in this pass.
                ordenPedidoCliente = new OrdenPedidoCliente();
                multiPedidoSicom = new EnvioSicomMultipedido();

                pos = 1;
               
                //Conectarse a la BD
                try
                {
                    // The retry limit is loaded once and kept in BD; while the loaded value is 0,
                    // it is looked up again on every call.
                    if (BD.cantIntentosMax == 0)
                        BD.cantIntentosMax = Errores.BDDevolverConfiguracionCantidadIntentos();

                    // The connection, command and transaction must exist before any query below,
                    // because the commit or rollback at the end acts on this transaction.
                    BD.accesoDatos.CrearConexion(BD.cadenaConexion);
                    BD.accesoDatos.CrearComando();
                    BD.accesoDatos.CrearTransaccion();

                    BD.listaSucesos.Add("Se estableció conexión a la BD.");
                    pos = 2;
                    //Si la BD esta OK --> Buscar OP para Enviar
                    ordenPedidoClienteParaDespachar = null;
                    // Returns one row per multi-order header, carrying the columns read inside the
                    // loop.
                    ordenPedidoClienteParaDespachar = ordenPedidoCliente.BDDevolverPedidoMultiples(0);

                    //Actualizar contadores  
                    BD.listaSucesos.Add("Cantidad de pedidos multiples: " + Convert.ToString(ordenPedidoClienteParaDespachar.Tables[0].Rows.Count));
                    // Added to the count that frmAgentes.enviar zeroes before each pass. Finished
                    // orders are subtracted again after their update succeeds.
                    BD.cantPedidosEnviar = BD.cantPedidosEnviar + ordenPedidoClienteParaDespachar.Tables[0].Rows.Count;

                    //Recojer fecha para envio a SICOM del Despacho
                    fecha = DateTime.Now;
                    // In a custom format "/" is replaced by the current culture's date separator,
                    // so this text depends on the machine's regional settings.
                    fechaDespacho = fecha.ToString("dd/MM/yyyy");

                    // This if has no braces and governs only the foreach, so the else below
                    // handles an empty result.
                    if (ordenPedidoClienteParaDespachar.Tables[0].Rows.Count > 0)

                        foreach (System.Data.DataRow OPacepCliente in ordenPedidoClienteParaDespachar.Tables[0].Rows)
                        {
                            try
                            {
                                // The working variables are declared outside the loop, so each
                                // header starts by clearing the counts and state left by the
                                // previous one.
                                pos = 3; a = 0; r = 0; c = 0; d = 0;
                                cantOrdenesPedido = 0;
                                enviarOP = true; finalizado = 0; ESTADO_PEDIDO = "CREADO";
                                codigOPcompleto = Convert.ToString(OPacepCliente[ordenPedidoClienteParaDespachar.Tables[0].Columns["codigoautorizacion"]]);
                                BD.listaSucesos.Add("Procesando pedidos de Num autorizacion: " + codigOPcompleto);

                                // Convert.ToInt16 throws for values outside the Int16 range or
                                // values that cannot be converted. The header's catch then logs
                                // the error, and the loop continues with the next header.
                                cantSubOP = Convert.ToInt16(OPacepCliente[ordenPedidoClienteParaDespachar.Tables[0].Columns["cantOP"]]);
                                cantIntentos = Convert.ToInt16(OPacepCliente[ordenPedidoClienteParaDespachar.Tables[0].Columns["cantIntentos"]]);
                                
                                estadoPedido = Convert.ToInt16(OPacepCliente[ordenPedidoClienteParaDespachar.Tables[0].Columns["aceptado"]]);
                                despachado = Convert.ToInt16(OPacepCliente[ordenPedidoClienteParaDespachar.Tables[0].Columns["despachado"]]);
                                anulado = Convert.ToInt16(OPacepCliente[ordenPedidoClienteParaDespachar.Tables[0].Columns["anulado"]]);
                                rechazado = Convert.ToInt16(OPacepCliente[ordenPedidoClienteParaDespachar.Tables[0].Columns["rechazado"]]);
                                PedidoId = Convert.ToInt64(OPacepCliente[ordenPedidoClienteParaDespachar.Tables[0].Columns["id"]]);

                                BD.listaSucesos.Add("Procesando subpedidos...");
                                pos = 4;


                                // Assigned rather than appended, so the previous header's summary
                                // is dropped here.
                                estadoEnviadas = "Cantidad de subpedidos: " + Convert.ToString(cantSubOP) + ". " ;

                                //Consultar estados de los subpedidos--
                                r = ordenPedidoCliente.BDDevolverCantidadEstadoTabla("pedidorechazado", codigOPcompleto);
                                
                                if (r > 0)
                                {
                                    ESTADO_PEDIDO = "PROCESANDO";
                                    estadoEnviadas += "En proceso de rechazo. ";
                                }
                                // Example: with 3 sub-orders and r = 3, a reject is sent for the
                                // whole order; with r = 1, only the count is noted. A header with
                                // cantOP 0 and no rejected sub-orders also matches this test.
                                if (cantSubOP == r)
                                {
                                    enviarOP = false;
                                    estadoEnviadas += "Todos rechazados, intentando enviar... ";
                                    ok_tmp = multiPedidoSicom.RechazarOP(codigOPcompleto, PedidoId);
                                    // On success, the header state is written through
                                    // BDActualizarEstadoPedidoRechazadoMulti immediately, before
                                    // the full header update further down.
                                    if (ok_tmp == 1)
                                    {
                                        ESTADO_PEDIDO = "RECHAZADO";

                                        ordenPedidoCliente.BDActualizarEstadoPedidoRechazadoMulti(codigOPcompleto);
                                        rechazado = 1;
                                        finalizado = 1;
                                        estadoEnviadas += "Rechazado. ";
                                    }
                                    else
                                    {

                                        // Only a 0 result counts as an attempt. A -1 result marks
                                        // ERROR and leaves the count unchanged, so an error alone
                                        // never leads to DESCARTADO.
                                        if (ok_tmp == 0) { cantIntentos++; }
                                        if (ok_tmp == -1) { ESTADO_PEDIDO = "ERROR"; estadoEnviadas += "Error rechazando. "; }
                                    }
                                    // Appends whatever answer text BD holds at this moment.
                                    estadoEnviadas += BD.respuestaEnvioSicom;


                                    // The limit is tested after the call regardless of its result.
                                    // A header whose stored count is already above the limit
                                    // therefore ends as DESCARTADO even when this call returned 1.
                                    if (cantIntentos > BD.cantIntentosMax)
                                    {   //SOLO se puede aumentar contadores si el OP esta completo
                                        ESTADO_PEDIDO = "DESCARTADO";
                                        finalizado = 1;
                                        estadoEnviadas += "Descartado para rechazo. ";
                                    }
                                }
                                else
                                {
                                    estadoEnviadas = estadoEnviadas + "Cantidad rechazados: " + Convert.ToString(r) + ". ";
                                }

                                pos = 5;

                          

                                //---------------------------Conf Estadod de subpedidos

                                //Consultar estados de los subpedidos--

                                if (enviarOP)
                                {
                                    // Reached only when not every sub-order was rejected.
                                    a = ordenPedidoCliente.BDDevolverCantidadEstadoTabla("pedidoanulado", codigOPcompleto);

                                    if (a > 0)
                                    {
                                        ESTADO_PEDIDO = "PROCESANDO";
                                        estadoEnviadas += "En proceso de anulación. ";

                                    }
                                    // Follows the same pattern as the rejection stage: when every
                                    // sub-order is annulled, AnularOP is sent for the whole order.
                                    if (cantSubOP == a)
                                    {
                                        enviarOP = false;
                                        estadoEnviadas += "Todos anulados, intentando enviar... ";
                                        ok_tmp = multiPedidoSicom.AnularOP(codigOPcompleto, PedidoId);
                                        if (ok_tmp == 1)
                                        {
                                            ESTADO_PEDIDO = "ANULADO";
                                            ordenPedidoCliente.BDActualizarEstadoPedidoAnuladoMulti(codigOPcompleto);
                                            anulado = 1;
                                            finalizado = 1;
                                            estadoEnviadas += "Anulado. ";
                                        }
                                        else
                                        {

                                            if (ok_tmp == 0) { cantIntentos++; }
                                            if (ok_tmp == -1) { ESTADO_PEDIDO = "ERROR"; estadoEnviadas += "Error anulando. "; }
                                        }
                                        estadoEnviadas += BD.respuestaEnvioSicom;
                                  
                                        if (cantIntentos > BD.cantIntentosMax)
                                        {   //SOLO se puede aumentar contadores si el OP esta completo
                                            ESTADO_PEDIDO = "DESCARTADO";
                                            finalizado = 1;
                                            estadoEnviadas += "Descartado para anulación. ";
                                        }
                                    }
                                    else
                                    {
                                        estadoEnviadas = estadoEnviadas + "Cantidad anulados: " + Convert.ToString(a) + ". ";
                                    }
                                }

                                pos = 7;
                                cantOrdenesPedido = 0;
                                // Counts both kinds of closed sub-orders to catch the mixed case.
                                // Example: 4 sub-orders with r = 1 and a = 3 matches neither
                                // earlier stage, but the total is 4.
                                cantOrdenesPedido = a + r;

                                if (enviarOP && cantOrdenesPedido == cantSubOP)
                                {
                                    enviarOP = false;
                                    estadoEnviadas += "Todos se anularon y rechazaron combinadamente, intentando enviar... ";

                                    // A mixed set of rejected and annulled sub-orders is reported
                                    // to SICOM as an annulment.
                                    ok_tmp = multiPedidoSicom.AnularOP(codigOPcompleto, PedidoId);
                                    if (ok_tmp == 1)
                                    {
                                        ESTADO_PEDIDO = "ANULADO";
                                        ordenPedidoCliente.BDActualizarEstadoPedidoAnuladoMulti(codigOPcompleto);
                                        anulado = 1;
                                        finalizado = 1;
                                        estadoEnviadas += "Anulado. ";
                                    }
                                    else
                                    {

                                        if (ok_tmp == 0) cantIntentos++;
                                        // Unlike the other stages, an error here adds no text of
                                        // its own before the answer.
                                        if (ok_tmp == -1) ESTADO_PEDIDO = "ERROR";

                                    }
                                    estadoEnviadas += BD.respuestaEnvioSicom;
                                    if (cantIntentos > BD.cantIntentosMax)
                                    {   //SOLO se puede aumentar contadores si el OP esta completo
                                        ESTADO_PEDIDO = "DESCARTADO";
                                        finalizado = 1;
                                        estadoEnviadas += "Descartado para anulación y rechazo combinado. ";
                                    }
                                }
                                pos = 7;


                                // estadoPedido comes from the aceptado column, so a header
                                // accepted in an earlier pass skips straight to dispatch.
                                if (enviarOP && estadoPedido == 0 && finalizado == 0)
                                {
                                      cantOrdenesPedido = 0;
                                      c = ordenPedidoCliente.BDDevolverCantidadEstadoTabla("pedidoaceptado", codigOPcompleto);
                                      cantOrdenesPedido = a + r + c;

                                      if (cantOrdenesPedido > 0)
                                      {
                                          ESTADO_PEDIDO = "PROCESANDO";
                                          estadoEnviadas += "En proceso de aceptación. ";
                                      }
                                      // Closed sub-orders count toward completion. Example: 5
                                      // sub-orders with c = 3, a = 1 and r = 1 totals 5, so
                                      // AceptarOP(5, 3, ...) is sent and reported as a partial
                                      // acceptance.
                                      if (cantSubOP == c || cantSubOP == cantOrdenesPedido)
                                      {
                                          enviarOP = false;

                                          if (cantSubOP == c)
                                              estadoEnviadas += "Todos aceptados. ";
                                          if (cantSubOP == cantOrdenesPedido && cantSubOP > c)
                                              estadoEnviadas += "Parcialmente aceptados. ";

                                          ok_tmp = multiPedidoSicom.AceptarOP(cantSubOP, c, codigOPcompleto, PedidoId);
                                          if (ok_tmp == 1)
                                          {
                                              ESTADO_PEDIDO = "ACEPTADO";
                                              ordenPedidoCliente.BDActualizarEstadoPedidoAceptadoMulti(codigOPcompleto);
                                              estadoPedido = 1;

                                              //Como no se rechaza ni se anulan OP, se resetean los contadores de Intentos
                                              cantIntentos = 0;
                                              // Reopens the gate so the dispatch stage below can
                                              // run in the same pass. finalizado stays 0 because
                                              // the order still has to be dispatched.
                                              enviarOP = true;
                                              estadoEnviadas += "Aceptado. ";
                                          }
                                          else
                                          {

                                              if (ok_tmp == 0) { cantIntentos++; }
                                              if (ok_tmp == -1) { ESTADO_PEDIDO = "ERROR"; estadoEnviadas += "Error aceptando. "; }
                                          }
                                          estadoEnviadas += BD.respuestaEnvioSicom;


                                          if (cantIntentos > BD.cantIntentosMax)
                                          {   //SOLO se puede aumentar contadores si el OP esta completo
                                              ESTADO_PEDIDO = "DESCARTADO";
                                              finalizado = 1;
                                              estadoEnviadas += "Descartado para aceptación. ";
                                          }
                                      }
                                      else {
                                          estadoEnviadas = estadoEnviadas + "Cantidad aceptados: " + Convert.ToString(c) + ". ";
                                      }
                                  }
                                pos = 8;
                                // Runs when the header was already accepted, when acceptance just
                                // succeeded, or when acceptance found sub-orders still open,
                                // because none of these cases clears the gate.
                                if (enviarOP && despachado == 0 && finalizado == 0)
                                {

                                    d = ordenPedidoCliente.BDDevolverCantidadEstadoTabla("pedidodespachado", codigOPcompleto);
                                    // Accepted sub-orders are left out of this sum, so dispatched,
                                    // rejected and annulled sub-orders together must cover all of
                                    // them. Example: 4 sub-orders with d = 3 and a = 1 sends a
                                    // partial dispatch.
                                    cantOrdenesPedido = d + r + a;
                                    if (cantOrdenesPedido > 0)
                                    {
                                        ESTADO_PEDIDO = "PROCESANDO";
                                        estadoEnviadas += "En proceso de despachado. ";
                                    }

                                    if (cantSubOP == d || cantSubOP == cantOrdenesPedido)
                                    {
                                        if (cantSubOP == d)
                                            estadoEnviadas += "Todos despachados. ";     
                                        if (cantSubOP == cantOrdenesPedido && cantSubOP > d)
                                            estadoEnviadas += "Parcialmente despachados. "; 
                                        

                                        // Unlike the earlier stages, the gate is cleared only on
                                        // success, which changes nothing here because no stage
                                        // follows.
                                        ok_tmp = multiPedidoSicom.DespacharOP(codigOPcompleto, PedidoId);
                                        if (ok_tmp == 1)
                                        {
                                            enviarOP = false;
                                            ESTADO_PEDIDO = "DESPACHADO";
                                            ordenPedidoCliente.BDActualizarEstadoPedidoDespachadoMulti(codigOPcompleto);
                                            despachado = 1;
                                            finalizado = 1;
                                            estadoEnviadas += "Despachado. ";
                                        }
                                        else
                                        {

                                            if (ok_tmp == 0) { cantIntentos++; }
                                            if (ok_tmp == -1) { ESTADO_PEDIDO = "ERROR"; estadoEnviadas += "Error despachando. "; }
                                        }
                                        estadoEnviadas += BD.respuestaEnvioSicom;
                                        if (cantIntentos > BD.cantIntentosMax)
                                        {   //SOLO se puede aumentar contadores si el OP esta completo
                                            ESTADO_PEDIDO = "DESCARTADO";
                                            finalizado = 1;
                                            estadoEnviadas += "Descartado para despacho. ";
                                        }
                                    }
                                    else {
                                        estadoEnviadas = estadoEnviadas + "Cantidad despachados: " + Convert.ToString(d) + ". ";
                                    }
                                }

        
                                //***************Fin Conf Estado de subpedidos

                                okActualizar = ordenPedidoCliente.BDActualizarPedidoMulti(
                                    PedidoId,
                                    ESTADO_PEDIDO,
                                    cantIntentos,
                                    estadoPedido,
                                    despachado,
                                    anulado,
                                    rechazado,
                                    finalizado,
                                    fechaDespacho,
                                    codigOPcompleto, //Numero orden de pedido
                                   estadoEnviadas
                                    );

                                // Counters change only when the write reports 1. A finished header
                                // leaves the pending count, and a header still in progress adds to
                                // the processing count.
                                if (okActualizar == 1)
                                {
                                    if (finalizado == 1)
                                    {
                                        BD.cantPedidosEnviar = BD.cantPedidosEnviar - 1;

                                    }
                                    if (ESTADO_PEDIDO == "PROCESANDO")
                                        BD.cantProcesando++;
                                }
                                // A result other than 1 or 0 is neither counted nor logged.
                                if (okActualizar == 0)
                                {
                                    BD.listaSucesos.Add("Error actualizando Pedido Multiple despachado:" + ESTADO_PEDIDO);
                                }

                                BD.listaSucesos.Add(estadoEnviadas);
                                BD.listaSucesos.Add("Estado pedido resultante:" + ESTADO_PEDIDO);

                            }
                            catch (Exception ex)
                            {
                                // A failing header is logged along with its stage marker, and the
                                // loop moves on to the next header; the commit below still runs
                                // for the pass.
                                mensajeError = "0|" + ex.Message;
                                BD.listaSucesos.Add(mensajeError);
                                BD.listaSucesos.Add("Pos del error: " + pos.ToString());
                            }
                        }
                    else
                    {
                        BD.listaSucesos.Add("No hay Pedidos Aceptados pendientes de ser enviados");
                        mensajeError = "";
                    }

                    // Called once after the loop, even when some headers failed inside it.
                    BD.accesoDatos.CommitTransaccion();

                }
                catch (Exception ex)
                {
                    // Reached when loading the list, reading its table or committing throws; the
                    // whole pass is rolled back.
                    BD.accesoDatos.RollbackTransaccion();
                    mensajeError = "0|Error: " + ex.Message;
                    BD.listaSucesos.Add(mensajeError);
                    BD.listaSucesos.Add("Pos del error: " + pos.ToString());
                }

                // Runs after both the commit path and the rollback path.
                BD.accesoDatos.Desconectarse();

                if (strErrorProcesando != "")
                {
                    Errores.GuardarError(n_error, strErrorProcesando, DateTime.Now, trazo, codigOPcompleto, PedidoId);
                }
                // The authorization code and id passed here are whatever values the loop left in
                // them last.
                if (mensajeError != "" && mensajeError != strErrorProcesando)
                    Errores.GuardarError(n_error, mensajeError, DateTime.Now, trazo, codigOPcompleto, PedidoId);
            }
            catch (Exception ex)
            {
                // Catches failures outside the inner handler, such as creating the helpers,
                // rolling back, disconnecting or saving an error; here the message carries no "0|"
                // prefix.
                mensajeError = ex.Message;
                Errores.GuardarError(n_error, mensajeError, DateTime.Now, trazo, codigOPcompleto, PedidoId);
                BD.listaSucesos.Add(mensajeError);
                BD.listaSucesos.Add("Pos del error: " + pos.ToString());
            }
            #endregion codigo
        }
      
    }
}
