/*
 * Static state and data access for the Previsora mode. leerConfig copies the single ws_config row
 * into BD settings and the service credentials, and returns 1 only when a row was read. The
 * fechaInicio it loads then limits leerDatosCalvidor, so leerConfig has to run first.
 * leerDatosCalvidor lists manifests still without a PITT, and actualizarPitt writes back the
 * outcome of a send. Every method catches its own errors and logs them, returning 0, false or an
 * empty DataSet instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Previsora mode data: the service login and settings from ws_config, the region and company,
/// the manifests still without a PITT (prev_manifiesto) and the current manifest being sent.
/// </summary>
public static class BDPrev
{
    public static string region = "";
    public static string empresa = "";
    public static string usuario = "";
    public static string password = "";
    public static string fechaInicio = "";
    public static string placa = "";
    public static string compania = "";
    public static string modalidad = "";
    public static string manifiestoEnvio = "";
    public static long numManifiesto = 0;
    public static long respuestaPitt = 0;
    public static List<string> listaManif = null;

    //Leer tabla de configuración
    public static int leerConfig()
    {
        // Stays 0 when ws_config is empty or any read fails.
        int leerConfig = 0;
        string sql = "";
        try
        {
            using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
            {
                conn.Open();
                sql = "select * from ws_config";
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.CommandType = CommandType.Text;
                SqlDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    // The direct casts need the exact column types: int, bit and decimal. A NULL
                    // or a different type throws InvalidCastException, which leaves the fields
                    // read before it already set and returns 0.
                    BD.cantIntentosMax = (int)dr["cantIntentos"];
                    BD.tiempoAutoregulado = (Boolean)dr["tiempo_auto"];
                    BD.tiempoEnvio = (Decimal)dr["tiempo_envio"];
                    BD.simulacion = (Boolean)dr["simulacion"];
                    BD.versionCalvidor = dr["version"].ToString().Trim();
                    BD.licencia = dr["licencia"].ToString();
                    usuario = dr["usuario"].ToString().Trim();
                    password = dr["password"].ToString().Trim();
                    // Kept as text, then passed as the @fechaInicio string parameter for SQL
                    // Server to compare against fecha.
                    fechaInicio = dr["fecha"].ToString().Trim();
                    leerConfig = 1;
                }
            }
        }
        catch (Exception ex)
        {
            BD.listaSucesos.Add("Error Leyendo config en BD: " + ex.Message);
            BD.GuardarLogPrev("SQL", "Error leyendo config de BD. Message error: " + ex.Message + "SQL: " + sql, false);
        }

        return leerConfig;
    }

    public static void leerRegionEmpresa()
    {
        try
        {
            DataTable tabla = BD.leerDatosTabla("select region, empresa from ws_config", "Region y empresa");
            // An empty result makes Rows[0] throw; the catch leaves region and empresa at their
            // earlier values.
            region = tabla.Rows[0]["region"].ToString().Trim();
            empresa = tabla.Rows[0]["empresa"].ToString().Trim();
        }
        catch (Exception ex)
        {
            BD.listaSucesos.Add("Error leyendo región y empresa: " + ex.Message);
        }
    }

    // Manifiestos sin PITT cuyos intentos no llegan al máximo
    public static DataSet leerDatosCalvidor(int cantIntentosMax)
    {
        string sql = "";
        DataSet ds = new DataSet();
        try
        {
            using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
            {
                conn.Open();
                // pitt = 0 marks a manifest with no PITT yet. With cantIntentosMax 3, rows with 0,
                // 1 or 2 attempts are selected and a row at 3 is no longer sent.
                sql = "select placa, numero, compania, cant_int, mod from prev_manifiesto where pitt = 0 and cant_int < @cantIntentosMax and fecha >= @fechaInicio";
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@cantIntentosMax", cantIntentosMax);
                cmd.Parameters.AddWithValue("@fechaInicio", fechaInicio ?? "");
                DataTable dt = new DataTable();
                dt.Load(cmd.ExecuteReader());
                ds.Tables.Add(dt);
            }
        }
        catch (Exception ex)
        {
            BD.listaSucesos.Add("Error seleccionando datos a enviar: " + ex.Message + ". SQL: " + sql);
            BD.GuardarLogPrev("SQL", "Message: " + ex.Message + "SQL: " + sql, false);
        }
        // On failure, the DataSet comes back with no tables at all.
        return ds;
    }

    public static bool actualizarPitt(string version, string pitt, string numManifiesto, string compania, string mensaje, int cantIntentos, int estado)
    {
        bool retorno = false;
        string sql = "";
        try
        {
            using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
            {
                conn.Open();
                sql = "update prev_manifiesto set pitt = @pitt, mensaje = @mensaje, cant_int = @cantIntentos, estado = @estado, version = @version where numero = @numero and compania = @compania";
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.CommandType = CommandType.Text;
                // A pitt or numManifiesto that is not numeric makes Convert.ToInt64 throw, so the
                // method returns false and nothing is written.
                cmd.Parameters.AddWithValue("@pitt", Convert.ToInt64(pitt));
                cmd.Parameters.AddWithValue("@mensaje", mensaje ?? "");
                cmd.Parameters.AddWithValue("@cantIntentos", cantIntentos);
                cmd.Parameters.AddWithValue("@estado", estado);
                cmd.Parameters.AddWithValue("@version", version ?? "");
                cmd.Parameters.AddWithValue("@numero", Convert.ToInt64(numManifiesto));
                cmd.Parameters.AddWithValue("@compania", compania ?? "");
                // True only when a row matched both numero and compania.
                if (cmd.ExecuteNonQuery() > 0)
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
}
