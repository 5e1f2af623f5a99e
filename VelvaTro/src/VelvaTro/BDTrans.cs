/*
 * Manages the ws_config settings and the ws_log table. leerConfig loads the single config row into
 * BD's shared statics and this class's credentials, derives ambiente and a minimum retry count,
 * and logs required values that are missing; guardarConfig writes part of this back. GuardarLog
 * inserts one ws_log row and serves as the error sink for most methods here. eliminarLogViejoMax
 * uses cantidad_Log and maxID_Log to trim ws_log once it passes 60,000 rows. leerDatosCalvidor and
 * leerDatos_Terceros collapse the first row of a query into one comma-joined string.
 */
using System;
using System.Collections;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using VelvaTro;

namespace VelvaTro
{
    class BDTrans
    {

        /// <summary>
        /// S until leerConfig finds simulacion off and switches it to R; no method here sets it
        /// back to S.
        /// </summary>
        public static string ambiente = "S";
        public static string usuario = "";
        public static string password = "";
        public static string nit_empresa = "";
        public static ArrayList lista_variables = null;
        /// <summary>
        /// Holds the list last returned by leerDatos_Terceros.
        /// </summary>
        public static ArrayList lista_datos = null;
        /// <summary>
        /// Copy of BD.cantIntentosMax taken right after leerConfig clamps it, kept apart from the
        /// shared BD value.
        /// </summary>
        public static int cantIntentosMaxOrig = 0;
        /// <summary>
        /// Not changed by eliminarLogViejoMax, whose local variable of the same name hides it.
        /// </summary>
        public static bool eliminadoLog = false;


        //Esta rutina lee datos especificos de una tabla de calvidor y devuelve como resultado en una lista los valores
        public static ArrayList leerDatosCalvidor(string tabla, string select, int cant)
        {
            string sql = "";
            ArrayList lista = new ArrayList();
            try
            {

                //conectarse a la BD lógica y captura los datos que interesan 
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    conn.Open();

                    // select and tabla are inserted as raw text, so select must list at least cant
                    // columns in the wanted order.
                    sql = "select " + select + " from " + tabla + " ";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.CommandType = CommandType.Text;
                    SqlDataReader dr = cmd.ExecuteReader();

                    // Only the first row is read. With no row the list comes back empty, so it
                    // holds at most one string.
                    if (dr.Read())
                    {
                        string valor = "";

                        // A cant larger than the number of selected columns throws
                        // IndexOutOfRangeException. That is logged and the list comes back empty.
                        for (int cont = 0; cont < cant; cont++)
                        {
                            // The separator is added only once valor is non-empty, so leading
                            // empty values vanish while later ones keep their slot. Values "",
                            // "A", "", "B" give "A,,B".
                            if (valor.Length > 0)
                                valor += ",";

                            string valor2 = dr[cont].ToString();
                            // Commas inside values are stripped so every comma in the result is a
                            // separator: "1,5" becomes "15".
                            valor2 = valor2.Replace(",", "");
                            valor += valor2;
                        }

                        lista.Add(valor);
                    }
                }

            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error leyendo datos de Calvidor: " + ex.Message);
                GuardarLog("ERROR", "", "", "Error leyendo datos de Calvidor. Tabla: " + tabla + "Message: " + ex.Message, false, sql);
            }

            return lista;
        }


        //Leer tabla de configuración
        public static int leerConfig()
        {
            int leerConfig = 0;
            string sql = "";
            try
            {

                //Captura los datos que interesan 
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    conn.Open();

                    //TRUE=Si FALSE=No
                    sql = "select * from ws_config";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.CommandType = CommandType.Text;
                    SqlDataReader dr = cmd.ExecuteReader();

                    if (dr.Read())
                    {
                        BD.cantIntentosMax = (int)dr["cantIntentos"];
                        BD.tiempoAutoregulado = (Boolean)dr["tiempo_auto"];
                        BD.tiempoEnvio = (Decimal)dr["tiempo_envio"];
                        BD.simulacion = (Boolean)dr["simulacion"];
                        BD.versionCalvidor = dr["version"].ToString();
                        BD.licencia = dr["licencia"].ToString();
                        BD.aplicacion = dr["aplicacion"].ToString();
                        usuario = dr["usuario"].ToString().Trim();
                        password = dr["password"].ToString().Trim();
                        nit_empresa = dr["nit_empresa"].ToString().Trim();

                        leerConfig = 1;
                    }
                }

                // Runs even when no config row was found, using whatever BD.simulacion already
                // holds.
                if (BD.simulacion == false)
                    ambiente = "R";

                // A zero or negative retry limit is raised to 1.
                if (BD.cantIntentosMax <= 0)
                    BD.cantIntentosMax = 1;

                cantIntentosMaxOrig = BD.cantIntentosMax;

                // Only aplicacion, version, usuario and password are checked. Missing ones are
                // joined into one message and logged as CONFIG, but the return value stays 1 when
                // the row was read.
                string error = "";
                if (BD.aplicacion == "")
                    error += "No está configurada la aplicacion en la BD. ";

                if (BD.versionCalvidor == "")
                    error += "No está configurada la version de Calvidor en la BD. ";

                if (usuario == "")
                    error += "No está configurado el usuario en la BD. ";

                if (password == "")
                    error += "No está configurado el password en la BD. ";

                if (error != "")
                {
                    GuardarLog("CONFIG", "", "", error, false);
                    BD.listaSucesos.Add(error);
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error Leer config en BD: " + ex.Message);
                GuardarLog("ERROR", "", "", "Message: " + ex.Message, false, sql);
            }

            return leerConfig;
        }

        public static bool guardarConfig()
        {
            bool guardarCond = false;
            string sql = "";
            string piAuto = "0";
            if (BD.tiempoAutoregulado == true)
                piAuto = "1";

            string psimulacion = "0";
            if (BD.simulacion == true)
                psimulacion = "1";

            try
            {
                // Apostrophes in the credentials are doubled to keep each one a single literal,
                // and tiempoEnvio is written with a dot as decimal separator. Only simulacion,
                // usuario, password, tiempo_auto, tiempo_envio and cantIntentos are written, with
                // no WHERE, so every ws_config row changes.
                sql = "update ws_config set simulacion = " + psimulacion + ",  usuario = '" + (usuario ?? "").Replace("'", "''") + "',  password = '" + (password ?? "").Replace("'", "''") + "', tiempo_auto = " + piAuto + ",  tiempo_envio = " + Convert.ToString(BD.tiempoEnvio, System.Globalization.CultureInfo.InvariantCulture) + ", cantIntentos = " + Convert.ToString(BD.cantIntentosMax);

                if (BD.ejecutarSQL(sql))
                    guardarCond = true;
            }
            catch
            {
            }

            // Exceptions are swallowed, so false covers both a failed execution and a thrown
            // error.
            return guardarCond;
        }


        //Devuelve la cantidad de registros de ws_log
        public static int cantidad_Log()
        {
            int cant = 0;
            string sql = "";
            try
            {
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    conn.Open();

                    sql = "select count(*) cant from ws_log";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.CommandType = CommandType.Text;
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        // count(*) comes back as a SQL int, so the direct cast to int holds.
                        cant = (int)dr["cant"];
                    }
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error Leer max id en ws_log: " + ex.Message);
                GuardarLog("ERROR", "", "", "Message: " + ex.Message, false, sql);
            }

            return cant;
        }

        public static long maxID_Log()
        {
            long maxID = 0;
            string sql = "";
            try
            {
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    conn.Open();

                    sql = "select max(id) id from ws_log";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.CommandType = CommandType.Text;
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        // On an empty table max(id) is NULL. Convert.ToInt64 then throws, which is
                        // caught and leaves 0.
                        maxID = Convert.ToInt64(dr["id"]);
                    }
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error Leer max id en ws_log: " + ex.Message);
                GuardarLog("ERROR", "", "", "Message: " + ex.Message, false, sql);
            }

            return maxID;
        }


        public static bool eliminarLogViejoMax()
        {
            // Ends as the result of the last delete only. It stays false when the table has 60,000
            // rows or fewer.
            bool eliminadoLog = false;
            string sql = "";
            try
            {

                //revisar cuantos registros tiene la tabla ws_log; si son mas de 60.000 se eliminan los viejos
                int cantTotal = cantidad_Log();

                //Captura el ID maximo de la tabla ws_log
                if (cantTotal > 60000)
                {
                    long tope = maxID_Log();
                    // Worked example with 70,000 rows and max id 100,000: tope becomes 80,000, and
                    // rows with proceso = 1 below it are deleted first.
                    tope = tope - 20000;

                    sql = "delete from ws_log where id < " + tope.ToString() + " and proceso = 1";
                    eliminadoLog = BD.ejecutarSQL(sql);
                    if (eliminadoLog == true)
                        BD.listaSucesos.Add("Eliminado ws_log para registros OK con ID menor a " + Convert.ToString(tope));
                    else
                        BD.listaSucesos.Add("Error Eliminado ws_log para registros OK con ID menor a " + Convert.ToString(tope));

                    // The second cut lies 50,000 below the max id (50,000 in the example), and
                    // there rows go regardless of proceso. Unprocessed rows therefore survive
                    // longer than processed ones.
                    tope = tope - 30000;
                    //Borrar registros con ID menor, sin importar si proceso=1
                    sql = "delete from ws_log where id < " + tope.ToString();
                    // This result overwrites the first delete's, so the return value reflects only
                    // this statement.
                    eliminadoLog = BD.ejecutarSQL(sql);

                }
            }
            catch (Exception)
            {
                BD.listaSucesos.Add("Error eliminado log viejo para max ID: ");
            }

            return eliminadoLog;
        }

        //con el parametro proceso determina si debe marcar o no ya como enviado a Calvidor
        public static void GuardarLog(string tipoLog, string xml_enviado, string xml_recibido, string detalle, Boolean proceso, string sql = "", int id_proceso = 0, string llave = "", string cod_error = "")
        {
            // Stored as 1 or 0 in the proceso column, which eliminarLogViejoMax uses to delete
            // processed rows sooner.
            string dproceso = "0";

            if (proceso == true)
                dproceso = "1";


            // These replacements run before the try, so a null detail, xml_enviado, xml_recibido,
            // sql, llave or cod_error throws to the caller. Apostrophes become double quotes in
            // the text fields and are removed from the rest, so each value fits inside a
            // single-quoted literal.
            detalle = detalle.Replace("'", "\"");
            xml_enviado = xml_enviado.Replace("'", "\"");
            xml_recibido = xml_recibido.Replace("'", "\"");
            // The incoming sql text is what goes into the sql column; the variable is then reused
            // for the insert statement itself.
            sql = sql.Replace("'", "");
            llave = llave.Replace("'", "");
            cod_error = cod_error.Replace("'", "");

            // fecha uses the current culture's date format. The fch column receives the
            // ClassUtil.devolverFechaEntero value unquoted.
            string fecha = DateTime.Now.ToString();
            DateTime fch = DateTime.Today;
            string iFecha = ClassUtil.devolverFechaEntero(fch);
            try
            {
                int versionPrograma = ClassUtil.versionPrograma_Control();

                // Program versions below 6 insert without the fch column; 6 and above include it.
                if (versionPrograma < 6)
                    sql = "insert into ws_log (tipo_log, fecha, xml_enviado, xml_recibido, detalle, proceso, sql, id_proceso, llave, cod_error) values('" + tipoLog.ToUpper().Trim() + "', '" + fecha + "', '" + xml_enviado + "', '" + xml_recibido + "', '" + detalle + "', " + dproceso + ", '" + sql + "', " + id_proceso.ToString() + ",'" + llave + "', '" + cod_error + "')";
                else
                    sql = "insert into ws_log (tipo_log, fecha, xml_enviado, xml_recibido, detalle, proceso, sql, id_proceso, llave, cod_error, fch) values('" + tipoLog.ToUpper().Trim() + "', '" + fecha + "', '" + xml_enviado + "', '" + xml_recibido + "', '" + detalle + "', " + dproceso + ", '" + sql + "', " + id_proceso.ToString() + ",'" + llave + "', '" + cod_error + "'," + iFecha + ")";


                // A failed insert is only reported in BD.listaSucesos, never retried or thrown.
                // GuardarLog does not call itself, so a logging failure cannot recurse.
                bool respEjec = BD.ejecutarSQL(sql);
                if (respEjec == false)
                {
                    BD.listaSucesos.Add("Error guardando ws_log: " + sql);
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error general guardando ws_log: " + ex.Message);
            }
        }

        public static ArrayList leerDatos_Terceros(string select, ArrayList lista_var)
        {
            // Both shared lists are reset first, and lista_datos is reassigned at the end even
            // after an error.
            lista_variables = null;
            lista_datos = null;

            // lista_var is used only for its count, the number of columns to read. This line sits
            // outside the try, so a null list throws to the caller.
            int cant_reg = lista_var.Count;
            string sql = "";
            ArrayList lista = new ArrayList();

            try
            {

                //conectarse a la BD lógica y captura los datos que interesan 
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    conn.Open();

                    sql = "select " + select + " from terceros ";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.CommandType = CommandType.Text;
                    SqlDataReader dr = cmd.ExecuteReader();

                    if (dr.Read())
                    {
                        string valor = "";

                        for (int cont = 0; cont < cant_reg; cont++)
                        {
                            string valor2 = dr[cont].ToString();
                            valor2 = valor2.Replace(",", "");

                            // Unlike leerDatosCalvidor, empty values are skipped entirely: "X",
                            // "", "Y" gives "X,Y", so positions in the result need not match
                            // column positions.
                            if (valor2 != "")
                            {
                                if (valor.Length > 0)
                                    valor += ",";

                                valor += valor2;
                            }
                        }
                        lista.Add(valor);
                    }
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error leyendo datos de Calvidor: " + ex.Message);
                GuardarLog("ERROR", "", "", "Error leyendo datos de Calvidor. Message: " + ex.Message, false, sql);
            }

            // The returned list is the same instance kept in lista_datos; it is empty when no row
            // was read or an error occurred.
            lista_datos = lista;
            return lista_datos;
        }
    }

}
