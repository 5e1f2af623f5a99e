/*
 * Holds the program's shared state in static fields, with helpers for configuration, database
 * access, logging and a machine-bound license check. leerConfigXML reads config.xml into the
 * connection fields and builds cadenaConexion, which ejecutarSQL, leerDatosTabla and
 * GuardarLogPrev then use. modificarConfigXMLBD and the Conexion.txt reader and writer rebuild the
 * same string, and each copies it to Errores.cadenaConexion. Failures in the configuration, SQL
 * and connection-file readers are caught and appended to listaSucesos, so that list must be
 * assigned before they run; guardarSucesos and guardarLogDiario flush listaSucesos and listaLog to
 * text files and reset them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SqlServer2005AccesoDatos;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Security.Cryptography;
using System.Net.Mail;
using System.Net.NetworkInformation;
using Microsoft.Win32;

public class BD
{
    /// <summary>
    /// Both data-access objects are created once when the class is first used and are shared by
    /// every caller, since all members of BD are static.
    /// </summary>
    public static SqlServerAccesoDatos accesoDatos = new SqlServerAccesoDatos();
    //uso en conexion a tabla tiempo_respuestas
    public static SqlServerAccesoDatos accesoDatos1 = new SqlServerAccesoDatos();
    /// <summary>
    /// leerConfigXML stores this in upper case and modificarConfigXML writes it back in lower case;
    /// ejecutarSQL also uses it as the transaction name.
    /// </summary>
    public static string aplicacion = "";            // repdoc o sicom

    public static string cadenaConexion = "";        // Cadena o secuencia de conexion a

    public static string servidorBD = "";                // Nombre  del servidor donde esta instalada SQL-SERVER
    public static string nombreBD = "";                  // Nombre de la Base de Datos de la aplicacion
    public static string usuarioBD = "";                 // Usuario DBO de SQL-SERVER
    public static string passwordBD = "";
    /// <summary>
    /// Kept as the text "0" or "1" rather than a bool; leerConfigXML sets it to "1" when
    /// config_bd/encriptada is "1" and never sets it back.
    /// </summary>
    public static string passwordBDEncriptada = "0";
    public static int cantPedidosEnviar = 0;
    public static string respuestaEnvioSicom = "";
    public static int multipedido = 0;
    public static int cantIntentosMax = 0;
    /// <summary>
    /// Starts at 2000.
    /// </summary>
    public static decimal tiempoEnvio = 2 * 1000;
    public static bool aumentarTiempoEnvio = false;
    public static bool tiempoAutoregulado = false;
    public static int cantProcesando = 0;
    public static bool simulacion = true;
    public static string versionCalvidor = "";
    public static string licencia = "";
    public static bool appOculta = true;
    public static string mensajeRespuesta = "";
    public static bool habilitadoEnvio = false;
    public static bool cerrarAlTerminar = false;
    public static string formatoFecha = "";
    public static string passwordUsuario = "";
    /// <summary>
    /// Starts null and must be assigned a list before any method here that adds a message runs;
    /// otherwise the Add call throws, even from inside a catch block.
    /// </summary>
    public static List<string> listaSucesos = null;
    public static List<string> logDetallado = null;
    public static List<string> listaSQL = null;
    public static bool envioWSError = false;
    public static int versionApp = 0;             // versión del programa (frmAgentes)

    // sicom: multipedidos (AgentesMultipedido)
    public static int idMultipedidoUltimo = 0;
    /// <summary>
    /// Starts null; guardarLogDiario replaces it with an empty list after each flush, including the
    /// first.
    /// </summary>
    public static List<string> listaLog = null;

    /// <summary>
    /// Appends every queued listaLog entry to a file named for today's day, month and year, each
    /// line stamped with the current time, then empties the queue.
    /// </summary>
    public static void guardarLogDiario()
    {
        try
        {
            // The file is opened in append mode, so repeated calls on the same day add to one
            // file, and it lives in the current working directory rather than the startup folder.
            StreamWriter sw = new StreamWriter(Environment.CurrentDirectory + "\\logDiario(" + DateTime.Today.Day.ToString() + "_" + DateTime.Today.Month.ToString() + "_" + DateTime.Today.Year.ToString() + ").txt", true);
            for (int i = 0; i < listaLog.Count; i++)
                sw.WriteLine(String.Format("{0:dd/MM/yyyy HH:mm:ss}", DateTime.Now) + " " + listaLog[i]);
            sw.Close();
        }
        catch
        { }
        // Runs even when writing failed, so entries that were not written are dropped; a null
        // listaLog also ends up as an empty list here.
        listaLog = new List<string>();
    }

    // repdoc: documentos (listas, selección de FormDocumentosPrincipal/FormLogEnvio que lee FormDocumentos)
    public static string nombreIcono = "";
    /// <summary>
    /// Shared tables that document forms fill and read; they start empty, not null.
    /// </summary>
    public static DataTable listaDoc = new DataTable(), listaComprob = new DataTable(), listaComprobEGR = new DataTable(), listaCia = new DataTable(), configComprobEGR = new DataTable();
    public static string codigoCompEGR = "", fechaIni = "", fechaFin = "", idCia = "", idCliente = "", tipoDoc = "", nombreFormato = "", periodoNomina = "", mesNomina = "", rutaReportes = "";
    public static int numIni = 0, numFin = 0, posLista = 0;
    public static List<VelvaTro.Formula> formulasDelXML = new List<VelvaTro.Formula>();
    public static List<VelvaTro.Parametro> listaParametros = new List<VelvaTro.Parametro>();

    /// <summary>
    /// Loads root/config and root/config_bd from config.xml in the startup folder into the static
    /// fields, then builds cadenaConexion from the database values.
    /// </summary>
    public static void leerConfigXML()
    {
        XmlDocument xmlDoc = new XmlDocument();

        try
        {
            string path = Application.StartupPath + "\\config.xml";
            xmlDoc.Load(path);
            string valorElement="";
            // A missing required element makes SelectSingleNode return null and the InnerText call
            // throw, which skips every remaining step and goes to the outer catch.
            XmlNode nodoConfig = xmlDoc.SelectNodes("root/config").Item(0);

            valorElement = nodoConfig.SelectSingleNode("habilitadoEnvio").InnerText;
            // Only "1" sets the flag; any other value leaves it as it was, so a second call cannot
            // turn it off.
            if (valorElement == "1")
                habilitadoEnvio = true;

            valorElement = nodoConfig.SelectSingleNode("cerrar_al_terminar").InnerText;
            if (valorElement == "1")
                cerrarAlTerminar = true;

            // Upper-casing lets config.xml hold the name in any case; only REPDOC makes the window
            // visible.
            aplicacion = nodoConfig.SelectSingleNode("aplicacion").InnerText.ToUpper();
            if (aplicacion == "repdoc".ToUpper())
            {
                appOculta = false;
            }

            formatoFecha = "";
            // formato_fecha is optional: if it is missing the field stays empty instead of
            // aborting the whole read.
            try
            {
                valorElement = nodoConfig.SelectSingleNode("formato_fecha").InnerText;
                formatoFecha = valorElement;
            }
            catch { }

            // The user password is optional too; a missing element leaves passwordUsuario empty.
            try
            {
                passwordUsuario = "";
                valorElement = nodoConfig.SelectSingleNode("password").InnerText;
                passwordUsuario = Encript.Desencriptar(valorElement);
            }
            catch
            {
                passwordUsuario = "";
            }


            string cpassw="";
            nodoConfig = xmlDoc.SelectNodes("root/config_bd").Item(0);
            valorElement = nodoConfig.SelectSingleNode("encriptada").InnerText;

            // When encriptada is "1" the stored password is decoded; any other value means it is
            // taken as written.
            if (valorElement == "1")
            {
                passwordBDEncriptada = "1";
                cpassw = Encript.Desencriptar(nodoConfig.SelectSingleNode("password").InnerText);
                // An empty decode result is only reported; the empty password is still used to
                // build the connection string below.
                if (cpassw=="")
                    listaSucesos.Add("Error desencriptando la contraseña, verifique el valor.");
            }
            else
                cpassw=nodoConfig.SelectSingleNode("password").InnerText;

            passwordBD = cpassw;
            servidorBD = nodoConfig.SelectSingleNode("servidor").InnerText;
            usuarioBD = nodoConfig.SelectSingleNode("usuario").InnerText;
            nombreBD = nodoConfig.SelectSingleNode("bd").InnerText;
            // modificarConfigXMLBD builds the same string from the same fields, so both must
            // change together to keep connections consistent.
            SqlConnectionStringBuilder conexionSB = new SqlConnectionStringBuilder();
            conexionSB["Data Source"] = servidorBD;
            conexionSB["Persist Security info"] = true;
            conexionSB["User Id"] = usuarioBD;
            conexionSB["Password"] = passwordBD;
            conexionSB["Initial Catalog"] = nombreBD;
            // Connection timeout of 120 seconds; LeerFicheroConexion and SalvarFicheroConexion
            // leave the builder's default.
            conexionSB.ConnectTimeout = 120;
            cadenaConexion = conexionSB.ConnectionString;
            // Errores keeps its own copy of the string, so every place that changes cadenaConexion
            // also updates this one.
            Errores.cadenaConexion = cadenaConexion;
        }
        catch (Exception ex) 
        {
            string mensaje = ex.Message;
            listaSucesos.Add("Error leyendo config XML: " + mensaje);
            // Also tries to write the error to ws_log, which goes through ejecutarSQL with
            // whatever cadenaConexion holds at this point; a failure there is only added to
            // listaSucesos.
            GuardarLogPrev("Error leyendo config XML", ex.Message, false);
        }
    }

    /// <summary>
    /// Writes the current servidorBD, nombreBD, usuarioBD and passwordBD back into config.xml and
    /// rebuilds cadenaConexion from them; returns false on any failure.
    /// </summary>
    public static bool modificarConfigXMLBD()
    {
        XmlDocument xmlDoc = new XmlDocument();

        try
        {
            string path = Application.StartupPath + "\\config.xml";
            xmlDoc.Load(path);

            XmlElement documento = xmlDoc.DocumentElement;
            XmlNode nodoConfig = xmlDoc.SelectNodes("root/config_bd").Item(0);

            // A fresh config_bd element replaces the old one whole, so any child elements other
            // than the five written here are lost from the file.
            XmlElement mainConfigNode = xmlDoc.CreateElement("config_bd");
            XmlElement elemento = null;

            elemento = xmlDoc.CreateElement("servidor");
            elemento.InnerText = servidorBD;
            mainConfigNode.AppendChild(elemento);
            elemento = xmlDoc.CreateElement("bd");
            elemento.InnerText = nombreBD;
            mainConfigNode.AppendChild(elemento);
            elemento = xmlDoc.CreateElement("usuario");
            elemento.InnerText = usuarioBD;
            mainConfigNode.AppendChild(elemento);
            elemento = xmlDoc.CreateElement("password");

            // The password is always written encoded with encriptada set to "1", so a plain-text
            // password in the file becomes encoded after the first save.
            elemento.InnerText = Encript.Encriptar(passwordBD);
            mainConfigNode.AppendChild(elemento);
            elemento = xmlDoc.CreateElement("encriptada");
            elemento.InnerText = "1";
            mainConfigNode.AppendChild(elemento);
            // ReplaceChild on the document element requires config_bd to be a direct child of
            // root, which the root/config_bd selection above already assumes.
            documento.ReplaceChild(mainConfigNode, nodoConfig);

            // The connection string changes before Save, so if saving fails the method returns
            // false but cadenaConexion already holds the new values.
            SqlConnectionStringBuilder conexionSB = new SqlConnectionStringBuilder();
            conexionSB["Data Source"] = servidorBD;
            conexionSB["Persist Security info"] = true;
            conexionSB["User Id"] = usuarioBD;
            conexionSB["Password"] = passwordBD;
            conexionSB["Initial Catalog"] = nombreBD;
            conexionSB.ConnectTimeout = 120;
            cadenaConexion = conexionSB.ConnectionString;
            Errores.cadenaConexion = cadenaConexion;
            xmlDoc.Save(path);
            return true;
        }
        catch (Exception ex)
        {
            string mensaje = ex.Message;
            listaSucesos.Add("Error modificando config XML de BD: " + mensaje);
            GuardarLogPrev("Error modificando config XML de BD", ex.Message, false);
            return false;
        }
    }

    /// <summary>
    /// Writes aplicacion, the two flags, formato_fecha and the encoded user password back into
    /// root/config, replacing that element whole.
    /// </summary>
    public static bool modificarConfigXML()
    {
        XmlDocument xmlDoc = new XmlDocument();

        try
        {
            string path = Application.StartupPath + "\\config.xml";
            xmlDoc.Load(path);

            XmlElement documento = xmlDoc.DocumentElement;
            XmlNode nodoConfig = xmlDoc.SelectNodes("root/config").Item(0);

            XmlElement mainConfigNode = xmlDoc.CreateElement("config");
            XmlElement elemento = null;

            elemento = xmlDoc.CreateElement("aplicacion");
            // Stored lower case; leerConfigXML upper-cases it again on reading, so a round trip
            // keeps the REPDOC check working.
            elemento.InnerText = aplicacion.ToLower();
            mainConfigNode.AppendChild(elemento);

            string habilitada_envio = "0";
            if (habilitadoEnvio)
                habilitada_envio = "1";
            elemento = xmlDoc.CreateElement("habilitadoEnvio");
            elemento.InnerText = habilitada_envio;
            mainConfigNode.AppendChild(elemento);

            string cerrar_aplicacion_al_terminar = "0";
            if (cerrarAlTerminar)
                cerrar_aplicacion_al_terminar = "1";
            elemento = xmlDoc.CreateElement("cerrar_al_terminar");
            elemento.InnerText = cerrar_aplicacion_al_terminar;
            mainConfigNode.AppendChild(elemento);

            elemento = xmlDoc.CreateElement("formato_fecha");
            elemento.InnerText = formatoFecha;
            mainConfigNode.AppendChild(elemento);

            // Encoded with the same routine leerConfigXML uses to decode, so the round trip
            // returns the same text.
            elemento = xmlDoc.CreateElement("password");
            elemento.InnerText = Encript.Encriptar(passwordUsuario);
            mainConfigNode.AppendChild(elemento);

            documento.ReplaceChild(mainConfigNode, nodoConfig);

            xmlDoc.Save(path);
            return true;
        }
        catch (Exception ex)
        {
            string mensaje = ex.Message;
            listaSucesos.Add("Error modificando config XML de Config: " + mensaje);
            GuardarLogPrev("Error modificando config XML de Config", ex.Message, false);
            return false;
        }
    }

    /// <summary>
    /// Derives a key from the machine's network adapter addresses, hashes it with the application
    /// name and compares the hash with licencia; messages for obtaining a license are added to
    /// listaSucesos.
    /// </summary>
    public static bool VerificarLic(string aplicacion)
    {
        bool resultado = false;
        string macstr = "";
        string clavenueva = "";
        string llavelicrec = "";
        string problema = "No se encontró información de la licencia";
        string clavenuevaopcional = "";

        try
        {
            // The parameter aplicacion shadows the static field of the same name inside this
            // method.
            macstr = leerMACaddress();
            clavenueva = enmascararCadena(macstr);
            clavenuevaopcional = clavenueva;

            // clavenueva becomes the 32-character lower-case MD5 hex of "17" followed by the
            // masked address string.
            clavenueva = "17" + clavenueva;
            clavenueva = encristarmd5(clavenueva);

            if (licencia != "")
            {

                // The expected license is the MD5 of the lower-cased application name, clavenueva
                // and "1518", concatenated in that order.
                llavelicrec = aplicacion.ToLower();
                llavelicrec = llavelicrec +clavenueva + "1518";
                llavelicrec = encristarmd5(llavelicrec);

                // encristarmd5 already returns lower-case hex, so lower-casing licencia makes the
                // comparison ignore case.
                string base1 = licencia.ToLower();

                if (base1 == llavelicrec)
                {
                    resultado = true;
                    problema = "";
                }
                else
                {
                    // Clearing clavenueva here suppresses the key message at the end, so a wrong
                    // license reports only the masked string and the problem.
                    problema = "Licencia no válida.";
                    clavenueva = "";
                    listaSucesos.Add("Cadena opcional: " + clavenuevaopcional);
                }
            }
            else
            {
                // With no license, clavenueva stays set, so both the masked string and the key to
                // generate a license are logged.
                listaSucesos.Add("Cadena opcional: " + clavenuevaopcional);
            }
        }
        catch
        {
        }

        // problema starts as the no-license message and is cleared only on a match, so an
        // exception inside the try also reports it.
        if (problema != "")
            listaSucesos.Add(problema);

        if (!resultado && clavenueva != "")
        {
            //Para generar la licencia
            listaSucesos.Add("Llave para generar licencia: " + clavenueva);
        }

        return resultado;
    }

    /// <summary>
    /// Runs either one statement or, when sql is empty, every statement queued in listaSQL in
    /// order, all inside one transaction; returns true only after a commit.
    /// </summary>
    public static bool ejecutarSQL(string sql="")
    {
        bool resultado = false;
        int i = 0;
        string sql2 = "";
        try
        {
            SqlConnection conexion = new SqlConnection(cadenaConexion);
            using (conexion)
            {
                conexion.Open();
                SqlCommand cm = conexion.CreateCommand();
                // If any statement throws, Commit is never reached and disposing the connection
                // rolls back the open transaction, so a batch is applied either whole or not at
                // all.
                SqlTransaction transaccion = conexion.BeginTransaction(aplicacion);
                cm.Connection = conexion;
                cm.Transaction = transaccion;
                try
                {
                    // An empty sql with a null or empty listaSQL still commits an empty
                    // transaction and returns true.
                    if (sql == "")
                    {
                        if (listaSQL != null)
                        {
                            if (listaSQL.Count > 0)
                            {
                                // sql2 tracks the statement being run so the catch below can
                                // report which one failed.
                                for (i = 0; i < listaSQL.Count; i++)
                                {
                                    sql2 = listaSQL[i];
                                    cm.CommandText = sql2;
                                    cm.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                    else
                    { 
                        sql2 = sql;
                        cm.CommandText = sql;
                        cm.ExecuteNonQuery();                    
                    }
                    transaccion.Commit();
                    resultado = true;
                }
                catch (Exception ex)
                {
                    // Errors during the statements are reported here; the outer catch reports
                    // errors such as failing to open the connection.
                    listaSucesos.Add("Commit Exception Type: " + ex.GetType());
                    listaSucesos.Add("SQL: " + sql2);
                    listaSucesos.Add("Message: " + ex.Message);
                }
            }
        }
        catch (Exception ex)
        {
            // Here the statement logged is the sql argument, which is empty when a batch was being
            // run.
            listaSucesos.Add("Commit Exception Type: " + ex.GetType());
            listaSucesos.Add("Message: " + ex.Message);
            listaSucesos.Add("SQL: " + sql);
        }

        // Only a batch that was committed clears the list; a single statement leaves it queued.
        if (sql == "" && resultado)
            listaSQL = new List<string>();

        return resultado;
    }

    /// <summary>
    /// Inserts one row into ws_log with the current time, the two texts and a 0/1 flag built from
    /// proceso.
    /// </summary>
    public static void GuardarLogPrev(string respuesta, string detalle, bool proceso)
    {
        string query = "";
        string fechaActual = "";
        string procesoW="0";
        if (proceso)
            procesoW = "1";
        // Single quotes are removed because both texts are placed inside quoted literals in the
        // SQL string.
        detalle = detalle.Replace("'", "");
        respuesta = respuesta.Replace("'", "");
        // Parts are not zero-padded: a time of 9:07:04 becomes "9:7:4".
        fechaActual  = DateTime.Today.Day.ToString() + "/" + DateTime.Today.Month.ToString() + "/" + DateTime.Today.Year.ToString() + " " + DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ":" + DateTime.Now.Second.ToString();
        try
        {
            query = "insert into ws_log (fecha, respuesta, detalle, proceso) values('" + fechaActual + "', '" + respuesta + "', '" + detalle + "', " + procesoW + ")";            
            // A non-empty sql runs only this statement, so anything queued in listaSQL stays
            // queued; ejecutarSQL catches its own failures and reports them in listaSucesos.
            ejecutarSQL(query);
        }
        catch (Exception)
        {
            // ejecutarSQL does not rethrow, so this only runs if something outside it throws, such
            // as a null listaSucesos.
            listaSucesos.Add("Error SQL guardando log previsora: " + query);
        }
    }

    /* Función para leer un fichero encriptado, para obtener la cadena de conexión */
    public static void LeerFicheroConexion(ref string gestorBD, ref string servidor, ref string bd, ref string usuario, ref string contrasena)
    {
        // Reads the five length-prefixed fields written by SalvarFicheroConexion into the ref
        // arguments and builds cadenaConexion from them.
        try
        {
            // This path uses the current working directory, while config.xml is read from the
            // startup folder; the two can differ.
            using (FileStream fsEntrada = new FileStream(Environment.CurrentDirectory + "\\Conexion\\Conexion.txt", FileMode.Open, FileAccess.Read))
            {
                BinaryReader binLeer = new BinaryReader(fsEntrada);

                gestorBD = "";
                // Each field is one length byte followed by that many bytes, each stored as 255
                // minus the character code; so a field can hold at most 255 characters.
                byte longCadena = binLeer.ReadByte();
                for (int i = 0; i < longCadena; i++)
                    gestorBD += (char)(255 - binLeer.ReadByte());

                servidor = "";
                longCadena = binLeer.ReadByte();
                for (int i = 0; i < longCadena; i++)
                    servidor += (char)(255 - binLeer.ReadByte());

                bd = "";
                longCadena = binLeer.ReadByte();
                for (int i = 0; i < longCadena; i++)
                    bd += (char)(255 - binLeer.ReadByte());

                usuario = "";
                longCadena = binLeer.ReadByte();
                for (int i = 0; i < longCadena; i++)
                    usuario += (char)(255 - binLeer.ReadByte());

                contrasena = "";
                longCadena = binLeer.ReadByte();
                for (int i = 0; i < longCadena; i++)
                    contrasena += (char)(255 - binLeer.ReadByte());

                binLeer.Close(); fsEntrada.Close();
            }
            // Reached only if all five fields were read; a missing or short file jumps to the
            // catch, leaving cadenaConexion unchanged but any fields already read assigned.
            SqlConnectionStringBuilder conexionSB = new SqlConnectionStringBuilder();
            // Only the exact value SQLEXPRESS is appended as a named instance, giving
            // servidor\SQLEXPRESS; any other value uses the server name alone.
            if (gestorBD == "SQLEXPRESS")
                conexionSB["Data Source"] = servidor + "\\" + gestorBD;
            else
                conexionSB["Data Source"] = servidor;
            conexionSB["Persist Security info"] = true;
            conexionSB["User Id"] = usuario;
            conexionSB["Password"] = contrasena;
            conexionSB["Initial Catalog"] = bd;
            cadenaConexion = conexionSB.ConnectionString;
            Errores.cadenaConexion = cadenaConexion;
        }
        catch (Exception e)
        {
            // A missing file is only reported, so callers should check listaSucesos or
            // cadenaConexion rather than expect an exception.
            listaSucesos.Add("Error leyendo fichero conexion: " + e.Message);
        }
    }

    /* Función para salvar la conexion */
    public static void SalvarFicheroConexion(string gestorBD, string servidor, string bd, string usuario, string contrasena)
    {
        // FileMode.Create overwrites any existing file; there is no try/catch, so I/O errors,
        // including a missing Conexion folder, reach the caller.
        FileStream fsSalida = new FileStream(Environment.CurrentDirectory + "\\Conexion\\Conexion.txt", FileMode.Create);
        BinaryWriter binEscribir = new BinaryWriter(fsSalida);
        byte caracterEncriptado;
        //
        // Salva el gestor
        binEscribir.Write((byte)gestorBD.Length);
        // Lengths are cast to byte, so each field must stay within 255 characters, and characters
        // above code 255 keep only their low byte; for example 'A' (65) is written as 190.
        foreach (char c in gestorBD)
        {
            caracterEncriptado = (byte)(255 - (byte)c);
            binEscribir.Write(caracterEncriptado);
        }
        //
        // Salva el servidor
        binEscribir.Write((byte)servidor.Length);
        foreach (char c in servidor)
        {
            caracterEncriptado = (byte)(255 - (byte)c);
            binEscribir.Write(caracterEncriptado);
        }
        //
        // Salva la BD
        binEscribir.Write((byte)bd.Length);
        foreach (char c in bd)
        {
            caracterEncriptado = (byte)(255 - (byte)c);
            binEscribir.Write(caracterEncriptado);
        }
        //
        // Salva el usuario
        binEscribir.Write((byte)usuario.Length);
        foreach (char c in usuario)
        {
            caracterEncriptado = (byte)(255 - (byte)c);
            binEscribir.Write(caracterEncriptado);
        }
        //
        // Salva la contraseña
        binEscribir.Write((byte)contrasena.Length);
        foreach (char c in contrasena)
        {
            caracterEncriptado = (byte)(255 - (byte)c);
            binEscribir.Write(caracterEncriptado);
        }

        // The connection string is rebuilt exactly as LeerFicheroConexion does, so saving also
        // switches the running program to the new connection.
        binEscribir.Close(); fsSalida.Close();
        SqlConnectionStringBuilder conexionSB = new SqlConnectionStringBuilder();
        if (gestorBD == "SQLEXPRESS")
            conexionSB["Data Source"] = servidor + "\\" + gestorBD;
        else
            conexionSB["Data Source"] = servidor;
        conexionSB["Persist Security info"] = true;
        conexionSB["User Id"] = usuario;
        conexionSB["Password"] = contrasena;
        conexionSB["Initial Catalog"] = bd;
        cadenaConexion = conexionSB.ConnectionString;
        Errores.cadenaConexion = cadenaConexion;
    }

    /// <summary>
    /// Maps each character to 255 minus its low byte, so applying it twice returns the input for
    /// characters up to code 255: 'a' (97) becomes 158 and back to 97.
    /// </summary>
    public static string EncriptarDesencriptarCadena(string cadena)
    {
        string resp = "";
        byte codigoCaracter;

        foreach (char c in cadena)
        {
            codigoCaracter = (byte)(255 - (byte)c);
            resp += (char)codigoCaracter;
        }
        return resp;
    }

    /// <summary>
    /// Returns the MD5 of the input as 32 lower-case hex characters; VerificarLic depends on this
    /// exact format.
    /// </summary>
    public static string encristarmd5(string Value)
    {
        MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
        // ASCII encoding turns any non-ASCII character into '?', so different inputs that differ
        // only in such characters hash the same.
        byte[] data = System.Text.Encoding.ASCII.GetBytes(Value);
        data = x.ComputeHash(data);
        string ret = "";
        // "x2" already gives two lower-case digits per byte, so the ToLower call does not change
        // the result.
        for (int i = 0; i < data.Length; i++)
            ret += data[i].ToString("x2").ToLower();
        return ret;
    }

    /// <summary>
    /// Concatenates the physical addresses of all network interfaces as upper-case hex without
    /// separators, in the order the system lists them.
    /// </summary>
    public static string leerMACaddress()
    {
        string sMacAddress = "";
        try
        {
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            // Every adapter contributes, so adding, removing or reordering adapters changes the
            // string and therefore the license key.
            foreach (NetworkInterface adaptador in nics)
            {
                IPInterfaceProperties properties = adaptador.GetIPProperties();
                PhysicalAddress address = adaptador.GetPhysicalAddress();
                byte[] bytes = address.GetAddressBytes();
                for (int i = 0; i < bytes.Length; i++)
                {
                    // Interfaces without a physical address return no bytes and add nothing.
                    sMacAddress += bytes[i].ToString("X2");
                }
            }
        }
        catch (Exception e)
        {
            // The fixed fallback is used only if nothing was collected before the error; otherwise
            // the partial string is returned.
            if (sMacAddress == "")
                sMacAddress = "17011982";
            listaSucesos.Add("Error leyendo caracteristicas del equipo. " + e.Message);
        }

        return sMacAddress;
    }

    /// <summary>
    /// Replaces each character through a fixed substitution table and inserts extra digits after
    /// positions 2, 4 and 6, returning an empty string for empty input.
    /// </summary>
    public static string enmascararCadena(string cadena)
    {
        string cEnmascarada = "";
        string caracter = "";
        string caracterq = "";
        try
        {
            if (cadena != "")
            {
                for (int i = 0; i < cadena.Length; i++)
                {
                    // caracterq keeps the original character, so anything not in the table passes
                    // through with its original case.
                    caracter = cadena.Substring(i, 1);
                    caracterq = caracter;
                    // Matching is on the lower-cased character, so the upper-case hex from
                    // leerMACaddress hits the same entries as lower case.
                    caracter = caracter.ToLower();

                    if (caracter == "1")
                        caracterq = "3";
                    if (caracter == "2")
                        caracterq = "a";
                    if (caracter == "3")
                        caracterq = "2";
                    if (caracter == "4")
                        caracterq = "7";
                    if (caracter == "5")
                        caracterq = "6";
                    if (caracter == "6")
                        caracterq = "1";
                    if (caracter == "7")
                        caracterq = "0";
                    if (caracter == "8")
                        caracterq = "5";
                    if (caracter == "9")
                        caracterq = "4";
                    if (caracter == "0")
                        caracterq = "k";

                    if (caracter == "a")
                        caracterq = "9";
                    if (caracter == "b")
                        caracterq = "f";
                    if (caracter == "c")
                        caracterq = "e";
                    if (caracter == "d")
                        caracterq = "d";
                    if (caracter == "e")
                        caracterq = "i";
                    if (caracter == "f")
                        caracterq = "c";
                    if (caracter == "g")
                        caracterq = "b";
                    if (caracter == "h")
                        caracterq = "8";
                    if (caracter == "i")
                        caracterq = "q";
                    if (caracter == "j")
                        caracterq = "p";
                    if (caracter == "k")
                        caracterq = "o";
                    if (caracter == "l")
                        caracterq = "g";
                    if (caracter == "m")
                        caracterq = "h";
                    if (caracter == "o")
                        caracterq = "m";
                    if (caracter == "p")
                        caracterq = "s";
                    if (caracter == "q")
                        caracterq = "v";
                    if (caracter == "r")
                        caracterq = "z";
                    if (caracter == "s")
                        caracterq = "t";
                    if (caracter == "t")
                        caracterq = "r";

                    // Positions are zero-based, so a 12-character address gives 15 characters;
                    // inputs of 3, 5 or 7 characters get one, two or three extra digits.
                    if (i == 2)
                        caracterq = caracterq + "1";
                    if (i == 4)
                        caracterq = caracterq + "2";
                    if (i == 6)
                        caracterq = caracterq + "5";


                    cEnmascarada = cEnmascarada + caracterq;
                }
            }
        }
        catch
        {
            // On any error the input is returned unchanged instead of a partial result.
            cEnmascarada = cadena;
        }

        return cEnmascarada;
    }

    /// <summary>
    /// Runs a query and loads all rows into a new DataTable; tabla is used only to name the source
    /// in error messages.
    /// </summary>
    public static DataTable leerDatosTabla(string sql, string tabla="")
    {
        DataTable resultado = new DataTable();
        string mensaje="";
        try
        {
            // A blank query returns null rather than an empty table, so callers must check for
            // null before using the result.
            if (sql.Trim() != "")
            {
                SqlConnection conexion = new SqlConnection(cadenaConexion);
                using (conexion)
                {
                    conexion.Open();
                    SqlCommand comando = new SqlCommand(sql, conexion);
                    comando.CommandType = CommandType.Text;
                    SqlDataReader reader = comando.ExecuteReader();
                    // Load reads the whole result before the using block closes the connection.
                    resultado.Load(reader);
                }
            }
            else
            {
                resultado = null;
                mensaje = "Error: se está intentando ejecutar una consulta vacía para la " + tabla;
                listaSucesos.Add(mensaje);
            }
        }
        catch (Exception ex)
        {
            // Errors also return null, with the message and the full SQL added to listaSucesos.
            resultado = null;
            mensaje = "Error leyendo " + tabla + ". Error: " + ex.Message + "  SQL: " + sql;
            listaSucesos.Add(mensaje);
        }

        return resultado;
    }

    /// <summary>
    /// Writes listaSucesos as a new block at the top of a monthly log file in the current
    /// directory, keeping older lines below it, then empties the list.
    /// </summary>
    public static void guardarSucesos()
    {
        String path = "";
        try
        {
            path = "log(";

            #region formar path
            // One file per month and year, for example log(3_2024).txt for March 2024.
            path = path + DateTime.Today.Month.ToString() + "_" + DateTime.Today.Year.ToString() + ").txt";
            #endregion formar path

            // With nothing to report the file is not touched, but the list is still reset below.
            if (listaSucesos.Count > 0)
            {
                //*************************  Leer el log para actualizar si no se ha eliminado
                ArrayList lista = new ArrayList();
                try
                {
                    // The old content is read first because the StreamWriter below overwrites the
                    // file; a missing file simply leaves the old list empty.
                    StreamReader lectorLog = new StreamReader(Environment.CurrentDirectory + "\\" + path);
                    string dato = "";
                    while (dato != null)
                    {
                        dato = lectorLog.ReadLine();
                        if (dato != null)
                            lista.Add(dato);
                    }
                    lectorLog.Close();
                }
                catch (FileNotFoundException)
                {
                }
                //****************************************************************************
                // Volver a escribir el fichero
                //***************************************************************************
                using (StreamWriter sw = new StreamWriter(Environment.CurrentDirectory + "\\" + path))
                {

                    // The newest run is written first, so the file reads from most recent to
                    // oldest.
                    sw.WriteLine("  ");
                    sw.WriteLine("<---------------------> Ejecución Fecha: " + String.Format("{0:dd/MM/yyyy HH:mm:ss}", DateTime.Now) + " <-------------------------------->");
                    sw.WriteLine("   ");
                    if (listaSucesos.Count > 0)
                        for (int i = 0; i < listaSucesos.Count; i++)
                            sw.WriteLine(listaSucesos[i].ToString());
                    sw.WriteLine("   ");
                    sw.WriteLine("<-------------------> fin ejecución fecha " + DateTime.Now.ToString() + " <---------------------------------->   ");

                    int cantidadAnterior = 0;
                    if (lista.Count > 0)
                    {
                        cantidadAnterior = lista.Count;
                        // Once the old content reaches 20000 lines it is not copied back, so the
                        // file restarts with only the current block.
                        if (cantidadAnterior < 20000)
                        {
                            for (int i = 0; i < lista.Count; i++)
                                sw.WriteLine(lista[i].ToString());
                        }
                    }

                    sw.Flush();
                    sw.Close();
                }
            }

            // Skipped if an earlier step throws; a null listaSucesos throws at Count and so stays
            // null.
            listaSucesos = new List<string>();
        }
        catch
        { }
    }
}

/// <summary>
/// Config passwords use the same scheme as Conexion.txt (BD.EncriptarDesencriptarCadena, each
/// character to 255 - c), which is its own inverse.
/// </summary>
public static class Encript
{
    /// <summary>
    /// Same routine as Desencriptar, so encoding then decoding returns the original text.
    /// </summary>
    public static string Encriptar(string cadena)
    {
        return BD.EncriptarDesencriptarCadena(cadena);
    }

    /// <summary>
    /// Used by leerConfigXML for both the user and the database password.
    /// </summary>
    public static string Desencriptar(string cadena)
    {
        return BD.EncriptarDesencriptarCadena(cadena);
    }
}
