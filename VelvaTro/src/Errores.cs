/*
 * Stores error records, per-order retry counters and global configuration values in SQL Server
 * through the SqlServerAccesoDatos helper. GuardarError uses this class's own accesoDatos instance
 * and opens and closes a connection on each call. The counter and configuration methods share
 * BD.accesoDatos. The counter readers and BDActualizarCantidadIntentos open no connection
 * themselves, so they run on whatever connection BD.accesoDatos already holds. The configuration
 * methods open one with cadenaConexion and close it. Most read failures become default values,
 * while the two update methods rethrow.
 */
using System;
using System.Linq;
using SqlServer2005AccesoDatos;
using System.Data;

static public class Errores
 {
    /// <summary>
    /// Used only by GuardarError; every other method goes through BD.accesoDatos instead.
    /// </summary>
    public static SqlServerAccesoDatos accesoDatos = new SqlServerAccesoDatos();
    /// <summary>
    /// Starts empty. GuardarError, BDDevolverConfiguracionCantidadIntentos and
    /// BDActualizarCantidadIntentosConfiguracion open connections with it, so it must be assigned
    /// before those are called.
    /// </summary>
    public static string cadenaConexion = "";

    /// <summary>
    /// Inserts one row into Error and does not throw on SQL failures; instead the failure text is
    /// appended to BD.listaSucesos.
    /// </summary>
    public static void GuardarError(long numeroOrdenPedido, string descripcion, DateTime fechaHora, string numeroTabla, string codigoAutorizacion, long numeroMultipedido)
    {
        // Only the empty string is replaced with "0"; a null code is left as it is.
        if (codigoAutorizacion == "")
            codigoAutorizacion = "0";
        try
        {
            // A fresh connection and command are created on every call, so this method does not
            // depend on whatever state accesoDatos was left in.
            accesoDatos.CrearConexion(cadenaConexion);
            accesoDatos.CrearComando();
            accesoDatos.PrepararComando(System.Data.CommandType.Text, "insert into Error (numeroOrdenPedido, descripcion, fechaHora, numeroTabla, codigoAutorizacion) values(@numeroOrdenPedido, @descripcion, @fechaHora, @numeroTabla, @codigo)");
            string[] nombreParametros = { "numeroOrdenPedido", "descripcion", "fechaHora", "numeroTabla", "codigo", "num" };
            SqlDbType[] tiposDatosParametros = { SqlDbType.BigInt, SqlDbType.VarChar, SqlDbType.DateTime, SqlDbType.VarChar, SqlDbType.VarChar,SqlDbType.BigInt };
            ParameterDirection[] direccionParametros = { ParameterDirection.Input, ParameterDirection.Input, ParameterDirection.Input, ParameterDirection.Input, ParameterDirection.Input, ParameterDirection.Input };
            object[] valoresParametros = { numeroOrdenPedido, descripcion, fechaHora, numeroTabla, codigoAutorizacion, numeroMultipedido };
            // The four arrays are matched by position, and the final argument is how many entries
            // to take from them, here all six.
            accesoDatos.LLenarParametrosComando(nombreParametros, tiposDatosParametros, direccionParametros, valoresParametros, 6);
            accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.inserción);
        }
        catch (Exception ex)
        {
            BD.listaSucesos.Add("Error ejecutando SQL: " + ex.Message);
        }

        // Disconnecting sits in its own try after either outcome, so it is attempted even when the
        // insert failed, and any error while closing is discarded.
        try
        {
            accesoDatos.Desconectarse();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Returns the stored retry count for an order and table. If the row is missing, it creates
    /// it with 0. Any failure returns 0, so callers cannot tell an error from a fresh counter.
    /// </summary>
    public static int BDDevolverCantidadIntentos(int numeroOrdenPedido, int tabla)
    {
        int CantidadIntentos = 0;

        try
        {
            // No connection or command is created here; the query runs on whatever connection
            // BD.accesoDatos holds at the time of the call.
            BD.accesoDatos.PrepararComando(CommandType.Text, "select cant from CantIntentos where numeroOrdenPedido = @numero and tabla = @tabla");
            string[] nombreParametros = { "numero", "tabla" };
            SqlDbType[] tiposDatosParametros = { SqlDbType.BigInt, SqlDbType.Int };
            ParameterDirection[] direccionParametros = { ParameterDirection.Input, ParameterDirection.Input };
            object[] valoresParametros = { numeroOrdenPedido, tabla };
            BD.accesoDatos.LLenarParametrosComando(nombreParametros, tiposDatosParametros, direccionParametros, valoresParametros, 2);
            // A null scalar means no matching row; only then does the insert branch below run.
            object cant = BD.accesoDatos.ConsultaScalar();
            // Convert.ToInt32 turns a null into 0, so this line does not throw on a missing row;
            // the check below still tests the raw scalar.
            CantidadIntentos = Convert.ToInt32(cant);
            if (cant != null)
            {
                return CantidadIntentos;
            }
            else
            {
                try
                {
                    // The new row starts at 0, and that same value is returned, so the caller sees
                    // a fresh counter exactly as for an existing row holding 0.
                    int valor = 0;
                    BD.accesoDatos.PrepararComando(CommandType.Text, "insert into CantIntentos (numeroOrdenPedido, cant, tabla) values(@numeroOrdenPedido, @cant, @tabla)");
                    nombreParametros = new string [] { "numeroOrdenPedido","cant", "tabla" };
                    tiposDatosParametros = new SqlDbType[] { SqlDbType.BigInt, SqlDbType.Int, SqlDbType.Int };
                    direccionParametros = new ParameterDirection[] { ParameterDirection.Input, ParameterDirection.Input, ParameterDirection.Input };
                    valoresParametros = new object[] { numeroOrdenPedido, valor, tabla };
                    BD.accesoDatos.LLenarParametrosComando(nombreParametros, tiposDatosParametros, direccionParametros, valoresParametros, 3);
                    BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.inserción);
                    return valor;
                }
                catch
                {
                    return 0;
                }
            }
        }
        catch {
            return 0;
        }
    }

    /// <summary>
    /// Uses the same lookup-or-create steps as BDDevolverCantidadIntentos, but keyed only by the
    /// authorization code in CantIntentosMultipedido, with no table number. Like that method, it
    /// opens no connection and returns 0 on any failure.
    /// </summary>
    public static int BDDevolverCantidadIntentosMultipedido(string numeroAutorizacion)
    {
        int CantidadIntentos = 0;

        try
        {
            BD.accesoDatos.PrepararComando(CommandType.Text, "select cant from CantIntentosMultipedido where codigoautorizacion = @numero");
            string[] nombreParametros = { "numero" };
            SqlDbType[] tiposDatosParametros = { SqlDbType.VarChar};
            ParameterDirection[] direccionParametros = { ParameterDirection.Input};
            object[] valoresParametros = { numeroAutorizacion};
            BD.accesoDatos.LLenarParametrosComando(nombreParametros, tiposDatosParametros, direccionParametros, valoresParametros, 1);
            // A null scalar (no row for this code) leads to the insert.
            object cant = BD.accesoDatos.ConsultaScalar();
            CantidadIntentos = Convert.ToInt32(cant);
            if (cant != null)
            {
                return CantidadIntentos;
            }
            else
            {
                try
                {
                    int valor = 0;
                    // Creates the missing row with a count of 0 for this authorization code.
                    BD.accesoDatos.PrepararComando(CommandType.Text, "insert into CantIntentosMultipedido (codigoautorizacion, cant) values(@codigoautorizacion, @cant)");
                    nombreParametros = new string[] { "codigoautorizacion", "cant" };
                    tiposDatosParametros = new SqlDbType[] { SqlDbType.VarChar, SqlDbType.Int };
                    direccionParametros = new ParameterDirection[] { ParameterDirection.Input, ParameterDirection.Input, ParameterDirection.Input };
                    valoresParametros = new object[] { numeroAutorizacion, valor };
                    BD.accesoDatos.LLenarParametrosComando(nombreParametros, tiposDatosParametros, direccionParametros, valoresParametros, 2);
                    BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.inserción);
                    return valor;
                }
                catch
                {
                    return 0;
                }
            }
        }
        catch
        {
            return 0;
        }
    }

	/// <summary>
	/// Writes a new counter value for one order and table on the already-held BD.accesoDatos
	/// connection. Unlike the readers, a failure reaches the caller as a new Exception that carries
	/// only the original message.
	/// </summary>
	public static void BDActualizarCantidadIntentos(int cant, int numeroOrdenPedido, int tabla)
	{
	    try
	    {
	        BD.accesoDatos.PrepararComando(CommandType.Text, "update cantIntentos set cant = @cant where numeroOrdenPedido = @numeroOrdenPedido and tabla = @tabla");
	        string[] nombreParametros = { "numeroOrdenPedido", "cant", "tabla" };
	        SqlDbType[] tiposDatosParametros = { SqlDbType.BigInt, SqlDbType.Int, SqlDbType.Int };
	        ParameterDirection[] direccionParametros = { ParameterDirection.Input, ParameterDirection.Input, ParameterDirection.Input };
	        object[] valoresParametros = { numeroOrdenPedido, cant, tabla };
	        BD.accesoDatos.LLenarParametrosComando(nombreParametros, tiposDatosParametros, direccionParametros, valoresParametros, 3);
	        BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
	    }
	    catch (Exception e)
	    {
	        throw new Exception(e.Message);
	    }
	}

    /// <summary>
    /// Reads the global retry limit. The starting value of 1 is also what any failure returns, so a
    /// failing query yields one attempt rather than zero.
    /// </summary>
    public static int BDDevolverConfiguracionCantidadIntentos()
    {
        int CantidadIntentos = 1;
        try
        {
            BD.accesoDatos.CrearConexion(cadenaConexion);
            BD.accesoDatos.CrearComando();
            BD.accesoDatos.PrepararComando(CommandType.Text, "select cantIntentos from configuracion");
            CantidadIntentos = Convert.ToInt32(BD.accesoDatos.ConsultaScalar());
            // Disconnecting before the return and again in the catch means the connection opened
            // above is closed on both paths.
            BD.accesoDatos.Desconectarse();
            return CantidadIntentos;
        }
        catch
        {
            BD.accesoDatos.Desconectarse();
            return 1;
        }
	}

    /// <summary>
    /// Reads the multipedido setting through BD.leerDatosTabla. Any failure, including a result
    /// with no row 0, leaves valor at 0.
    /// </summary>
    public static int BDDevolverConfiguracionMultipedido()
    {
        int valor = 0;

        try
        {
            string strQuery = "select multipedido from configuracion";
            System.Data.DataTable resultado = BD.leerDatosTabla(strQuery, "Multipedido");
            // Takes the first column of the first row and converts it through its string form; for
            // example, a stored 1 becomes "1" and then 1.
            valor = Convert.ToInt32(resultado.Rows[0][0].ToString());
        }
        catch
        {
        }

        return valor;
    }

	/// <summary>
	/// Sets cantIntentos on every row of configuracion, because the update has no where clause. It
	/// opens its own connection, closes it on both paths, and rethrows failures as a new Exception
	/// carrying the message.
	/// </summary>
	public static void BDActualizarCantidadIntentosConfiguracion(int cant)
	{
	    try
	    {
	        BD.accesoDatos.CrearConexion(cadenaConexion);
	        BD.accesoDatos.CrearComando();
	        BD.accesoDatos.PrepararComando(CommandType.Text, "update configuracion set cantIntentos = @cant");
	        string[] nombreParametros = { "cant" };
	        SqlDbType[] tiposDatosParametros = { SqlDbType.Int };
	        ParameterDirection[] direccionParametros = { ParameterDirection.Input };
	        object[] valoresParametros = { cant };
	        BD.accesoDatos.LLenarParametrosComando(nombreParametros, tiposDatosParametros, direccionParametros, valoresParametros, 1);
	        BD.accesoDatos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
	        BD.accesoDatos.Desconectarse();
	    }
	    catch (Exception e)
	    {
	        BD.accesoDatos.Desconectarse();
	        throw new Exception(e.Message);
	    }
	}
}
