/*
 * Sends simple orders to SICOM. Each of the four public entry points calls ProcesarOP with a code
 * from 1 to 4. For each pending order of that kind, ProcesarOP looks up the agent's credentials,
 * fills the product list on a shared OrdenPedidoCliente and calls the matching SICOM operation. It
 * then compares the reply with the expected word: a match stores the new state, and a mismatch
 * counts an attempt, discarding the order once the count passes BD.cantIntentosMax.
 * BD.cantPedidosEnviar is raised by the number of pending orders and lowered for each order
 * settled. mensajeError returns empty when no error occurred, or else the latest error text.
 */
using System;
using System.Data;

namespace VelvaTro
{
    /// <summary>
    /// Pedidos simples (configuracion.multipedido = 0): envía a SICOM los pedidos que esperan en
    /// PedidoAnulado, PedidoRechazado, PedidoAceptado y PedidoDespachado y guarda su estado.
    /// </summary>
    public static class Agentes
    {
        public static void AnularOP(ref string mensajeError)
        {
            ProcesarOP(1, ref mensajeError);
        }

        public static void RechazarOP(ref string mensajeError)
        {
            ProcesarOP(2, ref mensajeError);
        }

        public static void AceptarOP(ref string mensajeError)
        {
            ProcesarOP(3, ref mensajeError);
        }

        public static void DespacharOP(ref string mensajeError)
        {
            ProcesarOP(4, ref mensajeError);
        }

        /// <summary>
        /// tabla: 1 PedidoAnulado, 2 PedidoRechazado, 3 PedidoAceptado, 4 PedidoDespachado (también
        /// la tabla de CantIntentos). La respuesta de SICOM es "Anulado", "Rechazado", "Aceptado" o
        /// "Despachado" si lo recibió; otra respuesta cuenta un intento y pasado BD.cantIntentosMax el
        /// pedido queda DESCARTADO.
        /// </summary>
        static void ProcesarOP(int tabla, ref string mensajeError)
        {
            // Index 0 is empty so that the tabla code indexes the expected reply directly.
            string[] respuestaOK = { "", "Anulado", "Rechazado", "Aceptado", "Despachado" };
            int numeroOrdenPedido = 0;
            string codigoAutorizacion = "";
            string respuesta = "";
            int cantIntentos = 0;
            int ubicacion = 0;
            // Cleared first, so a non-empty value after the run means some error happened in this
            // call.
            mensajeError = "";
            try
            {
                OrdenPedidoCliente OPAplicacion = new OrdenPedidoCliente(30000);
                ubicacion = 1;
                try
                {
                    // A value of 0 is taken to mean the limit has not been loaded yet.
                    if (BD.cantIntentosMax == 0)
                    {
                        BD.cantIntentosMax = Errores.BDDevolverConfiguracionCantidadIntentos();
                    }
                    BD.accesoDatos.CrearConexion(BD.cadenaConexion);
                    BD.accesoDatos.CrearComando();
                    // Only accesoDatos gets a transaction; accesoDatos1 is connected without one.
                    BD.accesoDatos.CrearTransaccion();
                    BD.accesoDatos1.CrearConexion(BD.cadenaConexion);
                    BD.accesoDatos1.CrearComando();
                    ubicacion = 2;
                    DataSet ds = null;
                    if (tabla == 1) ds = OPAplicacion.BDDevolverPedidoAnulado();
                    if (tabla == 2) ds = OPAplicacion.BDDevolverPedidoRechazado();
                    if (tabla == 3) ds = OPAplicacion.BDDevolverPedidoAceptado();
                    if (tabla == 4) ds = OPAplicacion.BDDevolverPedidoDespachado();
                    BD.listaSucesos.Add("Cantidad de pedidos por enviar como " + respuestaOK[tabla] + ": " + Convert.ToString(ds.Tables[0].Rows.Count));
                    // Settled orders are subtracted again below. With 5 pending orders, 3 accepted
                    // and 1 discarded, the counter ends this run 1 higher.
                    BD.cantPedidosEnviar = BD.cantPedidosEnviar + ds.Tables[0].Rows.Count;
                    foreach (DataRow r in ds.Tables[0].Rows)
                    {
                        try
                        {
                            // ubicacion records how far processing got, and it is logged as "Pos
                            // del error" when something throws.
                            ubicacion = 3;
                            numeroOrdenPedido = Convert.ToInt32(r["numeroOrdenPedido"]);
                            codigoAutorizacion = r["numeroAutorizacionOP"].ToString();
                            // The SICOM user is the agent code found from the order's
                            // authorization code, and its password is looked up by that user.
                            string usuario = OPAplicacion.BDDevolverCodigoAgentePedido(codigoAutorizacion).ToString();
                            string password = OPAplicacion.BDDevolverPasswordWSdeUsuario(usuario);
                            // The same client object is reused for every row, so both product
                            // lists are emptied here; otherwise products from earlier orders would
                            // be sent again.
                            OPAplicacion.ListaProductosIB.Clear();
                            OPAplicacion.ListaProductosAIB.Clear();
                            ubicacion = 4;
                            if (tabla == 1)
                                respuesta = OPAplicacion.AnularOP(usuario, password, codigoAutorizacion);
                            if (tabla == 2)
                                respuesta = OPAplicacion.RechazarOP(usuario, password, codigoAutorizacion, Convert.ToInt32(r["codigoMotivoRechazo"]), OPAplicacion.BDDevolverDescripcionMotivoRechazo(Convert.ToInt32(r["codigoMotivoRechazo"])));
                            if (tabla == 3)
                            {
                                foreach (DataRow p in OPAplicacion.BDDevolverProductosAceptados(numeroOrdenPedido).Tables[0].Rows)
                                    OPAplicacion.AgregarProductosListaIB(OPAplicacion.DevolverProductoIB(p["codigoProducto"].ToString(), Convert.ToDouble(p["volumen"])));
                                respuesta = Aceptar(OPAplicacion, r["estadoOrdenPedido"].ToString(), usuario, password, codigoAutorizacion, r);
                            }
                            if (tabla == 4)
                            {
                                foreach (DataRow p in OPAplicacion.BDDevolverProductosDespachados(numeroOrdenPedido).Tables[0].Rows)
                                    OPAplicacion.AgregarProductosListaAIB(OPAplicacion.DevolverProductoAIB(p["codigoProducto"].ToString(), Convert.ToDouble(p["volumen"]), Convert.ToDouble(p["API"])));
                                respuesta = Despachar(OPAplicacion, usuario, password, codigoAutorizacion, r);
                            }
                            BD.listaSucesos.Add("Pedido " + numeroOrdenPedido.ToString() + " (" + codigoAutorizacion + "), respuesta SICOM: " + respuesta);
                            ubicacion = 5;
                            // The comparison is exact and case-sensitive; any other text,
                            // including an error message, counts as a failed attempt.
                            if (respuesta == respuestaOK[tabla])
                            {
                                if (tabla == 1) OPAplicacion.BDActualizarEstadoPedidoAnulado(numeroOrdenPedido);
                                if (tabla == 2) OPAplicacion.BDActualizarEstadoPedidoRechazado(numeroOrdenPedido);
                                if (tabla == 3) OPAplicacion.BDActualizarEstadoPedidoProductoAceptado(numeroOrdenPedido);
                                if (tabla == 4) OPAplicacion.BDActualizarEstadoPedidoProductoDespachado(numeroOrdenPedido);
                                BD.cantPedidosEnviar--;
                            }
                            else
                            {
                                mensajeError = "0|" + respuesta;
                                // The counter is kept per order and per tabla code. With
                                // BD.cantIntentosMax 3, failures 1 to 3 leave the order pending,
                                // and the fourth gives 4 > 3 and marks it discarded.
                                cantIntentos = Errores.BDDevolverCantidadIntentos(numeroOrdenPedido, tabla) + 1;
                                Errores.BDActualizarCantidadIntentos(cantIntentos, numeroOrdenPedido, tabla);
                                if (cantIntentos > BD.cantIntentosMax)
                                {
                                    if (tabla == 1) OPAplicacion.BDActualizarEstadoPedidoAnuladoDescartado(numeroOrdenPedido);
                                    if (tabla == 2) OPAplicacion.BDActualizarEstadoPedidoRechazadoDescartado(numeroOrdenPedido);
                                    if (tabla == 3) OPAplicacion.BDActualizarEstadoPedidoProductoAceptadoDescartado(numeroOrdenPedido);
                                    if (tabla == 4) OPAplicacion.BDActualizarEstadoPedidoProductoDespachadoDescartado(numeroOrdenPedido);
                                    BD.cantPedidosEnviar--;
                                    BD.listaSucesos.Add("Pedido " + numeroOrdenPedido.ToString() + " descartado tras " + cantIntentos.ToString() + " intentos.");
                                }
                            }
                        }
                        catch (Exception qq)
                        {
                            mensajeError = "0|" + qq.Message;
                            BD.listaSucesos.Add(mensajeError);
                            BD.listaSucesos.Add("Pos del error: " + ubicacion.ToString());
                        }
                    }
                    // The commit runs after the loop even when some orders failed inside it.
                    BD.accesoDatos.CommitTransaccion();
                }
                catch (Exception proc)
                {
                    BD.accesoDatos.RollbackTransaccion();
                    mensajeError = "0|Error: " + proc.Message;
                    BD.listaSucesos.Add(mensajeError);
                    BD.listaSucesos.Add("Pos del error: " + ubicacion.ToString());
                }
                BD.accesoDatos.Desconectarse();
                BD.accesoDatos1.Desconectarse();
                // Only one error row is saved, tagged with the last order number and authorization
                // code processed.
                if (mensajeError != "")
                    Errores.GuardarError(numeroOrdenPedido, mensajeError, DateTime.Now, tabla.ToString(), codigoAutorizacion, 0);
            }
            catch (Exception qq)
            {
                mensajeError = qq.Message;
                Errores.GuardarError(numeroOrdenPedido, mensajeError, DateTime.Now, tabla.ToString(), codigoAutorizacion, 0);
                BD.listaSucesos.Add(mensajeError);
                BD.listaSucesos.Add("Pos del error: " + ubicacion.ToString());
            }
        }

        /// <summary>
        /// ENVIARX: acepta solo por código de autorización; ENVIAR1: sin productos; si no, con la
        /// lista de productos ya cargada en OPAplicacion. r trae la planta, el transporte y las placas.
        /// </summary>
        internal static string Aceptar(OrdenPedidoCliente OPAplicacion, string estado, string usuario, string password, string codigoAutorizacion, DataRow r)
        {
            // The state value picks the SICOM call: ENVIARX needs only the dispatch plant, ENVIAR1
            // adds the transport without products, and any other value also sends the IB list
            // built in ProcesarOP.
            if (estado == "ENVIARX")
                return OPAplicacion.AceptarOPXCodigoAutorizacion(usuario, password, codigoAutorizacion, r["codigoPlantaDespacho"].ToString());
            if (estado == "ENVIAR1")
                return OPAplicacion.AceptarOP_1(usuario, password, codigoAutorizacion, r["codigoPlantaDespacho"].ToString(), r["tipoTransporte"].ToString(), r["placaTransporte"].ToString(), r["placaRemolque"].ToString());
            return OPAplicacion.AceptarOP(usuario, password, codigoAutorizacion, r["codigoPlantaDespacho"].ToString(), r["tipoTransporte"].ToString(), r["placaTransporte"].ToString(), r["placaRemolque"].ToString(), OPAplicacion.DevolverListaProductosIB());
        }

        internal static string Despachar(OrdenPedidoCliente OPAplicacion, string usuario, string password, string codigoAutorizacion, DataRow r)
        {
            // Sends the AIB product list that ProcesarOP filled for this order, together with the
            // transport, temperature, guide and invoice fields of r.
            return OPAplicacion.DespacharOP(usuario, password, codigoAutorizacion, r["tipoTransporte"].ToString(), r["placaTransporte"].ToString(), r["placaRemolque"].ToString(), r["tipoTemperatura"].ToString(),
                r["escalaTemperatura"].ToString(), r["temperatura"].ToString(), r["guiaUnicaTransporte"].ToString(), r["vigenciaGuiaUnicaTransporte"].ToString(), r["numeroFactura"].ToString(), OPAplicacion.DevolverListaProductosAIB());
        }
    }
}
