/*
 * Sends one manifest to the Service web proxy: the constructor builds the proxy with a
 * caller-chosen timeout, then consumirWebServices reads the shared BDPrev fields, logs to
 * BD.listaSucesos and returns the service reply or a local error text.
 */
using System;
using VelvaTro.ServicioWebPrevisora;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Net.Security;

namespace VelvaTro
{
    public class ClaseWSPrevisora
    {
        public VelvaTro.ServicioWebPrevisora.Service OPServicePrev { get { return servicePrevisoraWS; } }
        private string mensajeError;
        public string MensajeError { get { return mensajeError; } set { mensajeError=value;} }

        private Service servicePrevisoraWS = null;

        public ClaseWSPrevisora(int TiempoEspera)
        {
            servicePrevisoraWS = new Service();
            servicePrevisoraWS.Timeout = TiempoEspera;
           
        }


        /// <summary>
        /// Matches the RemoteCertificateValidationCallback signature and accepts a server
        /// certificate only when no SSL policy errors were reported.
        /// </summary>
        public static bool ValidateServerCertificate(
        object sender,
        X509Certificate certificate,
        X509Chain chain,
        SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        

        public string consumirWebServices()
        {
            

           string  respuesta="";
           string manifiestoDescripcion = "";

            try
            {
                // Joins the key with hyphens, e.g. region "05", empresa "12", manifiestoEnvio
                // "300" gives "05-12-300".
                manifiestoDescripcion=BDPrev.region + "-" + BDPrev.empresa + "-" + BDPrev.manifiestoEnvio;
                                
                BD.listaSucesos.Add("Manifiesto enviado: " + manifiestoDescripcion);


                string oficina, tipoManifiesto, placa, user, passwd;
                
                // Office and manifest type are fixed for every call.
                oficina = "001";

                tipoManifiesto = "J";
                
                

                placa = BDPrev.placa;
                user = BDPrev.usuario;
                passwd = BDPrev.password;

                // The password is read but left out of the log entry.
                BD.listaSucesos.Add("Otros datos: Placa: " + placa + " Usuario: " + user);
              
                respuesta = servicePrevisoraWS.Manifiesto_Insercion(oficina, manifiestoDescripcion, tipoManifiesto, placa,user, passwd);
                    

                

            }
            catch (Exception Ex)
            {
                // Exceptions become a returned string, so callers must inspect the text to tell a
                // local failure from a service reply.
                respuesta = "Error local enviando: " + Ex.Message;
            }

            return respuesta;

        }
    }
}
