/*
 * Plain data holders for the email alarm feature, with no behavior of their own. email carries
 * everything needed for one send, AlarmaCl one alarm definition, and logAlarmaCl and
 * logAlarmaClProp one logged delivery each. emailClass holds the shared sender settings as static
 * fields. Each constructor only copies its arguments into public fields, so the objects stay
 * mutable after creation.
 */
using System;
using System.Windows.Forms;
using System.Net.Mail;
using System.Data.Odbc;

namespace VelvaTro
{
    /// <summary>
    /// Datos de envío de un email
    /// </summary>
    public class email
    {
        public string remitente = "";
        public string destinatario = "";
        public string nombreRemitente = "";
        public string servidor = "";
        public string usuario = "";
        public string pass = "";
        public string asunto = "";
        public string cuerpo = "";
        /// <summary>
        /// 25 is the standard SMTP port; the only constructor overwrites it, so this default never
        /// survives construction.
        /// </summary>
        public int puerto = 25;
        public bool html = false;
        public bool ssl = false;
        public string mensajeEnvioEmail = "";
        /// <summary>
        /// Arguments are not in field order: aMensaje comes before aDestino and aNombreRemitente,
        /// which come last, so positional calls must follow this signature rather than the field
        /// list.
        /// </summary>
        public email(string aRemitente, string aServidor, string aUsuario, string aPass, string aAsunto, string aCuerpo, int aPuerto, bool aHtml, bool aSSL, string aMensaje,  string aDestino, string aNombreRemitente)
        {
            remitente = aRemitente;
            servidor = aServidor;
            usuario = aUsuario;
            pass = aPass;
            asunto = aAsunto;
            cuerpo = aCuerpo;
            puerto = aPuerto;
            html = aHtml;
            ssl = aSSL;
            mensajeEnvioEmail = aMensaje; 
            destinatario = aDestino;
            nombreRemitente = aNombreRemitente;
        }
    }

    /// <summary>
    /// Clase alarma - Modelo de subdatos en AlarmasCL.xml
    /// </summary>
    public class AlarmaCl
    {
        public int id = 0;
        public string nombre = "";
        public int dias_aviso = 0;
        public string sql = "";
        public string sqlProp = "";
        public int dias_rep = 0;
        public int cant_rep = 0;
        public string asunto = "";
        public string encab = "";
        public string pie = "";
        public int columna_fecha = 0;
        public bool inactivo = false;

        /// <summary>
        /// The last parameter, sqlProp, comes after ainactivo although its field is declared right
        /// after sql; unlike the others it has no "a" prefix and is assigned through this.
        /// </summary>
        public AlarmaCl(int aid, string anombre, int adias_aviso, string asql, int adias_rep, int acant_rep, string aasunto, string aencab, string apie, int acolumna_fecha, bool ainactivo, string sqlProp)
        {
            id = aid;
            nombre = anombre;
            dias_aviso = adias_aviso;
            sql = asql;
            dias_rep = adias_rep;
            cant_rep = acant_rep;
            asunto = aasunto;
            encab = aencab;
            pie = apie;
            columna_fecha = acolumna_fecha;
            inactivo = ainactivo;
            this.sqlProp = sqlProp;
        }
    }

    /// <summary>
    /// Clase logAlarma - Modelo de subdatos en logAlarmasCL.xml
    /// </summary>
    public class logAlarmaCl
    {
        public DateTime fecha;
        public int id = 0;
        public int id_alarma = 0;
        public int id_dest = 0;
        public int cant_rep = 0;
        public string error = "";
        public bool inactivo = false;
        public bool enviado = false;
        public int cant_intentos = 0;      
     

        /// <summary>
        /// aenviado comes before aerror here, the reverse of the field declarations, so positional
        /// calls must follow this signature.
        /// </summary>
        public logAlarmaCl(int aid, int aid_alarma, int aid_dest, DateTime afecha, int acant_rep, bool aenviado, string aerror, bool ainactivo, int acant_intentos)
        {
            id = aid;
            id_alarma = aid_alarma;
            id_dest = aid_dest;
            fecha = afecha;
            cant_rep = acant_rep;
            error = aerror;
            enviado = aenviado;        
            inactivo = ainactivo;
            cant_intentos = acant_intentos;
        }
    }

    public class logAlarmaClProp
    {
        public DateTime fecha;
        public int id = 0;
        public int id_alarma = 0;        
        /// <summary>
        /// Unlike id_dest in logAlarmaCl, the recipient here is identified by a string id and
        /// carries its own name and email address.
        /// </summary>
        public string id_prop = "";
        public string nombre_prop = "";
        public string email_prop = "";
        public int cant_rep = 0;
        public string error = "";
        public bool inactivo = false;
        public bool enviado = false;
        public int cant_intentos = 0;        

        /// <summary>
        /// Same argument order as logAlarmaCl, with the three recipient fields inserted after
        /// aid_alarma.
        /// </summary>
        public logAlarmaClProp(int aid, int aid_alarma, string aid_prop, string anombre_prop, string aemail_prop, DateTime afecha, int acant_rep, bool aenviado, string aerror, bool ainactivo, int acant_intentos)
        {
            id = aid;
            id_alarma = aid_alarma;
            id_prop = aid_prop;
            nombre_prop = anombre_prop;
            email_prop = aemail_prop;
            fecha = afecha;
            cant_rep = acant_rep;
            error = aerror;
            enviado = aenviado;
            inactivo = ainactivo;
            cant_intentos = acant_intentos;

        }


    }

    /// <summary>
    /// Configuración de MiniApp de alarmas por email
    /// </summary>
    public static class emailClass
    {
        public static string remitente = "";
        public static string nombre_remitente = "";
        public static string servidor = "";
        public static string usuario = "";
        public static string pass = "";
        public static string asunto = "";
        public static string cuerpo = "";
        /// <summary>
        /// Static values shared by the whole process, so a change affects every later reader; 25 is
        /// the standard SMTP port.
        /// </summary>
        public static int puerto = 25;
        public static bool html = false;
        public static bool ssl = false;
        public static string mensajeEnvioEmail = "";       
        
    }
}
