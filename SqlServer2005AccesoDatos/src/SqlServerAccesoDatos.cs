using System;
using System.Data;
using System.Data.SqlClient;//agrego soporte de sql server

namespace SqlServer2005AccesoDatos
{
    /// <summary>
    /// Holds one connection, one command, one reader and one transaction at a time, and each call
    /// replaces the previous one. Calls go in this order: CrearConexion, CrearComando,
    /// PrepararComando, LLenarParametrosComando, then one of the execution methods.
    /// </summary>
    public class SqlServerAccesoDatos
    {
        //subclase de SQL que permite que se use el dataReader
        public SqlDataReader Reader
        {
            // Exposes the reader created by PrepararReader so callers can read columns of the
            // current row. It stays null until PrepararReader is called.
            get { return reader; }//devuelve la información del datareader (reader)
        }

        /*Este método creará la conexión a la instancia de la base de datos
        * Uso: llamar este método y se pasa por parámetro la cadena de conexión a la base de datos
        * Salidas: si la conexión a la BD se realiza exitosamente o no*/
        public void CrearConexion(string CadenaConexion)
        {
            // Each call replaces the connection field with a new instance built from
            // CadenaConexion.
            conexion = new SqlConnection(CadenaConexion);//creo una instancia de conexion con el parámetro como cadena de conexión a la BD

            try//si cumple con lo de aquí es que la conexion esta bien y se abrirá la conexión
            {
                conexion.Open();//se abre la conexión a la BD
            }
            catch(Exception)// cacha o guarda la posible excepción de que no pudo abrirse la conexión
            {
                // The caller receives only the Spanish message below. The SqlClient exception is
                // not attached as an inner exception.
                Desconectarse();//se cierra la conexión a la BD y se desecha
                throw new Exception("Se ha producido un error al intentar establecer la conexión con la base de datos.");//se coloca como mensaje la siguiente excepción
            }
        }

        /*Este método sirve para cerrar la conexión a la BD y liberar los recursos
         * Uso: llamar este método y se cierra la conexión a la BD
         * Salidas: la desconexión a la BD sin procedimientos o resultados, solo libera los recursos*/
        public void Desconectarse()
        {
            // A null or already closed connection is left alone, so calling this twice, or before
            // CrearConexion, does nothing.
            if(!(conexion == null || conexion.State == ConnectionState.Closed))//si la conexion no es nula ni está cerrada se cierra
            {
                conexion.Close();//se cierra la conexión a la BD
                conexion.Dispose();//libera los recursos
            }
        }

        /*Este método crea una transacción en SQL o utiliza el API de transacciones SQL
         * Uso: llamar este método y se le asigna a la variable de transaccion declarada en esta clase, la conexión con una transacción
         * Salidas: se crea la transacción en source para la eliminación, actualización e inserción en la BD*/
        public void CrearTransaccion()//con esta transacción pueden hacerse actualizaciones, eliminaciones o inserciones en la BD
        {
            // Call after CrearComando, because the transaction is attached only to the command
            // that exists now. A command made by a later CrearComando does not carry it.
            transaccion = conexion.BeginTransaction();//le asigna a la trans la conexion con la transacción
            comando.Transaction = transaccion;//le asigna a la propiedad transaction del comando, la transacción para que pueda usarse al llamar al comando
        }

        /*Este método es para ejecutar una transacción (terminar de realizarla en la BD)
         * Uso: llamar este método y se culmina la transacción
         * Salidas: la transacción se ejecuta en la BD*/
        public void CommitTransaccion()//para enviar la transacción a la BD
        {
            // After Commit the transaction object cannot be reused. A new CrearTransaccion is
            // needed for the next group of changes.
            transaccion.Commit();// ejecuta Transact-SQL en base de datos.
        }

        /*Este método deshace la transacción con el API de transacciones de Sql Server con .NET
         * Uso: llamar este método y se deshace la transacción pendiente
         * Salidas: los cambios de la transacción no se aplican en la BD*/
        public void RollbackTransaccion()//es un método que está en el API de Sql Server con .NET
        {
            //si la transacción no es null, no está terminada (sin conexión) y su conexión no está cerrada, se deshace la transacción
            if (!(transaccion == null || transaccion.Connection == null || transaccion.Connection.State == ConnectionState.Closed)) transaccion.Rollback();
        }

        /*Este método asignará un comando a la variable comando de esta clase
         * Uso: llamar este método y se asigna la variable de comando con un comando sql que contendrá las propiedades
         * configuradas en PrepararComando
         * Salidas: la variable comando con un comando sql que puede ser comando, parámetros, configs y tipo de comando*/
        public void CrearComando()
        {   //CreateCommand() crea un comando asociado a la conexión
            comando = conexion.CreateCommand();
        }

        /*Este método asigna al comando su tipo y su texto
         * Uso: llamar este método, con el TipoDeComando y la consulta a la BD como parámetros.
         * Además es donde puede asignarse sql store procedures y comandos
         * Salidas: el comando queda configurado según si es store procedure o un texto */
        public void PrepararComando(CommandType TipoComando, string Consulta)
        {
            // With CommandType.StoredProcedure, Consulta must be the procedure name only. With
            // Text it is the full Transact-SQL statement.
            comando.CommandType = TipoComando;//propiedad del comando que decide su ejecución, puede ser un string (Text), sql store procedure o table ->IMPORTANTE
            comando.CommandText = Consulta;//asigna la propiedad del comando que guarda la consulta Transact-SQL para realizar la acción en la BD
        }

        /*Este método llenará los parámetros del comando con los nombres, tipos de datos, direcciones y valores
         * Uso: llamar este método con todos los arrays llenos de información y una variable con la cantidad establecida
         * Salidas: llena la información del comando donde son guardados los parametros del mismo*/
        public void LLenarParametrosComando(string[] Nombres, SqlDbType[] TiposDatos, System.Data.ParameterDirection[] Direccion, object[] Valores, int Cantidad)
        {
            //comando.Parameters... el comando es llamado y sus parámetros se guardan en ->Parameters que es donde se guardarán los datos temporales
            //.Clear() limpia todos los cuadros del comando
            comando.Parameters.Clear();//limpia los cuadros del comando para asignar uno nuevo


            //try/catch, para que se puedan llenar los comandos
            try//quiere decir, se intenta lo siguiente
            {   //el ciclo completará todos los cuadros según la cantidad de parámetros que enviaron
                // Cantidad must not exceed the length of any of the four arrays. For example,
                // Cantidad 3 needs at least 3 elements in each array. A shorter array raises
                // IndexOutOfRangeException, which the catch below turns into the parameters
                // message. Elements past Cantidad are ignored, and Cantidad 0 leaves the command
                // with no parameters.
                for (int a = 0; a < Cantidad; a++)
                {   //SqlParameter es la subclase de datos temporales en SQL Server
                    SqlParameter parámetro = new SqlParameter(Nombres[a], TiposDatos[a]);//instancia con los parámetros de los cuadros
                    parámetro.Direction = Direccion[a];//le asigna la dirección del parámetro, es decir si se va a sacar información o se va a ingresar
                    // To send SQL NULL the value must be DBNull.Value. A C# null means ADO.NET
                    // treats the parameter as having no value.
                    parámetro.Value = Valores[a];//le asigna el valor de los parámetros
                    comando.Parameters.Add(parámetro);//agrega los parámetros con sus datos que se establecieron a cada cuadro
                }

            }
            catch (Exception)//en caso de que no se llenara algo, se mostraría que algo salió mal
            {   //con los cuadros estando vacíos se mostraría un mensaje de error de parámetros
                // Clearing here means a failure at, say, index 2 leaves no parameters at all,
                // instead of a partial list of two.
                comando.Parameters.Clear();
                throw new Exception("Se ha producido un error al intentar procesar información con parámetros incorrectos.");
            }
        }

        /*Este método realizará la ejecución de la búsqueda en el datatable
         * Uso: llamar este método y se realizan las búsquedas necesarias
         * Salidas: devuelve el resultado de los datatable al método llamado*/
        public DataTable ConsultaSelectDT()//trabajar con search de SQL
        {   //La clase adapter se encarga de hacer la conexión con el origen de datos
            // When the connection is already open, Fill uses it and leaves it open. When it is
            // closed, Fill opens and closes it around the query.
            SqlDataAdapter adapter = new SqlDataAdapter();
            DataSet temporal = new DataSet();//estructura para guardar datos
            try
            {
                adapter.SelectCommand = comando;//asigna a la propiedad select command del adapter, el comando (data provider)
                //comando es el "Command Text" que es la ejecución de Transact-SQL del proveedor de datos
                adapter.Fill(temporal);// asigna la información que vendría siendo el resultado de comando a la tabla temporal(llena la información en el dataset)
                // Only the first result set is returned. A command that returns no result set
                // leaves Tables empty, so this index throws and the caller gets the generic query
                // message.
                return temporal.Tables[0];// en caso de que todo está correcto, devolvería la información almacenada
            }
            catch (Exception)
            {
                throw new Exception("Se ha producido un error durante la consulta a la base de datos.");// en caso de que algo salió mal mostraría este mensaje
            }
         
        }

        /*Este método realizará la ejecución de la búsqueda en el dataset
         * Uso: llamar este método y se realizan las búsquedas necesarias
         * Salidas: devuelve el resultado del dataset al método llamado*/
        public DataSet ConsultaSelectDS()
        {//Se realizan los mismos procesos que en el método anterior, el cambio se hace en llenar la tabla para dataset
            SqlDataAdapter adapter = new SqlDataAdapter();
            DataSet temporal = new DataSet();
            try
            {
                adapter.SelectCommand = comando;
                adapter.Fill(temporal);//llena la información en el dataset
                // Holds one table per result set, named Table, Table1 and so on.
                return temporal;// a diferencia del anterior método, devuelve el dataset completo
            }
            catch (Exception)
            {
                throw new Exception("Se ha producido un error durante la consulta a la base de datos.");
            }
        }

        /*Este método ejecuta el comando o la consulta a la BD
         * Uso: llamar este método, se ejecuta el SQL Text o el store procedure
         * Salidas: es para ejecutar sin retornar datos*/
        public void EjecutarConsulta(TipoOperacionSql Operacion)
        {
            try
            {      //la función ExecuteNonQuery ejecuta el SQL Text o el store procedure
                comando.ExecuteNonQuery();
            }
            catch (Exception)//sino retorna un error generado al querer ejecutar
            {
                // The enum name goes into the message as written, e.g. "operación de inserción".
                throw new Exception("Se ha producido un error en la operación de " + Operacion.ToString() + " en la base de datos.");
            }
         
        }

        /*Este método lleva a cabo la ejecución de búsqueda escalar
         * Uso: llamar el método y se ejecuta la búsqueda a la BD
         * Salidas: devuelve el valor de la primera fila y columna del resultado*/
        public object ConsultaScalar()
        {   // es para ejecutar comandos de SQL que devuelvan un valor único con una sola fila y columna
            try
            {
                // Returns null when the result has no rows, and DBNull.Value when the first cell
                // is SQL NULL. Callers must check for both before casting.
                return comando.ExecuteScalar();//regresa al método llamado el valor único de la búsqueda
            }
            catch(Exception)//en caso de que falle la búsqueda le mostrará un mensaje de error
            {
                throw new Exception("Se ha producido un error durante la consulta a la base de datos.");
            }
        }

        /*Este método es para la creación de la ejecución del datareader
         * Uso: llamar el método y se crea la búsqueda
         * Salidas: prepara la búsqueda en la BD*/
        public void PrepararReader()//clase para realizar select en SqlDataReader
        {   //si la consulta es correcta, se realiza la búsqueda o bien cuando se ejecuta
            // This call is outside any try, so a SqlException reaches the caller unchanged. While
            // the reader is open it keeps the connection busy, so without MARS no other command on
            // this connection can run until CerrarReader.
            reader = comando.ExecuteReader();//ejecuta el comando Text o el procedure
        }

        /*Este método realiza la consulta con select en datareader
         * Uso: llamar este método y se realiza la búsqueda
         * Salidas: si hay o no una siguiente fila en la búsqueda en la BD*/
        public bool ConsultaReader()
        {   //retornar true, si lee la información de la BD para pasar a la siguiente línea y ver si tiene información
            try
            {
                // The first call moves to the first row. It returns false once the rows run out,
                // including when there are none.
                return reader.Read();//en caso de que encuentre alguna línea que comparar y ver si existe la información
            }
            catch (Exception)//en caso de que falle la búsqueda se mostrará un mensaje de error
            {
                throw new Exception("Se ha producido un error durante la consulta a la base de datos.");
            }
        }

        /*Este método cerrará el datareader
        * Uso: llamar este método y se cierra el datareader
        * Salidas: ya no se pueden leer más filas con el datareader*/
        public void CerrarReader()
        {
            // Must run before using the connection for another command, and before Desconectarse
            // if the rows are still needed.
            reader.Close();//cierra el datareader
        }

        //permite diferenciar entre (BD) conexión a BD -- (SD) comando SQL -- (SR) la lectura de la información
        private SqlConnection conexion = null;//Objeto que representa la conexión a la BD
        private SqlCommand comando = null;//Representa la instrucción SQL o el SQL STORE PROCEDURE que se ejecutará en el BD
        private SqlDataReader reader = null;//lee una secuencia sólo hacia adelante de filas de datos de SQL Server que son solo de lectura

        //Esta transacción se utilizará para eliminar, guardar, actualizar la BD -- importante
        private SqlTransaction transaccion = null;
        //se agrupan un conjunto de instrucciones SQL o la API de transacciones de Transact-SQL
        //Transact-SQL es el leguaje de programación que comprende (SQL)


        /*Apartado de tipos enumerados - tipos que guardan una cantidad limitada de posibilidades
        * 3 posibilidades de transacciones en este caso en SQL Server 2005*/
        public enum TipoOperacionSql
        {
            /// <summary>
            /// These names, accents included, become the text of the EjecutarConsulta error message
            /// through ToString.
            /// </summary>
            inserción,
            eliminación,
            actualización
        }
    }
}
