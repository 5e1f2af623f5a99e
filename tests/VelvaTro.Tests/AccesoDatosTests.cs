/*
 * Checks that SqlServerAccesoDatos turns a failed connection and a mismatched parameter fill into
 * exceptions with fixed Spanish messages, and that the failed fill leaves no parameters on the
 * command.
 */
using System;
using System.Data;
using System.Reflection;
using System.Data.SqlClient;
using SqlServer2005AccesoDatos;
using Xunit;

namespace VelvaTro.Tests
{
    public class AccesoDatosTests
    {
        [Fact]
        public void ConexionFallidaDaSuMensajeYParametrosCortosNoDejanNinguno()
        {
            SqlServerAccesoDatos datos = new SqlServerAccesoDatos();
            // Port 1 with a two-second Connect Timeout makes the connection fail quickly.
            Exception ex = Assert.Throws<Exception>(() => datos.CrearConexion("Data Source=127.0.0.1,1;Initial Catalog=x;User Id=sa;Password=x;Connect Timeout=2"));
            Assert.Equal("Se ha producido un error al intentar establecer la conexión con la base de datos.", ex.Message);

            datos.CrearComando();
            datos.PrepararComando(CommandType.Text, "select @a, @b");
            // Two names and directions but only one SqlDbType for a count of 2, so the fill cannot
            // complete.
            ex = Assert.Throws<Exception>(() => datos.LLenarParametrosComando(new[] { "a", "b" }, new[] { SqlDbType.Int }, new[] { ParameterDirection.Input, ParameterDirection.Input }, new object[] { 1, 2 }, 2));
            Assert.Equal("Se ha producido un error al intentar procesar información con parámetros incorrectos.", ex.Message);
            // The private field comando is read by reflection to confirm that no partial parameter
            // stayed on it.
            SqlCommand comando = (SqlCommand)typeof(SqlServerAccesoDatos).GetField("comando", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(datos);
            Assert.Empty(comando.Parameters);
        }
    }
}
