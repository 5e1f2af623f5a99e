/*
 * Reads report-document settings and lookup lists from SQL Server through static methods, each of
 * which opens its own connection from BD.cadenaConexion. Two methods copy one row of rep_tiposdoc
 * into the static fields of rep_TiposDoc and return 1 or 0, so callers should read those fields
 * only after a 1 and should expect the next call to overwrite them. The other three methods fill
 * and return a DataTable. Every method catches any exception, adds a message to BD.listaSucesos
 * and returns its default, which is 0 or an empty table, instead of throwing.
 */
using System;
using System.Linq;

using System.Data;
using System.Data.SqlClient;
using Vendedores;
using VelvaTro;

namespace Vendedores
{
    public class BDDocumentos
    {
        public static int getTipoDocFromBD(string codigo)
        {
            // Stays 0 unless a row is found and every column is copied, so a caller gets 0 both
            // for a missing code and for a read error.
            int resul = 0;
            try
            {
                using (SqlConnection con = new SqlConnection(BD.cadenaConexion))
                {
                    con.Open();
                    SqlCommand sqlCom = new SqlCommand("select * from rep_tiposdoc where codigo = @codigo", con);
                    sqlCom.CommandType = CommandType.Text;
                    // A null code is sent as an empty string, because a parameter whose value is
                    // null is not sent as a SQL NULL and the command would fail.
                    sqlCom.Parameters.AddWithValue("@codigo", codigo ?? string.Empty);
                    SqlDataReader resultado = sqlCom.ExecuteReader();
                    // Only the first row is used; if the same codigo appears more than once, the
                    // other rows are ignored.
                    if (resultado.Read())
                    {
                        rep_TiposDoc.codigo = resultado["codigo"].ToString();
                        rep_TiposDoc.cuerpoCorreo = resultado["cuerpoCorreo"].ToString();
                        // Boolean.Parse accepts only text such as True or False. Anything else,
                        // including a NULL column read as an empty string, throws into the catch
                        // after the fields above have already been overwritten, and the method
                        // returns 0.
                        rep_TiposDoc.documento = Boolean.Parse(resultado["documento"].ToString());
                        rep_TiposDoc.formulas = resultado["formulas"].ToString();
                        rep_TiposDoc.nombre = resultado["nombre"].ToString();
                        rep_TiposDoc.parametros = resultado["parametros"].ToString();
                        rep_TiposDoc.sp_formato = resultado["sp_formato"].ToString();
                        rep_TiposDoc.asuntoCorreo = resultado["asuntoCorreo"].ToString();
                        rep_TiposDoc.selectCliente = resultado["selectCliente"].ToString();
                        resul = 1;
                    }
                }

            }
            catch (Exception e)
            {
                // The exception is not rethrown, so its message is kept only in the shared event
                // list.
                BD.listaSucesos.Add("Error leyendo datos de configuracion de la cuenta de correo. " + e.Message);
            }
            return resul;
        }



        
        /// <summary>
        /// Returns every row and column of rep_tiposdoc, or an empty table with no columns if the
        /// query fails.
        /// </summary>
        public static System.Data.DataTable llenarListTipoDocFromBD()
        {
            DataTable lista = new DataTable();
            try
            {
                using (SqlConnection con = new SqlConnection(BD.cadenaConexion))
                {
                    con.Open();
                    SqlCommand sqlCom = new SqlCommand("select * from rep_tiposdoc", con);
                    sqlCom.CommandType = CommandType.Text;
                    SqlDataAdapter adaptador = new SqlDataAdapter(sqlCom);
                    DataSet ds = new DataSet();
                    adaptador.Fill(ds);
                    // Fill puts the single result set in Tables[0], and the DataTable stays usable
                    // after the adapter, command and connection are disposed.
                    lista = ds.Tables[0];
                    adaptador.Dispose();
                    sqlCom.Dispose();
                    con.Close();
                }
            }
            catch (Exception e)
            {
                lista = new DataTable();
                BD.listaSucesos.Add("Error cargando listado de documentos. " + e.Message);
            }
            return lista;
        }

        /// <summary>
        /// Returns the idCia and compania columns of every company row, and falls back to an empty
        /// table on failure in the same way.
        /// </summary>
        public static System.Data.DataTable llenarListaCia()
        {
            DataTable lista = new DataTable();
            try
            {
                using (SqlConnection con = new SqlConnection(BD.cadenaConexion))
                {
                    con.Open();
                    SqlCommand sqlCom = new SqlCommand("select idCia, compania from companias", con);
                    sqlCom.CommandType = CommandType.Text;
                    SqlDataAdapter adaptador = new SqlDataAdapter(sqlCom);
                    DataSet ds = new DataSet();
                    adaptador.Fill(ds);
                    lista = ds.Tables[0];
                    adaptador.Dispose();
                    sqlCom.Dispose();
                    con.Close();
                }
            }
            catch (Exception e)
            {
                lista = new DataTable();
                BD.listaSucesos.Add("Error cargando listado de documentos. " + e.Message);
            }
            return lista;
        }

        /// <summary>
        /// Runs the given text unchanged as the whole command, with no parameters added, so the
        /// query's columns decide the shape of the returned table.
        /// </summary>
        public static System.Data.DataTable llenarListaClientesBD(string select)
        {
            DataTable lista = new DataTable();
            try
            {
                using (SqlConnection con = new SqlConnection(BD.cadenaConexion))
                {
                    con.Open();
                    SqlCommand sqlCom = new SqlCommand(select, con);
                    sqlCom.CommandType = CommandType.Text;
                    SqlDataAdapter adaptador = new SqlDataAdapter(sqlCom);
                    DataSet ds = new DataSet();
                    adaptador.Fill(ds);
                    lista = ds.Tables[0];
                    adaptador.Dispose();
                    sqlCom.Dispose();
                    con.Close();
                }
            }
            catch (Exception e)
            {
                lista = new DataTable();
                BD.listaSucesos.Add("Error cargando listado de documentos. " + e.Message);
            }
            return lista;
        }

        /// <summary>
        /// Copies a row into rep_TiposDoc in the same way as getTipoDocFromBD, but with no filter.
        /// Whichever row the server returns first fills the fields, and a result of 1 means only
        /// that the table has at least one row.
        /// </summary>
        public static int getListTipoDocFromBD()
        {
            int resul = 0;
            try
            {
                using (SqlConnection con = new SqlConnection(BD.cadenaConexion))
                {
                    con.Open();
                    SqlCommand sqlCom = new SqlCommand("select * from rep_tiposdoc", con);
                    sqlCom.CommandType = CommandType.Text;
                    SqlDataReader resultado = sqlCom.ExecuteReader();
                    if (resultado.Read())
                    {
                        rep_TiposDoc.codigo = resultado["codigo"].ToString();
                        rep_TiposDoc.cuerpoCorreo = resultado["cuerpoCorreo"].ToString();
                        rep_TiposDoc.documento = Boolean.Parse(resultado["documento"].ToString());
                        rep_TiposDoc.formulas = resultado["formulas"].ToString();
                        rep_TiposDoc.nombre = resultado["nombre"].ToString();
                        rep_TiposDoc.parametros = resultado["parametros"].ToString();
                        rep_TiposDoc.sp_formato = resultado["sp_formato"].ToString();
                        rep_TiposDoc.asuntoCorreo = resultado["asuntoCorreo"].ToString();
                        rep_TiposDoc.selectCliente = resultado["selectCliente"].ToString();
                        resul = 1;
                    }
                }

            }
            catch (Exception e)
            {
                BD.listaSucesos.Add("Error leyendo datos de configuracion de la cuenta de correo. " + e.Message);
            }
            return resul;
        }
    }
}
