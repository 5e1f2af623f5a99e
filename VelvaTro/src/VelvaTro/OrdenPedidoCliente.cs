/*
 * Wraps the order web-service calls and the SQL Server reads and updates for the orders those
 * calls send. Each call can accept an order, accept it by code, dispatch it, reject it or annul
 * it. Each web-service wrapper first installs a process-wide certificate check and then calls the
 * proxy that a constructor built. On failure the wrapper stores a Spanish error text and returns
 * it instead of throwing. Product beans are built by the DevolverProducto methods, collected by
 * the AgregarProductosLista methods and copied into arrays by the DevolverListaProductos methods,
 * which is the array form AceptarOP and DespacharOP take. The BD read methods select orders whose
 * state is neither the done state nor DESCARTADO, and the BD update methods write exactly those
 * states, so an updated order drops out of the next read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using VelvaTro.ServicioWebOrdenPedido;
using VelvaTro.ServicioWebMinTrans;
using System.Net;


namespace VelvaTro
{
    /// <summary>
    /// Per-instance state is the proxy, the last failure text and three product lists. Database
    /// access goes through the BD members, which every instance shares.
    /// </summary>
    public class OrdenPedidoCliente
    {
        /// <summary>
        /// Every web-service wrapper writes this on failure. A successful call leaves it unchanged,
        /// so after a success it may still hold the text of an earlier failure.
        /// </summary>
        String mensajeError;
        /// <summary>
        /// Only the constructors that take a timeout or a proxy create this object. The
        /// parameterless constructor leaves it null, so the web-service wrappers need one of the
        /// other constructors.
        /// </summary>
        private wsService ordenPedidoService = null;
        private IBPMServicesservice serviceTransWS = null;

        /// <summary>
        /// Products waiting to be sent with an acceptance. AgregarProductosListaIB fills this list,
        /// and DevolverListaProductosIB copies it into the array AceptarOP takes.
        /// </summary>
        List<ProductoInterfaceBean> listaProductosIB;
        /// <summary>
        /// Products that carry an API value, the element type of DespacharOP's product array.
        /// AgregarProductosListaAIB fills this list.
        /// </summary>
        List<ProductoAPIInterfaceBean> listaProductosAIB;
        /// <summary>
        /// Products with returned, lost and received volumes. AgregarProductosListaCIB fills this
        /// list, and DevolverListaProductosCIB reads it back as an array.
        /// </summary>
        List<ProductoCierreInterfaceBean> listaProductosCIB;


        #region Propiedades

        public String MensajeError
        {
            get
            {
                return mensajeError;
            }
            set
            {
                mensajeError = value;
            }
        }

        /// <summary>
        /// The setter replaces the list object itself rather than its contents. After null is
        /// assigned, AgregarProductosListaIB and DevolverListaProductosIB throw
        /// NullReferenceException until a list is set again.
        /// </summary>
        public List<ProductoInterfaceBean> ListaProductosIB
        {
            get
            {
                return listaProductosIB;
            }
            set
            {
                listaProductosIB = value;
            }
        }

        /// <summary>
        /// Replaces the whole API product list. Later adds and array copies work on whatever list
        /// was assigned last.
        /// </summary>
        public List<ProductoAPIInterfaceBean> ListaProductosAIB
        {
            get
            {
                return listaProductosAIB;
            }
            set
            {
                listaProductosAIB = value;
            }
        }

        /// <summary>
        /// Replaces the whole closing product list, as the two properties above do for theirs.
        /// </summary>
        public List<ProductoCierreInterfaceBean> ListaProductosCIB
        {
            get
            {
                return listaProductosCIB;
            }
            set
            {
                listaProductosCIB = value;
            }
        }

        #endregion


        #region Constructores/Destructores

        /// <summary>
        /// Creates only the three empty product lists. The service object stays null, so this form
        /// fits the list and database methods, not the web-service wrappers.
        /// </summary>
        public OrdenPedidoCliente()
        {
            listaProductosIB = new List<ProductoInterfaceBean>();
            listaProductosAIB = new List<ProductoAPIInterfaceBean>();
            listaProductosCIB = new List<ProductoCierreInterfaceBean>();
        }

        /// <summary>
        /// Constructor que se encarga de instanciar el objeto del servicio web y asignar la dirección de conexión a un proxy
        /// </summary>
        public OrdenPedidoCliente(String NombreDeLaPc, int Puerto)
        {
            // Each instance gets its own proxy object, so the proxy and timeout settings set here
            // apply only to this instance's calls.
            this.ordenPedidoService = new wsService();
            // Requests are routed through the named host and port. For example, NombreDeLaPc
            // "proxyhost" with Puerto 8080 sends every call through proxyhost:8080.
            WebProxy wbProxy = new WebProxy(NombreDeLaPc, Puerto);
            this.ordenPedidoService.Proxy = wbProxy;
            listaProductosIB = new List<ProductoInterfaceBean>();
            listaProductosAIB = new List<ProductoAPIInterfaceBean>();
            listaProductosCIB = new List<ProductoCierreInterfaceBean>();
        }


        /// <summary>
        /// Sets only the timeout and leaves Proxy as the service object sets it by default.
        /// </summary>
        public OrdenPedidoCliente(int TiempoEspera)
        {
            this.ordenPedidoService = new wsService();
            // The value goes straight to the proxy's Timeout. A call that runs past it raises a
            // WebException with status Timeout, which each wrapper turns into its fixed timeout
            // message.
            this.ordenPedidoService.Timeout = TiempoEspera;
            listaProductosIB = new List<ProductoInterfaceBean>();
            listaProductosAIB = new List<ProductoAPIInterfaceBean>();
            listaProductosCIB = new List<ProductoCierreInterfaceBean>();
        }

        /// <summary>
        /// Constructor que se encarga de instanciar el objeto del servicio web, colocar el tiempo de espera
        /// y asignar la dirección de conexión a un proxy
        /// </summary>
        public OrdenPedidoCliente(int TiempoEspera, String NombreDeLaPc, int Puerto)
        {
            // Sets both the timeout and the proxy. The two settings are independent, so their
            // order here has no effect.
            this.ordenPedidoService = new wsService();
            this.ordenPedidoService.Timeout = TiempoEspera;
            WebProxy wbProxy = new WebProxy(NombreDeLaPc, Puerto);
            this.ordenPedidoService.Proxy = wbProxy;
            listaProductosIB = new List<ProductoInterfaceBean>();
            listaProductosAIB = new List<ProductoAPIInterfaceBean>();
            listaProductosCIB = new List<ProductoCierreInterfaceBean>();
        }

        #endregion


        #region MétodosWS

        /// <summary>
        /// Propiedad que devuelve el objeto del Servicio Web
        /// </summary>
        public VelvaTro.ServicioWebOrdenPedido.wsService OPService
        {
            // Returns the proxy field as is, so it is null after the parameterless constructor.
            get
            {
                return this.ordenPedidoService;
            }
        }


        /// <summary>
        /// Propiedad que devuelve el objeto del Servicio Web
        /// </summary>
        public VelvaTro.ServicioWebMinTrans.IBPMServicesservice serviceTrans
        {
            get
            {
                return this.serviceTransWS;
            }
        }

        /// <summary>
        /// Certificate callback used by every wrapper below. It accepts the server certificate only
        /// when SslPolicyErrors is None. A name mismatch, a missing certificate or a chain error
        /// each make the handshake fail, and the wrappers report that failure through their
        /// WebException branch.
        /// </summary>
        public static bool ValidateServerCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
        System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Sender, certificate and chain are not examined; the result depends only on the flags
            // the framework has already computed.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }


        /// <summary>
        /// Invoca al método que acepta la orden de pedido a CALVIDOR
        /// </summary>        
        /// <returns>Mensaje que informa el estado de la operación</returns>
        public String AceptarOP(
            String loginUser,
            String passwordWS,
            String codigoAutorizacionOP,
            String codigoPlantaDespacho,
            String tipoTransporte,
            String placaTransporte,
            String placaRemolque,
            ProductoInterfaceBean[] listProductos)
        {
            // Sends an acceptance with the dispatch plant, transport data and product array, which
            // can come from DevolverListaProductosIB. On success it returns the service's own
            // reply unchanged. The three catch blocks turn every failure into returned text, so no
            // exception reaches the caller.
            try
            {
                // The callback is set on the static ServicePointManager, so it applies to every
                // HTTPS request in the process and replaces any callback set elsewhere. It is
                // assigned before the call so that it is already in place for this request's
                // handshake.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;

                // Blocks until the service replies or the proxy's timeout runs out. A timeout
                // lands in the WebException branch below.
                return OPService.aceptarOP(loginUser, passwordWS, codigoAutorizacionOP, codigoPlantaDespacho, tipoTransporte, placaTransporte, placaRemolque, listProductos);


            }
            catch (System.Net.WebException ex)
            {
                // A timeout gets a fixed message with no exception text. Other WebException
                // statuses, such as a refused connection or a failed trust check, fall to the next
                // branch, which appends the exception's message.
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return mensajeError;
                }
                else
                {
                    // For example, a rejected server certificate returns "Ha ocurrido el siguiente
                    // error. " followed by the framework's WebException message.
                    mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                // A SOAP fault raised by the service lands here, and its Message, the fault text,
                // gets the same prefix as the other failures.
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                // Every other exception gets the same prefix. The returned string is the only
                // failure signal, so callers tell a reply from an error by its content or by
                // comparing it with MensajeError.
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }

        }//FIN AceptarOP

        /// <summary>
        /// Invoca al método que acepta la orden de pedido a CALVIDOR
        /// </summary>        
        /// <returns>Mensaje que informa el estado de la operación</returns>
        public String AceptarOP_1(
            String loginUser,
            String passwordWS,
            String codigoAutorizacionOP,
            String codigoPlantaDespacho,
            String tipoTransporte,
            String placaTransporte,
            String placaRemolque)
        {
            // Same flow and error mapping as AceptarOP, but it sends only the order code, plant
            // and transport data, with no product array.
            try
            {
                // Set again here so that this wrapper works even when it is the first one called
                // in the process.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
               
                // The proxy's reply is returned unchanged; a failure in the call goes to the catch
                // blocks below.
                return OPService.aceptarOP_1(loginUser, passwordWS, codigoAutorizacionOP, codigoPlantaDespacho, tipoTransporte, placaTransporte, placaRemolque);
            }
            catch (System.Net.WebException ex)
            {
                // Same three-way mapping as in AceptarOP: timeout text, WebException text, then
                // SOAP or other exception text, each stored in mensajeError before it is returned.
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
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }

        }//FIN AceptarOP_1

        /// <summary>
        /// Invoca al método que acepta la orden de pedido a CALVIDOR
        /// </summary>        
        /// <returns>Mensaje que informa el estado de la operación</returns>
        public String AceptarOPXCodigoAutorizacion(String loginUser, String passwordWS, String codigoAutorizacionOP, String codigoPlantaDespacho)
        {
            // Accepts using only the authorization code and plant. Certificate handling and error
            // mapping match AceptarOP.
            try
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
                // Returns the service reply on success; any exception goes to the same catch chain
                // as the other wrappers.
                return OPService.aceptarOPXCodigoAutorizacion(loginUser, passwordWS, codigoAutorizacionOP, codigoPlantaDespacho);
            }
            catch (System.Net.WebException ex)
            {
                // A timeout returns the fixed text; any other WebException returns the prefixed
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
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }

        }//FIN AceptarOPXCodigoAutorizacion


        /// <summary>
        /// Invoca al método que recibe los datos de la información del despacho y la envía a los servicios de CALVIDOR
        /// </summary>        
        /// <returns>Mensaje que informa el estado de la operación</returns>
        public String DespacharOP(String loginUser,
            String passwordWS,
            String codigoAutorizacionOP,
            String tipoTransporte,
            String placaTransporte,
            String placaRemolque,
            String tipoTemperatura,
            String escalaTemperatura,
            String temperatura,
            String guiaUnicaTransporte,

            String vigenciaGuiaUnicaTransporte, String numeroFactura, VelvaTro.ServicioWebOrdenPedido.ProductoAPIInterfaceBean[] listProductos)
        {
            // Sends the dispatch data: transport, temperature type, scale and value, transport
            // guide and its validity, invoice number and products with API. All of these are
            // strings except the product array, so nothing is formatted or checked here, and the
            // service receives the values as typed.
            try
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
                // The argument order must match the proxy's despacharOP signature exactly. Because
                // most of the arguments are strings, two swapped values still compile.
                return OPService.despacharOP(loginUser, passwordWS, codigoAutorizacionOP, tipoTransporte, placaTransporte, placaRemolque, tipoTemperatura, escalaTemperatura, temperatura, guiaUnicaTransporte, vigenciaGuiaUnicaTransporte, numeroFactura, listProductos);
            }
            catch (System.Net.WebException ex)
            {
                // Timeout and other failures map to the same texts as in AceptarOP.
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
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }


        }//FIN DespacharOP


        /// <summary>
        /// Invoca al método que recibe el motivo de rechazo de la orden de pedido que se envía a los servicios de CALVIDOR
        /// </summary>        
        /// <returns>Mensaje que informa el estado de la operación</returns>
        public String RechazarOP(
            String loginUser,
            String passwordWS,
            String codigoAutorizacionOP,
            int codigoMotivoRechazo,
            String descripcionMotivo)
        {
            // Sends a rejection with a numeric reason code and its description.
            // BDDevolverDescripcionMotivoRechazo can supply the text for a code from the
            // MotivoRechazo table.
            try
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
                // The reason code is sent as an int and the description as given; neither is
                // checked against the table here.
                return OPService.rechazarOP(loginUser, passwordWS, codigoAutorizacionOP, codigoMotivoRechazo, descripcionMotivo);
            }
            catch (System.Net.WebException ex)
            {
                // Same timeout and error texts as the other wrappers; the text is stored in
                // mensajeError and returned.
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
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }

        }//FIN RechazarOP 



        /// <summary>
        /// Invoca al método que anula la orden de pedido en CALVIDOR
        /// </summary>        
        /// <returns>Mensaje que informa el estado de la operación</returns>
        public String AnularOP(String loginUser, String passwordWS, String codigoAutorizacionOP)
        {
            // Annuls an order using only its authorization code, with the same certificate setup
            // and error mapping as the other wrappers.
            try
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
                // Returns the service's reply on success.
                return OPService.anularOP(loginUser, passwordWS, codigoAutorizacionOP);
            }
            catch (System.Net.WebException ex)
            {
                // A timeout gives the fixed message; any other failure gives the prefixed
                // exception text.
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
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
        }//FIN AnularOP

        #endregion


        #region Métodos Propios

        /// <summary>
        /// Valida que los datos del despacho hayan sido ingresados 
        /// </summary>        
        public bool ValidarDatosDespachoCorrectos(String tipoTemperatura, String temperatura, double porcAlcoholCarb, double porcBiodiesel)
        {
            // Returns true only when tipoTemperatura and temperatura differ from the empty string
            // and porcAlcoholCarb is not -1. For example, ("A", "15", 0.0, 0.0) gives true and
            // ("A", "", 5.0, 0.0) gives false. A null string is not equal to "", so it passes the
            // check.
            bool retorno = false;
            if (tipoTemperatura != "" && temperatura != "" && porcAlcoholCarb.ToString() != "" && porcAlcoholCarb != -1)
                if (porcAlcoholCarb.ToString() != "")
                    retorno = true;
                else
                    retorno = false;


            return retorno;
        }//FIN ValidarDatosDespachoCorrectos

        /// <summary>
        /// Devuelve un objeto de tipo ProductoInterfaceBean con informacion del Producto a Agregar
        /// </summary>        
        public ProductoInterfaceBean DevolverProductoIB(String strCodigo, double dblVolumen)
        {
            // Builds a bean from the code and volume only. Nothing is validated, so a zero or
            // negative volume is passed on as given.
            ProductoInterfaceBean productoAux = new ProductoInterfaceBean();
            productoAux.strCodigo = strCodigo;
            productoAux.dblVolumen = dblVolumen;

            return productoAux;
        }//FIN DevolverProductoIB

        /// <summary>
        /// Devuelve un objeto de tipo ProductoAPIInterfaceBean con informacion del Producto a Agregar
        /// </summary>        
        public ProductoAPIInterfaceBean DevolverProductoAIB(String strCodigo, double dblVolumen, double dblAPI)
        {
            // Builds the API bean: the API value is stored next to the code and volume, again
            // without range checks.
            ProductoAPIInterfaceBean productoAux = new ProductoAPIInterfaceBean();
            productoAux.dblAPI = dblAPI;
            productoAux.strCodigo = strCodigo;
            productoAux.dblVolumen = dblVolumen;

            return productoAux;
        }//FIN DevolverProductoAIB

        /// <summary>
        /// Devuelve un objeto de tipo ProductoCierreInterfaceBean con informacion del Producto a Agregar
        /// </summary>        
        public ProductoCierreInterfaceBean DevolverProductoCIB(String strCodigo, double dblVolumenDevolucion, double dblVolumenPerdida, double dblVolumenRecibido)
        {
            // Stores the returned, lost and received volumes exactly as passed. The method checks
            // no relation among the three.
            ProductoCierreInterfaceBean productoAux = new ProductoCierreInterfaceBean();
            productoAux.strCodigo = strCodigo;
            productoAux.dblVolumenDevolucion = dblVolumenDevolucion;
            productoAux.dblVolumenPerdida = dblVolumenPerdida;
            productoAux.dblVolumenRecibido = dblVolumenRecibido;

            return productoAux;
        }//FIN DevolverProductoCIB


        /// <summary>
        /// Devuelve un arreglo de las productos leidos 
        /// </summary>        
        public ProductoInterfaceBean[] DevolverListaProductosIB()
        {
            // Copies the list into a new array of the same length, in list order. An empty list
            // gives a zero-length array, and items added later do not appear in an array already
            // returned.
            ProductoInterfaceBean[] arregloAux = new ProductoInterfaceBean[listaProductosIB.Count];
            for (int i = 0; i < listaProductosIB.Count; i++)
            {
                arregloAux[i] = listaProductosIB[i];
            }
            return arregloAux;
        }//FIN DevolverListaProductosIB

        /// <summary>
        /// Devuelve un arreglo de las productos leidos 
        /// </summary>        
        public ProductoAPIInterfaceBean[] DevolverListaProductosAIB()
        {
            // Same copy for the API beans, producing the array type DespacharOP takes.
            ProductoAPIInterfaceBean[] arregloAux = new ProductoAPIInterfaceBean[listaProductosAIB.Count];
            for (int i = 0; i < listaProductosAIB.Count; i++)
            {
                arregloAux[i] = listaProductosAIB[i];
            }
            return arregloAux;
        }//FIN DevolverListaProductosAIB


        /// <summary>
        /// Devuelve un arreglo de las productos leidos 
        /// </summary>        
        public ProductoCierreInterfaceBean[] DevolverListaProductosCIB()
        {
            // Same copy for the closing beans; an empty list gives an empty array.
            ProductoCierreInterfaceBean[] arregloAux = new ProductoCierreInterfaceBean[listaProductosCIB.Count];
            for (int i = 0; i < listaProductosCIB.Count; i++)
            {
                arregloAux[i] = listaProductosCIB[i];
            }
            return arregloAux;
        }//FIN DevolverListaProductosCIB


        /// <summary>
        /// Agrega información del Producto para Aceptación de LCR seleccionados 
        /// </summary>        
        public void AgregarProductosListaIB(ProductoInterfaceBean ProductoIB)
        {
            // Appends at the end, so duplicates stay. No method in this class removes entries; the
            // list is reset by assigning a new one through ListaProductosIB.
            listaProductosIB.Add(ProductoIB);
        }//FIN AgregarProductosListaIB

        /// <summary>
        /// Agrega información del Producto para Aceptación de LCR seleccionados 
        /// </summary>        
        public void AgregarProductosListaAIB(ProductoAPIInterfaceBean ProductoAIB)
        {
            // Appends to the API product list, keeping duplicates, as AgregarProductosListaIB
            // does.
            listaProductosAIB.Add(ProductoAIB);
        }//FIN AgregarProductosListaAIB

        /// <summary>
        /// Agrega información del Producto para Aceptación de LCR seleccionados 
        /// </summary>        
        public void AgregarProductosListaCIB(ProductoCierreInterfaceBean ProductoCIB)
        {
            // Appends to the closing product list; entries stay until the list is replaced through
            // ListaProductosCIB.
            listaProductosCIB.Add(ProductoCIB);
        }//FIN AgregarProductosListaCIB

        #region Métodos que obtienen datos de la base de datos

        /// <summary>
        /// Reads single-order acceptances (multipedido = 0) still pending, meaning any state other
        /// than ACEPTADO or DESCARTADO. BDActualizarEstadoPedidoProductoAceptado and its Descartado
        /// variant write exactly those two states, so an order updated by either drops out of this
        /// read. A null estadoOrdenPedido fails the != tests in SQL, so such rows are left out too.
        /// </summary>
        public DataSet BDDevolverPedidoAceptado()
        {
            DataSet retorno = null;
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select * from PedidoAceptado where estadoOrdenPedido != 'ACEPTADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 0");
                retorno = BD.accesoDatos.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception that carries only the original message text.
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverPedidoAceptado

        /// <summary>
        /// Same pattern for rejections. RECHAZADO or DESCARTADO, written by
        /// BDActualizarEstadoPedidoRechazado and its Descartado variant, removes an order from this
        /// read.
        /// </summary>
        public DataSet BDDevolverPedidoRechazado()
        {
            DataSet retorno = null;
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select * from PedidoRechazado where estadoOrdenPedido != 'RECHAZADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 0");
                retorno = BD.accesoDatos.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverPedidoRechazado

        /// <summary>
        /// Same rule for annulments with ANULADO. In SQL Server, &lt;&gt; and != mean the same
        /// thing.
        /// </summary>
        public DataSet BDDevolverPedidoAnulado()
        {
            DataSet retorno = null;
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select * from PedidoAnulado where estadoOrdenPedido <> 'ANULADO' and estadoOrdenPedido <> 'DESCARTADO' and multipedido = 0");
                retorno = BD.accesoDatos.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverPedidoAnulado

        /// <summary>
        /// Reads pending single-order dispatches through accesoDatos1 rather than accesoDatos.
        /// DESPACHADO or DESCARTADO, written by the two dispatch update methods, ends an order's
        /// pending status.
        /// </summary>
        public DataSet BDDevolverPedidoDespachado()
        {
            DataSet retorno = null;
            try
            {
                BD.accesoDatos1.PrepararComando(CommandType.Text, @"select * from PedidoDespachado where estadoOrdenPedido != 'DESPACHADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 0");
                retorno = BD.accesoDatos1.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverPedidoDespachado

        /// <summary>
        /// Fetches the PedidoCerrado rows for one order number. The int is sent as a BigInt
        /// parameter, which widens it without loss.
        /// </summary>
        public DataSet BDDevolverPedidoCerrado(int numeroOrdenPedido)
        {
            DataSet retorno = null;
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select * from PedidoCerrado where numeroOrdenPedido = @numeroOrdenPedido");

                // The name, type, direction and value arrays run in parallel, and the final
                // argument equals the number of entries in each, here 1.
                BD.accesoDatos.LLenarParametrosComando(new String[] { "numeroOrdenPedido" },
                     new SqlDbType[] { SqlDbType.BigInt },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { numeroOrdenPedido },
                     1);
                retorno = BD.accesoDatos.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverPedidoCerrado

        /// <summary>
        /// Returns the agent code for an authorization code, matched on
        /// Pedido.codigoAutorizacionOP. The -1 start value is never returned: it is either
        /// overwritten or an exception is thrown. Convert.ToInt32 gives 0 for a null result and
        /// throws for DBNull or non-numeric text.
        /// </summary>
        public int BDDevolverCodigoAgentePedido(String codigoAutorizacion)
        {
            int retorno = -1;
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select codigoAgente from Pedido where codigoAutorizacionOP = @codigoAutorizacion");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "codigoAutorizacion" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacion },
                     1);
                retorno = Convert.ToInt32(BD.accesoDatos.ConsultaScalar());

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverCodigoAgentePedido

        /// <summary>
        /// Returns the stored web-service password of the Usuario row whose usuario equals
        /// codigoAgente.
        /// </summary>
        public String BDDevolverPasswordWSdeUsuario(String codigoAgente)
        {
            String retorno = "";
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select passwordSicom from Usuario where usuario = @usuario");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "usuario" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAgente },
                     1);
                // Calling ToString on a null scalar throws, and that surfaces as a plain
                // Exception. A missing user therefore never returns the empty start value.
                retorno = BD.accesoDatos.ConsultaScalar().ToString();

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverPasswordWSdeUsuario

        /// <summary>
        /// Returns all ProductoAceptado rows for one order number, as a DataSet.
        /// </summary>
        public DataSet BDDevolverProductosAceptados(int numeroOrdenPedido)
        {
            DataSet retorno = null;
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select * from ProductoAceptado where numeroOrdenPedido = @numeroOrdenPedido");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "numeroOrdenPedido" },
                     new SqlDbType[] { SqlDbType.BigInt },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { numeroOrdenPedido },
                     1);
                retorno = BD.accesoDatos.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverProductosAceptados

        /// <summary>
        /// Returns all ProductoDespachado rows for one order number, passed as a BigInt parameter.
        /// </summary>
        public DataSet BDDevolverProductosDespachados(int numeroOrdenPedido)
        {
            DataSet retorno = null;
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select * from ProductoDespachado where numeroOrdenPedido = @numeroOrdenPedido");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "numeroOrdenPedido" },
                     new SqlDbType[] { SqlDbType.BigInt },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { numeroOrdenPedido },
                     1);
                retorno = BD.accesoDatos.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverProductosDespachados

        /// <summary>
        /// Marks the order ACEPTADO in PedidoAceptado and then in each of its ProductoAceptado
        /// rows, which removes it from BDDevolverPedidoAceptado. The updates run as two separate
        /// EjecutarConsulta calls, and if the second throws, this method does not undo the first.
        /// </summary>
        public void BDActualizarEstadoPedidoProductoAceptado(int numeroOrdenPedido)
        {
            try
            {
                //Actualiza estado del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update PedidoAceptado set estadoOrdenPedido = 'ACEPTADO'  where numeroOrdenPedido = @numeroOrdenPedido");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "numeroOrdenPedido" },
                     new SqlDbType[] { SqlDbType.BigInt },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { numeroOrdenPedido },
                     1);
                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);

                //Actualiza estado de cada producto del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update ProductoAceptado set estadoProducto = 'ACEPTADO'  where numeroOrdenPedido = @numeroOrdenPedido");

                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDActualizarEstadoPedidoProductoAceptado

        /// <summary>
        /// Marks the order and its accepted products DESCARTADO. This also excludes the order from
        /// BDDevolverPedidoAceptado, without recording an acceptance.
        /// </summary>
        public void BDActualizarEstadoPedidoProductoAceptadoDescartado(int numeroOrdenPedido)
        {
            try
            {
                //Actualiza estado del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update PedidoAceptado set estadoOrdenPedido = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "numeroOrdenPedido" },
                     new SqlDbType[] { SqlDbType.BigInt },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { numeroOrdenPedido },
                     1);
                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);

                //Actualiza estado de cada producto del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update ProductoAceptado set estadoProducto = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");

                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDActualizarEstadoPedidoProductoAceptadoDescartado

        /// <summary>
        /// Only the PedidoRechazado row changes to RECHAZADO. No product rows are updated for
        /// rejections.
        /// </summary>
        public void BDActualizarEstadoPedidoRechazado(int numeroOrdenPedido)
        {
            try
            {
                //Actualiza estado del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update PedidoRechazado set estadoOrdenPedido = 'RECHAZADO'  where numeroOrdenPedido = @numeroOrdenPedido");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "numeroOrdenPedido" },
                     new SqlDbType[] { SqlDbType.BigInt },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { numeroOrdenPedido },
                     1);
                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDActualizarEstadoPedidoRechazado

        /// <summary>
        /// Sets the rejected order to DESCARTADO, which also removes it from
        /// BDDevolverPedidoRechazado.
        /// </summary>
        public void BDActualizarEstadoPedidoRechazadoDescartado(int numeroOrdenPedido)
        {
            try
            {
                //Actualiza estado del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update PedidoRechazado set estadoOrdenPedido = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "numeroOrdenPedido" },
                     new SqlDbType[] { SqlDbType.BigInt },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { numeroOrdenPedido },
                     1);
                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDActualizarEstadoPedidoRechazadoDescartado

        /// <summary>
        /// Sets the annulled order to DESCARTADO. BDDevolverPedidoAnulado then no longer returns
        /// it.
        /// </summary>
        public void BDActualizarEstadoPedidoAnuladoDescartado(int numeroOrdenPedido)
        {
            try
            {
                //Actualiza estado del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update PedidoAnulado set estadoOrdenPedido = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "numeroOrdenPedido" },
                     new SqlDbType[] { SqlDbType.BigInt },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { numeroOrdenPedido },
                     1);
                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDActualizarEstadoPedidoAnuladoDescartado


        /// <summary>
        /// Sets the PedidoAnulado row to ANULADO. As with rejections, no product rows are touched.
        /// </summary>
        public void BDActualizarEstadoPedidoAnulado(int numeroOrdenPedido)
        {
            try
            {
                //Actualiza estado del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update PedidoAnulado set estadoOrdenPedido = 'ANULADO'  where numeroOrdenPedido = @numeroOrdenPedido");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "numeroOrdenPedido" },
                     new SqlDbType[] { SqlDbType.BigInt },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { numeroOrdenPedido },
                     1);
                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDActualizarEstadoPedidoAnulado

        /// <summary>
        /// Marks the order DESPACHADO and then each of its ProductoDespachado rows, in two separate
        /// EjecutarConsulta calls. This removes the order from BDDevolverPedidoDespachado.
        /// </summary>
        public void BDActualizarEstadoPedidoProductoDespachado(int numeroOrdenPedido)
        {
            try
            {
                //Actualiza estado del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update PedidoDespachado set estadoOrdenPedido = 'DESPACHADO'  where numeroOrdenPedido = @numeroOrdenPedido");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "numeroOrdenPedido" },
                     new SqlDbType[] { SqlDbType.BigInt },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { numeroOrdenPedido },
                     1);
                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);

                //Actualiza estado de cada producto del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update ProductoDespachado set estadoProducto = 'DESPACHADO'  where numeroOrdenPedido = @numeroOrdenPedido");

                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDActualizarEstadoPedidoProductoDespachado

        /// <summary>
        /// Discards a dispatch: the order and its dispatched products both become DESCARTADO.
        /// </summary>
        public void BDActualizarEstadoPedidoProductoDespachadoDescartado(int numeroOrdenPedido)
        {
            try
            {
                //Actualiza estado del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update PedidoDespachado set estadoOrdenPedido = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "numeroOrdenPedido" },
                     new SqlDbType[] { SqlDbType.BigInt },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { numeroOrdenPedido },
                     1);
                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);

                //Actualiza estado de cada producto del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update ProductoDespachado set estadoProducto = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");

                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDActualizarEstadoPedidoProductoDespachadoDescartado

        /// <summary>
        /// Adds a PedidoAnulado row holding only the order number and the authorization code. The
        /// parameter named codigoAutorizacionOrdenPedido fills the numeroAutorizacionOP column, and
        /// the count 2 matches the two entries in each array.
        /// </summary>
        public void BDInsertarPedidoAnulado(int numeroOrdenPedido, String numeroAutorizacionOP)
        {
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"insert into PedidoAnulado (numeroOrdenPedido, numeroAutorizacionOP) values(@numeroOrdenPedido, @codigoAutorizacionOrdenPedido)");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "numeroOrdenPedido", "codigoAutorizacionOrdenPedido" },
                     new SqlDbType[] { SqlDbType.BigInt, SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input, ParameterDirection.Input },
                     new object[] { numeroOrdenPedido, numeroAutorizacionOP },
                     2);
                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.inserción);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDInsertarPedidoAnulado

        /// <summary>
        /// Convert.ToString turns null and DBNull into the empty string. An unknown code therefore
        /// returns "" instead of throwing, unlike BDDevolverPasswordWSdeUsuario.
        /// </summary>
        public String BDDevolverDescripcionMotivoRechazo(int codigoMotivoRechazo)
        {
            String retorno = "";
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select descripcion from MotivoRechazo where codigo = @codigo");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.Int },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoMotivoRechazo },
                     1);
                retorno = Convert.ToString(BD.accesoDatos.ConsultaScalar());

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverDescripcionMotivoRechazo

        /// <summary>
        /// Returns an order number for an authorization code, matched on
        /// Pedido.numeroAutorizacionOP. As in BDDevolverCodigoAgentePedido, the result is either
        /// the converted scalar or a thrown exception, never the -1 start value.
        /// </summary>
        public int BDDevolverNumeroOrdenPedido(String codigoAutorizacionOP)
        {
            int retorno = -1;
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select numeroOrdenPedido from Pedido where numeroAutorizacionOP = @codigoAutorizacionOP");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "codigoAutorizacionOP" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacionOP },
                     1);
                retorno = Convert.ToInt32(BD.accesoDatos.ConsultaScalar());

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverNumeroOrdenPedido
        /// <summary>
        /// Marks every PedidoRechazado row carrying this authorization code as RECHAZADO, so all
        /// orders grouped under one code change together. Product rows are left alone.
        /// </summary>
        public void BDActualizarEstadoPedidoRechazadoMulti(String codigoAutorizacion)
        {
            try
            {
                //Actualiza estado del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update PedidoRechazado set estadoOrdenPedido = 'RECHAZADO'  where numeroAutorizacionOP = @codigo");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacion },
                     1);
                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDActualizarEstadoPedidoRechazadoMulti

        /// <summary>
        /// Sets every PedidoAnulado row with this authorization code to ANULADO in one statement.
        /// </summary>
        public void BDActualizarEstadoPedidoAnuladoMulti(String codigoAutorizacion)
        {
            try
            {
                //Actualiza estado del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update PedidoAnulado set estadoOrdenPedido = 'ANULADO'  where numeroAutorizacionOP = @codigo");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacion },
                     1);
                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDActualizarEstadoPedidoAnuladoMulti

        /// <summary>
        /// Sets every PedidoAceptado row with this authorization code to ACEPTADO. The matching
        /// ProductoAceptado rows are not changed.
        /// </summary>
        public void BDActualizarEstadoPedidoAceptadoMulti(String codigoAutorizacion)
        {
            try
            {
                //Actualiza estado del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update PedidoAceptado set estadoOrdenPedido = 'ACEPTADO'  where numeroAutorizacionOP = @codigo");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacion },
                     1);
                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDActualizarEstadoPedidoAceptadoMulti

        /// <summary>
        /// Sets every PedidoDespachado row with this authorization code to DESPACHADO. Product rows
        /// are not changed.
        /// </summary>
        public void BDActualizarEstadoPedidoDespachadoMulti(String codigoAutorizacion)
        {
            try
            {
                //Actualiza estado del pedido
                BD.accesoDatos.PrepararComando(CommandType.Text, @"update PedidoDespachado set estadoOrdenPedido = 'DESPACHADO'  where numeroAutorizacionOP = @codigo");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacion },
                     1);
                BD.accesoDatos.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.actualización);
                
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDActualizarEstadoPedidoDespachadoMulti

        /// <summary>
        /// Updates one PedidoMultiple row on its own connection, which the using block closes even
        /// on error, instead of going through the shared BD objects. It returns 1 when the
        /// statement ran without an exception, even if no row had that id. On failure it logs
        /// through Errores.GuardarError and returns 0 rather than throwing.
        /// </summary>
        public int BDActualizarPedidoMulti(long id, string estado, int cantIntentos, int aceptado, int despachado, int anulado, int rechazado, int proceso, string fecha, string codigoAutorizacion, string detalle)
        {
            int retorno = 0;
            String sql = "";
            try
            {
                using (SqlConnection cnn = new SqlConnection(BD.cadenaConexion))
                {
                    cnn.Open();
                    // The numeric values are written into the SQL text, while estado, detalle and
                    // fecha go in as parameters. For example, cantIntentos 3 and id 42 produce
                    // "cantIntentos =3" and "where id = 42".
                    sql = @"update PedidoMultiple set estado = @estado,   cantIntentos =" + cantIntentos +
                    @",  aceptado = " + aceptado + @",  despachado = " + despachado + @",  anulado = " + anulado +
                    @",  rechazado = " + rechazado + @",  proceso = " + proceso + @",  detalle = @detalle" +
                    @",  fecha = @fecha  where id = " + Convert.ToString(id);
                    SqlCommand comando = new SqlCommand(sql, cnn);
                    // Null strings become "" because a parameter whose value is null makes the
                    // command fail with a missing-parameter error.
                    comando.Parameters.AddWithValue("@estado", estado ?? "");
                    comando.Parameters.AddWithValue("@detalle", detalle ?? "");
                    // fecha is sent as a string, so its format is whatever the caller built.
                    comando.Parameters.AddWithValue("@fecha", fecha ?? "");
                    comando.ExecuteNonQuery();
                    retorno = 1;
                }
            }
            catch (Exception ex)
            {
                // sql is assigned only after Open, so it is still "" when the connection failed to
                // open. It holds the full statement when the failure came later.
                Errores.GuardarError(id, "Error actualizando: " + ex.Message + " SQL: " + sql, DateTime.Now, "0", codigoAutorizacion, id);
            }
            return retorno;
        }//FIN BDActualizarPedidoMulti

        /// <summary>
        /// Pages through unprocessed PedidoMultiple rows: at most 100 rows with proceso = 0 and id
        /// at or above idUltimo, lowest id first. For example, idUltimo 250 returns rows from 250
        /// upward. Because the bound is inclusive, passing the last id already read returns that
        /// row again unless its proceso has changed.
        /// </summary>
        public DataSet BDDevolverPedidoMultiples(int idUltimo)
        {
            DataSet retorno = null;
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select top(100) * from PedidoMultiple where proceso = 0 and id >= " + idUltimo + " order by id");
                
                retorno = BD.accesoDatos.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                // The note is added to BD.listaSucesos before rethrowing, so the log keeps the
                // event even if the caller discards the exception.
                BD.listaSucesos.Add("Error leyendo pedidos Multiples");
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverPedidoMultiples

        /// <summary>
        /// Returns every Pedido row's order number for the code as rows, matched on
        /// codigoAutorizacionOP. BDDevolverNumeroOrdenPedido, by contrast, returns a single scalar.
        /// </summary>
        public DataSet BDDevolverNumerosOPMultiples(String codigoAutorizacionOP)
        {
            DataSet retorno = null;
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select numeroOrdenPedido from Pedido where codigoAutorizacionOP = @codigo");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacionOP },
                     1);
                retorno = BD.accesoDatos.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverNumerosOPMultiples

        /// <summary>
        /// Counts the rows of the named table whose numeroAutorizacionOP equals the code. tabla is
        /// placed in the SQL text unchanged, so it must name a table that has that column, for
        /// example PedidoAceptado. The method returns the count or throws, never -1.
        /// </summary>
        public int BDDevolverCantidadEstadoTabla(String tabla, String codigoAutorizacion)
        {
            int retorno = -1;
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select count(*) cant from " + tabla + " where numeroAutorizacionOP =  @codigoAutorizacion");

                BD.accesoDatos.LLenarParametrosComando(new String[] { "codigoAutorizacion" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacion },
                     1);
                retorno = Convert.ToInt32(BD.accesoDatos.ConsultaScalar());
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return retorno;
        }//FIN BDDevolverCantidadEstadoTabla

        /// <summary>
        /// Multi-order counterpart of BDDevolverPedidoAceptado: the same pending-state filter, but
        /// for rows with multipedido = 1.
        /// </summary>
        public DataSet BDDevolverPedidoAceptadoMulti()
        {
            DataSet retorno = null;
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select * from PedidoAceptado where estadoOrdenPedido != 'ACEPTADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 1");
                retorno = BD.accesoDatos.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverPedidoAceptadoMulti

        /// <summary>
        /// Multi-order pending dispatches. Unlike BDDevolverPedidoDespachado, this read goes
        /// through accesoDatos.
        /// </summary>
        public DataSet BDDevolverPedidoDespachadoMulti()
        {
            DataSet retorno = null;
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, @"select * from PedidoDespachado where estadoOrdenPedido != 'DESPACHADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 1");
                retorno = BD.accesoDatos.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverPedidoDespachadoMulti

        /// <summary>
        /// Returns one accepted row for the code whose state is not ACEPTADO; DESCARTADO rows still
        /// qualify here. Without ORDER BY, the server decides which row TOP(1) picks. On failure it
        /// logs and returns an empty DataSet, whereas the three CodAuto readers below throw.
        /// </summary>
        public DataSet BDDevolverPedidoAceptadoMultiCodAuto(String codigoAutorizacion)
        {
            DataSet retorno = new DataSet();
            try
            {
                BD.accesoDatos1.PrepararComando(CommandType.Text, @"select top(1) * from PedidoAceptado where estadoOrdenPedido != 'ACEPTADO' and numeroAutorizacionOP = @codigo");

                BD.accesoDatos1.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacion },
                     1);
               retorno =  BD.accesoDatos1.ConsultaSelectDS();

            }
            catch
            {
                BD.listaSucesos.Add("Error leyendo pedidos aceptados");
            }
            return retorno;
        }//FIN BDDevolverPedidoAceptadoMultiCodAuto

        /// <summary>
        /// Returns one dispatched row for the code not yet DESPACHADO, read through accesoDatos1.
        /// Failures are rethrown as a plain Exception.
        /// </summary>
        public DataSet BDDevolverPedidoDespachadoMultiCodAuto(String codigoAutorizacion)
        {
            DataSet retorno = null;
            try
            {
                BD.accesoDatos1.PrepararComando(CommandType.Text, @"select top(1) * from PedidoDespachado where estadoOrdenPedido != 'DESPACHADO' and numeroAutorizacionOP = @codigo");

                BD.accesoDatos1.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacion },
                     1);
                retorno = BD.accesoDatos1.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverPedidoDespachadoMultiCodAuto

        /// <summary>
        /// Returns one rejected row for the code not yet RECHAZADO. Which matching row comes back
        /// is not fixed by the query.
        /// </summary>
        public DataSet BDDevolverPedidoRechazadoMultiCodAuto(String codigoAutorizacion)
        {
            DataSet retorno = null;
            try
            {
                BD.accesoDatos1.PrepararComando(CommandType.Text, @"select top(1) * from PedidoRechazado where estadoOrdenPedido != 'RECHAZADO' and numeroAutorizacionOP = @codigo");

                BD.accesoDatos1.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacion },
                     1);
                retorno = BD.accesoDatos1.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverPedidoRechazadoMultiCodAuto

        /// <summary>
        /// Returns one annulled row for the code not yet ANULADO, using the same TOP(1) pattern and
        /// rethrow as the two methods above.
        /// </summary>
        public DataSet BDDevolverPedidoAnuladoMultiCodAuto(String codigoAutorizacion)
        {
            DataSet retorno = null;
            try
            {
                BD.accesoDatos1.PrepararComando(CommandType.Text, @"select top(1) * from PedidoAnulado where estadoOrdenPedido <> 'ANULADO' and numeroAutorizacionOP = @codigo");

                BD.accesoDatos1.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacion },
                     1);
                retorno = BD.accesoDatos1.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverPedidoAnuladoMultiCodAuto

        /// <summary>
        /// Reads the totals stored for a code in ProductoAceptadoMulti and sums them again per
        /// product. isnull turns an all-null sum into 0, so rows (A,10), (A,5) and (B,null) give
        /// (A,15) and (B,0) under the columns codigo and volumen.
        /// </summary>
        public DataSet BDDevolverProductosAceptadosMulti(String codigoAutorizacion)
        {
            DataSet retorno = null;
            try
            {
                
                String sql = @"select codigoProducto codigo, isnull(sum(volumen),0) volumen from ProductoAceptadoMulti where codigoAutorizacion = @codigo group by codigoProducto";
                BD.accesoDatos1.PrepararComando(CommandType.Text, sql);

                BD.accesoDatos1.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacion },
                     1);
                retorno = BD.accesoDatos1.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverProductosAceptadosMulti

        public DataSet BDDevolverProductosDespachadosMulti(String codigoAutorizacion)
        {
            String sql = "";
            DataSet retorno = null;
            try
            {
                // Sums dispatched volume per product across every order dispatched under the code,
                // joining products to orders by order number, and keeps the largest API per
                // product. For example, A 100 at API 30 in one order and A 50 at API 32 in another
                // give A 150 with api 32.
                sql = @"select isnull(sum(p.volumen),0) volumen, p.codigoProducto codigo, max(p.API) api from productodespachado p inner join pedidodespachado d " +
                      "on d.numeroordenpedido = p.numeroordenpedido where d.numeroAutorizacionOP = @codigo group by p.codigoProducto";
                BD.accesoDatos.PrepararComando(CommandType.Text, sql);

                BD.accesoDatos.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacion },
                     1);
                retorno = BD.accesoDatos.ConsultaSelectDS();

                return retorno;
            }
            catch (Exception ex)
            {
                // Logs the statement and the code before rethrowing, so the failing query can be
                // rebuilt from the log.
                BD.listaSucesos.Add("Error SQL: " + sql + "; Codigo Autorizacion: " + codigoAutorizacion);
                throw new Exception(ex.Message);
            }
        }//FIN BDDevolverProductosDespachadosMulti

        /// <summary>
        /// Counts PedidoAceptado rows for the code in state ENVIARX. Any failure gives 0, the same
        /// value as finding no rows.
        /// </summary>
        public int BDDevolverCantPedidosAceptadosXMulti(String codigoAutorizacion)
        {
            int retorno = 0;
            try
            {
                BD.accesoDatos1.PrepararComando(CommandType.Text, @"select count(*) cant from pedidoAceptado where estadoOrdenPedido = 'ENVIARX' and numeroAutorizacionOP =  @codigo");

                BD.accesoDatos1.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacion },
                     1);
                retorno = Convert.ToInt32(BD.accesoDatos1.ConsultaScalar());
            }
            catch 
            {
                retorno = 0;
            }
            return retorno;
        }//FIN BDDevolverCantPedidosAceptadosXMulti

       

        /// <summary>
        /// Counts PedidoAceptado rows for the code in state ENVIAR1. As above, an error and zero
        /// matches both return 0.
        /// </summary>
        public int BDDevolverCantPedidosAceptados1Multi(String codigoAutorizacion)
        {
            int retorno = 0;
            try
            {
                BD.accesoDatos1.PrepararComando(CommandType.Text, @"select count(*) cant from pedidoAceptado where estadoOrdenPedido = 'ENVIAR1' and numeroAutorizacionOP =  @codigo");

                BD.accesoDatos1.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new object[] { codigoAutorizacion },
                     1);
                retorno = Convert.ToInt32(BD.accesoDatos1.ConsultaScalar());
            }
            catch 
            {
                retorno = 0;
            }
            return retorno;
        }//FIN BDDevolverCantPedidosAceptados1Multi

        public bool BDEliminarProductosMulti(string codigoAutorizacion)
        {
            bool retorno = false;

            // Null becomes an empty code, and each single quote is doubled so it stays inside the
            // SQL string literal; for example, AB'1 becomes 'AB''1'.
            String sql = @"delete from ProductoAceptadoMulti where codigoAutorizacion = '" + (codigoAutorizacion ?? "").Replace("'", "''") + "'";

            // Returns whatever BD.ejecutarSQL reports; this method catches no exceptions.
            retorno = BD.ejecutarSQL(sql);

            return retorno;
        }//FIN BDEliminarProductosMulti

        public int BDInsertarProductosMultiENVIARX1(string codigoAutorizacion)
        {
            int retorno = 0;
            try
            {
                // Stores per-product totals for the code by summing volumenSugerido from producto
                // over orders in state ENVIAR1 or ENVIARX. @codigo supplies both the inserted code
                // and the filter. Rows are added, not replaced, and BDEliminarProductosMulti
                // clears a code's rows.
                String sql = @"INSERT INTO [ProductoAceptadoMulti] " +
                            @" ([codigoAutorizacion] " +
                            @" ,[codigoProducto] " +
                            @" ,[volumen]) " +

                            "select @codigo, p.codigoProducto codigo, isnull(sum(p.volumenSugerido),0) volumen from producto p " +
                               "inner join pedidoaceptado a on a.numeroordenpedido = p.numeroordenpedido " +
                                "where a.numeroAutorizacionOP = @codigo and (a.estadoOrdenPedido = 'ENVIAR1' or a.estadoOrdenPedido = 'ENVIARX') " +
                                " group by p.codigoProducto";

                BD.accesoDatos1.PrepararComando(CommandType.Text, sql);

                BD.accesoDatos1.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new Object[] { codigoAutorizacion },
                     1);


                // BDDevolverProductosAceptadosMulti sums again per product, so totals written here
                // and by BDInsertarProductosMultiENVIAR for one code come back as one row per
                // product.
                BD.accesoDatos1.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.inserción);
                retorno = 1;
            }
            catch 
            {
               // Failures are logged and leave retorno at 0, so the caller learns of the failure
               // only from the 0 return value.
               BD.listaSucesos.Add("Error en BDInsertarProductosMultiENVIARX1");
            }
            return retorno;
        }//FIN BDInsertarProductosMultiENVIARX1

        public int BDInsertarProductosMultiENVIAR(string codigoAutorizacion)
        {
            int retorno = 0;
            try
            {


                // The ENVIAR variant sums volumen from productoaceptado for orders in state ENVIAR
                // only. ENVIAR1 and ENVIARX orders are handled by
                // BDInsertarProductosMultiENVIARX1, which reads volumenSugerido from producto
                // instead.
                String sql = @"INSERT INTO [ProductoAceptadoMulti] " +
                           @" ([codigoAutorizacion] " +
                           @" ,[codigoProducto] " +
                           @" ,[volumen]) " +

                           "select @codigo, p.codigoProducto codigo, isnull(sum(p.volumen),0) volumen from productoaceptado p " +
                              "inner join pedidoaceptado a on a.numeroordenpedido = p.numeroordenpedido " +
                               "where a.numeroAutorizacionOP = @codigo and a.estadoOrdenPedido = 'ENVIAR' " +
                               "group by p.codigoProducto ";



                BD.accesoDatos1.PrepararComando(CommandType.Text, sql);

                BD.accesoDatos1.LLenarParametrosComando(new String[] { "codigo" },
                     new SqlDbType[] { SqlDbType.VarChar },
                     new ParameterDirection[] { ParameterDirection.Input },
                     new Object[] { codigoAutorizacion },
                     1);

                BD.accesoDatos1.EjecutarConsulta(SqlServer2005AccesoDatos.SqlServerAccesoDatos.TipoOperacionSql.inserción);
                // 1 means the insert ran without an exception, even if no order matched and no row
                // was added.
                retorno = 1;
            }
            catch
            {
                BD.listaSucesos.Add("Error en método: BDInsertarProductosMultiENVIAR");
            }
            return retorno;
        }
        #endregion


        #endregion


    }//FIN Clase OrdenPedidoCliente
}//FIN VelvaTro
