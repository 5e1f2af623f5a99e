/*
 * Lets callers use one object both to call two remote SOAP services and to read and update the
 * local order tables those calls work from. The constructor builds both service proxies with one
 * shared timeout. The order methods install a certificate check, call the order service, and turn
 * any exception into a returned message that is also kept in MensajeError. consumirWebServices
 * sends raw XML to the other service and logs how long the call took. The BD* methods run SQL
 * through BD.accesoDatos or BD.accesoDatos1 in a fixed sequence of prepare, then optionally fill
 * parameters, then execute, so those steps must run back to back on the same object. Product beans
 * are built by the Devolver*Producto* methods, gathered with the Agregar methods and flattened
 * into arrays of the element types the service accepts.
 */
using System;
using System.Web;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Web.Services;
using SqlServer2005AccesoDatos;


namespace VelvaTro
{
    /// <summary>
    /// An instance holds two proxies, the last error text and three product lists, and is not tied
    /// to a single order, so the lists and MensajeError carry over between calls until a caller
    /// replaces them.
    /// </summary>
    public class clienteTrans2
    {
        /// <summary>
        /// Proxy for the order service; AceptarOP_1, AceptarOPXCodigoAutorizacion, DespacharOP,
        /// RechazarOP and AnularOP all reach it through OPService, so the Timeout set in the
        /// constructor bounds each of those calls.
        /// </summary>
        private VelvaTro.ServicioWebOrdenPedido.wsService ordenPedidoService = null;
        /// <summary>
        /// Proxy used here only by consumirWebServices; it is also exposed read-only through
        /// serviceTrans.
        /// </summary>
        private VelvaTro.ServicioWebMinTrans.IBPMServicesservice serviceTransWS = null;

        /// <summary>
        /// Both proxies are created once here and never replaced, so TiempoEspera is the only
        /// timeout this class gives them; a different limit needs a new instance or a change to
        /// Timeout through the exposed properties.
        /// </summary>
        public clienteTrans2(int TiempoEspera)
        {
            //Consumir servicio para enviar XML
            serviceTransWS = new VelvaTro.ServicioWebMinTrans.IBPMServicesservice();
            // The same value goes to both proxies; when an order call runs past it, the order
            // methods see a WebException with Status Timeout and return their fixed timeout
            // message instead.
            serviceTransWS.Timeout = TiempoEspera;
            //Servicio de ordenes de pedido que usan los metodos OP
            ordenPedidoService = new VelvaTro.ServicioWebOrdenPedido.wsService();
            ordenPedidoService.Timeout = TiempoEspera;
        }

        /// <summary>
        /// Returns the same proxy instance on every read, so a change a caller makes to it, such as
        /// Timeout, also applies to later calls made by this class.
        /// </summary>
        public VelvaTro.ServicioWebOrdenPedido.wsService OPService
        {
            get
            {
                return this.ordenPedidoService;
            }
        }

        /// <summary>
        /// Returns the one proxy built in the constructor, the same object consumirWebServices
        /// uses.
        /// </summary>
        public VelvaTro.ServicioWebMinTrans.IBPMServicesservice serviceTrans
        {
            get
            {
                return this.serviceTransWS;
            }
        }

        /// <summary>
        /// Written only inside the catch blocks of the order methods and not cleared on success, so
        /// after a successful call it can still hold an earlier call's message.
        /// </summary>
        private string mensajeError;

        public string MensajeError
        {
            get { return mensajeError; }
            set { mensajeError = value; }
        }
        /// <summary>
        /// Starts as null and must be assigned through ListaProductosIB before
        /// AgregarProductosListaIB or DevolverListaProductosIB is used; otherwise those methods
        /// throw NullReferenceException.
        /// </summary>
        private List<VelvaTro.ServicioWebOrdenPedido.ProductoInterfaceBean> listaProductosIB;

        /// <summary>
        /// Assigning through this setter is how the list comes into being; the getter returns the
        /// live list, so changes made to it elsewhere show up in DevolverListaProductosIB.
        /// </summary>
        public List<VelvaTro.ServicioWebOrdenPedido.ProductoInterfaceBean> ListaProductosIB
        {
            get { return listaProductosIB; }
            set { listaProductosIB = value; }
        }

        /// <summary>
        /// Holds code/volume/API beans whose array form is the element type DespacharOP accepts;
        /// null until assigned, like the other two lists.
        /// </summary>
        private List<VelvaTro.ServicioWebOrdenPedido.ProductoAPIInterfaceBean> listaProductosAIB;



        /// <summary>
        /// Certificate callback for the order calls. It accepts a server certificate only when the
        /// framework reports no SSL policy errors. A name mismatch, an unavailable certificate or a
        /// chain error makes the request fail with an exception, which the order methods catch and
        /// turn into a message.
        /// </summary>
        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        public List<VelvaTro.ServicioWebOrdenPedido.ProductoAPIInterfaceBean> ListaProductosAIB
        {
            get { return listaProductosAIB; }
            set { listaProductosAIB = value; }
        }

        /// <summary>
        /// Holds closing beans that carry returned, lost and received volumes; null until assigned
        /// through ListaProductosCIB.
        /// </summary>
        private List<VelvaTro.ServicioWebOrdenPedido.ProductoCierreInterfaceBean> listaProductosCIB;

        public List<VelvaTro.ServicioWebOrdenPedido.ProductoCierreInterfaceBean> ListaProductosCIB
        {
            get { return listaProductosCIB; }
            set { listaProductosCIB = value; }
        }

        /// <summary>
        /// Sends the XML text to the transfer service and returns either the service reply or a
        /// message starting with "Error enviando XML."; the two cases are told apart through
        /// BD.envioWSError, which is set true only when the call threw.
        /// </summary>
        public string consumirWebServices(string valorXML)
        {
            string resultado = "";
            // Cleared before the call so that, once this method returns, the flag reflects only
            // this send.
            BD.envioWSError = false;
            string mensaje = "";
            // Captured before the call so the measured time includes connection setup, the wait up
            // to the timeout on failure, and the reply.
            System.DateTime fechaini = System.DateTime.Now;
            try
            {
                resultado = serviceTransWS.AtenderMensajeBPM(valorXML);
            }
            catch (Exception ex)
            {
                // On any exception the flag is raised and the exception text replaces the reply;
                // nothing is rethrown, so a proxy timeout reaches the caller as a returned string.
                BD.envioWSError = true;
                resultado = "Error enviando XML. " + ex.Message;
            }

            // Timing is logged whether or not the send failed, and errors in this block are
            // swallowed so they cannot replace the result computed above.
            try
            {
                System.DateTime fechafin = System.DateTime.Now;
                mensaje = "Tiempos de respuesta: " + fechaini.ToString() + " -> " + fechafin.ToString();
                // Example: a call lasting two and a half seconds adds "Demora: 00:00:02.5000000",
                // because TimeSpan prints hours, minutes, seconds and seven fractional digits; the
                // start and end stamps use the current culture's date format.
                TimeSpan tiempo = fechafin - fechaini;
                mensaje = mensaje + "  Demora: " + tiempo.ToString();
                BD.listaSucesos.Add("---------------> " + mensaje);
            }
            catch { }

            // Either the reply or the error text; the result is an empty string only if the
            // service itself replied with one.
            return resultado;
        }

        /// <summary>
        /// Calls the service's acceptance operation with the transport data and returns its reply
        /// string. On failure it returns an error message instead and stores the same text in
        /// MensajeError, so the return value alone does not show whether the service answered.
        /// </summary>
        public string AceptarOP_1(string loginUser, string passwordWS, string codigoAutorizacionOP,
                            string codigoPlantaDespacho, string tipoTransporte, string placaTransporte, string placaRemolque)
        {
            try
            {
                // ServicePointManager.ServerCertificateValidationCallback is process-wide, so this
                // assignment also governs other HTTPS requests in the process; each order method
                // sets it again just before calling, so the check is in place even if other code
                // changed it in between.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);

                return OPService.aceptarOP_1(loginUser, passwordWS, codigoAutorizacionOP,
                                                        codigoPlantaDespacho, tipoTransporte, placaTransporte, 
                                                        placaRemolque);
            }
            catch (System.Net.WebException ex)
            {
                // Timeout is split out so the caller gets a fixed message instead of the framework
                // text; any other transport failure, such as a refused connection or a certificate
                // rejected by ValidateServerCertificate, goes to the else branch with the
                // exception message appended.
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    this.mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return this.mensajeError;
                }
                else
                {
                    this.mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return this.mensajeError;
                }

            }
            catch (System.Web.Services.Protocols.SoapException exs)
            {
                // A fault sent back by the service arrives as a SoapException, and its text is
                // appended to the same prefix used for other errors.
                this.mensajeError = "Ha ocurrido el siguiente error. " + exs.Message;
                return this.mensajeError;
            }
            catch (System.Exception ex)
            {
                // Catch-all for any other failure during the call; it has to stay after the more
                // specific catches, since C# rejects a general catch placed before them.
                this.mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return this.mensajeError;
            }
        }

        /// <summary>
        /// Same pattern as AceptarOP_1, but with only the authorization code and dispatch plant
        /// code and no transport data; the reply or the error message comes back as a string.
        /// </summary>
        public string AceptarOPXCodigoAutorizacion(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho)
        {
            try
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
                return OPService.aceptarOPXCodigoAutorizacion(loginUser, passwordWS, codigoAutorizacionOP, codigoPlantaDespacho);
            }
            catch (System.Net.WebException ex)
            {
                // Timeout handling mirrors AceptarOP_1: the fixed text is stored and returned, and
                // other WebExceptions get the framework message.
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    this.mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return this.mensajeError;
                }
                else
                {
                    this.mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return this.mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException exs)
            {
                this.mensajeError = "Ha ocurrido el siguiente error. " + exs.Message;
                return this.mensajeError;
            }
            catch (System.Exception ex)
            {
                this.mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return this.mensajeError;
            }
        }

        /// <summary>
        /// Sends the dispatch data with a product array whose element type is what
        /// DevolverListaProductosAIB and DevolverProductoAIB produce. Errors come back as a
        /// returned message and are stored in MensajeError, as in AceptarOP_1.
        /// </summary>
        public string DespacharOP(string loginUser, string passwordWS, string codigoAutorizacionOP,
                                    string tipoTransporte, string placaTransporte,
                                    string placaRemolque, string tipoTemperatura, string escalaTemperatura,
                                    string temperatura, string guiaUnicaTransporte,
                                    string vigenciaGuiaUnicaTransporte, string numeroFactura,
                                    VelvaTro.ServicioWebOrdenPedido.ProductoAPIInterfaceBean[] listProductos)
        {
            try
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
                // Temperature, guide and invoice values are forwarded as strings without parsing
                // or range checks here; ValidarDatosDespachoCorrectos is separate and is not
                // called by this method.
                return OPService.despacharOP(loginUser, passwordWS, codigoAutorizacionOP, 
                                                        tipoTransporte, placaTransporte, placaRemolque, 
                                                        tipoTemperatura, escalaTemperatura, temperatura, 
                                                        guiaUnicaTransporte, vigenciaGuiaUnicaTransporte, 
                                                        numeroFactura, listProductos);
            }
            catch (System.Net.WebException ex)
            {
                // A timeout returns the fixed message; this method does not retry or check whether
                // the request reached the service before the limit passed.
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    this.mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return this.mensajeError;
                }
                else
                {
                    this.mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return this.mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException exs)
            {
                this.mensajeError = "Ha ocurrido el siguiente error. " + exs.Message;
                return this.mensajeError;
            }
            catch (System.Exception ex)
            {
                this.mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return this.mensajeError;
            }
        }

        /// <summary>
        /// Sends a rejection with a numeric reason code and a free-text description; the
        /// description is not looked up here, though BDDevolverDescripcionMotivoRechazo can read
        /// one from MotivoRechazo.
        /// </summary>
        public string RechazarOP(string loginUser, string passwordWS, string codigoAutorizacionOP, int codigoMotivoRechazo, string descripcionMotivo)
        {
            try
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
                return OPService.rechazarOP(loginUser, passwordWS, codigoAutorizacionOP, codigoMotivoRechazo, descripcionMotivo);
            }
            catch (System.Net.WebException ex)
            {
                // Same timeout split as the other order methods.
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    this.mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return this.mensajeError;
                }
                else
                {
                    this.mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return this.mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException exs)
            {
                this.mensajeError = "Ha ocurrido el siguiente error. " + exs.Message;
                return this.mensajeError;
            }
            catch (System.Exception ex)
            {
                this.mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return this.mensajeError;
            }
        }

        /// <summary>
        /// Sends a cancellation for one authorization code; like the others, it returns the reply
        /// or the stored error message.
        /// </summary>
        public string AnularOP(string loginUser, string passwordWS, string codigoAutorizacionOP)
        {
            try
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
                return OPService.anularOP(loginUser, passwordWS, codigoAutorizacionOP);
            }
            catch (System.Net.WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    this.mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return this.mensajeError;
                }
                else
                {
                    this.mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return this.mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException exs)
            {
                this.mensajeError = "Ha ocurrido el siguiente error. " + exs.Message;
                return this.mensajeError;
            }
            catch (System.Exception ex)
            {
                this.mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return this.mensajeError;
            }
        }

        /// <summary>
        /// Returns true when tipoTemperatura and temperatura are non-empty and porcAlcoholCarb is
        /// not -1, the value treated as not given. Examples: ("C", "15", 10, 2) gives true, while
        /// ("C", "", 10, 2) and ("C", "15", -1, 2) give false. Only the empty string counts as
        /// absent, so a null string passes the check.
        /// </summary>
        public bool ValidarDatosDespachoCorrectos(string tipoTemperatura, string temperatura, double porcAlcoholCarb, double porcBiodiesel)
        {
            bool correcto = false;
            if (tipoTemperatura != "" && temperatura != ""
            && porcAlcoholCarb.ToString() != "" && porcAlcoholCarb != -1
            && porcAlcoholCarb.ToString() != "")
            {
                correcto = true;
            }
            else
                correcto = false;

            return correcto;
        }

        /// <summary>
        /// Builds a bean with only a product code and volume, to be added through
        /// AgregarProductosListaIB; nothing is validated, so a negative or NaN volume is copied as
        /// given.
        /// </summary>
        public VelvaTro.ServicioWebOrdenPedido.ProductoInterfaceBean DevolverProductoIB(string strCodigo, double dblVolumen)
        {
            VelvaTro.ServicioWebOrdenPedido.ProductoInterfaceBean producto = new VelvaTro.ServicioWebOrdenPedido.ProductoInterfaceBean();

            producto.strCodigo = strCodigo;
            producto.dblVolumen = dblVolumen;

            return producto;
        }

        /// <summary>
        /// Like DevolverProductoIB plus the API value; beans of this type make up the array
        /// DespacharOP sends.
        /// </summary>
        public VelvaTro.ServicioWebOrdenPedido.ProductoAPIInterfaceBean DevolverProductoAIB(string strCodigo, double dblVolumen, double dblAPI)
        {
            VelvaTro.ServicioWebOrdenPedido.ProductoAPIInterfaceBean producto = new VelvaTro.ServicioWebOrdenPedido.ProductoAPIInterfaceBean();

            producto.dblAPI = dblAPI;
            producto.strCodigo = strCodigo;
            producto.dblVolumen = dblVolumen;

            return producto;
        }

        /// <summary>
        /// Builds a closing bean with the returned, lost and received volumes kept separate; they
        /// are not summed or compared, so 100 received, 5 lost and 3 returned are stored as exactly
        /// those three numbers.
        /// </summary>
        public VelvaTro.ServicioWebOrdenPedido.ProductoCierreInterfaceBean DevolverProductoCIB(string strCodigo, double dblVolumenDevolucion, double dblVolumenPerdida, double dblVolumenRecibido)
        {
            VelvaTro.ServicioWebOrdenPedido.ProductoCierreInterfaceBean producto = new VelvaTro.ServicioWebOrdenPedido.ProductoCierreInterfaceBean();

            producto.strCodigo = strCodigo;
            producto.dblVolumenDevolucion = dblVolumenDevolucion;
            producto.dblVolumenPerdida = dblVolumenPerdida;
            producto.dblVolumenRecibido = dblVolumenRecibido;

            return producto;

        }

        /// <summary>
        /// Copies the list into a new array of the same length, in order, so a three-bean list
        /// gives a three-element array. The array holds the same bean objects, so later edits to a
        /// bean show in both. An empty list gives an empty array, and an unassigned list throws.
        /// </summary>
        public VelvaTro.ServicioWebOrdenPedido.ProductoInterfaceBean[] DevolverListaProductosIB()
        {
            VelvaTro.ServicioWebOrdenPedido.ProductoInterfaceBean[] productos = new VelvaTro.ServicioWebOrdenPedido.ProductoInterfaceBean[listaProductosIB.Count];

            for (int i = 0; i < listaProductosIB.Count; i++)
            {
                productos[i] = listaProductosIB[i];
            }
            return productos;
        }

        /// <summary>
        /// Same copy for the API beans; the result has the element type DespacharOP's listProductos
        /// parameter expects.
        /// </summary>
        public VelvaTro.ServicioWebOrdenPedido.ProductoAPIInterfaceBean[] DevolverListaProductosAIB()
        {
            VelvaTro.ServicioWebOrdenPedido.ProductoAPIInterfaceBean[] productos = new VelvaTro.ServicioWebOrdenPedido.ProductoAPIInterfaceBean[listaProductosAIB.Count];

            for (int i = 0; i < listaProductosAIB.Count; i++)
            {
                productos[i] = listaProductosAIB[i];
            }
            return productos;
        }

        /// <summary>
        /// Same copy for the closing beans; it throws if ListaProductosCIB was never assigned.
        /// </summary>
        public VelvaTro.ServicioWebOrdenPedido.ProductoCierreInterfaceBean[] DevolverListaProductosCIB()
        {
            VelvaTro.ServicioWebOrdenPedido.ProductoCierreInterfaceBean[] productos = new VelvaTro.ServicioWebOrdenPedido.ProductoCierreInterfaceBean[listaProductosCIB.Count];

            for (int i = 0; i < listaProductosCIB.Count; i++)
            {
                productos[i] = listaProductosCIB[i];
            }
            return productos;
        }

        /// <summary>
        /// Appends without checking for duplicates, so adding the same product code twice gives two
        /// entries, and both reach the array.
        /// </summary>
        public void AgregarProductosListaIB(VelvaTro.ServicioWebOrdenPedido.ProductoInterfaceBean ProductoIB)
        {
            listaProductosIB.Add(ProductoIB);
        }

        /// <summary>
        /// Appends to the API list with no duplicate check; the list must be assigned first.
        /// </summary>
        public void AgregarProductosListaAIB(VelvaTro.ServicioWebOrdenPedido.ProductoAPIInterfaceBean ProductoAIB)
        {
            listaProductosAIB.Add(ProductoAIB);
        }

        /// <summary>
        /// Appends to the closing list with no duplicate check; the list must be assigned first.
        /// </summary>
        public void AgregarProductosListaCIB(VelvaTro.ServicioWebOrdenPedido.ProductoCierreInterfaceBean ProductoCIB)
        {
            listaProductosCIB.Add(ProductoCIB);
        }

        /// <summary>
        /// Returns single-order rows (multipedido = 0) of PedidoAceptado that are neither ACEPTADO
        /// nor DESCARTADO. Under SQL comparison rules, a row whose estadoOrdenPedido is NULL is not
        /// returned either. The two update methods further down remove rows from this result by
        /// setting one of the excluded states.
        /// </summary>
        public DataSet BDDevolverPedidoAceptado()
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select * from PedidoAceptado where estadoOrdenPedido != 'ACEPTADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 0");
                datos = BD.accesoDatos.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying only the message, so the original
                // exception type and stack trace are not available to them; every BD* method in
                // this class that rethrows does the same.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same selection for PedidoRechazado: single-order rows not yet RECHAZADO or DESCARTADO,
        /// which BDActualizarEstadoPedidoRechazado and its Descartado counterpart move out of the
        /// result.
        /// </summary>
        public DataSet BDDevolverPedidoRechazado()
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select * from PedidoRechazado where estadoOrdenPedido != 'RECHAZADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 0");
                datos = BD.accesoDatos.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same selection for PedidoAnulado, written with &lt;&gt;, which SQL Server treats the
        /// same as !=.
        /// </summary>
        public DataSet BDDevolverPedidoAnulado()
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select * from PedidoAnulado where estadoOrdenPedido <> 'ANULADO' and estadoOrdenPedido <> 'DESCARTADO' and multipedido = 0");
                datos = BD.accesoDatos.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same selection for PedidoDespachado, but it runs on BD.accesoDatos1 rather than
        /// BD.accesoDatos like its siblings.
        /// </summary>
        public DataSet BDDevolverPedidoDespachado()
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos1.PrepararComando(
                    CommandType.Text,
                    "select * from PedidoDespachado where estadoOrdenPedido != 'DESPACHADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 0");
                datos = BD.accesoDatos1.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Fetches every PedidoCerrado row for one order number; the int parameter is sent as
        /// BigInt, which widens it without loss.
        /// </summary>
        public DataSet BDDevolverPedidoCerrado(int numeroOrdenPedido)
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select * from PedidoCerrado where numeroOrdenPedido = @numeroOrdenPedido");
                // The four arrays line up by position, and the trailing number matches how many
                // entries each holds (1 here, 2 in BDInsertarPedidoAnulado), so adding a parameter
                // means extending all four arrays and the count together.
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                            "numeroOrdenPedido"},
                    new SqlDbType[]{
                        SqlDbType.BigInt },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            numeroOrdenPedido }, 1);
                datos = BD.accesoDatos.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Reads codigoAgente from Pedido by codigoAutorizacionOP. If the scalar comes back null,
        /// Convert.ToInt32 turns it into 0 rather than keeping the initial -1; a DBNull value makes
        /// the conversion throw, and that surfaces as the rethrown Exception.
        /// </summary>
        public int BDDevolverCodigoAgentePedido(string codigoAutorizacion)
        {
            int entero = -1;
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select codigoAgente from Pedido where codigoAutorizacionOP = @codigoAutorizacion");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                            "codigoAutorizacion"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacion }, 1);

                entero = Convert.ToInt32( BD.accesoDatos.ConsultaScalar());

                return entero;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Reads the stored service password of the Usuario row whose usuario column equals the
        /// value passed as codigoAgente. Calling ToString on a null scalar throws, so an unknown
        /// user ends in the rethrown Exception rather than an empty string.
        /// </summary>
        public string BDDevolverPasswordWSdeUsuario(string codigoAgente)
        {
            string valor = "";
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select passwordSicom from Usuario where usuario = @usuario");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                            "usuario"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAgente }, 1);

                valor = BD.accesoDatos.ConsultaScalar().ToString();

                return valor;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns all ProductoAceptado rows of one order; BDActualizarEstadoPedidoProductoAceptado
        /// later sets estadoProducto on these same rows.
        /// </summary>
        public DataSet BDDevolverProductosAceptados(int numeroOrdenPedido)
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select * from ProductoAceptado where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                            "numeroOrdenPedido"},
                    new SqlDbType[]{
                        SqlDbType.BigInt },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            numeroOrdenPedido }, 1);
                datos = BD.accesoDatos.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Returns all ProductoDespachado rows of one order, the rows
        /// BDActualizarEstadoPedidoProductoDespachado later updates.
        /// </summary>
        public DataSet BDDevolverProductosDespachados(int numeroOrdenPedido)
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select * from ProductoDespachado where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                            "numeroOrdenPedido"},
                    new SqlDbType[]{
                        SqlDbType.BigInt },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            numeroOrdenPedido }, 1);
                datos = BD.accesoDatos.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Marks an order accepted in two statements on the same object: first the PedidoAceptado
        /// row, then every ProductoAceptado row with that order number.
        /// </summary>
        public void BDActualizarEstadoPedidoProductoAceptado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "update PedidoAceptado set estadoOrdenPedido = 'ACEPTADO' " +
                    " where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                            "numeroOrdenPedido"},
                    new SqlDbType[]{
                        SqlDbType.BigInt },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);

                // This statement is prepared without filling parameters again but still uses
                // @numeroOrdenPedido, so it depends on the parameter filled above staying on the
                // command after PrepararComando; keep both statements in this order on the same
                // object.
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "update ProductoAceptado set estadoProducto = 'ACEPTADO' " +
                    " where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same two statements as BDActualizarEstadoPedidoProductoAceptado, but setting DESCARTADO,
        /// which also removes the order from BDDevolverPedidoAceptado's result.
        /// </summary>
        public void BDActualizarEstadoPedidoProductoAceptadoDescartado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "update PedidoAceptado set estadoOrdenPedido = 'DESCARTADO' " +
                    " where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                            "numeroOrdenPedido"},
                    new SqlDbType[]{
                        SqlDbType.BigInt },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);

                // Reuses the parameter filled for the first statement, as in the accepted case.
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "update ProductoAceptado set estadoProducto = 'DESCARTADO' " +
                    " where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Updates only the PedidoRechazado row; no product table is touched for a rejection.
        /// </summary>
        public void BDActualizarEstadoPedidoRechazado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(
                CommandType.Text,
                "update PedidoRechazado set estadoOrdenPedido = 'RECHAZADO' " +
                    " where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                        "numeroOrdenPedido"},
                    new SqlDbType[]{
                        SqlDbType.BigInt },
                    new ParameterDirection[]{
                        ParameterDirection.Input},
                    new object[]{
                        numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sets DESCARTADO on the PedidoRechazado row, so BDDevolverPedidoRechazado no longer
        /// returns it.
        /// </summary>
        public void BDActualizarEstadoPedidoRechazadoDescartado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(
                CommandType.Text,
                "update PedidoRechazado set estadoOrdenPedido = 'DESCARTADO' " +
                    " where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                        "numeroOrdenPedido"},
                    new SqlDbType[]{
                        SqlDbType.BigInt },
                    new ParameterDirection[]{
                        ParameterDirection.Input},
                    new object[]{
                        numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sets DESCARTADO on the PedidoAnulado row, so BDDevolverPedidoAnulado no longer returns
        /// it.
        /// </summary>
        public void BDActualizarEstadoPedidoAnuladoDescartado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(
                CommandType.Text,
                "update PedidoAnulado set estadoOrdenPedido = 'DESCARTADO' " +
                    " where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                        "numeroOrdenPedido"},
                    new SqlDbType[]{
                        SqlDbType.BigInt },
                    new ParameterDirection[]{
                        ParameterDirection.Input},
                    new object[]{
                        numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sets ANULADO on one order's PedidoAnulado row; no product rows change.
        /// </summary>
        public void BDActualizarEstadoPedidoAnulado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(
                CommandType.Text,
                "update PedidoAnulado set estadoOrdenPedido = 'ANULADO' " +
                    " where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                        "numeroOrdenPedido"},
                    new SqlDbType[]{
                        SqlDbType.BigInt },
                    new ParameterDirection[]{
                        ParameterDirection.Input},
                    new object[]{
                        numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Dispatch counterpart of the accepted update, with the same reuse of the parameter in its
        /// second statement; it writes through BD.accesoDatos, while BDDevolverPedidoDespachado
        /// reads through BD.accesoDatos1.
        /// </summary>
        public void BDActualizarEstadoPedidoProductoDespachado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "update PedidoDespachado set estadoOrdenPedido = 'DESPACHADO' " +
                    " where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                            "numeroOrdenPedido"},
                    new SqlDbType[]{
                        SqlDbType.BigInt },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);

                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "update ProductoDespachado set estadoProducto = 'DESPACHADO' " +
                    " where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sets DESCARTADO on both the PedidoDespachado row and its ProductoDespachado rows, in the
        /// same order and with the same parameter reuse.
        /// </summary>
        public void BDActualizarEstadoPedidoProductoDespachadoDescartado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "update PedidoDespachado set estadoOrdenPedido = 'DESCARTADO' " +
                    " where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                            "numeroOrdenPedido"},
                    new SqlDbType[]{
                        SqlDbType.BigInt },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            numeroOrdenPedido }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);

                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "update ProductoDespachado set estadoProducto = 'DESCARTADO' " +
                    " where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void BDInsertarPedidoAnulado(int numeroOrdenPedido, string numeroAutorizacionOP)
        {
            try
            {
                BD.accesoDatos.PrepararComando(
                CommandType.Text,
                "insert into PedidoAnulado (numeroOrdenPedido, numeroAutorizacionOP) " +
                "values(@numeroOrdenPedido, @codigoAutorizacionOrdenPedido)");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                        "numeroOrdenPedido",
                        "codigoAutorizacionOrdenPedido"},
                    new SqlDbType[]{
                        SqlDbType.BigInt,
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                        ParameterDirection.Input, 
                        ParameterDirection.Input},
                    new object[]{
                        numeroOrdenPedido, 
                        numeroAutorizacionOP }, 2);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.inserción);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Maps a numeric reason code to its text in MotivoRechazo, sent as an Int parameter.
        /// </summary>
        public string BDDevolverDescripcionMotivoRechazo(int codigoMotivoRechazo)
        {
            string valor = "";
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select descripcion from MotivoRechazo where codigo = @codigo");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                            "codigo"},
                    new SqlDbType[]{
                        SqlDbType.Int },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoMotivoRechazo }, 1);

                // A missing reason code yields a null scalar, returned as "".
                valor = Convert.ToString(BD.accesoDatos.ConsultaScalar());

                return valor;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Looks up numeroOrdenPedido in Pedido by its numeroAutorizacionOP column, whereas
        /// BDDevolverCodigoAgentePedido and BDDevolverNumerosOPMultiples filter Pedido on
        /// codigoAutorizacionOP; a null scalar converts to 0.
        /// </summary>
        public int BDDevolverNumeroOrdenPedido(string codigoAutorizacionOP)
        {
            int entero = -1;
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select numeroOrdenPedido from Pedido where numeroAutorizacionOP = @codigoAutorizacionOP");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                            "codigoAutorizacionOP"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacionOP }, 1);

                entero = Convert.ToInt32( BD.accesoDatos.ConsultaScalar());
                
                return entero;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sets RECHAZADO on every PedidoRechazado row that carries the authorization code, not
        /// just one order, so all orders grouped under that code change together and
        /// BDDevolverPedidoRechazadoMultiCodAuto stops returning them.
        /// </summary>
        public void BDActualizarEstadoPedidoRechazadoMulti(string codigoAutorizacion)
        {
            try
            {
                BD.accesoDatos.PrepararComando(
                CommandType.Text,
                "update PedidoRechazado set estadoOrdenPedido = 'RECHAZADO' " +
                    " where numeroAutorizacionOP = @codigo");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                        "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                        ParameterDirection.Input},
                    new object[]{
                        codigoAutorizacion }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sets ANULADO on every PedidoAnulado row sharing the authorization code, which ends their
        /// appearance in BDDevolverPedidoAnuladoMultiCodAuto.
        /// </summary>
        public void BDActualizarEstadoPedidoAnuladoMulti(string codigoAutorizacion)
        {
            try
            {
                BD.accesoDatos.PrepararComando(
                CommandType.Text,
                "update PedidoAnulado set estadoOrdenPedido = 'ANULADO' " +
                    " where numeroAutorizacionOP = @codigo");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                        "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                        ParameterDirection.Input},
                    new object[]{
                        codigoAutorizacion }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sets ACEPTADO on every PedidoAceptado row sharing the code, including rows in the
        /// ENVIAR, ENVIAR1 or ENVIARX states counted and summed elsewhere here.
        /// </summary>
        public void BDActualizarEstadoPedidoAceptadoMulti(string codigoAutorizacion)
        {
            try
            {
                BD.accesoDatos.PrepararComando(
                CommandType.Text,
                "update PedidoAceptado set estadoOrdenPedido = 'ACEPTADO' " +
                    " where numeroAutorizacionOP = @codigo");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                        "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                        ParameterDirection.Input},
                    new object[]{
                        codigoAutorizacion }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sets DESPACHADO on every PedidoDespachado row sharing the code, removing them from
        /// BDDevolverPedidoDespachadoMulti and its CodAuto variant.
        /// </summary>
        public void BDActualizarEstadoPedidoDespachadoMulti(string codigoAutorizacion)
        {
            try
            {
                BD.accesoDatos.PrepararComando(
                CommandType.Text,
                "update PedidoDespachado set estadoOrdenPedido = 'DESPACHADO' " +
                    " where numeroAutorizacionOP = @codigo");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                        "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                        ParameterDirection.Input},
                    new object[]{
                        codigoAutorizacion }, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Updates one PedidoMultiple row by id and reports 1 on success or 0 on failure instead of
        /// throwing. It returns 1 even when no row has that id, since the affected-row count is not
        /// read. It opens its own SqlConnection from BD.cadenaConexion rather than using
        /// BD.accesoDatos.
        /// </summary>
        public int BDActualizarPedidoMulti(long id, string estado, int cantIntentos, int aceptado, int despachado, int anulado, int rechazado, int proceso, string fecha, string codigoAutorizacion, string detalle)
        {
            int resultado = 0;
            string query = "";
            try
            {
                // The using block closes the connection on both success and failure before the
                // catch below runs.
                using (SqlConnection conexion = new SqlConnection(BD.cadenaConexion))
                {
                    conexion.Open();
                    // Numbers are written into the SQL text, while the three strings go in as
                    // parameters. Example: cantIntentos 3, aceptado 1, despachado 0, anulado 0,
                    // rechazado 0, proceso 1, id 42 give "... cantIntentos =3,  aceptado = 1,
                    // despachado = 0,  anulado = 0,  rechazado = 0,  proceso = 1,  detalle =
                    // @detalle,  fecha = @fecha  where id = 42".
                    query = "update PedidoMultiple set estado = @estado,   cantIntentos =" + cantIntentos.ToString();
                    query += ",  aceptado = " + aceptado.ToString();
                    query += ",  despachado = " + despachado.ToString();
                    query += ",  anulado = " + anulado.ToString();
                    query += ",  rechazado = " + rechazado.ToString();
                    query += ",  proceso = " + proceso.ToString();
                    query += ",  detalle = @detalle";
                    query += ",  fecha = @fecha";
                    query += "  where id = "+Convert.ToString(id);
                    SqlCommand comando = new SqlCommand(query, conexion);
                    // Null strings become empty strings because AddWithValue with a null leaves
                    // the parameter without a value and the command fails; fecha goes in as text,
                    // in whatever format the caller passes.
                    comando.Parameters.AddWithValue("@estado", estado ?? "");
                    comando.Parameters.AddWithValue("@detalle", detalle ?? "");
                    comando.Parameters.AddWithValue("@fecha", fecha ?? "");
                    comando.ExecuteNonQuery();
                    resultado = 1;
                }
            }
            catch (Exception ex) 
            {
                BD.listaSucesos.Add("Error actualizando pedido multiple: " + ex.Message);
                // The error record carries the query text, the authorization code and the id; if
                // the failure comes before the query is built, as when opening the connection
                // fails, the query text logged is empty.
                Errores.GuardarError(0, "Error actualizando pedido multiple. " + query + " Error: " + ex.Message, System.DateTime.Now, "0", codigoAutorizacion, id);
            }
            return resultado;
        }

        /// <summary>
        /// Returns PedidoMultiple rows with proceso = 0; passing a non-zero proceso to
        /// BDActualizarPedidoMulti removes a row from this result.
        /// </summary>
        public DataSet BDDevolverPedidoMultiples()
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select * from PedidoMultiple where proceso = 0");
                datos = BD.accesoDatos.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns every order number in Pedido that shares one authorization code, one row per
        /// order, unlike the single value from BDDevolverNumeroOrdenPedido.
        /// </summary>
        public DataSet BDDevolverNumerosOPMultiples(string codigoAutorizacionOP)
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select numeroOrdenPedido from Pedido where codigoAutorizacionOP = @codigo");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                            "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacionOP }, 1);
                datos = BD.accesoDatos.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Counts rows carrying an authorization code in a table chosen by name. The name is
        /// wrapped in brackets with any ] inside doubled, so "PedidoAceptado" becomes
        /// [PedidoAceptado] and "a]b" becomes [a]]b], which SQL Server reads as the single name
        /// a]b. The table needs a numeroAutorizacionOP column, or the query fails and the error is
        /// rethrown.
        /// </summary>
        public int BDDevolverCantidadEstadoTabla(string tabla, string codigoAutorizacion)
        {
            int valor = -1;
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select count(*) cant from [" + tabla.Replace("]", "]]") + "] where numeroAutorizacionOP =  @codigoAutorizacion");
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                            "codigoAutorizacion"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacion }, 1);
                valor = Convert.ToInt32(BD.accesoDatos.ConsultaScalar());
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return valor;
        }

        /// <summary>
        /// Multi-order counterpart of BDDevolverPedidoAceptado: the same state filter, with
        /// multipedido = 1.
        /// </summary>
        public DataSet BDDevolverPedidoAceptadoMulti()
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select * from PedidoAceptado where estadoOrdenPedido != 'ACEPTADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 1");
                datos = BD.accesoDatos.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Multi-order counterpart of BDDevolverPedidoDespachado, read through BD.accesoDatos
        /// rather than accesoDatos1.
        /// </summary>
        public DataSet BDDevolverPedidoDespachadoMulti()
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos.PrepararComando(
                    CommandType.Text,
                    "select * from PedidoDespachado where estadoOrdenPedido != 'DESPACHADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 1");
                datos = BD.accesoDatos.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns at most one PedidoAceptado row for the code whose state is not ACEPTADO; unlike
        /// the list queries, DESCARTADO rows are not excluded. With no ORDER BY, SQL Server does
        /// not fix which matching row top(1) returns, so only the columns those rows share stay the
        /// same across calls.
        /// </summary>
        public DataSet BDDevolverPedidoAceptadoMultiCodAuto(string codigoAutorizacion)
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos1.PrepararComando(
                    CommandType.Text,
                    "select top(1) * from PedidoAceptado where estadoOrdenPedido != 'ACEPTADO' and numeroAutorizacionOP = @codigo");
                BD.accesoDatos1.LLenarParametrosComando(
                    new string[]{
                            "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacion }, 1);
                datos = BD.accesoDatos1.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same single-row pick from PedidoDespachado for rows not yet DESPACHADO, with the same
        /// unfixed choice among several matches.
        /// </summary>
        public DataSet BDDevolverPedidoDespachadoMultiCodAuto(string codigoAutorizacion)
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos1.PrepararComando(
                    CommandType.Text,
                    "select top(1) * from PedidoDespachado where estadoOrdenPedido != 'DESPACHADO' and numeroAutorizacionOP = @codigo");
                BD.accesoDatos1.LLenarParametrosComando(
                    new string[]{
                            "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacion }, 1);
                datos = BD.accesoDatos1.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same single-row pick from PedidoRechazado for rows not yet RECHAZADO.
        /// </summary>
        public DataSet BDDevolverPedidoRechazadoMultiCodAuto(string codigoAutorizacion)
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos1.PrepararComando(
                    CommandType.Text,
                    "select top(1) * from PedidoRechazado where estadoOrdenPedido != 'RECHAZADO' and numeroAutorizacionOP = @codigo");
                BD.accesoDatos1.LLenarParametrosComando(
                    new string[]{
                            "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacion }, 1);
                datos = BD.accesoDatos1.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same single-row pick from PedidoAnulado for rows not yet ANULADO, written with &lt;&gt;.
        /// </summary>
        public DataSet BDDevolverPedidoAnuladoMultiCodAuto(string codigoAutorizacion)
        {
            DataSet datos = null;
            try
            {
                BD.accesoDatos1.PrepararComando(
                    CommandType.Text,
                    "select top(1) * from PedidoAnulado where estadoOrdenPedido <> 'ANULADO' and numeroAutorizacionOP = @codigo");
                BD.accesoDatos1.LLenarParametrosComando(
                    new string[]{
                            "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacion }, 1);
                datos = BD.accesoDatos1.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Reads the per-product totals stored in ProductoAceptadoMulti for one code and sums them
        /// again by product. Example: rows (P1, 100), (P1, 50), (P2, NULL) give P1 150 and P2 0,
        /// since SUM skips NULLs, a group of only NULLs sums to NULL, and isnull turns that into 0.
        /// Columns come back named codigo and volumen.
        /// </summary>
        public DataSet BDDevolverProductosAceptadosMulti(string codigoAutorizacion)
        {
            DataSet datos = null;
            try
            {

                string query = "select codigoProducto codigo, isnull(sum(volumen),0) volumen " +
                    "from ProductoAceptadoMulti where codigoAutorizacion = @codigo group by codigoProducto";
                
                BD.accesoDatos1.PrepararComando(
                    CommandType.Text, query);

                BD.accesoDatos1.LLenarParametrosComando(
                    new string[]{
                            "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacion }, 1);

                datos = BD.accesoDatos1.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public DataSet BDDevolverProductosDespachadosMulti(string codigoAutorizacion)
        {
            DataSet datos = null;
            try
            {

                // Totals dispatched volume per product across every PedidoDespachado order sharing
                // the code, joined on order number; the result columns are volumen then codigo,
                // the reverse of BDDevolverProductosAceptadosMulti, so read them by name.
                string query = "select isnull(sum(p.volumen),0) volumen, p.codigoProducto codigo " +
                                "from productodespachado p inner join pedidodespachado d " +
                                "on d.numeroordenpedido = p.numeroordenpedido " +
                                "where d.numeroAutorizacionOP = @codigo " +
                                "group by p.codigoProducto";
                
                BD.accesoDatos.PrepararComando(
                    CommandType.Text, query);
                BD.accesoDatos.LLenarParametrosComando(
                    new string[]{
                            "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacion }, 1);

                datos = BD.accesoDatos.ConsultaSelectDS();

                return datos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Counts the code's PedidoAceptado rows in state ENVIARX. Any error is swallowed and
        /// reported as 0, so a failed query looks the same as a code with no such rows.
        /// </summary>
        public int BDDevolverCantPedidosAceptadosXMulti(string codigoAutorizacion)
        {
            int valor = 0;
            try
            {
                BD.accesoDatos1.PrepararComando(
                    CommandType.Text,
                    "select count(*) cant from pedidoAceptado where estadoOrdenPedido = 'ENVIARX' and numeroAutorizacionOP =  @codigo");
                BD.accesoDatos1.LLenarParametrosComando(
                    new string[]{
                            "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacion }, 1);
                valor = Convert.ToInt32(BD.accesoDatos1.ConsultaScalar());
            }
            catch
            {
                valor = 0;
            }
            return valor;
        }

        /// <summary>
        /// Same count for state ENVIAR1, also returning 0 on any error.
        /// </summary>
        public int BDDevolverCantPedidosAceptados1Multi(string codigoAutorizacion)
        {
            int valor = 0;
            try
            {
                BD.accesoDatos1.PrepararComando(
                    CommandType.Text,
                    "select count(*) cant from pedidoAceptado where estadoOrdenPedido = 'ENVIAR1' and numeroAutorizacionOP =  @codigo");
                BD.accesoDatos1.LLenarParametrosComando(
                    new string[]{
                            "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacion }, 1);
                valor = Convert.ToInt32(BD.accesoDatos1.ConsultaScalar());
            }
            catch
            {
                valor = 0;
            }
            return valor;
        }

        /// <summary>
        /// Deletes all ProductoAceptadoMulti rows for the code through a new SqlServerAccesoDatos
        /// built from BD.cadenaConexion, so it does not go through the commands prepared on
        /// BD.accesoDatos or BD.accesoDatos1; errors are swallowed.
        /// </summary>
        public int BDEliminarProductosMulti(string codigoAutorizacion)
        {
            int valor = 0;
            try
            {
                // A fresh instance is set up in the order connection, command, prepare,
                // parameters, execute.
                SqlServerAccesoDatos acceso = new SqlServerAccesoDatos();
                acceso.CrearConexion(BD.cadenaConexion);
                acceso.CrearComando();
                acceso.PrepararComando(
                    CommandType.Text,
                    "delete from ProductoAceptadoMulti where codigoAutorizacion = @codigo");
                acceso.LLenarParametrosComando(
                    new string[]{
                            "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacion }, 1);

                acceso.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.eliminación);
                
            }
            catch
            {
                valor = 0;
            }
            return valor;
        }

        /// <summary>
        /// Copies per-product totals of volumenSugerido from producto, for the code's
        /// PedidoAceptado orders in state ENVIAR1 or ENVIARX, into ProductoAceptadoMulti, returning
        /// 1 on success and 0 on any error. Example: P1 with 30 and 20 inserts one row (code, P1,
        /// 50). Earlier rows are not removed, so running it twice without BDEliminarProductosMulti
        /// in between makes BDDevolverProductosAceptadosMulti report 100.
        /// </summary>
        public int BDInsertarProductosMultiENVIARX1(string codigoAutorizacion)
        {
            int valor = 0;
            try
            {
                // @codigo appears twice, once as the inserted value and once in the filter, and
                // the single parameter filled below serves both.
                string query = "INSERT INTO [ProductoAceptadoMulti]  ([codigoAutorizacion] ,[codigoProducto] ,[volumen]) " +
                                "select @codigo, p.codigoProducto codigo, isnull(sum(p.volumenSugerido),0) volumen " +
                                "from producto p inner join pedidoaceptado a " +
                                "on a.numeroordenpedido = p.numeroordenpedido " +
                                "where a.numeroAutorizacionOP = @codigo and (a.estadoOrdenPedido = 'ENVIAR1' or a.estadoOrdenPedido = 'ENVIARX') " +
                                " group by p.codigoProducto";

                BD.accesoDatos1.PrepararComando(
                    CommandType.Text, query);
                BD.accesoDatos1.LLenarParametrosComando(
                    new string[]{
                            "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacion }, 1);

                BD.accesoDatos1.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.inserción);

                valor = 1;

            }
            catch
            {
            }
            return valor;
        }

        /// <summary>
        /// Same insert, but sourced from productoaceptado's volumen for orders in state ENVIAR;
        /// together with BDInsertarProductosMultiENVIARX1 it covers ENVIAR, ENVIAR1 and ENVIARX
        /// from two different product tables. The same rule of clearing first with
        /// BDEliminarProductosMulti applies.
        /// </summary>
        public int BDInsertarProductosMultiENVIAR(string codigoAutorizacion)
        {
            int valor = 0;
            try
            {
                string query = "INSERT INTO [ProductoAceptadoMulti]  ([codigoAutorizacion] ,[codigoProducto] ,[volumen]) " +
                               "select @codigo, p.codigoProducto codigo, isnull(sum(p.volumen),0) volumen " +
                               "from productoaceptado p inner join pedidoaceptado a " +
                               "on a.numeroordenpedido = p.numeroordenpedido " +
                               "where a.numeroAutorizacionOP = @codigo and a.estadoOrdenPedido = 'ENVIAR' " +
                               "group by p.codigoProducto ";

                BD.accesoDatos1.PrepararComando(
                    CommandType.Text, query);
                BD.accesoDatos1.LLenarParametrosComando(
                    new string[]{
                            "codigo"},
                    new SqlDbType[]{
                        SqlDbType.VarChar },
                    new ParameterDirection[]{
                            ParameterDirection.Input},
                    new object[]{
                            codigoAutorizacion }, 1);

                BD.accesoDatos1.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.inserción);
                valor = 1;

            }
            catch
            {
            }
            return valor;
        }
    }
}
