/*
 * Runs data-layer code against a fresh database that Servidores.NuevaBD creates for each test. The
 * tests cover the update script, SqlServerAccesoDatos used step by step, the retry counters kept
 * through Errores, the queued statements of BD.ejecutarSQL, and several readers and writers that
 * must give back their connection. Results are read through Servidores rather than through the
 * code under test, so a fault in the reading path cannot hide a fault in the writing path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SqlServer2005AccesoDatos;
using Xunit;

namespace VelvaTro.Tests
{
    [Collection("Servidores")]
    public class DatosTests
    {
        [Fact]
        public void ElScriptCreaLasTablasYRepetidoNoCambiaNada()
        {
            Servidores.NuevaBD("sicom");
            // A count on a table that does not exist throws, so this loop also fails if the script
            // left any of these tables out.
            foreach (string tabla in new[] { "configuracion", "Error", "CantIntentos", "CantIntentosMultipedido", "ws_config", "ws_log" })
                Assert.Equal(0, Convert.ToInt32(Servidores.Escalar("select count(*) from " + tabla)));
            // One row is added so that running the script a second time can be checked not to
            // touch existing data: the count must still be 1.
            Servidores.Ejecutar("insert into configuracion (cantIntentos, multipedido) values (3, 0)");

            ClassActualizarBDVersion.ejecutarScriptActualizacion();

            Assert.Empty(BD.listaSucesos);
            Assert.Equal(1, Convert.ToInt32(Servidores.Escalar("select count(*) from configuracion")));
        }

        [Fact]
        public void AccesoDatosEnSuOrdenDocumentado()
        {
            Servidores.NuevaBD("sicom");
            SqlServerAccesoDatos datos = new SqlServerAccesoDatos();
            // The calls follow the order this test exercises: connection, command, prepare,
            // parameters, then execute.
            datos.CrearConexion(BD.cadenaConexion);
            datos.CrearComando();
            datos.PrepararComando(CommandType.Text, "insert into CantIntentos (numeroOrdenPedido, cant, tabla) values (@n, @c, @t)");
            // Names, types, directions and values are parallel arrays, and 3 matches their length.
            // The inserted row is numeroOrdenPedido 7 with cant 2 in tabla 1.
            datos.LLenarParametrosComando(new[] { "n", "c", "t" }, new[] { SqlDbType.BigInt, SqlDbType.Int, SqlDbType.Int }, new[] { ParameterDirection.Input, ParameterDirection.Input, ParameterDirection.Input }, new object[] { 7L, 2, 1 }, 3);
            datos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.inserción);

            datos.PrepararComando(CommandType.Text, "select cant from CantIntentos where numeroOrdenPedido = 7");
            Assert.Equal(2, Convert.ToInt32(datos.ConsultaScalar()));
            // Two statements in one command must give a DataSet with two tables.
            datos.PrepararComando(CommandType.Text, "select * from CantIntentos; select * from configuracion");
            Assert.Equal(2, datos.ConsultaSelectDS().Tables.Count);

            // Each transaction gets a new command. The update to 5 is rolled back and the update
            // to 6 is committed.
            datos.CrearComando();
            datos.CrearTransaccion();
            datos.PrepararComando(CommandType.Text, "update CantIntentos set cant = 5");
            datos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            datos.RollbackTransaccion();
            datos.CrearComando();
            datos.CrearTransaccion();
            datos.PrepararComando(CommandType.Text, "update CantIntentos set cant = 6");
            datos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.actualización);
            datos.CommitTransaccion();
            datos.Desconectarse();
            // The value is read through Servidores after disconnecting. A result of 6 shows that
            // the commit held and the rolled-back value 5 left no trace.
            Assert.Equal(6, Convert.ToInt32(Servidores.Escalar("select cant from CantIntentos")));

            datos.CrearConexion(BD.cadenaConexion);
            datos.CrearComando();
            datos.PrepararComando(CommandType.Text, "insert into TablaQueNoExiste values (1)");
            // The failure must surface as a plain Exception carrying a fixed message that names
            // the operation, not as the SQL error.
            Exception ex = Assert.Throws<Exception>(() => datos.EjecutarConsulta(SqlServerAccesoDatos.TipoOperacionSql.inserción));
            Assert.Equal("Se ha producido un error en la operación de inserción en la base de datos.", ex.Message);
            datos.Desconectarse();
        }

        [Fact]
        public void CantidadDeIntentosEmpiezaEnCeroYDevuelveLoGuardado()
        {
            Servidores.NuevaBD("sicom");
            // BD.accesoDatos gets its connection and command before the Errores calls, which run
            // with it ready.
            BD.accesoDatos.CrearConexion(BD.cadenaConexion);
            BD.accesoDatos.CrearComando();
            // An unknown order gives 0 and is expected to store a row with cant 0 for order 55 in
            // tabla 2, which the next line checks.
            Assert.Equal(0, Errores.BDDevolverCantidadIntentos(55, 2));
            Assert.Equal(0, Convert.ToInt32(Servidores.Escalar("select cant from CantIntentos where numeroOrdenPedido = 55 and tabla = 2")));
            // Arguments are the count, then the order, then the table: 3 for order 55 in tabla 2.
            Errores.BDActualizarCantidadIntentos(3, 55, 2);
            Assert.Equal(3, Errores.BDDevolverCantidadIntentos(55, 2));
            BD.accesoDatos.Desconectarse();
        }

        [Fact]
        public void EjecutarSQLEsUnaTransaccionYConsultaVaciaDaNull()
        {
            Servidores.NuevaBD("sicom");
            // The second statement names a missing column, so the whole batch must fail and the
            // first insert must be undone, leaving 0 rows.
            BD.listaSQL = new List<string> { "insert into configuracion (cantIntentos) values (1)", "insert into configuracion (columnaQueNoExiste) values (2)" };
            Assert.False(BD.ejecutarSQL());
            Assert.Equal(0, Convert.ToInt32(Servidores.Escalar("select count(*) from configuracion")));
            // A failed batch stays queued, and so does a batch while a single statement runs.
            Assert.Equal(2, BD.listaSQL.Count);
            BD.listaSQL = new List<string> { "insert into configuracion (cantIntentos) values (1)", "insert into configuracion (cantIntentos) values (2)" };
            // Running a single statement leaves the two queued statements untouched, so the list
            // still holds 2 entries.
            Assert.True(BD.ejecutarSQL("insert into configuracion (cantIntentos) values (3)"));
            Assert.Equal(2, BD.listaSQL.Count);
            Assert.True(BD.ejecutarSQL());
            // Three rows: value 3 from the single statement plus the two queued inserts. A
            // successful batch also empties the queue.
            Assert.Equal(3, Convert.ToInt32(Servidores.Escalar("select count(*) from configuracion")));
            Assert.Empty(BD.listaSQL);

            // A blank query returns null, and the logged message names the table passed as the
            // second argument.
            Assert.Null(BD.leerDatosTabla(" ", "configuracion"));
            Assert.Contains("Error: se está intentando ejecutar una consulta vacía para la configuracion", BD.listaSucesos);
        }

        [Fact]
        public void LecturasYActualizacionesDevuelvenSuConexion()
        {
            Servidores.NuevaBD("trans");
            Servidores.Ejecutar("insert into ws_config (aplicacion, version, licencia, usuario, password, nit_empresa, cantIntentos, tiempo_auto, tiempo_envio, simulacion) values ('trans', '40', '', 'calvidor', 'clave123', '900123456', 3, 0, 2000, 1)");
            Servidores.Ejecutar("insert into ws_log (fecha, respuesta, detalle, proceso) values ('', '', '', 1)");
            Servidores.Ejecutar("insert into adm_registro (regimen) values ('Común')");
            Servidores.Ejecutar("insert into rep_tiposdoc (codigo, nombre, documento) values ('FAC', 'Factura', 1)");
            // A pool of one connection: a call that keeps its connection makes the next one fail.
            BD.cadenaConexion += ";Max Pool Size=1;Connect Timeout=2";

            Assert.Equal("calvidor", BDTrans.leerDatosCalvidor("ws_config", "usuario", 1)[0]);
            Assert.Equal(1, BDTrans.cantidad_Log());
            Assert.Equal("Común", BDDocumentos.leerDatoFormulaBD("FREG", "", ""));
            Assert.Equal(1, Vendedores.BDDocumentos.getTipoDocFromBD("FAC"));
            Assert.Equal(1, Vendedores.BDDocumentos.getListTipoDocFromBD());
            Assert.Equal(1, Vendedores.BDSatrack.leerConfig());
            Assert.Equal(1, new OrdenPedidoCliente2().BDActualizarPedidoMulti(1, "CREADO", 0, 0, 0, 0, 0, 0, "", "A1", ""));
            Assert.Equal(1, new clienteTrans(1000).BDActualizarPedidoMulti(1, "CREADO", 0, 0, 0, 0, 0, 0, "", "A1", ""));
            Assert.Equal(1, new clienteTrans2(1000).BDActualizarPedidoMulti(1, "CREADO", 0, 0, 0, 0, 0, 0, "", "A1", ""));
            // cantidad_Log runs first and last. This second call can get the single pooled
            // connection only if every call in between gave theirs back.
            Assert.Equal(1, BDTrans.cantidad_Log());
        }
    }
}
