using System;
namespace VelvaTro
{
    using System.Data;
    using SqlServer2005AccesoDatos;
    using System.Data.SqlClient;
    using System.Web.Services;
    using VelvaTro.ServicioWebOrdenPedido;
    using System.Collections.Generic;
    using System.Net.Security;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// Descripción breve de OrdenPedidoCliente2
    /// </summary>
    public class OrdenPedidoCliente2
    {
        /// <summary>
        /// Written only when a web-service call fails and never cleared, so after a successful call
        /// it may still hold an earlier error.
        /// </summary>
        private string mensajeError;
        /// <summary>
        /// Arreglo que contiene los Productos de la OP Aceptada SIN API (Se utiliza cuando la OP fué Aceptada)
        /// </summary>
        private List<ProductoInterfaceBean> listaProductosIB;
        /// <summary>
        /// Arreglo que contiene los Productos de la OP Aceptada CON API (Se utiliza cuando la OP fué Despachada)
        /// </summary>
        private List<ProductoAPIInterfaceBean> listaProductosAIB;
        /// <summary>
        /// Arreglo que contiene los Productos de la OP Cerrada (Se utiliza cuando la OP fué Despachada)
        /// </summary>
        private List<ProductoCierreInterfaceBean> listaProductosCIB;

        private wsService ordenPedidoService = null;

        VelvaTro.ServicioWebMinTrans.IBPMServicesservice serviceTransWS = null;


        /// <summary>
        /// Leaves the service proxy null. The web-service methods then fail on the null OPService
        /// and return that failure as an error message instead of calling the service.
        /// </summary>
        public OrdenPedidoCliente2()
        {
            // The three lists start empty, so DevolverListaProductos* return zero-length arrays
            // until products are added.
            this.listaProductosIB = new List<ProductoInterfaceBean>();
            this.listaProductosAIB = new List<ProductoAPIInterfaceBean>();
            this.listaProductosCIB = new List<ProductoCierreInterfaceBean>();
        }

        /// <summary>
        /// Constructor de la clase para utilizar con proxy
        /// </summary>
        public OrdenPedidoCliente2(string NombreDeLaPc, int Puerto)
        {
            // WebProxy(host, port) routes the service's HTTP traffic through that host and port.
            this.ordenPedidoService = new wsService();

            System.Net.WebProxy proxy = new System.Net.WebProxy(NombreDeLaPc, Puerto);

            this.ordenPedidoService.Proxy = proxy;

            this.listaProductosIB = new List<ProductoInterfaceBean>();
            this.listaProductosAIB = new List<ProductoAPIInterfaceBean>();
            this.listaProductosCIB = new List<ProductoCierreInterfaceBean>();
        }

        /// <summary>
        /// Constructor de la clase para utilizar con parametro de tiempo de espera para esperar la respuesta del servicio
        /// </summary>
        public OrdenPedidoCliente2(int TiempoEspera)
        {
            this.ordenPedidoService = new wsService();
            // Timeout is in milliseconds. A call that runs longer raises a WebException with
            // status Timeout, which the service methods turn into the fixed timeout message.
            this.ordenPedidoService.Timeout = TiempoEspera;

            this.listaProductosIB = new List<ProductoInterfaceBean>();
            this.listaProductosAIB = new List<ProductoAPIInterfaceBean>();
            this.listaProductosCIB = new List<ProductoCierreInterfaceBean>();
        }

        public OrdenPedidoCliente2(int TiempoEspera, string NombreDeLaPc, int Puerto)
        {
            this.ordenPedidoService = new wsService();
            this.ordenPedidoService.Timeout = TiempoEspera;

            System.Net.WebProxy proxy = new System.Net.WebProxy(NombreDeLaPc, Puerto);

            this.ordenPedidoService.Proxy = proxy;

            this.listaProductosIB = new List<ProductoInterfaceBean>();
            this.listaProductosAIB = new List<ProductoAPIInterfaceBean>();
            this.listaProductosCIB = new List<ProductoCierreInterfaceBean>();
        }

        #region Propiedades
        public wsService OPService
        {
            get { return ordenPedidoService; }
        }
        public VelvaTro.ServicioWebMinTrans.IBPMServicesservice serviceTrans
        {
            get { return serviceTransWS; }
        }

        public string MensajeError
        {
            get { return mensajeError; }
            set { mensajeError = value; }
        }
        /// <summary>
        /// Propiedad que devuelve o setea la lista de productos sin API
        /// </summary>
        public List<ProductoInterfaceBean> ListaProductosIB
        {
            get { return this.listaProductosIB; }
            set { this.listaProductosIB = value; }
        }
        /// <summary>
        /// Propiedad que devuelve o setea la lista de productos con API
        /// </summary>
        public List<ProductoAPIInterfaceBean> ListaProductosAIB
        {
            get { return this.listaProductosAIB; }
            set { this.listaProductosAIB = value; }
        }
        /// <summary>
        /// Propiedad que devuelve o setea la lista de productos con Cierre
        /// </summary>
        public List<ProductoCierreInterfaceBean> ListaProductosCIB
        {
            get { return this.listaProductosCIB; }
            set { this.listaProductosCIB = value; }
        }
        #endregion

        #region Validacion de certificados
        /// <summary>
        /// Accepts the server certificate only when validation reports no policy errors. A name
        /// mismatch, an untrusted chain or a missing certificate rejects the connection.
        /// </summary>
        public static bool ValidateServerCertificate(
              object sender,
              X509Certificate certificate,
              X509Chain chain,
              SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
        #endregion

        #region Servicio Orden Pedido Comercializador
        /// <summary>
        /// Metodo que invoca al metodo aceptarOP(Sin API) del servicio Web de Ordenes de Pedido
        /// </summary>
        /// <param name="loginUser">Nombre del operador que acepta la Orden de Pedido</param>
        /// <param name="passwordWS">Password de la cuenta del operador</param>
        /// <param name="codigoAutorizacionOP">Codigo de Autorizacion de la Orden de Pedido</param>
        /// <param name="codigoPlantaDespacho">Codigo de la planta en la que se despachara la Orden de Pedido</param>
        /// <param name="tipoTransporte">Tipo de transporte usado para trasladar el producto a la planta de despacho</param>
        /// <param name="placaTransporte">Placa del transporte</param>
        /// <param name="placaRemolque">Placa del Remolque</param>
        /// <returns>Devuelve un string que es la respuesta a la peticion realizada. Si pudo aceptarse correctamente, devuelve "Aceptado", de lo contrario, de ocurrio algun error devuelve un mensaje</returns>
        public string AceptarOP(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho, string tipoTransporte, string placaTransporte, string placaRemolque, VelvaTro.ServicioWebOrdenPedido.ProductoInterfaceBean[] listProductos)
        {
            // Never throws: it returns either the service's reply or an error message, and on
            // failure the same text is also stored in MensajeError. Callers must inspect the
            // returned string to tell success from failure.
            string retorno = "";
            try
            {
                // ServicePointManager.ServerCertificateValidationCallback is process-wide, so this
                // callback then applies to every HTTPS request in the application, not only to
                // this client. It is assigned again on every call.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);

                //Se invoca al servicio web
                retorno = OPService.aceptarOP(loginUser, passwordWS, codigoAutorizacionOP, codigoPlantaDespacho, tipoTransporte, placaTransporte, placaRemolque, listProductos);
                //Se devuelve el resultado de la invocacion al servicio web
                return retorno;
            }
            catch (System.Net.WebException ex)
            {
                // A timeout gets a fixed message without the exception text. Other transport
                // failures carry ex.Message.
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    retorno = mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return retorno;
                }
                else
                {
                    retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                // SoapException is a fault reported through SOAP, not a transport error. It does
                // not derive from WebException, so it needs its own branch.
                retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                // Any other failure also becomes a returned message instead of an exception. This
                // includes the null reference raised when the client was built with the
                // parameterless constructor.
                retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
        }


        /// <summary>
        /// Metodo que invoca al metodo aceptarOP(Sin lista de productos) del servicio Web de Ordenes de Pedido
        /// </summary>
        /// <param name="loginUser">Nombre del operador que acepta la Orden de Pedido</param>
        /// <param name="passwordWS">Password de la cuenta del operador</param>
        /// <param name="codigoAutorizacionOP">Codigo de Autorizacion de la Orden de Pedido</param>
        /// <param name="codigoPlantaDespacho">Codigo de la planta en la que se despachara la Orden de Pedido</param>
        /// <param name="tipoTransporte">Tipo de transporte usado para trasladar el producto a la planta de despacho</param>
        /// <param name="placaTransporte">Placa del transporte</param>
        /// <param name="placaRemolque">Placa del Remolque</param>
        /// <returns>Devuelve un string que es la respuesta a la peticion realizada. Si pudo aceptarse correctamente, devuelve "Aceptado", de lo contrario, de ocurrio algun error devuelve un mensaje</returns>
        public string AceptarOP_1(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho, string tipoTransporte, string placaTransporte, string placaRemolque)
        {
            string retorno = "";
            try
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);

                //Se invoca al servicio web
                retorno = OPService.aceptarOP_1(loginUser, passwordWS, codigoAutorizacionOP, codigoPlantaDespacho, tipoTransporte, placaTransporte, placaRemolque);
                //Se devuelve el resultado de la invocacion al servicio web
                return retorno;
            }
            catch (System.Net.WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    retorno = mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return retorno;
                }
                else
                {
                    retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
        }


        /// <summary>
        /// Metodo que invoca al AceptarOP del servicio Web de Ordenes de Pedido
        /// </summary>
        /// <param name="loginUser">Nombre del operador que acepta la Orden de Pedido</param>
        /// <param name="passwordWS">Password de la cuenta del operador</param>
        /// <param name="codigoAutorizacionOP">Codigo de Autorizacion de la Orden de Pedido</param>
        /// <param name="codigoPlantaDespacho">Codigo de la planta en la que se despachara la Orden de Pedido</param>
        /// <returns>Devuelve un string que es la respuesta a la peticion realizada. Si pudo aceptarse correctamente, devuelve "Aceptado", de lo contrario, de ocurrio algun error devuelve un mensaje</returns>
        public string AceptarOPXCodigoAutorizacion(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho)
        {
            string retorno = "";
            try
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);

                //Se invoca al servicio web
                retorno = OPService.aceptarOPXCodigoAutorizacion(loginUser, passwordWS, codigoAutorizacionOP, codigoPlantaDespacho);
                //Se devuelve el resultado de la invocacion al servicio web
                return retorno;
            }
            catch (System.Net.WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    retorno = mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return retorno;
                }
                else
                {
                    retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
        }

        /// <summary>
        /// Metodo que invoca al DespachoOP del servicio Web de Ordenes de Pedido
        /// </summary>
        /// <param name="loginUser">Nombre del operador que acepta la Orden de Pedido</param>
        /// <param name="passwordWS">Password de la cuenta del operador</param>
        /// <param name="codigoAutorizacionOP">Codigo de Autorizacion de la Orden de Pedido</param>
        /// <param name="tipoTransporte">Tipo de transporte usado para trasladar el producto a la planta de despacho</param>
        /// <param name="placaTransporte">Placa del transporte</param>
        /// <param name="placaRemolque">Placa del Remolque</param>
        /// <param name="tipoTemperatura">Tipo de Temperatura</param>
        /// <param name="escalaTemperatura">Escala de la temperatura</param>
        /// <param name="temperatura">Temperatura</param>
        /// <param name="guiaUnicaTransporte">Guía de transporte</param>
        /// <param name="vigenciaGuiaUnicaTransporte">Vigencia de guía de transporte</param>
        /// <param name="numeroFactura">Número de factura</param>
        /// <param name="listProductos">Lista de productos</param>
        /// <returns>Devuelve un string que es la respuesta a la peticion realizada. Si pudo aceptarse correctamente, devuelve "Aceptado", de lo contrario, de ocurrio algun error devuelve un mensaje</returns>
        public string DespacharOP(string loginUser, string passwordWS, string codigoAutorizacionOP, string tipoTransporte, string placaTransporte, string placaRemolque, string tipoTemperatura, string escalaTemperatura, string temperatura, string guiaUnicaTransporte, string vigenciaGuiaUnicaTransporte, string numeroFactura, VelvaTro.ServicioWebOrdenPedido.ProductoAPIInterfaceBean[] listProductos)
        {
            string retorno = "";
            try
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
                //Se invoca al servicio web
                retorno = OPService.despacharOP(loginUser, passwordWS, codigoAutorizacionOP, tipoTransporte, placaTransporte, placaRemolque, tipoTemperatura, escalaTemperatura, temperatura, guiaUnicaTransporte, vigenciaGuiaUnicaTransporte, numeroFactura, listProductos);
                //Se devuelve el resultado de la invocacion al servicio web
                return retorno;
            }
            catch (System.Net.WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    retorno = mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return retorno;
                }
                else
                {
                    retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
        }


        /// <summary>
        /// Metodo que invoca al RechazarOP del servicio Web de Ordenes de Pedido
        /// </summary>
        /// <param name="loginUser">Nombre del operador que acepta la Orden de Pedido</param>
        /// <param name="passwordWS">Password de la cuenta del operador</param>
        /// <param name="codigoAutorizacionOP">Codigo de Autorizacion de la Orden de Pedido</param>
        /// <param name="codigoMotivoRechazo">Codigo del motivo de rechazo</param>
        /// <param name="descripcionMotivo">Descripcion del motivo de rechazo</param>
        /// <returns>Devuelve un string que es la respuesta a la peticion realizada. Si pudo aceptarse correctamente, devuelve "Aceptado", de lo contrario, de ocurrio algun error devuelve un mensaje</returns>
        public string RechazarOP(string loginUser, string passwordWS, string codigoAutorizacionOP, int codigoMotivoRechazo, string descripcionMotivo)
        {
            string retorno = "";
            try
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
                //Se invoca al servicio web
                retorno = OPService.rechazarOP(loginUser, passwordWS, codigoAutorizacionOP, codigoMotivoRechazo, descripcionMotivo);
                //Se devuelve el resultado de la invocacion al servicio web
                return retorno;
            }
            catch (System.Net.WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    retorno = mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return retorno;
                }
                else
                {
                    retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
        }

        /// <summary>
        /// Metodo que invoca al AnularOP del servicio Web de Ordenes de Pedido
        /// </summary>
        /// <param name="loginUser">Nombre del operador que acepta la Orden de Pedido</param>
        /// <param name="passwordWS">Password de la cuenta del operador</param>
        /// <param name="codigoAutorizacionOP">Codigo de Autorizacion de la Orden de Pedido</param>
        /// <returns>Devuelve un string que es la respuesta a la peticion realizada. Si pudo aceptarse correctamente, devuelve "Aceptado", de lo contrario, de ocurrio algun error devuelve un mensaje</returns>
        public string AnularOP(string loginUser, string passwordWS, string codigoAutorizacionOP)
        {
            string retorno = "";
            try
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
                //Se invoca al servicio web
                retorno = OPService.anularOP(loginUser, passwordWS, codigoAutorizacionOP);
                //Se devuelve el resultado de la invocacion al servicio web
                return retorno;
            }
            catch (System.Net.WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    retorno = mensajeError = "Se ha sobrepasado el tiempo de espera de la conexión con el servicio web";
                    return retorno;
                }
                else
                {
                    retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                    return mensajeError;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
            catch (Exception ex)
            {
                retorno = mensajeError = "Ha ocurrido el siguiente error. " + ex.Message;
                return mensajeError;
            }
        }
        #endregion

        #region Metodo de Validacion de uso local
        /// <summary>
        /// Metodo que se utiliza para validar que la temperatura ingresada para la Orden de Pedido que se
        /// despachara, sea correcta
        /// </summary>
        /// <param name="tipoTemperatura">Tipo de Temperatura</param>
        /// <param name="temperatura">Temperatura</param>
        public Boolean ValidarDatosDespachoCorrectos(string tipoTemperatura, string temperatura, double porcAlcoholCarb, double porcBiodiesel)
        {
            // Returns true only when tipoTemperatura and temperatura are non-empty and
            // porcAlcoholCarb is not -1. porcBiodiesel does not enter the check. A null string
            // counts as filled in, since null != "" is true.
            Boolean resultado = false;

            // Porcentaje de Biodiesel = 0 // Porcentaje de Alcohol Carburante = -1
            if ((tipoTemperatura != "") && (temperatura != "") && (porcAlcoholCarb.ToString() != "") && (porcAlcoholCarb != -1) && (porcAlcoholCarb.ToString() != ""))
                resultado = true;
            else
                resultado = false;

            return resultado;
        }
        #endregion

        #region Metodo para poblar productos
        /// <summary>
        /// Builds a product item of the kind AceptarOP sends: a code plus a volume.
        /// </summary>
        public ProductoInterfaceBean DevolverProductoIB(string strCodigo, double dblVolumen)
        {
            ProductoInterfaceBean ProductoIBAux = new ProductoInterfaceBean();
            ProductoIBAux.strCodigo = strCodigo;
            ProductoIBAux.dblVolumen = dblVolumen;
            return ProductoIBAux;
        }

        /// <summary>
        /// Builds a product item of the kind DespacharOP sends: code, volume and API.
        /// </summary>
        public ProductoAPIInterfaceBean DevolverProductoAIB(string strCodigo, double dblVolumen, double dblAPI)
        {
            ProductoAPIInterfaceBean ProductoAIBAux = new ProductoAPIInterfaceBean();
            ProductoAIBAux.dblAPI = dblAPI;
            ProductoAIBAux.strCodigo = strCodigo;
            ProductoAIBAux.dblVolumen = dblVolumen;
            return ProductoAIBAux;
        }

        public ProductoCierreInterfaceBean DevolverProductoCIB(string strCodigo, double dblVolumenDevolucion, double dblVolumenPerdida, double dblVolumenRecibido)
        {
            ProductoCierreInterfaceBean ProductoCIBAux = new ProductoCierreInterfaceBean();
            ProductoCIBAux.strCodigo = strCodigo;
            ProductoCIBAux.dblVolumenDevolucion = dblVolumenDevolucion;
            ProductoCIBAux.dblVolumenPerdida = dblVolumenPerdida;
            ProductoCIBAux.dblVolumenRecibido = dblVolumenRecibido;
            return ProductoCIBAux;
        }
        #endregion

        #region Metodos para manejar las listas de productos
        public ProductoInterfaceBean[] DevolverListaProductosIB()
        {
            // Copies into a fresh array sized to the list, but the products are the same objects.
            // Changing one afterwards changes what the array holds.
            ProductoInterfaceBean[] listProductosInterfaceAux = new ProductoInterfaceBean[this.listaProductosIB.Count];
            for (int i = 0; i < this.listaProductosIB.Count; i++)
            {
                listProductosInterfaceAux[i] = this.listaProductosIB[i];
            }
            return listProductosInterfaceAux;
        }

        public ProductoAPIInterfaceBean[] DevolverListaProductosAIB()
        {
            // Same copy as DevolverListaProductosIB: new array, same product objects.
            ProductoAPIInterfaceBean[] listProductosInterfaceAux = new ProductoAPIInterfaceBean[this.listaProductosAIB.Count];
            for (int i = 0; i < this.listaProductosAIB.Count; i++)
            {
                listProductosInterfaceAux[i] = this.listaProductosAIB[i];
            }
            return listProductosInterfaceAux;
        }

        public ProductoCierreInterfaceBean[] DevolverListaProductosCIB()
        {
            // Same copy as DevolverListaProductosIB: new array, same product objects.
            ProductoCierreInterfaceBean[] listProductosInterfaceAux = new ProductoCierreInterfaceBean[this.listaProductosCIB.Count];
            for (int i = 0; i < this.listaProductosCIB.Count; i++)
            {
                listProductosInterfaceAux[i] = this.listaProductosCIB[i];
            }
            return listProductosInterfaceAux;
        }
 

        /// <summary>
        /// Appends without checking for duplicates, so a product added twice is sent twice.
        /// </summary>
        public void AgregarProductosListaIB(ProductoInterfaceBean ProductoIB)
        {
            this.listaProductosIB.Add(ProductoIB);
        }

        public void AgregarProductosListaAIB(ProductoAPIInterfaceBean ProductoAIB)
        {
            this.listaProductosAIB.Add(ProductoAIB);
        }

        public void AgregarProductosListaCIB(ProductoCierreInterfaceBean ProductoCIB)
        {
            this.listaProductosCIB.Add(ProductoCIB);
        }
        #endregion

        #region Metodos de Acceso a datos de uso local
        /// <summary>
        /// Metodo que devuelve las Ordenes de Pedido Aceptadas
        /// </summary>
        /// <returns>Devuelve un Data Set con las Ordenes de Pedido Aceptadas</returns>
        public DataSet BDDevolverPedidoAceptado()
        {
            DataSet resultado = null;

            try
            {
                // El pedido multiple no se lo actualizara conadquera como no enviado
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from PedidoAceptado where estadoOrdenPedido != 'ACEPTADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 0");
                resultado = BD.accesoDatos.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                // The rethrow keeps only the message. The original exception type and stack trace
                // are lost, so callers of these data methods can catch only System.Exception.
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo que devuelve las Ordenes de Pedido Rechazadas
        /// </summary>
        /// <returns>Devuelve un Data Set con las Ordenes de Pedido Rechazadas</returns>
        public DataSet BDDevolverPedidoRechazado()
        {
            DataSet resultado = null;

            try
            {
                // El multi pedido no sera acutalizado por si solo, porque caso contrario ya no va a receptar los aceptados..
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from PedidoRechazado where estadoOrdenPedido != 'RECHAZADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 0");
                resultado = BD.accesoDatos.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo que devuelve las Ordenes de Pedido Anladas
        /// </summary>
        /// <returns>Devuelve un Data Set con las Ordenes de Pedido Anladas</returns>
        public DataSet BDDevolverPedidoAnulado()
        {
            DataSet resultado = null;

            try
            {
                // (PARTE DE MULTIPEDIDO) esta parte anulara todas las excepto las parciales
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from PedidoAnulado where estadoOrdenPedido <> 'ANULADO' and estadoOrdenPedido <> 'DESCARTADO' and multipedido = 0");
                resultado = BD.accesoDatos.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo que devuelve las Ordenes de Pedido Despachadas
        /// </summary>
        /// <returns>Devuelve un Data Set con las Ordenes de Pedido Despachadas</returns>
        public DataSet BDDevolverPedidoDespachado()
        {
            DataSet resultado = null;

            try
            {
                // Selects single orders still waiting to be reported as dispatched, through
                // BD.accesoDatos1 rather than BD.accesoDatos. Combined orders are left to
                // BDDevolverPedidoDespachadoMulti.
                BD.accesoDatos1.PrepararComando(CommandType.Text, "select * from PedidoDespachado where estadoOrdenPedido != 'DESPACHADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 0");
                resultado = BD.accesoDatos1.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo que devuelve las Ordenes de Pedido Cerradas
        /// </summary>
        /// <returns>Devuelve un Data Set con las Ordenes de Pedido Cerradas</returns>
        public DataSet BDDevolverPedidoCerrado(int numeroOrdenPedido)
        {
            DataSet resultado = null;

            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from PedidoCerrado where numeroOrdenPedido = @numeroOrdenPedido");
                string[] parametro = { "numeroOrdenPedido" };
                // The int order number is bound as BigInt, which holds every int value.
                SqlDbType[] tipoParametro = { SqlDbType.BigInt };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { numeroOrdenPedido };
                BD.accesoDatos.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);

                resultado = BD.accesoDatos.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Permite devolver el codigo del Agente de esa determinada orden de pedido
        /// </summary>
        /// <param name="codigoAutorizacion">codigo de autorizacion de la orden de pedido. Debe pertenecer a una orden de pedido ACEPTADA o DESPACHADA</param>
        /// <returns>Codigo del agente</returns>
        public int BDDevolverCodigoAgentePedido(string codigoAutorizacion)
        {
            int resultado = -1;

            try
            {
                // Looks up Pedido by codigoAutorizacionOP, not by numeroAutorizacionOP as most
                // other queries here do.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select codigoAgente from Pedido where codigoAutorizacionOP = @codigoAutorizacion");
                string[] parametro = { "codigoAutorizacion" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAutorizacion };
                BD.accesoDatos.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);

                resultado = Convert.ToInt32(BD.accesoDatos.ConsultaScalar());

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Permite devolver el password para el servicio web del usuario indicado
        /// </summary>
        /// <param name="codigoAgente">usuario del que se devuelve el password</param>
        /// <returns>Password del servicio web del usuario</returns>
        public string BDDevolverPasswordWSdeUsuario(string codigoAgente)
        {
            string resultado = "";

            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "select passwordSicom from Usuario where usuario = @usuario");
                string[] parametro = { "usuario" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAgente };
                BD.accesoDatos.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);

                resultado = BD.accesoDatos.ConsultaScalar().ToString();

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo que devuelve la lista de los productos aceptados por codigo de orden pedido asociado
        /// </summary>
        /// <returns>Devuelve un Data Set con la lista de productos aceptados</returns>
        public DataSet BDDevolverProductosAceptados(int numeroOrdenPedido)
        {
            DataSet resultado = null;

            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from ProductoAceptado where numeroOrdenPedido = @numeroOrdenPedido");
                string[] parametro = { "numeroOrdenPedido" };
                SqlDbType[] tipoParametro = { SqlDbType.BigInt };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { numeroOrdenPedido };
                BD.accesoDatos.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);

                resultado = BD.accesoDatos.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo que devuelve la lista de los productos despachados por codigo de orden pedido asociado
        /// </summary>
        /// <returns>Devuelve un Data Set con la lista de productos despachados</returns>
        public DataSet BDDevolverProductosDespachados(int numeroOrdenPedido)
        {
            DataSet resultado = null;

            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from ProductoDespachado where numeroOrdenPedido = @numeroOrdenPedido");
                string[] parametro = { "numeroOrdenPedido" };
                SqlDbType[] tipoParametro = { SqlDbType.BigInt };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { numeroOrdenPedido };
                BD.accesoDatos.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);

                resultado = BD.accesoDatos.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }


        /// <summary>
        /// Metodo para actualizar el estado de la orden de pedido y sus productos a ACEPTADO (estado de procesada)
        /// </summary>
        /// <param name="numeroOrdenPedido">Numero de Orden de Pedido arreglada</param>
        public void BDActualizarEstadoPedidoProductoAceptado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoAceptado set estadoOrdenPedido = 'ACEPTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                string[] parametros = { "numeroOrdenPedido" };
                SqlDbType[] tipoParametros = { SqlDbType.BigInt };
                ParameterDirection[] direccionParametros = { ParameterDirection.Input };
                object[] valorParametros = { numeroOrdenPedido };
                BD.accesoDatos.LLenarParametrosComando(parametros, tipoParametros, direccionParametros, valorParametros, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
                // No parameters are filled for this second statement, so @numeroOrdenPedido must
                // still be bound from the preceding call.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update ProductoAceptado set estadoProducto = 'ACEPTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo para descartar la orden de pedido Aceptada (Descartada es el estado de que la OP no es válida)
        /// </summary>
        /// <param name="numeroOrdenPedido">Numero de Orden de Pedido arreglada</param>
        public void BDActualizarEstadoPedidoProductoAceptadoDescartado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoAceptado set estadoOrdenPedido = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                string[] parametros = { "numeroOrdenPedido" };
                SqlDbType[] tipoParametros = { SqlDbType.BigInt };
                ParameterDirection[] direccionParametros = { ParameterDirection.Input };
                object[] valorParametros = { numeroOrdenPedido };
                BD.accesoDatos.LLenarParametrosComando(parametros, tipoParametros, direccionParametros, valorParametros, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
                // No parameters are filled for this second statement, so @numeroOrdenPedido must
                // still be bound from the preceding call.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update ProductoAceptado set estadoProducto = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo para actualizar el estado de la orden de pedido a RECHAZADO (estado de procesada)
        /// </summary>
        /// <param name="numeroOrdenPedido">Numero de Orden de Pedido arreglada</param>
        public void BDActualizarEstadoPedidoRechazado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoRechazado set estadoOrdenPedido = 'RECHAZADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                string[] parametros = { "numeroOrdenPedido" };
                SqlDbType[] tipoParametros = { SqlDbType.BigInt };
                ParameterDirection[] direccionParametros = { ParameterDirection.Input };
                object[] valorParametros = { numeroOrdenPedido };
                BD.accesoDatos.LLenarParametrosComando(parametros, tipoParametros, direccionParametros, valorParametros, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo para descartar la orden de pedido Rechazada (Descartada es el estado de que la OP no es válida)
        /// </summary>
        /// <param name="numeroOrdenPedido">Numero de Orden de Pedido arreglada</param>
        public void BDActualizarEstadoPedidoRechazadoDescartado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoRechazado set estadoOrdenPedido = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                string[] parametros = { "numeroOrdenPedido" };
                SqlDbType[] tipoParametros = { SqlDbType.BigInt };
                ParameterDirection[] direccionParametros = { ParameterDirection.Input };
                object[] valorParametros = { numeroOrdenPedido };
                BD.accesoDatos.LLenarParametrosComando(parametros, tipoParametros, direccionParametros, valorParametros, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo para descartar la orden de pedido Anulada (Descartada es el estado de que la OP no es válida)
        /// </summary>
        /// <param name="numeroOrdenPedido">Numero de Orden de Pedido arreglada</param>
        public void BDActualizarEstadoPedidoAnuladoDescartado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoAnulado set estadoOrdenPedido = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                string[] parametros = { "numeroOrdenPedido" };
                SqlDbType[] tipoParametros = { SqlDbType.BigInt };
                ParameterDirection[] direccionParametros = { ParameterDirection.Input };
                object[] valorParametros = { numeroOrdenPedido };
                BD.accesoDatos.LLenarParametrosComando(parametros, tipoParametros, direccionParametros, valorParametros, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo para actualizar el estado de la orden de pedido a ANULADO (estado de procesada)
        /// </summary>
        /// <param name="numeroOrdenPedido">Numero de Orden de Pedido arreglada</param>
        public void BDActualizarEstadoPedidoAnulado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoAnulado set estadoOrdenPedido = 'ANULADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                string[] parametros = { "numeroOrdenPedido" };
                SqlDbType[] tipoParametros = { SqlDbType.BigInt };
                ParameterDirection[] direccionParametros = { ParameterDirection.Input };
                object[] valorParametros = { numeroOrdenPedido };
                BD.accesoDatos.LLenarParametrosComando(parametros, tipoParametros, direccionParametros, valorParametros, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo para actualizar el estado de la orden de pedido y sus productos a DESPACHADO (estado de procesada)
        /// </summary>
        /// <param name="numeroOrdenPedido">Numero de Orden de Pedido arreglada</param>
        public void BDActualizarEstadoPedidoProductoDespachado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoDespachado set estadoOrdenPedido = 'DESPACHADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                string[] parametros = { "numeroOrdenPedido" };
                SqlDbType[] tipoParametros = { SqlDbType.BigInt };
                ParameterDirection[] direccionParametros = { ParameterDirection.Input };
                object[] valorParametros = { numeroOrdenPedido };
                BD.accesoDatos.LLenarParametrosComando(parametros, tipoParametros, direccionParametros, valorParametros, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
                // No parameters are filled for this second statement, so @numeroOrdenPedido must
                // still be bound from the preceding call.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update ProductoDespachado set estadoProducto = 'DESPACHADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo para actualizar el estado de la orden de pedido Despachada a Descartar (Descartada es el estado de que la OP no es válida)
        /// </summary>
        /// <param name="numeroOrdenPedido">Numero de Orden de Pedido arreglada</param>
        public void BDActualizarEstadoPedidoProductoDespachadoDescartado(int numeroOrdenPedido)
        {
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoDespachado set estadoOrdenPedido = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                string[] parametros = { "numeroOrdenPedido" };
                SqlDbType[] tipoParametros = { SqlDbType.BigInt };
                ParameterDirection[] direccionParametros = { ParameterDirection.Input };
                object[] valorParametros = { numeroOrdenPedido };
                BD.accesoDatos.LLenarParametrosComando(parametros, tipoParametros, direccionParametros, valorParametros, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
                // No parameters are filled for this second statement, so @numeroOrdenPedido must
                // still be bound from the preceding call.
                BD.accesoDatos.PrepararComando(CommandType.Text, "update ProductoDespachado set estadoProducto = 'DESCARTADO'  where numeroOrdenPedido = @numeroOrdenPedido");
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo para insertar en PedidoAnulado
        /// </summary>
        /// <param name="numeroOrdenPedido">Numero de Orden de Pedido arreglada</param>
        public void BDInsertarPedidoAnulado( int numeroOrdenPedido, string numeroAutorizacionOP  )
        {
            try
            {
                // The authorization code goes into column numeroAutorizacionOP through parameter
                // @codigoAutorizacionOrdenPedido.
                BD.accesoDatos.PrepararComando(CommandType.Text, "insert into PedidoAnulado (numeroOrdenPedido, numeroAutorizacionOP) values(@numeroOrdenPedido, @codigoAutorizacionOrdenPedido)");
                string[] parametros = { "numeroOrdenPedido", "codigoAutorizacionOrdenPedido" };
                SqlDbType[] tipoParametros = { SqlDbType.BigInt, SqlDbType.VarChar };
                ParameterDirection[] direccionParametros = { ParameterDirection.Input, ParameterDirection.Input };
                object[] valorParametros = { numeroOrdenPedido, numeroAutorizacionOP };
                // The final argument matches the length of the parameter arrays, here 2.
                BD.accesoDatos.LLenarParametrosComando(parametros, tipoParametros, direccionParametros, valorParametros, 2);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.inserción);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }


        /// <summary>
        /// Metodo que devuelve la descripcion del codigo de motivo de rechazo
        /// </summary>
        /// <param name="codigoMotivoRechazo">codigo del motivo de rechazo</param>
        /// <returns>Devuelve un  string con la descripcion del motivo de rechazo. Si no exite devuelve ""</returns>
        public string BDDevolverDescripcionMotivoRechazo(int codigoMotivoRechazo)
        {
            string resultado = "";

            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "select descripcion from MotivoRechazo where codigo = @codigo");
                string[] parametro = { "codigo" };
                SqlDbType[] tipoParametro = { SqlDbType.Int };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoMotivoRechazo };
                BD.accesoDatos.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);

                resultado = Convert.ToString(BD.accesoDatos.ConsultaScalar());

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo que devuelve el numero de orden de pedido de la tabla Pedido
        /// </summary>
        /// <returns>Devuelve el numero de orden de pedido</returns>
        public int BDDevolverNumeroOrdenPedido(string codigoAutorizacionOP)
        {
            int resultado = -1;

            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "select numeroOrdenPedido from Pedido where numeroAutorizacionOP = @codigoAutorizacionOP");
                string[] parametro = { "codigoAutorizacionOP" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAutorizacionOP };
                BD.accesoDatos.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);

                resultado = Convert.ToInt32(BD.accesoDatos.ConsultaScalar());

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        #endregion

        #region Metodos para anulado y rechazo de multipedidos
        /// <summary>
        /// Matches on numeroAutorizacionOP, so every order sharing the authorization code is marked
        /// at once and all members of a combined order change state together.
        /// </summary>
        public void BDActualizarEstadoPedidoRechazadoMulti(string codigoAutorizacion)
        {
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoRechazado set estadoOrdenPedido = 'RECHAZADO'  where numeroAutorizacionOP = @codigo");
                string[] parametros = { "codigo" };
                SqlDbType[] tipoParametros = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametros = { ParameterDirection.Input };
                object[] valorParametros = { codigoAutorizacion };
                BD.accesoDatos.LLenarParametrosComando(parametros, tipoParametros, direccionParametros, valorParametros, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }
        /// <summary>
        /// Whole-group update by authorization code, as in BDActualizarEstadoPedidoRechazadoMulti.
        /// </summary>
        public void BDActualizarEstadoPedidoAnuladoMulti(string codigoAutorizacion)
        {
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoAnulado set estadoOrdenPedido = 'ANULADO'  where numeroAutorizacionOP = @codigo");
                string[] parametros = { "codigo" };
                SqlDbType[] tipoParametros = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametros = { ParameterDirection.Input };
                object[] valorParametros = { codigoAutorizacion };
                BD.accesoDatos.LLenarParametrosComando(parametros, tipoParametros, direccionParametros, valorParametros, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }


        /// <summary>
        /// Whole-group update by authorization code, as in BDActualizarEstadoPedidoRechazadoMulti.
        /// </summary>
        public void BDActualizarEstadoPedidoAceptadoMulti(string codigoAutorizacion)
        {
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoAceptado set estadoOrdenPedido = 'ACEPTADO'  where numeroAutorizacionOP = @codigo");
                string[] parametros = { "codigo" };
                SqlDbType[] tipoParametros = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametros = { ParameterDirection.Input };
                object[] valorParametros = { codigoAutorizacion };
                BD.accesoDatos.LLenarParametrosComando(parametros, tipoParametros, direccionParametros, valorParametros, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }
        /// <summary>
        /// Whole-group update by authorization code, as in BDActualizarEstadoPedidoRechazadoMulti.
        /// </summary>
        public void BDActualizarEstadoPedidoDespachadoMulti(string codigoAutorizacion)
        {
            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "update PedidoDespachado set estadoOrdenPedido = 'DESPACHADO'  where numeroAutorizacionOP = @codigo");
                string[] parametros = { "codigo" };
                SqlDbType[] tipoParametros = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametros = { ParameterDirection.Input };
                object[] valorParametros = { codigoAutorizacion };
                BD.accesoDatos.LLenarParametrosComando(parametros, tipoParametros, direccionParametros, valorParametros, 1);
                BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Writes every tracking column of the one PedidoMultiple row chosen by id. Returns 1
        /// whenever the command runs, even if no row has that id, and 0 on any failure. Failures
        /// are stored through Errores.GuardarError and never thrown. It uses its own SqlConnection
        /// rather than BD.accesoDatos.
        /// </summary>
        public int BDActualizarPedidoMulti(long id, string estado, int cantIntentos, int aceptado, int despachado, int anulado, int rechazado, int proceso, string fecha, string codigoAutorizacion, string detalle)
        {
            int retorno = 0;
            string sql = "";

            try
            {
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    conn.Open();

                    //Llenar fecha de multipedido
                    sql = "update PedidoMultiple set estado = @estado,"
                    + "   cantIntentos = @cantIntentos,"
                    + "  aceptado = @aceptado,"
                    + "  despachado = @despachado,"
                    + "  anulado = @anulado,"
                    + "  rechazado = @rechazado,"
                    + "  proceso = @proceso,"
                    + "  detalle = @detalle,"
                    + "  fecha = @fecha"
                    + "  where id = @id";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    // Null estado, detalle and fecha are sent as empty strings. AddWithValue with a
                    // null value leaves the parameter unsupplied and the command fails.
                    cmd.Parameters.AddWithValue("@estado", estado ?? "");
                    cmd.Parameters.AddWithValue("@cantIntentos", cantIntentos);
                    cmd.Parameters.AddWithValue("@aceptado", aceptado);
                    cmd.Parameters.AddWithValue("@despachado", despachado);
                    cmd.Parameters.AddWithValue("@anulado", anulado);
                    cmd.Parameters.AddWithValue("@rechazado", rechazado);
                    cmd.Parameters.AddWithValue("@proceso", proceso);
                    cmd.Parameters.AddWithValue("@detalle", detalle ?? "");
                    // fecha is bound as a string, so converting it to the column's type is left to SQL
                    // Server.
                    cmd.Parameters.AddWithValue("@fecha", fecha ?? "");
                    cmd.Parameters.AddWithValue("@id", id);

                    cmd.ExecuteNonQuery();

                    retorno = 1;
                }
            }
            catch (System.Exception ex)
            {
                // The SQL text is added to the logged message so the stored error shows which
                // statement failed.
                Errores.GuardarError(id, "Error actualizando: " + ex.Message + " SQL: " + sql, DateTime.Now, "0", codigoAutorizacion, id);
            }
            return retorno;
        }


        /// <summary>
        /// Metodo que devuelve las Ordenes de Pedido multipedidos
        /// </summary>
        /// <returns>Devuelve un Data Set con las Ordenes de Pedido multipedidos</returns>
        public DataSet BDDevolverPedidoMultiples(int idUltimo)
        {
            DataSet resultado = null;

            try
            {
                // Returns at most 100 unprocessed rows (proceso = 0) in ascending id order. The
                // bound is inclusive, so the row with id idUltimo comes back again while its
                // proceso is still 0. idUltimo is an int, so only a number is placed into the SQL
                // text.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select top(100) * from PedidoMultiple where proceso = 0 and id >= " + idUltimo + " order by id");
                resultado = BD.accesoDatos.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                // Records the failure in BD.listaSucesos before rethrowing.
                BD.listaSucesos.Add("Error leyendo pedidos Multiples");
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo que devuelve el numero de orden de pedido de los multipedidos
        /// </summary>
        /// <returns>Devuelve un DataSet</returns>
        public DataSet BDDevolverNumerosOPMultiples(string codigoAutorizacionOP)
        {
            DataSet resultado = null;

            try
            {
                // Returns one row per order whose codigoAutorizacionOP equals the code, so a
                // combined order yields several rows. This query matches codigoAutorizacionOP,
                // while BDDevolverNumeroOrdenPedido matches numeroAutorizacionOP.
                BD.accesoDatos.PrepararComando(CommandType.Text, "select numeroOrdenPedido from Pedido where codigoAutorizacionOP = @codigoAutorizacionOP");
                string[] parametro = { "codigoAutorizacionOP" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAutorizacionOP };
                BD.accesoDatos.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);
                resultado = BD.accesoDatos.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Counts every row of the given table for the authorization code, in any state. tabla is
        /// placed into the SQL text as given, so it must be a plain table name whose rows have a
        /// numeroAutorizacionOP column.
        /// </summary>
        public int BDDevolverCantidadEstadoTabla(string tabla, string codigoAutorizacion)
        {
            int resultado = -1;

            try
            {
                BD.accesoDatos.PrepararComando(CommandType.Text, "select count(*) cant from " + tabla + " where numeroAutorizacionOP =  @codigoAutorizacion");
                string[] parametro = { "codigoAutorizacion" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAutorizacion };
                BD.accesoDatos.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);

                resultado = Convert.ToInt32(BD.accesoDatos.ConsultaScalar());
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }

            return resultado;
        }


        /// <summary>
        /// Metodo que devuelve las Ordenes de Pedido Aceptadas
        /// </summary>
        /// <returns>Devuelve un Data Set con las Ordenes de Pedido Aceptadas</returns>
        public DataSet BDDevolverPedidoAceptadoMulti()
        {
            DataSet resultado = null;

            try
            {
                // The counterpart of BDDevolverPedidoAceptado for combined orders only
                // (multipedido = 1).
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from PedidoAceptado where estadoOrdenPedido != 'ACEPTADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 1");
                resultado = BD.accesoDatos.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo que devuelve las Ordenes de Pedido Despachadas
        /// </summary>
        /// <returns>Devuelve un Data Set con las Ordenes de Pedido Despachadas</returns>
        public DataSet BDDevolverPedidoDespachadoMulti()
        {
            DataSet resultado = null;

            try
            {
                // The counterpart of BDDevolverPedidoDespachado for combined orders only
                // (multipedido = 1).
                BD.accesoDatos.PrepararComando(CommandType.Text, "select * from PedidoDespachado where estadoOrdenPedido != 'DESPACHADO' AND estadoOrdenPedido != 'DESCARTADO' and multipedido = 1");
                resultado = BD.accesoDatos.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo que devuelve las Ordenes de Pedido Aceptadas
        /// </summary>
        /// <returns>Devuelve un Data Set con las Ordenes de Pedido Aceptadas</returns>
        public DataSet BDDevolverPedidoAceptadoMultiCodAuto(string codigoAutorizacion)
        {
            // Unlike the sibling lookups, this one never throws. On failure it logs to
            // BD.listaSucesos and returns an empty DataSet with no tables.
            DataSet resultado = new DataSet();

            try
            {
                // Returns at most one row for the code that is not yet ACEPTADO. Without ORDER BY,
                // which row that is stays unspecified. DESCARTADO rows are not excluded here,
                // unlike in BDDevolverPedidoAceptadoMulti.
                BD.accesoDatos1.PrepararComando(CommandType.Text, "select top(1) * from PedidoAceptado where estadoOrdenPedido != 'ACEPTADO' and numeroAutorizacionOP = @codigo");
                string[] parametro = { "codigo" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAutorizacion };
                BD.accesoDatos1.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);
                resultado = BD.accesoDatos1.ConsultaSelectDS();
            }
            catch
            {
                BD.listaSucesos.Add("Error leyendo pedidos aceptados");
            }

            return resultado;
        }

        /// <summary>
        /// Metodo que devuelve las Ordenes de Pedido Despachadas
        /// </summary>
        /// <returns>Devuelve un Data Set con las Ordenes de Pedido Despachadas</returns>
        public DataSet BDDevolverPedidoDespachadoMultiCodAuto(string codigoAutorizacion)
        {
            DataSet resultado = null;

            try
            {
                // Single-row lookup of a not-yet-DESPACHADO order for the code. DESCARTADO rows
                // still qualify.
                BD.accesoDatos1.PrepararComando(CommandType.Text, "select top(1) * from PedidoDespachado where estadoOrdenPedido != 'DESPACHADO' and numeroAutorizacionOP = @codigo");
                string[] parametro = { "codigo" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAutorizacion };
                BD.accesoDatos1.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);
                resultado = BD.accesoDatos1.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }


        /// <summary>
        /// Metodo que devuelve las Ordenes de Pedido Rechazadas
        /// </summary>
        /// <returns>Devuelve un Data Set con las Ordenes de Pedido Rechazadas</returns>
        public DataSet BDDevolverPedidoRechazadoMultiCodAuto(string codigoAutorizacion)
        {
            DataSet resultado = null;

            try
            {
                // Single-row lookup of a not-yet-RECHAZADO order for the code. DESCARTADO rows
                // still qualify.
                BD.accesoDatos1.PrepararComando(CommandType.Text, "select top(1) * from PedidoRechazado where estadoOrdenPedido != 'RECHAZADO' and numeroAutorizacionOP = @codigo");
                string[] parametro = { "codigo" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAutorizacion };
                BD.accesoDatos1.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);
                resultado = BD.accesoDatos1.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }


        /// <summary>
        /// Metodo que devuelve las Ordenes de Pedido Anuladas
        /// </summary>
        /// <returns>Devuelve un Data Set con las Ordenes de Pedido Anuladas</returns>
        public DataSet BDDevolverPedidoAnuladoMultiCodAuto(string codigoAutorizacion)
        {
            DataSet resultado = null;

            try
            {
                // Single-row lookup of a not-yet-ANULADO order for the code. DESCARTADO rows still
                // qualify.
                BD.accesoDatos1.PrepararComando(CommandType.Text, "select top(1) * from PedidoAnulado where estadoOrdenPedido <> 'ANULADO' and numeroAutorizacionOP = @codigo");
                string[] parametro = { "codigo" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAutorizacion };
                BD.accesoDatos1.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);
                resultado = BD.accesoDatos1.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }


        /// <summary>
        /// Metodo que devuelve la lista de los productos aceptados por codigo de orden pedido asociado
        /// </summary>
        /// <returns>Devuelve un Data Set con la lista de productos aceptados</returns>
        public DataSet BDDevolverProductosAceptadosMulti(string codigoAutorizacion)
        {
            DataSet resultado = null;
            try
            {
                // Volumes are totalled per product, and isnull turns an all-null group into 0. For
                // example, rows (A,10), (A,5) and (B,null) give A = 15 and B = 0. The columns are
                // aliased codigo and volumen in the returned DataSet.
                string sql = "select codigoProducto codigo, isnull(sum(volumen),0) volumen from ProductoAceptadoMulti where codigoAutorizacion = @codigo group by codigoProducto";
                BD.accesoDatos1.PrepararComando(CommandType.Text, sql);

                string[] parametro = { "codigo" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAutorizacion };
                BD.accesoDatos1.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);

                resultado = BD.accesoDatos1.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Metodo que devuelve la lista de productos despachados del macu = cod AUtorizacion
        /// </summary>
        /// <returns>Devuelve un Data Set con la lista de productos despachados</returns>
        public DataSet BDDevolverProductosDespachadosMulti(string codigoAutorizacion)
        {
            // Declared outside the try so the failing SQL text can be logged in the catch.
            string sql = "";
            DataSet resultado = null;

            try
            {

                // Sums dispatched volume per product across every order sharing the authorization
                // code and reports the largest API among them. For example, product A dispatched
                // as 100 at API 30.1 and 50 at API 31.0 comes back as volumen 150, api 31.0. No
                // state filter is applied to either table.
                sql = "select isnull(sum(p.volumen),0) volumen, p.codigoProducto codigo, max(p.API) api from productodespachado p inner join pedidodespachado d on d.numeroordenpedido = p.numeroordenpedido where d.numeroAutorizacionOP = @codigo group by p.codigoProducto";
                BD.accesoDatos.PrepararComando(CommandType.Text, sql);

                string[] parametro = { "codigo" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAutorizacion };
                BD.accesoDatos.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);

                resultado = BD.accesoDatos.ConsultaSelectDS();

                return resultado;
            }
            catch (System.Exception e)
            {
                BD.listaSucesos.Add("Error SQL: " + sql + "; Codigo Autorizacion: " + codigoAutorizacion);
                throw new System.Exception(e.Message);
            }
        }


        /// <summary>
        /// Counts orders under the code in state ENVIARX. Any failure yields 0, which cannot be
        /// told apart from having none.
        /// </summary>
        public int BDDevolverCantPedidosAceptadosXMulti(string codigoAutorizacion)
        {
            int resultado = 0;

            try
            {
                BD.accesoDatos1.PrepararComando(CommandType.Text, "select count(*) cant from pedidoAceptado where estadoOrdenPedido = 'ENVIARX' and numeroAutorizacionOP =  @codigo");
                string[] parametro = { "codigo" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAutorizacion };
                BD.accesoDatos1.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);

                resultado = Convert.ToInt32(BD.accesoDatos1.ConsultaScalar());
            }
            catch
            {
                resultado = 0;
            }

            return resultado;
        }

        /// <summary>
        /// Counts orders under the code in state ENVIAR1. Any failure yields 0, which cannot be
        /// told apart from having none.
        /// </summary>
        public int BDDevolverCantPedidosAceptados1Multi(string codigoAutorizacion)
        {
            int resultado = 0;

            try
            {
                BD.accesoDatos1.PrepararComando(CommandType.Text, "select count(*) cant from pedidoAceptado where estadoOrdenPedido = 'ENVIAR1' and numeroAutorizacionOP =  @codigo");
                string[] parametro = { "codigo" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAutorizacion };
                BD.accesoDatos1.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);

                resultado = Convert.ToInt32(BD.accesoDatos1.ConsultaScalar());
            }
            catch
            {
                resultado = 0;
            }

            return resultado;
        }


        /// <summary>
        /// Clears the combined product rows for one authorization code so the inserts can rebuild
        /// them without piling up. A null code is sent as DBNull, and under default ANSI_NULLS "=
        /// NULL" matches no row, so nothing is deleted. Returns true even when no row existed, and
        /// false on any exception, which is swallowed. It opens its own connection from
        /// BD.cadenaConexion instead of going through BD.accesoDatos1.
        /// </summary>
        public Boolean BDEliminarProductosMulti(string codigoAutorizacion)
        {
            Boolean resultado = false;
            try
            {
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand("delete from ProductoAceptadoMulti where codigoAutorizacion = @codigo", conn))
                    {
                        cmd.Parameters.AddWithValue("@codigo", (object)codigoAutorizacion ?? DBNull.Value);
                        cmd.ExecuteNonQuery();
                    }
                }
                resultado = true;
            }
            catch
            {
                resultado = false;
            }
            return resultado;
        }



        /// <summary>
        /// Appends one row per product to ProductoAceptadoMulti, summing volumenSugerido from
        /// producto across every order under this authorization code in state ENVIAR1 or ENVIARX.
        /// Nothing is removed first, so running it twice doubles each product's total as read by
        /// BDDevolverProductosAceptadosMulti; call BDEliminarProductosMulti before rebuilding.
        /// Returns 1 on success and 0 on any failure, which is only logged to BD.listaSucesos.
        /// </summary>
        public int BDInsertarProductosMultiENVIARX1(string codigoAutorizacion)
        {
            int resultado = 0;
            try
            {
                string sql = "INSERT INTO [ProductoAceptadoMulti]" +
                " ([codigoAutorizacion]" +
                " ,[codigoProducto]" +
                " ,[volumen])" +
                " select @codigo, p.codigoProducto codigo, isnull(sum(p.volumenSugerido),0) volumen from producto p inner join pedidoaceptado a on a.numeroordenpedido = p.numeroordenpedido where a.numeroAutorizacionOP = @codigo and (a.estadoOrdenPedido = 'ENVIAR1' or a.estadoOrdenPedido = 'ENVIARX')  group by p.codigoProducto";
                BD.accesoDatos1.PrepararComando(CommandType.Text, sql);

                string[] parametro = { "codigo" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAutorizacion };
                BD.accesoDatos1.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);

                BD.accesoDatos1.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.inserción);

                resultado = 1;
            }
            catch
            {
                BD.listaSucesos.Add("Error en BDInsertarProductosMultiENVIARX1");
            }


            return resultado;
        }

        /// <summary>
        /// Same append pattern as BDInsertarProductosMultiENVIARX1, but it takes volumen from
        /// productoaceptado and only for orders in state ENVIAR. If both inserts run for one code,
        /// a product can get two rows, and the summing read adds them. For example, 300 from here
        /// plus 200 from the other comes back as 500.
        /// </summary>
        public int BDInsertarProductosMultiENVIAR(string codigoAutorizacion)
        {
            int resultado = 0;
            try
            {
                string sql = "INSERT INTO [ProductoAceptadoMulti]" +
                " ([codigoAutorizacion]" +
                " ,[codigoProducto]" +
                " ,[volumen])" +
                " select @codigo, p.codigoProducto codigo, isnull(sum(p.volumen),0) volumen from productoaceptado p inner join pedidoaceptado a on a.numeroordenpedido = p.numeroordenpedido where a.numeroAutorizacionOP = @codigo and a.estadoOrdenPedido = 'ENVIAR' group by p.codigoProducto ";
                BD.accesoDatos1.PrepararComando(CommandType.Text, sql);

                string[] parametro = { "codigo" };
                SqlDbType[] tipoParametro = { SqlDbType.VarChar };
                ParameterDirection[] direccionParametro = { ParameterDirection.Input };
                object[] valorParametro = { codigoAutorizacion };
                BD.accesoDatos1.LLenarParametrosComando(parametro, tipoParametro, direccionParametro, valorParametro, 1);

                BD.accesoDatos1.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.inserción);

                resultado = 1;
            }
            catch
            {
                BD.listaSucesos.Add("Error en método: BDInsertarProductosMultiENVIAR");
            }


            return resultado;
        }

        #endregion
    }
}
