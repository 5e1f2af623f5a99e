/*
 * Sends one multi-order's state change to SICOM (rejection, cancellation, acceptance or dispatch),
 * identified by its authorization code, through OrdenPedidoCliente. Each public method first calls
 * Conectar, which clears the product lists, opens BD.accesoDatos1 and loads the agent's SICOM user
 * and password. It then reads the order rows, builds the product list where needed and calls the
 * service. Resultado closes the connection, publishes and logs the response, and maps it to 1, 0
 * or -1. Calls on one instance must not overlap, because they share usuario, password and the
 * client's product lists.
 */
using System;
using System.Data;

namespace VelvaTro
{
    /// <summary>
    /// Envía a SICOM un multipedido completo por su código de autorización. Cada método devuelve
    /// 1 si SICOM lo recibió, 0 si respondió otra cosa (se reintenta) y -1 si hubo un error aquí;
    /// la respuesta queda en BD.respuestaEnvioSicom.
    /// </summary>
    public class EnvioSicomMultipedido
    {
        /// <summary>
        /// One client serves every call, so its product lists carry over between calls unless
        /// Conectar clears them.
        /// </summary>
        OrdenPedidoCliente OPAplicacion = new OrdenPedidoCliente(30000);
        /// <summary>
        /// Conectar refills this field and the next one on each call.
        /// </summary>
        string usuario = "";
        string password = "";

        public int RechazarOP(string codigoAutorizacion, long id)
        {
            try
            {
                Conectar(codigoAutorizacion);
                // Throws if the multi-order has no rejected row; the catch then returns -1. The
                // numeric reason and its description are both sent.
                int motivo = Convert.ToInt32(OPAplicacion.BDDevolverPedidoRechazadoMultiCodAuto(codigoAutorizacion).Tables[0].Rows[0]["codigoMotivoRechazo"]);
                return Resultado(OPAplicacion.RechazarOP(usuario, password, codigoAutorizacion, motivo, OPAplicacion.BDDevolverDescripcionMotivoRechazo(motivo)), "Rechazado", codigoAutorizacion, id);
            }
            catch (Exception ex)
            {
                // The exception text becomes the stored response, and the null expected value
                // turns the result into -1.
                return Resultado(ex.Message, null, codigoAutorizacion, id);
            }
        }

        public int AnularOP(string codigoAutorizacion, long id)
        {
            try
            {
                Conectar(codigoAutorizacion);
                return Resultado(OPAplicacion.AnularOP(usuario, password, codigoAutorizacion), "Anulado", codigoAutorizacion, id);
            }
            catch (Exception ex)
            {
                return Resultado(ex.Message, null, codigoAutorizacion, id);
            }
        }

        /// <summary>
        /// Todos los subpedidos en ENVIARX: se acepta solo por código; todos en ENVIAR1: sin productos;
        /// si no (o si la aceptación es parcial), con los productos de los aceptados sumados por código.
        /// </summary>
        public int AceptarOP(int cantOP, int cantAceptado, string codigoAutorizacion, long id)
        {
            try
            {
                Conectar(codigoAutorizacion);
                string estado = "ENVIAR";
                // For example, cantOP=3 and cantAceptado=3 with all three counted as accepted by X
                // gives ENVIARX. With cantAceptado=2, the code always takes the product branch.
                if (cantOP == cantAceptado && OPAplicacion.BDDevolverCantPedidosAceptadosXMulti(codigoAutorizacion) == cantOP)
                    estado = "ENVIARX";
                else if (cantOP == cantAceptado && OPAplicacion.BDDevolverCantPedidosAceptados1Multi(codigoAutorizacion) == cantOP)
                    estado = "ENVIAR1";
                else
                {
                    // The delete runs before both inserts; the products read next come from what
                    // these three calls leave.
                    OPAplicacion.BDEliminarProductosMulti(codigoAutorizacion);
                    OPAplicacion.BDInsertarProductosMultiENVIAR(codigoAutorizacion);
                    OPAplicacion.BDInsertarProductosMultiENVIARX1(codigoAutorizacion);
                    // Each accepted product goes into ListaProductosIB, which Conectar emptied, so
                    // only this call's products are sent.
                    foreach (DataRow p in OPAplicacion.BDDevolverProductosAceptadosMulti(codigoAutorizacion).Tables[0].Rows)
                        OPAplicacion.AgregarProductosListaIB(OPAplicacion.DevolverProductoIB(p["codigo"].ToString(), Convert.ToDouble(p["volumen"])));
                }
                // Only the first row is used; an empty result throws and the method returns -1.
                DataRow r = OPAplicacion.BDDevolverPedidoAceptadoMultiCodAuto(codigoAutorizacion).Tables[0].Rows[0];
                // estado tells Agentes.Aceptar which acceptance variant to send.
                return Resultado(Agentes.Aceptar(OPAplicacion, estado, usuario, password, codigoAutorizacion, r), "Aceptado", codigoAutorizacion, id);
            }
            catch (Exception ex)
            {
                return Resultado(ex.Message, null, codigoAutorizacion, id);
            }
        }

        public int DespacharOP(string codigoAutorizacion, long id)
        {
            try
            {
                Conectar(codigoAutorizacion);
                // Each dispatched product carries code, volume and api into ListaProductosAIB.
                foreach (DataRow p in OPAplicacion.BDDevolverProductosDespachadosMulti(codigoAutorizacion).Tables[0].Rows)
                    OPAplicacion.AgregarProductosListaAIB(OPAplicacion.DevolverProductoAIB(p["codigo"].ToString(), Convert.ToDouble(p["volumen"]), Convert.ToDouble(p["api"])));
                DataRow r = OPAplicacion.BDDevolverPedidoDespachadoMultiCodAuto(codigoAutorizacion).Tables[0].Rows[0];
                return Resultado(Agentes.Despachar(OPAplicacion, usuario, password, codigoAutorizacion, r), "Despachado", codigoAutorizacion, id);
            }
            catch (Exception ex)
            {
                return Resultado(ex.Message, null, codigoAutorizacion, id);
            }
        }

        /// <summary>
        /// Conecta BD.accesoDatos1 (lo usan los métodos ...MultiCodAuto y de productos) y lee el
        /// usuario SICOM del agente del pedido.
        /// </summary>
        void Conectar(string codigoAutorizacion)
        {
            // Clearing here keeps products from an earlier call or retry out of this send.
            OPAplicacion.ListaProductosIB.Clear();
            OPAplicacion.ListaProductosAIB.Clear();
            // Must run before any database read below.
            BD.accesoDatos1.CrearConexion(BD.cadenaConexion);
            BD.accesoDatos1.CrearComando();
            usuario = OPAplicacion.BDDevolverCodigoAgentePedido(codigoAutorizacion).ToString();
            password = OPAplicacion.BDDevolverPasswordWSdeUsuario(usuario);
        }

        int Resultado(string respuesta, string respuestaOK, string codigoAutorizacion, long id)
        {
            // Runs on every path, including exceptions thrown before or after the connection
            // opened.
            BD.accesoDatos1.Desconectarse();
            BD.respuestaEnvioSicom = respuesta;
            BD.listaSucesos.Add("Multipedido " + id.ToString() + " (" + codigoAutorizacion + "), respuesta SICOM: " + respuesta);
            // A null expected value marks a local error, whatever the response says.
            if (respuestaOK == null)
                return -1;
            // The comparison is exact and case-sensitive: "Aceptado" gives 1 and "aceptado" gives
            // 0.
            return respuesta == respuestaOK ? 1 : 0;
        }
    }
}
