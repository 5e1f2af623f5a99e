/*
 * Reads and writes the settings and data used by the Satrack send cycle. leerConfig copies the
 * first ws_config row into static fields on BD and this class, and guardarConfig writes the
 * current values back. leerDatosCalvidor selects the manifests that are still pending, and
 * actualizarRespuesta stores each web service answer and attempt count. listaResp is the response
 * list shared with AgenteSatrack.enviar and ClaseWSSatrack.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Vendedores
{
    class BDSatrack
    {
        public static string usuario = "";
        public static string password = "";
        /// <summary>
        /// It stays null until AgenteSatrack.enviar creates it.
        /// </summary>
        public static List<string> listaResp = null;


        #region leer y guardar configuracion xml

        /// <summary>
        /// Lee la configuración del ws guardada en la tabla ws_config y la asigna a las variables respectivas para ser usadas en la aplicaciòn.
        /// </summary>
        /// <returns></returns>
        public static int leerConfig()
        {
            // It returns 1 only when a row was read and every field was assigned. An empty table
            // or any error returns 0.
            int resp = 0;

            string cons = "";
            // pos counts the completed steps for error messages. 1 means the connection opened, 2
            // means the query ran, 3 means the cantIntentos cast failed, and 4 means the usuario
            // read failed.
            int pos = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(BD.cadenaConexion))
                {
                    cnn.Open();
                    pos++;

                    cons = "select * from ws_config";
                    SqlCommand cmd1 = new SqlCommand(cons, cnn);
                    cmd1.CommandType = CommandType.Text;
                    SqlDataReader resultadoTabla = cmd1.ExecuteReader();
                    pos++;

                    // Only the first row of ws_config is used.
                    if (resultadoTabla.Read())
                    {
                        pos++;
                        // These direct casts need the exact column types (int, bool, decimal). A
                        // NULL or a differently typed column throws, and the catch reports the
                        // current pos.
                        BD.cantIntentosMax = (int)resultadoTabla["cantIntentos"];

                        pos++;
                        BDSatrack.usuario = resultadoTabla["usuario"].ToString();

                        pos++;
                        BDSatrack.password = resultadoTabla["password"].ToString();

                        pos++;
                        BD.tiempoAutoregulado = (bool)resultadoTabla["tiempo_auto"];

                        pos++;
                        BD.tiempoEnvio = (decimal)resultadoTabla["tiempo_envio"];

                        pos++;
                        BD.simulacion = (bool)resultadoTabla["simulacion"];

                        pos++;
                        BD.versionCalvidor = resultadoTabla["version"].ToString();

                        pos++;
                        BD.licencia = resultadoTabla["licencia"].ToString();

                        pos++;
                    
                        resp = 1;
                    }
                }
                
            }
            catch (Exception ex)
            {

                BD.listaSucesos.Add("Error Leyendo config en BD: " + ex.Message + " pos del error: " + pos.ToString());
                BD.GuardarLogPrev("SQL", "Error leyendo config de BD. Message error: " + ex.Message + "SQL: " + cons + " pos del error: " + pos.ToString(), false);
            }

            return resp;
        }

        /// <summary>
        /// Guarda la configuración del nuevo usuario, password, tiempo, simulacion en la tabla ws_config.
        /// </summary>
        /// <returns></returns>
        public static bool guardarConfig()
        {
            bool retorno = false;
            string strCodigo = "";
            // The flags are written as 0 or 1 literals.
            string simulacionSi = "0";
            string tiempoAutoSi = "0";

            if (BD.tiempoAutoregulado == true) tiempoAutoSi = "1";
            if (BD.simulacion == true) simulacionSi = "1";

            

            try
            {

                // The user, password and start date come from BDPrev, with single quotes doubled.
                // tiempoEnvio is formatted with the invariant culture, so 2.5 is written as 2.5
                // and never as 2,5. There is no where clause, so every row of ws_config is
                // updated.
                strCodigo = "update ws_config set simulacion = " + simulacionSi
                                                + ",  usuario = '" + (BDPrev.usuario ?? "").Replace("'", "''")
                                                + "',  password = '" + (BDPrev.password ?? "").Replace("'", "''")
                                                + "', tiempo_auto = " + tiempoAutoSi
                                                + ",  tiempo_envio = " + Convert.ToString(BD.tiempoEnvio, System.Globalization.CultureInfo.InvariantCulture)
                                                + ",  fecha = '" + (BDPrev.fechaInicio ?? "").Replace("'", "''") + "'";



                if (BD.ejecutarSQL(strCodigo)) retorno = true;
            }
            catch
            {
            }

            // It returns true only when BD.ejecutarSQL reports success. Exceptions are swallowed
            // and give false.
            return retorno;
        }

        #endregion leer config


        /// <summary>
        /// Guarda la respuesta del webservice a los datos de calvidor en la BD.
        /// </summary>
        /// <param name="codigo"></param>
        /// <param name="respuesta"></param>
        /// <param name="compania"></param>
        /// <param name="cantIntentos"></param>
        /// <param name="numero"></param>
        /// <returns></returns>
        public static bool actualizarRespuesta(string codigo, string respuesta, string compania, int cantIntentos, string numero)
        {
            bool retorno = false;
            string strCodigo = "";

            SqlConnection cnn = null;
            try
            {

                // Single quotes are removed from the message before storing. A null respuesta
                // throws here and the method returns false.
                respuesta = respuesta.Replace("'", "");


                using (cnn = new SqlConnection(BD.cadenaConexion))
                {


                    cnn.Open();
                    // The attempt count is concatenated as an integer. The code, message, number
                    // and company go in as parameters.
                    strCodigo = "update dbmov.dbo.Trn_TraManifiesto set PLA_NRA = @codigo"
                                    + ", pla_err = @respuesta"
                                    + ", pla_int = " + cantIntentos.ToString()
                                    + "  where pla_num = @numero"
                                    + " and pla_cia = @compania"
                                    + "; ";


                    SqlCommand comandoSQL = new SqlCommand(strCodigo, cnn);
                    comandoSQL.CommandType = CommandType.Text;
                    comandoSQL.Parameters.AddWithValue("@codigo", codigo ?? "");
                    comandoSQL.Parameters.AddWithValue("@respuesta", respuesta);
                    comandoSQL.Parameters.AddWithValue("@compania", compania ?? "");
                    comandoSQL.Parameters.AddWithValue("@numero", numero ?? "");

                    int filasAfectadas = comandoSQL.ExecuteNonQuery();

                    // It returns true when at least one row was updated, so a number and company
                    // that match nothing give false.
                    if (filasAfectadas > 0) retorno = true;

                }

            }
            catch (Exception ex)
            {

                // On failure the SQL text is logged as well, to help locate the statement.
                BD.listaSucesos.Add("Message error: " + ex.Message);
                BD.listaSucesos.Add("SQL: " + strCodigo);
            }




            return retorno;
        }


        #region update y select varios

        /// <summary>
        /// Busca los datos a enviar de CALVIDOR
        /// </summary>
        /// <param name="cantIntentosMax"></param>
        /// <returns></returns>
        public static DataSet leerDatosCalvidor(int cantIntentosMax)
        {
            BD.listaSucesos.Add("fecha inicio: " + BDPrev.fechaInicio);
            
            string sql = "";
            DataSet datos = new DataSet();

            SqlConnection cnn = null;
            try
            {
                using (cnn = new SqlConnection(BD.cadenaConexion))
                {
                    cnn.Open();


                    // The aliases numero, compania, placa and cant_int are the column names
                    // AgenteSatrack.enviar reads. Only rows with nra 0 and fewer attempts than the
                    // maximum are selected.
                    sql = "select Manifiesto numero, idCia compania, idVehiculo placa, cantIntentos cant_int from dbCalvidor.dbo.Trn_TraManifiesto ";
                    sql = sql + "where nra = 0 and CantIntentos < " + cantIntentosMax.ToString() 
                              + " and fecha >= @fechaInicio; " ;

                    SqlCommand comandoSQL = new SqlCommand(sql, cnn);
                    comandoSQL.CommandType = CommandType.Text;
                    // The start date is passed as a string parameter, with a null value replaced
                    // by an empty string.
                    comandoSQL.Parameters.AddWithValue("@fechaInicio", BDPrev.fechaInicio ?? "");
                    

                    SqlDataReader tablaResultado = comandoSQL.ExecuteReader();
                    DataTable dt = new DataTable();
                    dt.Load(tablaResultado);
                    datos.Tables.Add(dt);

                }


            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error seleccionando datos a enviar: " + ex.Message + ". SQL: " + sql);
                BD.GuardarLogPrev("SQL", "Message: " + ex.Message + "SQL: " + sql, false);
            }


            // On success the result has one table. On failure it has no tables, which callers must
            // handle before reading Tables[0].
            return datos;
        }

        /// <summary>
        /// Actualiza varias columnas de una tabla
        /// </summary>
        /// <param name="tabla"></param>
        /// <param name="campos"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public static bool actualizarTablaCamposString(string tabla, string campos, string where)
        {
            bool retorno = false;
            string sql = "";
            try
            {

                // The where text is appended as given, so it must include the where keyword. For
                // example, tabla t, campos a=1 and where "where id=2" give "update t set a=1 where
                // id=2". An empty where updates every row, and a null where throws and returns
                // false.
                sql = "update " + tabla + " set " + campos;

                if (where.Length > 0) sql = sql + " " + where;

                if (BD.ejecutarSQL(sql)) retorno = true;
            }
            catch
            {

            }

            return retorno;
        }

        #endregion update y select varios
    }
}
