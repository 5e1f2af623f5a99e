/*
 * Reads and writes the single configuration row of ws_config and moves manifest records around the
 * response obtained from Satrack. leerDatosCalvidor selects manifests still pending, and
 * actualizarRespuesta writes back the code, the response text and the attempt count for one
 * manifest. leerConfig fills BD's shared static settings plus this class's usuario and password.
 * guardarConfig writes BD's settings back together with BDPrev's credentials and start date.
 * Failures come back as 0, false or an empty DataSet instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using VelvaTro;

namespace VelvaTro
{
    class BDSatrack
    {
        /// <summary>
        /// Filled by leerConfig from ws_config; guardarConfig saves BDPrev.usuario and
        /// BDPrev.password, not these fields.
        /// </summary>
        public static string usuario = "";
        public static string password = "";

        public static List<String> listaResp = null;

        //Leer tabla de configuración
        public static int leerConfig()
        {
            int leerConfig = 0;
            string sql = "";

            // Progress marker included in the error messages. Each step raises it after
            // succeeding, so an error reported with pos 5 means usuario was read and the password
            // read threw.
            int posErr = 0;
            try
            {
                //Captura los datos que interesan 
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    SqlDataReader dr;
                    conn.Open();
                    posErr = 1;
                    //TRUE=Si FALSE=No
                    sql = "select * from ws_config";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.CommandType = CommandType.Text;
                    dr = cmd.ExecuteReader();
                    posErr = 2;
                    // Only the first row is used. With no row nothing is assigned and the method
                    // returns 0.
                    if (dr.Read())
                    {
                        posErr = 3;
                        // Direct casts need the column types to match exactly (int, bit, decimal).
                        // A NULL value throws InvalidCastException, which lands in the catch with
                        // the current posErr.
                        BD.cantIntentosMax = (int)dr["cantIntentos"];
                        posErr = 4;
                        usuario = dr["usuario"].ToString();
                        posErr = 5;
                        password = dr["password"].ToString();
                        posErr = 6;
                        BD.tiempoAutoregulado = (Boolean)dr["tiempo_auto"];
                        posErr = 7;
                        BD.tiempoEnvio = (Decimal)dr["tiempo_envio"];
                        posErr = 8;
                        BD.simulacion = (Boolean)dr["simulacion"];
                        posErr = 9;
                        BD.versionCalvidor = dr["version"].ToString();
                        posErr = 10;
                        BD.licencia = dr["licencia"].ToString();
                        posErr = 11;
                        // 1 means every field loaded. A failure partway still leaves the BD fields
                        // assigned before it changed.
                        leerConfig = 1;
                    }
                }

            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error Leyendo config en BD: " + ex.Message + " pos del error: " + posErr.ToString());
                BD.GuardarLogPrev("SQL", "Error leyendo config de BD. Message error: " + ex.Message + "SQL: " + sql + " pos del error: " + posErr.ToString(), false);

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
                // Apostrophes are doubled so each text stays one SQL literal. tiempoEnvio uses the
                // invariant culture, so 2.5 is written as 2.5 and not 2,5 under a comma-decimal
                // culture. With no WHERE clause, every ws_config row is updated.
                sql = "update ws_config set simulacion = " + psimulacion + ",  usuario = '" + (BDPrev.usuario ?? "").Replace("'", "''") + "',  password = '" + (BDPrev.password ?? "").Replace("'", "''") + "', tiempo_auto = " + piAuto + ",  tiempo_envio = " + Convert.ToString(BD.tiempoEnvio, System.Globalization.CultureInfo.InvariantCulture) + ",  fecha = '" + (BDPrev.fechaInicio ?? "").Replace("'", "''") + "'";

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

        //Actualizar el campo NRA con la respuesta obtenida de Satrack
        public static bool actualizarRespuesta(string codigo, string respuesta, string compania, int cantIntentos, string numero)
        {
            bool retorno = false;

            string sql = "";
            try
            {

                // Apostrophes are dropped from the response text. A null respuesta throws here and
                // the method returns false after logging.
                respuesta = respuesta.Replace("'", "");

                //CAPTURA LOS DATOS QUE INTERESAN 
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {

                    conn.Open();

                    // A null codigo, compania or numero is sent as DBNull. In the WHERE clause a
                    // comparison with NULL matches no row, so the call then returns false.
                    sql = "update dbmov.dbo.Trn_TraManifiesto set PLA_NRA = @codigo, pla_err = @respuesta, pla_int = " + cantIntentos.ToString() + "  where pla_num = @numero and pla_cia = @compania; ";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.AddWithValue("@codigo", (object)codigo ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@respuesta", respuesta);
                    cmd.Parameters.AddWithValue("@compania", (object)compania ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@numero", (object)numero ?? DBNull.Value);
                    int canReg = cmd.ExecuteNonQuery();

                    // True when at least one manifest row changed. A numero/compania pair with no
                    // match returns false without any error message.
                    if (canReg > 0)
                        retorno = true;

                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Message error: " + ex.Message);
                BD.listaSucesos.Add("SQL: " + sql);
            }

            return retorno;
        }

        public static DataSet leerDatosCalvidor(int cantIntentosMax)
        {
            BD.listaSucesos.Add("fecha inicio: " + BDPrev.fechaInicio);

            String sql = "";
            // On error the DataSet is returned with no tables, so callers must check Tables.Count
            // before reading Tables[0].
            DataSet ds = new DataSet();
            try
            {

                //CAPTURA LOS DATOS QUE INTERESAN 
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {

                    conn.Open();

                    sql = "";
                    // The columns are aliased numero, compania, placa and cant_int, and the loaded
                    // DataTable carries these alias names.
                    sql = "select Manifiesto numero, idCia compania, idVehiculo placa, cantIntentos cant_int from dbCalvidor.dbo.Trn_TraManifiesto ";
                    // Keeps rows with nra 0 whose attempt count is below the limit: with
                    // cantIntentosMax 3, rows with 0, 1 or 2 attempts qualify. A null fechaInicio
                    // is passed as an empty string.
                    sql = sql + "where nra = 0 and CantIntentos < " + cantIntentosMax.ToString() + " and fecha >= @fechaInicio; ";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.AddWithValue("@fechaInicio", BDPrev.fechaInicio ?? "");
                    SqlDataReader dr = cmd.ExecuteReader();

                    DataTable dt = new DataTable();
                    dt.Load(dr);
                    ds.Tables.Add(dt);

                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error seleccionando datos a enviar: " + ex.Message + ". SQL: " + sql);
                BD.GuardarLogPrev("SQL", "Message: " + ex.Message + "SQL: " + sql, false);
            }
            return ds;
        }

        public static bool actualizarTablaCamposString(string tabla, string campos, string where)
        {
            bool retorno = false;

            string sql = "";
            try
            {

                // The where text is appended verbatim, so it must include the WHERE keyword. For
                // example, tabla "ws_config", campos "simulacion = 1" and where "where id = 5"
                // give update ws_config set simulacion = 1 where id = 5. An empty where updates
                // every row; a null where throws, is swallowed, and the method returns false.
                sql = "update " + tabla + " set " + campos;

                if (where.Length > 0)
                    sql = sql + " " + where;

                if (BD.ejecutarSQL(sql))
                    retorno = true;
            }
            catch
            {
            }

            return retorno;
        }

    }
}
