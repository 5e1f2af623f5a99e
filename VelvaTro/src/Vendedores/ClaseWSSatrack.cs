using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Vendedores.ServicioWebSatrack;
using System.Data;
using System.Data.SqlClient;

namespace Vendedores
{
    /// <summary>
    /// Wraps the WSControlTrafico proxy and its timeout.
    /// </summary>
    public class ClaseWSSatrack
    {
        /// <summary>
        /// Mensaje de Error
        /// </summary>
        private string mensajeError;

        /// <summary>
        /// Objeto de Conexion al Web Service de OP
        /// </summary>
        private WSControlTrafico serviceSatrackWS = null;

        public ClaseWSSatrack(int TiempoEspera)
        {

            serviceSatrackWS = new WSControlTrafico();
            // The timeout is in milliseconds, so the 60000 passed by AgenteSatrack gives 60
            // seconds.
            serviceSatrackWS.Timeout = TiempoEspera;
        }

        /// <summary>
        /// Objeto De Servicio OP
        /// </summary>
        public WSControlTrafico OPServiceSatrack
        {
            get
            {
                return serviceSatrackWS;
            }
        }

        /// <summary>
        /// Manejo de Mensaje de Error
        /// </summary>
        public string MensajeError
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
        /// Funcion para el Control de la Certificacion.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts the certificate only when there are no SSL policy errors.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Metodo de Consumo de Web Services Satrack
        /// </summary>
        public DataSet consumirWebServices(string placa, string codInt)
        {
            // On any exception an empty DataSet is returned, which AgenteSatrack.enviar records as
            // code "0". The message goes to both BD.listaSucesos and BDSatrack.listaResp, so
            // listaResp must already exist.
            DataSet resultado = new DataSet();
            string resp = "";
            try
            {
                string tipoItinerario = "AAA";
                string estado = "AAA";
                int cantEventos = 0;
                int cantRmk = 0;
                string tmlJson = "";

                resultado = serviceSatrackWS.AgregarItinerario(placa, codInt, tipoItinerario, estado, cantEventos, cantRmk, tmlJson);
            }
            catch (Exception ex)
            {
                resp = "Error conectando con el Web Services de Satrack: " + ex.Message;
                BD.listaSucesos.Add(resp);
                BDSatrack.listaResp.Add(resp);
            }

            return resultado;
        }
    }
}
