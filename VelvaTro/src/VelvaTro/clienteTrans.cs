/*
 * Wraps two generated SOAP proxies and a set of SQL routines for order state tables.
 * consumirWebServices sends one XML message through the transport proxy, and the OP methods call
 * the order proxy. The BD methods read or change rows in PedidoAceptado, PedidoDespachado,
 * PedidoRechazado, PedidoAnulado, PedidoMultiple and their product tables. Proxy failures come
 * back as the returned string and in MensajeError, while most BD methods rethrow a plain Exception
 * carrying only the message. State is shared through static members of BD, through mensajeError,
 * and through three product lists that must be assigned before the Agregar and Devolver methods
 * use them.
 */
using System;
using System.Collections.Generic;

using System.Web.Services;
using System.Data;
using System.Data.SqlClient;
using VelvaTro.ServicioWebMinTrans;

using VelvaTro.ServicioWebOrdenPedido;
using SqlServer2005AccesoDatos;

using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace VelvaTro
{
    //clase que conecta con los servicios web generados por codigo
    public class clienteTrans
    {
        //referencias a los distintos servicios web a consumir
        private ServicioWebOrdenPedido.wsService ordenPedidoService = null;
        /// <summary>
        /// Proxy whose AtenderMensajeBPM takes an XML string. Inside this class it is called only
        /// from consumirWebServices, and the serviceTrans property hands out the same instance.
        /// </summary>
        private ServicioWebMinTrans.IBPMServicesservice serviceTransWS = null;

        /// <summary>
        /// Last failure text set by the OP methods. A later successful call does not clear it, so
        /// after a success it may still describe an earlier failed call. Callers can also overwrite
        /// it through MensajeError.
        /// </summary>
        private string mensajeError;
        /// <summary>
        /// The three product lists start as null. AgregarProductosLista* and
        /// DevolverListaProductos* dereference them, so the matching ListaProductos* property must
        /// be given a list first; otherwise those methods throw NullReferenceException.
        /// </summary>
        private List<ProductoInterfaceBean> listaProductosIB;
        private List<ProductoAPIInterfaceBean> listaProductosAIB;
        private List<ProductoCierreInterfaceBean> listaProductosCIB;

        //devuelve el webService ServicioWebOrdenPedido
        public ServicioWebOrdenPedido.wsService OPService
        {
            // Returns the same instance the OP methods call, so a caller that changes its Timeout
            // here changes it for every later OP call.
            get { return ordenPedidoService; }
        }
        public ServicioWebMinTrans.IBPMServicesservice serviceTrans
        {
            // Same instance that consumirWebServices uses, with the Timeout set in the
            // constructor.
            get { return serviceTransWS; }
        }

        //devuelve o modifica el menasje de error
        public string MensajeError
        {
            get { return mensajeError; }
            // Writing here replaces whatever failure text the last OP method left. The next
            // failing OP call overwrites it again.
            set { mensajeError = value; }
        }
        public List<ProductoInterfaceBean> ListaProductosIB
        {
            get { return listaProductosIB; }
            // The class keeps the reference it is given, so items added through
            // AgregarProductosListaIB are also seen by any other holder of that list.
            set { listaProductosIB = value; }
        }
        public List<ProductoAPIInterfaceBean> ListaProductosAIB
        {
            get { return listaProductosAIB; }
            set { listaProductosAIB = value; }
        }
        public List<ProductoCierreInterfaceBean> ListaProductosCIB
        {
            get { return listaProductosCIB; }
            set { listaProductosCIB = value; }
        }

       //inicializador de servicio web de transporte 
        public clienteTrans(int TiempoEspera)
        {
                // The three product lists are not created here and stay null until they are
                // assigned through their properties. Timeout is in milliseconds, so a TiempoEspera
                // of 30000 allows 30 seconds per AtenderMensajeBPM call and per OP method call.
                serviceTransWS = new ServicioWebMinTrans.IBPMServicesservice();
                serviceTransWS.Timeout = TiempoEspera;
                // Both proxies get the same TiempoEspera. Neither proxy has a separate timeout of
                // its own.
                ordenPedidoService = new ServicioWebOrdenPedido.wsService();
                ordenPedidoService.Timeout = TiempoEspera;
        }

        //metodo de validacion del certificado WS
        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts only a certificate with no policy errors. A name mismatch, broken chain or
            // missing certificate makes the HTTPS request fail with a WebException, which the OP
            // methods report with the 'Ha ocurrido el siguiente error.' text.
            return sslPolicyErrors == SslPolicyErrors.None;
        }
        //consumir servicio web de transporte
        public string consumirWebServices(string valorXML)
        {
            // Always returns a string: either the service reply or 'Error enviando XML. ' plus the
            // exception message. BD.envioWSError, not the text, tells the two apart.
            string strRetorno = "";

            // Reset before each call so that a flag left true by an earlier failure does not mark
            // this call as failed.
            BD.envioWSError = false;
            string strSuceso = "";
            // The start time is taken before the call, so the logged delay includes any wait up to
            // the timeout. A call that times out still logs its full duration.
            DateTime dtInicio = System.DateTime.Now;

            try
            {
                // Any exception, including a timeout or a SOAP fault, lands in the catch below.
                // Nothing is rethrown to the caller.
                strRetorno = serviceTransWS.AtenderMensajeBPM(valorXML);
            }
            catch (Exception ex) { 
                
                BD.envioWSError = true;
                strRetorno = "Error enviando XML. " + ex.Message;
            }

            // The timing log sits in its own try with an empty catch. A failure while writing to
            // BD.listaSucesos therefore never replaces the service reply already held in
            // strRetorno.
            try
            {
                DateTime dtFin = System.DateTime.Now;

                strSuceso = "Tiempos de respuesta: " + dtInicio.ToString() + " -> " + dtFin.ToString();
                TimeSpan timeDif = dtFin - dtInicio;
                // Worked example: a start at 10:00:00 and an end at 10:00:02.5 give 'Demora:
                // 00:00:02.5000000', TimeSpan's default format. The two DateTime values print in
                // the current culture's format.
                strSuceso = strSuceso + "  Demora: " + timeDif.ToString();

                BD.listaSucesos.Add("---------------> " + strSuceso);
            }catch{}
            return strRetorno;            
        }
        //metodos para aceptar una OP
        public string AceptarOP_1(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho, string tipoTransporte, string placaTransporte, string placaRemolque)
        {
            try
            {
                // ServicePointManager is process-wide. This assignment replaces any callback set
                // elsewhere, for every later HTTPS request in the process and not only for
                // OPService.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
                
                // On success the service's own reply string is returned, and mensajeError is left
                // unchanged.
                return OPService.aceptarOP_1(loginUser, passwordWS, codigoAutorizacionOP, codigoPlantaDespacho, tipoTransporte, placaTransporte, placaRemolque);
            }
            catch (WebException ex)
            {
                // Only a Status of Timeout gets the fixed text. Connection failures, trust
                // failures and HTTP errors fall to the else branch and carry the exception
                // message.
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return mensajeError;
                }
                else
                {
                    mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException sex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + sex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
        }
        /// <summary>
        /// Same pattern as AceptarOP_1, but sends only the login, password, authorization code and
        /// dispatch plant. It returns the service reply, or the error text that it also stores in
        /// mensajeError.
        /// </summary>
        public string AceptarOPXCodigoAutorizacion(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho)
        {
            try
            {
                // Same process-wide callback assignment as in AceptarOP_1, repeated so this method
                // works even when called first.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);

                return OPService.aceptarOPXCodigoAutorizacion(loginUser, passwordWS, codigoAutorizacionOP, codigoPlantaDespacho);
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return mensajeError;
                }
                else
                {
                    mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException sex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + sex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
        }

        //metodo despacharOP
        public string DespacharOP(string loginUser, string passwordWS, string codigoAutorizacionOP, string tipoTransporte, string placaTransporte, string placaRemolque, string tipoTemperatura, string escalaTemperatura, string temperatura, string guiaUnicaTransporte, string vigenciaGuiaUnicaTransporte, string numeroFactura, ProductoAPIInterfaceBean[] listProductos)
        {
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);

                // listProductos goes to the service as given. DevolverListaProductosAIB builds
                // such an array from ListaProductosAIB. A null or empty array is not checked here.
                return OPService.despacharOP(loginUser, passwordWS, codigoAutorizacionOP, tipoTransporte, placaTransporte, placaRemolque,
                    tipoTemperatura, escalaTemperatura, temperatura, guiaUnicaTransporte, vigenciaGuiaUnicaTransporte, numeroFactura, listProductos);
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return mensajeError;
                }
                else
                {
                    mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException sex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + sex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
        }

        //metodo rechazarOP
        public string RechazarOP(string loginUser, string passwordWS, string codigoAutorizacionOP, int codigoMotivoRechazo, string descripcionMotivo)
        {
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
                
                // codigoMotivoRechazo is sent as an int. BDDevolverDescripcionMotivoRechazo maps
                // the same code to the text stored in MotivoRechazo.
                return OPService.rechazarOP(loginUser, passwordWS, codigoAutorizacionOP, codigoMotivoRechazo, descripcionMotivo);
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return mensajeError;
                }
                else
                {
                    mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException sex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + sex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
        }

        //metodo anularOP
        public string AnularOP(string loginUser, string passwordWS, string codigoAutorizacionOP)
        {
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
                // Same mapping as the other OP methods: timeout text, WebException message, SOAP
                // fault message, or any other exception message. Each is returned and stored in
                // mensajeError.
                return OPService.anularOP(loginUser, passwordWS, codigoAutorizacionOP);
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return mensajeError;
                }
                else
                {
                    mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return mensajeError;
                }
            }
            catch(System.Web.Services.Protocols.SoapException sex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + sex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
        }

        //metodo validardatosdespacho
        public Boolean ValidarDatosDespachoCorrectos(string tipoTemperatura, string temperatura, double porcAlcoholCarb, double porcBiodiesel)
        {
            Boolean blnRetorno = false;
            // Returns true only if tipoTemperatura and temperatura are not "" and porcAlcoholCarb
            // is not -1. A double's ToString never yields "", so the ToString tests always pass.
            // For example, ("A", "15", -1, 5) gives false and ("A", "15", 10, 5) gives true. A
            // null string passes the != "" test.
            if ((tipoTemperatura != "") && (temperatura != "") && (porcAlcoholCarb.ToString() != "" && porcAlcoholCarb != -1) && (porcAlcoholCarb.ToString() != ""))
                blnRetorno = true;
            else
                blnRetorno = false;

            return blnRetorno;
        }

        //metodos para crear objetos segun el webService a consumir
        public ProductoInterfaceBean DevolverProductoIB(string strCodigo, double dblVolumen)
        {
            // Builds a proxy bean with code and volume only. The AIB form adds dblAPI and is the
            // element type that DespacharOP takes.
            ProductoInterfaceBean productoIB = new ProductoInterfaceBean();
            productoIB.strCodigo = strCodigo;
            productoIB.dblVolumen = dblVolumen;
            return productoIB;
        }
        public ProductoAPIInterfaceBean DevolverProductoAIB(string strCodigo, double dblVolumen, double dblAPI)
        {
            // Example: ("X", 1000, 35.2) gives a bean with dblVolumen 1000 and dblAPI 35.2. The
            // order of the assignments does not matter.
            ProductoAPIInterfaceBean productoAIB = new ProductoAPIInterfaceBean();
            productoAIB.dblAPI = dblAPI;
            productoAIB.strCodigo = strCodigo;
            productoAIB.dblVolumen = dblVolumen;
            return productoAIB;
        }
        public ProductoCierreInterfaceBean DevolverProductoCIB(string strCodigo, double dblVolumenDevolucion, double dblVolumenPerdida, double dblVolumenRecibido)
        {
            // The three volumes are stored as given. Nothing checks that devolution, loss and
            // received volumes relate to each other.
            ProductoCierreInterfaceBean productoCIB = new ProductoCierreInterfaceBean();
            productoCIB.strCodigo = strCodigo;
            productoCIB.dblVolumenDevolucion = dblVolumenDevolucion;
            productoCIB.dblVolumenPerdida = dblVolumenPerdida;
            productoCIB.dblVolumenRecibido = dblVolumenRecibido;
            return productoCIB;
        }

        //metodos para crear arreglos de objetos segun el webService del metodo a invocar
        public ProductoInterfaceBean[] DevolverListaProductosIB()
        {
            // Copies the list into an array of the same length and order, because the proxy
            // methods take arrays. An empty list gives a zero-length array, and a null list
            // throws.
            ProductoInterfaceBean[] listaProductos = new ProductoInterfaceBean[listaProductosIB.Count];
            for (int i = 0; i < listaProductosIB.Count; i++)
            {
                listaProductos[i] = listaProductosIB[i];
            }
            return listaProductos;
        }
        public ProductoAPIInterfaceBean[] DevolverListaProductosAIB()
        {
            // Same copy as DevolverListaProductosIB, for the API beans that DespacharOP receives.
            ProductoAPIInterfaceBean[] listaProductos = new ProductoAPIInterfaceBean[listaProductosAIB.Count];
            for (int i = 0; i < listaProductosAIB.Count; i++)
            {
                listaProductos[i] = listaProductosAIB[i];
            }
            return listaProductos;
        }
        public ProductoCierreInterfaceBean[] DevolverListaProductosCIB()
        {
            // Same copy, for the closing beans with their three volumes.
            ProductoCierreInterfaceBean[] listaProductos = new ProductoCierreInterfaceBean[listaProductosCIB.Count];
            for (int i = 0; i < listaProductosCIB.Count; i++)
            {
                listaProductos[i] = listaProductosCIB[i];
            }
            return listaProductos;
        }

        //metodos para agregar objetos a las listaProductos segun el webService a consumir
        public void AgregarProductosListaIB(ProductoInterfaceBean ProductoIB)
        {
            // Appends without checking for a duplicate code. Adding the same product twice puts
            // two entries in the array that DevolverListaProductosIB returns.
            listaProductosIB.Add(ProductoIB);
        }
        public void AgregarProductosListaAIB(ProductoAPIInterfaceBean ProductoAIB)
        {
            // Throws NullReferenceException if ListaProductosAIB was never assigned.
            listaProductosAIB.Add(ProductoAIB);
        }
        public void AgregarProductosListaCIB(ProductoCierreInterfaceBean ProductoCIB)
        {
            listaProductosCIB.Add(ProductoCIB);
        }

        
        /////////Manejo de la BD ///////////////////////
        //devuelve el pedido aceptado para poder enviar acciones para cerrar o despachar (aceptar es el que esta en el evento aca)
        public DataSet BDDevolverPedidoAceptado()
        {
            // Selects non-multi rows (multipedido = 0) whose state is neither ACEPTADO nor
            // DESCARTADO. BDActualizarEstadoPedidoProductoAceptado or its Descartado variant moves
            // a row out of this set. A NULL state fails the != tests in SQL, so such rows are not
            // returned.
            DataSet dsRetorno = null;
            try
            {
                //se modifico agregando el campo multipedido, solo si es 0 el
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from PedidoAceptado where estadoOrdenPedido != 'ACEPTADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 0");
                dsRetorno = BD.accesoDatos.ConsultaSelectDS();
                return dsRetorno;
            }catch(Exception ex)
            {
                // Rethrows as a plain Exception with only the message. The original type, such as
                // SqlException, and its stack trace do not reach callers.
                throw new Exception(ex.Message);
            }
        }
        public DataSet BDDevolverPedidoRechazado()
        {
            DataSet dsRetorno = null;
            try
            {
                // Same pattern for rejections. BDActualizarEstadoPedidoRechazado or
                // BDActualizarEstadoPedidoRechazadoDescartado takes a row out of this result.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from PedidoRechazado where estadoOrdenPedido != 'RECHAZADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 0");
                dsRetorno = BD.accesoDatos.ConsultaSelectDS();
                return dsRetorno;
            }catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public DataSet BDDevolverPedidoAnulado()
        {
            DataSet dsRetorno = null;
            try
            {
                // <> and != both mean not-equal in SQL Server. Rows created by
                // BDInsertarPedidoAnulado appear here only once their state holds a non-null value
                // other than ANULADO and DESCARTADO.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from PedidoAnulado where estadoOrdenPedido <> 'ANULADO' and estadoOrdenPedido <> 'DESCARTADO' and multipedido = 0");
                dsRetorno = BD.accesoDatos.ConsultaSelectDS();
                return dsRetorno;
            }catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public DataSet BDDevolverPedidoDespachado()
        {
            DataSet dsRetorno = null;
            try
            {
                // Runs on BD.accesoDatos1, while the other non-multi order selects in this class
                // use BD.accesoDatos.
                BD.accesoDatos1.PrepararComando(CommandType.Text, "select * from PedidoDespachado where estadoOrdenPedido != 'DESPACHADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 0");
                dsRetorno = BD.accesoDatos1.ConsultaSelectDS();
                return dsRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //se necesita para cerrar un pedido ya que despues del estado final default no existe
        public DataSet BDDevolverPedidoCerrado(int numeroOrdenPedido)
        {
            DataSet dsRetorno = null;
            try
            {
                // No state filter is applied, so every row for the order number comes back
                // whatever its estadoOrdenPedido.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from PedidoCerrado where numeroOrdenPedido = @numeroOrdenPedido");
                // The int is sent as BigInt. The last argument is the count of entries in the
                // arrays; the calls that fill two parameters pass 2.
                BD.accesoDatos.LLenarParametrosComando(new string[] { "numeroOrdenPedido" }, new SqlDbType[] { SqlDbType.BigInt }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { numeroOrdenPedido }, 1);
                dsRetorno = BD.accesoDatos.ConsultaSelectDS();
                return dsRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //devuelve el codigo de agente segun una orden de pedido (ya que el login se puede hacer con agente, el codigo guardado en la tabla usuario)
        public int BDDevolverCodigoAgentePedido(string codigoAutorizacion)
        {
            int intRetorno = -1;
            try
            {
                // Looks up Pedido by codigoAutorizacionOP, while BDDevolverNumeroOrdenPedido
                // matches numeroAutorizacionOP on the same table.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select codigoAgente from Pedido where codigoAutorizacionOP = @codigoAutorizacion");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "codigoAutorizacion" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                // If the scalar comes back null, Convert.ToInt32 gives 0, so an unknown code
                // yields 0 rather than -1. A value that cannot convert throws, and the exception
                // is rethrown below.
                intRetorno = Convert.ToInt32(BD.accesoDatos.ConsultaScalar());

                return intRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //devuelve el password de Sicom segun el usuario que realizo accion inicial para la orden de pedido
        public string BDDevolverPasswordWSdeUsuario(string codigoAgente)
        {
            string strRetorno = "";
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "select passwordSicom from Usuario where usuario = @usuario");
                // The agent code is compared with the usuario column of Usuario, not with a
                // separate agent column.
                BD.accesoDatos.LLenarParametrosComando(new string[] { "usuario" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAgente }, 1);
                // If the scalar is null, ToString throws. A user with no row therefore ends in the
                // rethrown Exception instead of an empty password.
                strRetorno = BD.accesoDatos.ConsultaScalar().ToString();

                return strRetorno;
            } catch(Exception ex) {
                throw new Exception(ex.Message);
            }
        }
        
        //devuelve los productos de una accion primaria de orden de pedido
        public DataSet BDDevolverProductosAceptados(int numeroOrdenPedido)
        {
            DataSet dsRetorno = null;
            try
            {
                // Returns the accepted products of one order.
                // BDActualizarEstadoPedidoProductoAceptado sets their estadoProducto along with
                // the order's state.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from ProductoAceptado where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "numeroOrdenPedido" }, new SqlDbType[] { SqlDbType.BigInt }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { numeroOrdenPedido }, 1);
                dsRetorno = BD.accesoDatos.ConsultaSelectDS();

                return dsRetorno;
            }catch(Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public DataSet BDDevolverProductosDespachados(int numeroOrdenPedido)
        {
            DataSet dsRetorno = null;
            try
            {
                // Same per-order read for dispatched products.
                // BDActualizarEstadoPedidoProductoDespachado updates them with the order.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from ProductoDespachado where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "numeroOrdenPedido" }, new SqlDbType[] { SqlDbType.BigInt }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { numeroOrdenPedido }, 1);
                dsRetorno = BD.accesoDatos.ConsultaSelectDS();

                return dsRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //actualiza el pedido aceptado a aceptado en BD, y los productos
        public void BDActualizarEstadoPedidoProductoAceptado(int numeroOrdenPedido)
        {
            try
            {
                // The order row is updated before its products, in two separate EjecutarConsulta
                // calls. If the order update throws, the product update does not run. If the
                // product update throws, the order already reads ACEPTADO.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoAceptado set estadoOrdenPedido = 'ACEPTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "numeroOrdenPedido" }, new SqlDbType[] { SqlDbType.BigInt }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
                BD.accesoDatos.PrepararComando(CommandType.Text, "update ProductoAceptado set estadoProducto = 'ACEPTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }catch(Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public void BDActualizarEstadoPedidoProductoAceptadoDescartado(int numeroOrdenPedido)
        {
            try
            {
                // DESCARTADO also takes the order out of BDDevolverPedidoAceptado's result, so a
                // discarded order is not picked up again.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoAceptado set estadoOrdenPedido = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "numeroOrdenPedido" }, new SqlDbType[] { SqlDbType.BigInt }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
                BD.accesoDatos.PrepararComando(CommandType.Text, "update ProductoAceptado set estadoProducto = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void BDActualizarEstadoPedidoRechazado(int numeroOrdenPedido)
        {
            try
            {
                // Only the order row changes. Rejections have no product table update in this
                // class.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoRechazado set estadoOrdenPedido = 'RECHAZADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "numeroOrdenPedido" }, new SqlDbType[] { SqlDbType.BigInt }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
          
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public void BDActualizarEstadoPedidoRechazadoDescartado(int numeroOrdenPedido)
        {
            try
            {
                // Discarding a rejection also removes the row from BDDevolverPedidoRechazado's
                // result.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoRechazado set estadoOrdenPedido = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "numeroOrdenPedido" }, new SqlDbType[] { SqlDbType.BigInt }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public void BDActualizarEstadoPedidoAnuladoDescartado(int numeroOrdenPedido)
        {
            try
            {
                // Same discard for annulments, which drops the row from BDDevolverPedidoAnulado's
                // result.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoAnulado set estadoOrdenPedido = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "numeroOrdenPedido" }, new SqlDbType[] { SqlDbType.BigInt }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
       
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public void BDActualizarEstadoPedidoAnulado(int numeroOrdenPedido)
        {
            try
            {
                // Marks the annulment as sent. Like the rejection update, it touches only the
                // order row.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoAnulado set estadoOrdenPedido = 'ANULADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "numeroOrdenPedido" }, new SqlDbType[] { SqlDbType.BigInt }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
               
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public void BDActualizarEstadoPedidoProductoDespachado(int numeroOrdenPedido)
        {
            try
            {
                // Order first, then products, with the same partial-update behaviour on failure as
                // the ACEPTADO update.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoDespachado set estadoOrdenPedido = 'DESPACHADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "numeroOrdenPedido" }, new SqlDbType[] { SqlDbType.BigInt }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
                BD.accesoDatos.PrepararComando(CommandType.Text, "update ProductoDespachado set estadoProducto = 'DESPACHADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }catch(Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public void BDActualizarEstadoPedidoProductoDespachadoDescartado(int numeroOrdenPedido)
        {
            try
            {
                // Discards both the dispatched order and its ProductoDespachado rows, so neither
                // is selected again.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoDespachado set estadoOrdenPedido = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "numeroOrdenPedido" }, new SqlDbType[] { SqlDbType.BigInt }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
                BD.accesoDatos.PrepararComando(CommandType.Text, "update ProductoDespachado set estadoProducto = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        //(cuando se anula una orden de pedido aun no aceptada o pedida, es decir en estado 0000x)
        public void BDInsertarPedidoAnulado(int numeroOrdenPedido, string numeroAutorizacionOP)
        {
            try
            {
                // Writes only the order number and the authorization code. The other PedidoAnulado
                // columns get whatever the table supplies for columns that are not given. The
                // parameter @codigoAutorizacionOrdenPedido fills the column numeroAutorizacionOP.
                BD.accesoDatos.PrepararComando(CommandType.Text, "insert into PedidoAnulado (numeroOrdenPedido, numeroAutorizacionOP) values(@numeroOrdenPedido, @codigoAutorizacionOrdenPedido)");
                // Names, types, directions and values are passed in matching order, with 2 as
                // their count.
                BD.accesoDatos.LLenarParametrosComando(new string[] { "numeroOrdenPedido", "codigoAutorizacionOrdenPedido" }, new SqlDbType[] { SqlDbType.BigInt, SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input, ParameterDirection.Input }, new object[] { numeroOrdenPedido, numeroAutorizacionOP }, 2);

                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.inserción);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        //para buscar una descripcion de motivo de rechazo según un numero no se necesita la BD en realidad se puede guardar en variables locales
        public string BDDevolverDescripcionMotivoRechazo(int codigoMotivoRechazo)
        {
            string stRetorno = "";
            try
            {
                // The code is matched against the codigo column as an Int parameter. Any database
                // error is rethrown below as a plain Exception.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select descripcion from MotivoRechazo where codigo = @codigo");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.Int }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoMotivoRechazo }, 1);
                // A code with no row in MotivoRechazo gives a null scalar, returned as "".
                stRetorno =  Convert.ToString(BD.accesoDatos.ConsultaScalar());

                return stRetorno;
            } catch(Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public int BDDevolverNumeroOrdenPedido(string codigoAutorizacionOP)
        {
            int intRetorno = -1;
            try
            {
                // If the scalar is null, Convert.ToInt32 gives 0. The initial -1 is never
                // returned, because the method either assigns the value or throws.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select numeroOrdenPedido from Pedido where numeroAutorizacionOP = @codigoAutorizacionOP");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "codigoAutorizacionOP" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacionOP }, 1);
                
                intRetorno = Convert.ToInt32(BD.accesoDatos.ConsultaScalar());

                return intRetorno;
            } catch(Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /*para actualizar estado multiple*/
        public void BDActualizarEstadoPedidoRechazadoMulti(string codigoAutorizacion)
        {
            try
            {
                // The multi variants match numeroAutorizacionOP instead of numeroOrdenPedido.
                // Every row sharing the authorization code changes at once; for example, three
                // orders under one code all become RECHAZADO.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoRechazado set estadoOrdenPedido = 'RECHAZADO'  where numeroAutorizacionOP = @codigo");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public void BDActualizarEstadoPedidoAnuladoMulti(string codigoAutorizacion)
        {
            try
            {
                // Same update of all rows sharing the code, for PedidoAnulado.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoAnulado set estadoOrdenPedido = 'ANULADO'  where numeroAutorizacionOP = @codigo");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public void BDActualizarEstadoPedidoAceptadoMulti(string codigoAutorizacion)
        {
            try
            {
                // Unlike BDActualizarEstadoPedidoProductoAceptado, this leaves the estadoProducto
                // of the ProductoAceptado rows unchanged.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoAceptado set estadoOrdenPedido = 'ACEPTADO'  where numeroAutorizacionOP = @codigo");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public void BDActualizarEstadoPedidoDespachadoMulti(string codigoAutorizacion)
        {
            try
            {
                // Updates every PedidoDespachado row under the code. The ProductoDespachado rows
                // keep their state.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoDespachado set estadoOrdenPedido = 'DESPACHADO'  where numeroAutorizacionOP = @codigo");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //metodo actualizacion de pedido multiple
        public int BDActualizarPedidoMulti(Int64 id, string estado, int cantIntentos, int aceptado, int despachado, int anulado, int rechazado, int proceso, string fecha, string codigoAutorizacion, string detalle)
        {
            // Returns 1 when the update statement ran and 0 when anything failed; failures are
            // logged, not thrown. The row count from ExecuteNonQuery is ignored, so 1 comes back
            // even when no row has the given id.
            int blnOK = 0;
            string stSQL = "";
            try
            {
                // Opens its own connection from BD.cadenaConexion instead of using the shared BD
                // command objects. The using block closes the connection on both success and
                // error.
                using (SqlConnection conexion = new SqlConnection(BD.cadenaConexion))
                {
                    conexion.Open();
                    // The integers are written into the SQL text, while estado, detalle and fecha
                    // go as parameters. Example: id 42, cantIntentos 3, aceptado 1 and the rest 0
                    // give '... cantIntentos =3,  aceptado = 1, ... where id = 42'.
                    stSQL = "update PedidoMultiple set estado = @estado, " +
                        "  cantIntentos =" + cantIntentos + ", " +
                        " aceptado = " + aceptado + ", " +
                        " despachado = " + despachado + ", " +
                        " anulado = " + anulado + ", " +
                        " rechazado = " + rechazado + ", " +
                        " proceso = " + proceso + ", " +
                        " detalle = @detalle, " +
                        " fecha = @fecha " +
                        " where id = " + Convert.ToString(id);
                    SqlCommand comando = new SqlCommand(stSQL, conexion);
                    // Null strings become empty strings. fecha is passed as a string, so any
                    // conversion to the column's type happens in SQL Server.
                    comando.Parameters.AddWithValue("@estado", estado ?? "");
                    comando.Parameters.AddWithValue("@detalle", detalle ?? "");
                    comando.Parameters.AddWithValue("@fecha", fecha ?? "");
                    comando.ExecuteNonQuery();

                    blnOK = 1;
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error actualizando pedido multiple: " + ex.Message);
                // The logged text includes the full stSQL, so the numbers written into a failed
                // update can be seen in the error record. stSQL is still empty if the failure came
                // from opening the connection.
                Errores.GuardarError(0, "Error actualizando pedido multiple. " + stSQL + " Error: " + ex.Message, DateTime.Now, "0", codigoAutorizacion, id);
            }

            return blnOK;

        }

        //devolver pedido multiple
        public DataSet BDDevolverPedidoMultiples()
        {
            DataSet dsRetorno = null;
            try
            {
                // Returns PedidoMultiple rows with proceso = 0. BDActualizarPedidoMulti setting
                // proceso to another value removes a row from this result.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from PedidoMultiple where proceso = 0");
                dsRetorno = BD.accesoDatos.ConsultaSelectDS();

                return dsRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //devolver numeros de la orden de pedido del multiple segun numero de autorizacion (cuando es la primer carga del multiple)
        public DataSet BDDevolverNumerosOPMultiples(string codigoAutorizacionOP)
        {
            DataSet dsRetorno = null;
            try
            {
                // Matches Pedido on codigoAutorizacionOP, so one authorization code can return
                // several order numbers, one row each.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select numeroOrdenPedido from Pedido where codigoAutorizacionOP = @codigo");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacionOP }, 1);
                dsRetorno = BD.accesoDatos.ConsultaSelectDS();

                return dsRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public int BDDevolverCantidadEstadoTabla(string tabla, string codigoAutorizacion)
        {
            int intRetorno = -1;
            try
            {
                // tabla is placed into the SQL text as a table name, because identifiers cannot be
                // SQL parameters. It must name a table that has a numeroAutorizacionOP column. The
                // initial -1 is never returned: the count is assigned or the method throws.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select count(*) cant from " + tabla + " where numeroAutorizacionOP =  @codigoAutorizacion");
                BD.accesoDatos.LLenarParametrosComando(new string[] { "codigoAutorizacion" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                intRetorno = Convert.ToInt32(BD.accesoDatos.ConsultaScalar());
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return intRetorno;
        }

        //funciones para actualizar el estado de la orden MULTIPLE
        public DataSet BDDevolverPedidoAceptadoMulti()
        {
            DataSet dsRetorno = null;
            try
            {
                // Multi counterpart of BDDevolverPedidoAceptado: the same state filter, but
                // multipedido = 1.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from PedidoAceptado where estadoOrdenPedido != 'ACEPTADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 1");
                dsRetorno = BD.accesoDatos.ConsultaSelectDS();
                return dsRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public DataSet BDDevolverPedidoDespachadoMulti()
        {
            DataSet dsRetorno = null;
            try
            {
                // Multi counterpart of BDDevolverPedidoDespachado, on BD.accesoDatos rather than
                // the BD.accesoDatos1 used by the single-order select.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from PedidoDespachado where estadoOrdenPedido != 'DESPACHADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 1");
                dsRetorno = BD.accesoDatos.ConsultaSelectDS();
                return dsRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //metodos para realizar cuando es multiple que puede haber varias ordenes en un pedido multiple pero no es el mismo id de pedidoMultiple
        public DataSet BDDevolverPedidoAceptadoMultiCodAuto(string codigoAutorizacion)
        {
            DataSet dsRetorno = null;
            try
            {
                // top(1) returns at most one row even when several orders share the code. No ORDER
                // BY is given, so which row comes back is not fixed. This filter does not exclude
                // DESCARTADO.
                BD.accesoDatos1.PrepararComando(CommandType.Text, "select top(1) * from PedidoAceptado where estadoOrdenPedido != 'ACEPTADO' and numeroAutorizacionOP = @codigo");
                BD.accesoDatos1.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                dsRetorno = BD.accesoDatos1.ConsultaSelectDS();
                return dsRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public DataSet BDDevolverPedidoDespachadoMultiCodAuto(string codigoAutorizacion)
        {
            DataSet dsRetorno = null;
            try
            {
                // Same single-row lookup for dispatches not yet in DESPACHADO, on BD.accesoDatos1.
                BD.accesoDatos1.PrepararComando(CommandType.Text, "select top(1) * from PedidoDespachado where estadoOrdenPedido != 'DESPACHADO' and numeroAutorizacionOP = @codigo");
                BD.accesoDatos1.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                dsRetorno = BD.accesoDatos1.ConsultaSelectDS();
                return dsRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public DataSet BDDevolverPedidoRechazadoMultiCodAuto(string codigoAutorizacion)
        {
            DataSet dsRetorno = null;
            try
            {
                // Same single-row lookup for rejections not yet in RECHAZADO.
                BD.accesoDatos1.PrepararComando(CommandType.Text, "select top(1) * from PedidoRechazado where estadoOrdenPedido != 'RECHAZADO' and numeroAutorizacionOP = @codigo");
                BD.accesoDatos1.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                dsRetorno = BD.accesoDatos1.ConsultaSelectDS();
                return dsRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public DataSet BDDevolverPedidoAnuladoMultiCodAuto(string codigoAutorizacion)
        {
            DataSet dsRetorno = null;
            try
            {
                // Same single-row lookup for annulments not yet in ANULADO.
                BD.accesoDatos1.PrepararComando(CommandType.Text, "select top(1) * from PedidoAnulado where estadoOrdenPedido <> 'ANULADO' and numeroAutorizacionOP = @codigo");
                BD.accesoDatos1.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                dsRetorno = BD.accesoDatos1.ConsultaSelectDS();
                return dsRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //devuelve productos segun el numero de autorizacion para envio de multiple
        public DataSet BDDevolverProductosAceptadosMulti(string codigoAutorizacion)
        {
            DataSet dsRetorno = null;
            try
            {
                // Reads the volumes staged in ProductoAceptadoMulti and groups them again by
                // product. Rows added by both insert methods for the same code and product
                // therefore add up; for example, staged 1000 and 500 give one row with volumen
                // 1500.
                string strSQL = "select codigoProducto codigo, isnull(sum(volumen),0) volumen from ProductoAceptadoMulti where codigoAutorizacion = @codigo group by codigoProducto";
                BD.accesoDatos1.PrepararComando(CommandType.Text, strSQL);
                BD.accesoDatos1.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                dsRetorno = BD.accesoDatos1.ConsultaSelectDS();

                return dsRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public DataSet BDDevolverProductosDespachadosMulti(string codigoAutorizacion)
        {
            DataSet dsRetorno = null;
            try
            {
                // Sums dispatched volumes over all orders sharing the code by joining through
                // PedidoDespachado, with no state filter. Columns are aliased volumen and codigo.
                string strSQL = "select isnull(sum(p.volumen),0) volumen, p.codigoProducto codigo from productodespachado p inner join pedidodespachado d on d.numeroordenpedido = p.numeroordenpedido where d.numeroAutorizacionOP = @codigo group by p.codigoProducto";
                BD.accesoDatos.PrepararComando(CommandType.Text, strSQL);
                BD.accesoDatos.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                dsRetorno = BD.accesoDatos.ConsultaSelectDS();

                return dsRetorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public int BDDevolverCantPedidosAceptadosXMulti(string codigoAutorizacion)
        {
            int intRetorno = 0;
            try
            {
                // Any error returns 0, which looks the same as having no ENVIARX orders.
                BD.accesoDatos1.PrepararComando(CommandType.Text, "select count(*) cant from pedidoAceptado where estadoOrdenPedido = 'ENVIARX' and numeroAutorizacionOP =  @codigo");
                BD.accesoDatos1.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                intRetorno = Convert.ToInt32(BD.accesoDatos1.ConsultaScalar());
            }
            catch
            {
                intRetorno = 0;
            }

            return intRetorno;
        }
        public int BDDevolverCantPedidosAceptados1Multi(string codigoAutorizacion)
        {
            int intRetorno = 0;
            try
            {
                // Counts ENVIAR1 rows the same way, with the same 0-on-error rule.
                BD.accesoDatos1.PrepararComando(CommandType.Text, "select count(*) cant from pedidoAceptado where estadoOrdenPedido = 'ENVIAR1' and numeroAutorizacionOP =  @codigo");
                BD.accesoDatos1.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                intRetorno = Convert.ToInt32(BD.accesoDatos1.ConsultaScalar());
            }
            catch
            {
                intRetorno = 0;
            }

            return intRetorno;
        }

        /////////////metodos para devolver los productos acumulados en una orden multiple ENVIARX
        public int BDEliminarProductosMulti(string codigoAutorizacion)
        {
            // Always returns 0, whether the delete ran or failed. It builds a new
            // SqlServerAccesoDatos with its own connection instead of using BD.accesoDatos or
            // BD.accesoDatos1.
            int intRetorno = 0;

            try
            {
                //no importa si hay error, pero tampoco importa hacer Try Catch
                SqlServerAccesoDatos accesoDatos = new SqlServerAccesoDatos();
                // The new object goes through CrearConexion and CrearComando before the usual
                // PrepararComando, LLenarParametrosComando and EjecutarConsulta steps.
                accesoDatos.CrearConexion(BD.cadenaConexion);
                accesoDatos.CrearComando();
                // The insert methods below only append, so the staged rows for a code must be
                // cleared first. Without this, running an insert twice for the same code doubles
                // the sums that BDDevolverProductosAceptadosMulti returns.
                accesoDatos.PrepararComando(CommandType.Text, "delete from ProductoAceptadoMulti where codigoAutorizacion = @codigo");
                accesoDatos.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.eliminación);
            }
            catch
            {
                intRetorno = 0;
            }

            return intRetorno;
        }
        public int BDInsertarProductosMultiENVIARX1(string codigoAutorizacion)
        {
            int intRetorno = 0;
            try
            {

                //en lugar de select * hago select de cada producto y el caso de estado y cantidad
                string strSQL = "INSERT INTO [ProductoAceptadoMulti]  ([codigoAutorizacion] ,[codigoProducto] ,[volumen]) select @codigo, p.codigoProducto codigo, " +
                    "isnull(sum(p.volumenSugerido),0) volumen from producto p inner join pedidoaceptado a on a.numeroordenpedido = p.numeroordenpedido where a.numeroAutorizacionOP = @codigo " +
                    " and (a.estadoOrdenPedido = 'ENVIAR1' or a.estadoOrdenPedido = 'ENVIARX')  group by p.codigoProducto";
                
                // Sums volumenSugerido from producto for the orders in ENVIAR1 or ENVIARX under
                // the code, giving one row per product. A product whose volumes are all NULL is
                // staged as 0.
                BD.accesoDatos1.PrepararComando(CommandType.Text, strSQL);
                BD.accesoDatos1.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                BD.accesoDatos1.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.inserción);
                // 1 means the insert ran, even if no order matched and nothing was staged. Any
                // exception leaves 0, and the error is dropped without a log entry.
                intRetorno = 1;
                
            }
            catch
            {
            }

            return intRetorno;
        }
        public int BDInsertarProductosMultiENVIAR(string codigoAutorizacion)
        {
            int intRetorno = 0;
            try
            {

                // Unlike the ENVIARX1 variant, this one reads volumen from productoaceptado and
                // only for orders in state ENVIAR. Example: two ENVIAR orders with 300 and 200 of
                // one product stage a single row of 500.
                string strSQL = "INSERT INTO [ProductoAceptadoMulti]  ([codigoAutorizacion] ,[codigoProducto] ,[volumen]) select @codigo, p.codigoProducto codigo, " +
                    "isnull(sum(p.volumen),0) volumen from productoaceptado p inner join pedidoaceptado a on a.numeroordenpedido = p.numeroordenpedido where a.numeroAutorizacionOP = @codigo " +
                    "and a.estadoOrdenPedido = 'ENVIAR' group by p.codigoProducto ";

                BD.accesoDatos1.PrepararComando(CommandType.Text, strSQL);
                BD.accesoDatos1.LLenarParametrosComando(new string[] { "codigo" }, new SqlDbType[] { SqlDbType.VarChar }, new ParameterDirection[] { ParameterDirection.Input }, new object[] { codigoAutorizacion }, 1);
                BD.accesoDatos1.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.inserción);
                // As in the ENVIARX1 variant, 1 only means the statement ran. A thrown exception
                // leaves 0 and is not logged.
                intRetorno = 1;
                
            }
            catch
            {
            }

            return intRetorno;
        }

    }
  
}
