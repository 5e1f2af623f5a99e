/*
 * Static methods read and write a SQL Server database through BD.cadenaConexion, opening a fresh
 * connection in each call and disposing it at the end of a using block. Rows of rep_log_rep,
 * carried in logRepClase, are inserted or updated by insert_updateLogRep, partly rewritten by
 * actualizarEnviadoLog and listed for a grid by leerLogGrid. Other methods fill lookup tables kept
 * in static BD fields, and leerDatoFormulaBD turns a formula code into company or document-type
 * text. buscar_MinMax_BD must run before llenarListaClientesBD, because it sets BD.numIni and
 * BD.numFin, which the client query text takes in. Database errors are caught inside each method
 * and written as text to BD.listaSucesos or BD.listaLog, so callers see failure only through
 * false, empty or null results.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;

namespace VelvaTro
{
    /// <summary>
    /// All members are static and hold no state of their own; shared state lives in the BD fields
    /// they read and assign.
    /// </summary>
    public class BDDocumentos
    {
        /// <summary>
        /// Rewrites only email, date, sent flag, error text, full-date text, format and inactive
        /// flag of the row whose id is log.id; client id, name, counts, filters and codes stay as
        /// stored. Returns true when at least one row was affected, and false when no row has that
        /// id or when an exception was caught and logged.
        /// </summary>
        public static Boolean actualizarEnviadoLog(logRepClase log)
        {
            Boolean result = false;
            string sql = "";

            try
            {
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    conn.Open();

                    // log.id is an int, so it is appended as digits, for example id 57 gives
                    // "where id = 57"; every other value goes through a typed parameter.
                    sql = "update rep_log_rep set email_cliente = @email_cliente, fecha = @fecha, enviado = @enviado, error = @error, fecha_completa = @fecha_completa, formato = @formato, inactivo = @inactivo " +
                        " where id = " + log.id;

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    SqlParameter parameter = null;

                    // SqlClient binds parameters by name, so the order they are added in need not
                    // follow the order of the SQL text.
                    parameter = new SqlParameter("email_cliente", log.email_cliente);
                    parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("fecha", log.fecha);
                    // SmallDateTime keeps only minute precision, so seconds in log.fecha are
                    // rounded by the server.
                    parameter.SqlDbType = System.Data.SqlDbType.SmallDateTime;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("error", log.error);
                    parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("inactivo", log.inactivo);
                    parameter.SqlDbType = System.Data.SqlDbType.Bit;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("enviado", log.enviado);
                    parameter.SqlDbType = System.Data.SqlDbType.Bit;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("fecha_completa", log.fecha_completa);
                    parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("formato", log.formato);
                    parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                    cmd.Parameters.Add(parameter);
                    
                    cmd.CommandType = CommandType.Text;
                    // ExecuteNonQuery returns the count of affected rows; zero leaves result
                    // false.
                    int resultado = cmd.ExecuteNonQuery();
                    if (resultado > 0) result = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including opening the connection, lands here and the method returns
                // false.
                BD.listaSucesos.Add("Error insertando o actualizando datos de log documentos. " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Two-step lookup. It reads TiposDocCons.formato for the document type and company; only
        /// when that text, trimmed and lowercased, equals "select" does it read all rows of
        /// sys_fmtdoc for the document type. For example " Select " becomes "select" and the second
        /// query runs, while "pdf" or an empty value skips it. The return is the sys_fmtdoc table
        /// when it has rows, otherwise a DataTable with no columns and no rows.
        /// </summary>
        public static DataTable buscarFormato(string tipoDoc, string idCia)
        {
            string sql = "";
            DataTable tabla = new DataTable();
            DataTable resulTabla = new DataTable();
            Boolean resultado = false;
            string formato = "";

            try
            {
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    conn.Open();

                    sql = "select formato from TiposDocCons where idDoc = @tipodoc and idCia = @cia ";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    SqlParameter parameter = null;

                    parameter = new SqlParameter("tipodoc", tipoDoc);
                    parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("cia", idCia);
                    parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                    cmd.Parameters.Add(parameter);

                    try
                    {
                        cmd.CommandType = CommandType.Text;
                        SqlDataReader leerDatos = cmd.ExecuteReader();
                        tabla.Load(leerDatos);

                        if (tabla.Rows.Count > 0)
                        {
                            // If several rows match the type and company, only the first row's
                            // formato is used.
                            formato = tabla.Rows[0]["formato"].ToString().Trim();
                            if (formato.Length > 0)
                            {
                                formato = formato.ToLower();
                                if (formato == "select")
                                    resultado = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure of the first query is logged to listaLog and leaves resultado
                        // false, so the second query is skipped and the empty table is returned.
                        BD.listaLog.Add("Error buscando formato en TiposDocCons. Error: " + ex.Message);
                    }

                    if (resultado)
                    {
                        conn.Close();
                        conn.Open();
                        tabla = new DataTable();
                        // Callers receive the columns as id, nombre and Formato because of these
                        // aliases.
                        sql = "select IdForma id, Descripcion nombre, Formato from sys_fmtdoc where idDoc = @tipodoc";  
                        cmd = new SqlCommand(sql, conn);
                        parameter = new SqlParameter("tipodoc", tipoDoc);
                        parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                        cmd.Parameters.Add(parameter);

                        try
                        {
                            cmd.CommandType = CommandType.Text;
                            SqlDataReader leerDatos = cmd.ExecuteReader();
                            tabla.Load(leerDatos);

                            if (tabla.Rows.Count > 0)
                            {
                                // The loaded table is kept only when it has rows, so zero matches
                                // return the column-less table created at the start.
                                resulTabla = tabla;
                            }
                        }
                        catch (Exception ex)
                        {
                            BD.listaLog.Add("Error buscando formato en sys_fmtdoc. Error: " + ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This outer handler covers opening the connection and building the commands; the
                // inner ones only cover the two reads.
                BD.listaSucesos.Add("Error buscando formato de tipo de documento: " + tipoDoc + " y compañía: " + idCia + ". Error: " + ex.Message);
            }

            return resulTabla;
        }

        /// <summary>
        /// Returns rep_log_rep rows with fecha between fechaIni and fechaFin, both ends included,
        /// using display headers such as Fecha, Documento and Nombre Cliente plus the raw filtros,
        /// formato, id, codigo_egr and documento (aliased nomina) columns. Optional filters are
        /// appended as text before the query runs. On any error it logs and returns null rather
        /// than an empty table.
        /// </summary>
        public static DataTable leerLogGrid(DateTime fechaIni, DateTime fechaFin, string orden, int inactivo, int enviado, string cliente)
        {
            DataTable tabla = new DataTable();
            string sql = "";
            string filtroActivo = "";
            string filtroEnviado = "";
            string filtroCliente = "";
            string ordenValido = "";

            try
            {
                // -1 means no inactive filter; any other value is appended as digits, for example
                // 0 gives " and rep.inactivo = 0".
                if (inactivo != -1)
                    filtroActivo = " and rep.inactivo = " + inactivo;

                // The sent filter is added only when the argument is 0, which keeps unsent rows;
                // any other value, 1 included, returns sent and unsent rows alike.
                if (enviado == 0)
                    filtroEnviado = " and rep.enviado = " + enviado;

                // Both halves are added under the same condition and together give "and
                // (rep.id_cliente like @cliente or rep.nombre_cliente like @cliente)", the
                // parentheses keeping the OR inside the AND chain. A null cliente also differs
                // from "" and so adds the filter, with the pattern built below becoming "%%".
                if (cliente != "")
                    filtroCliente += " and (rep.id_cliente like @cliente ";

                if(cliente != "")
                    filtroCliente += " or rep.nombre_cliente like @cliente) ";

                // Only "asc" or "desc", in any case and with surrounding spaces, is accepted; the
                // trimmed text keeps its case, so "DESC" stays "DESC". Anything else leaves the
                // order empty, and SQL Server then sorts ascending.
                if (orden != null && (orden.Trim().ToLower() == "asc" || orden.Trim().ToLower() == "desc"))
                    ordenValido = orden.Trim();

                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    conn.Open();

                    // Each optional fragment is preceded by a space, so empty fragments leave only
                    // extra blanks in the text.
                    sql = " select rep.fecha as Fecha, rep.id_cliente [Documento], rep.nombre_cliente as [Nombre Cliente], " +
                    " rep.enviado [Enviado], " +
                        " rep.error as [Detalle], rep.email_cliente [Correo Electrónico], rep.filtros, rep.formato, rep.id, rep.codigo_egr, rep.documento nomina " +
                    " from rep_log_rep rep " +
                    " where rep.fecha >= @fechaini " +
                    " and rep.fecha <=  @fechafin  " + 
                    " " + filtroActivo + 
                    " " + filtroEnviado +
                    " " + filtroCliente +
                    " order by rep.fecha " + ordenValido;

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    SqlParameter parameter = null;

                    parameter = new SqlParameter("fechaini", fechaIni);
                    parameter.SqlDbType = System.Data.SqlDbType.SmallDateTime;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("fechafin", fechaFin);
                    parameter.SqlDbType = System.Data.SqlDbType.SmallDateTime;
                    cmd.Parameters.Add(parameter);

                    if (cliente != "")
                    {
                        // The search text is wrapped in wildcards, so "ABC" becomes "%ABC%" and
                        // matches it anywhere in the id or the name.
                        parameter = new SqlParameter("cliente", "%" + cliente + "%");
                        parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                        cmd.Parameters.Add(parameter);
                    }

                    cmd.CommandType = CommandType.Text;
                    SqlDataReader leerDatos = cmd.ExecuteReader();
                    tabla.Load(leerDatos);
                    // Returning inside the using block still disposes the connection before the
                    // caller gets the table.
                    return tabla;
                }
            }
            catch (Exception ex)
            {
                // Null tells the caller the query failed, as distinct from a table with zero rows.
                tabla = null;
                BD.listaSucesos.Add("Error listado log. " + ex.Message);
            }

            return tabla;
        }

        /// <summary>
        /// accion "I" inserts and "U" updates the row with log.id, in either case because it is
        /// uppercased first; a null accion throws before the try block. Any other value leaves the
        /// SQL text empty, ExecuteNonQuery then throws, and the handler logs it and returns false.
        /// Returns true when at least one row was affected.
        /// </summary>
        public static bool insert_updateLogRep(logRepClase log, string accion)
        {
            Boolean result = false;

            accion = accion.ToUpper();
            string sql = "";
            try
            {
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {

                    conn.Open();

                    if (accion == "I")
                    {
                        sql = "insert into rep_log_rep ([id_cliente],[email_cliente],[nombre_cliente],[fecha],[enviado],[error],[cant_intentos], [filtros],[fecha_completa],[cant_rep],[inactivo],[formato],[codigo_egr]) " +
                        "  VALUES (@id_cliente,@email_cliente,@nombre_cliente,@fecha,@enviado,@error,@cant_intentos,@filtros,@fecha_completa,@cant_rep,@inactivo, @formato, @codigo_egr)";
                        // Only documento 4 adds the documento column to the insert; for other
                        // values the column is not named in the statement.
                        if (log.documento == 4)
                        {
                            sql = "insert into rep_log_rep ([id_cliente],[email_cliente],[nombre_cliente],[fecha],[enviado],[error],[cant_intentos], [filtros],[fecha_completa],[cant_rep],[inactivo],[formato],[codigo_egr],[documento]) " +
                        "  VALUES (@id_cliente,@email_cliente,@nombre_cliente,@fecha,@enviado,@error,@cant_intentos,@filtros,@fecha_completa,@cant_rep,@inactivo, @formato, @codigo_egr, @documento)";
                        }
                    }
                    // The update never writes documento, whatever its value.
                    if (accion == "U")
                    {
                        // As in actualizarEnviadoLog, the int id is appended as digits to select
                        // the row.
                        sql = "update rep_log_rep set id_cliente = @id_cliente, email_cliente = @email_cliente, nombre_cliente = @nombre_cliente, fecha = @fecha, cant_rep = @cant_rep, enviado = @enviado, error = @error, cant_intentos = @cant_intentos, filtros = @filtros, fecha_completa = @fecha_completa, formato = @formato, codigo_egr = @codigo_egr, inactivo = @inactivo " +
                           " where id = " + log.id;
                    }

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    SqlParameter parameter = null;
                    
                    parameter = new SqlParameter("id_cliente", log.id_cliente);
                    parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("email_cliente", log.email_cliente);
                    parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("nombre_cliente", log.nombre_cliente);
                    parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("cant_rep", log.cant_rep);
                    parameter.SqlDbType = System.Data.SqlDbType.Int;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("cant_intentos", log.cant_intentos);
                    parameter.SqlDbType = System.Data.SqlDbType.Int;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("fecha", log.fecha);
                    parameter.SqlDbType = System.Data.SqlDbType.SmallDateTime;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("error", log.error);
                    parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("inactivo", log.inactivo);
                    parameter.SqlDbType = System.Data.SqlDbType.Bit;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("enviado", log.enviado);
                    parameter.SqlDbType = System.Data.SqlDbType.Bit;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("filtros", log.filtros);
                    parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("fecha_completa", log.fecha_completa);
                    parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                    cmd.Parameters.Add(parameter);
                    parameter = new SqlParameter("formato", log.formato);
                    parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                    cmd.Parameters.Add(parameter);

                    // The field codigoEGR feeds the codigo_egr column.
                    parameter = new SqlParameter("codigo_egr", log.codigoEGR);
                    parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                    cmd.Parameters.Add(parameter);

                    // The parameter is added exactly when documento is 4; for an update with
                    // documento 4 it is still added, though the update text does not reference it.
                    if (log.documento == 4)
                    {
                        parameter = new SqlParameter("documento", log.documento);
                        parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                        cmd.Parameters.Add(parameter);
                    }

                    cmd.CommandType = CommandType.Text;
                    int resultado = cmd.ExecuteNonQuery();
                    if (resultado > 0) result = true;
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error insertando o actualizando datos de log documentos. " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Maps a formula code, trimmed and uppercased, to one query, runs it and returns text
        /// taken from its first row, trimmed. Most codes read adm_registro; FTIT uses tipoDoc, and
        /// FDRES, FDFEC, FDRAN and FDPRE use tipoDoc and idCia against tiposDocCons. The result is
        /// "" for an unknown code, no row or any caught error.
        /// </summary>
        public static string leerDatoFormulaBD(string codigoFormula, string tipoDoc, string idCia)
        {
            string dato = "";
            string sql = "";
            string campo = "";

            codigoFormula = codigoFormula.ToUpper().Trim();
            // An empty code is logged but processing continues; no branch matches, so the "no
            // implementation" message is logged as well and "" is returned. A null code throws
            // here, before any handler.
            if (codigoFormula == "")
            {
                BD.listaSucesos.Add("Error en método leerDatoFormulaBD, la fórmula está vacía.");
            }


            // campo stays empty for FNIT and FTEL because their text is built from two columns
            // further down.
            if (codigoFormula == "FNIT")
            {  
                campo = "";
                sql = "select NitEmpresa nit, DvNit dv " +
                " from adm_registro";
            }

            if (codigoFormula == "FEMP")
            {
                campo = "razon";
                sql = "select RazonSocial razon " +
                " from adm_registro";
            }

            if (codigoFormula == "FDIR")
            {
                campo = "dir";
                sql = "select Direccion dir " +
                " from adm_registro";
            }

            if (codigoFormula == "FTEL")
            {
                campo = "";
                sql = "select telefono, fax " +
                " from adm_registro";
            }

            if (codigoFormula == "FCIU")
            {
                campo = "localidad";
                // The left join still returns the registro row when no locality matches; localidad
                // is then null, and DBNull.ToString() gives "".
                sql = "select l.localidad localidad " + 
                " from adm_registro r left join localidades l on r.idlocal = l.idlocal";
            }

            if (codigoFormula == "FTIT")
            {
                campo = "tipodoc";
                sql = "select tipodoc from sys_tiposDoc where idDoc = @tipodoc";  
            }

            if (codigoFormula == "FDRES")
            {
                campo = "resolucion";
                sql = "select resolucion from tiposDocCons where idDoc = @tipodoc and idCia = @cia";
            }

            if (codigoFormula == "FDFEC")
            {
                campo = "FechaRes";
                sql = "select FechaRes from tiposDocCons where idDoc = @tipodoc and idCia = @cia";
            }

            if (codigoFormula == "FDRAN")
            {
                campo = "RangoNum";
                sql = "select RangoNum from tiposDocCons where idDoc = @tipodoc and idCia = @cia";
            }

            if (codigoFormula == "FDPRE")
            {
                campo = "Prefijo";
                sql = "select Prefijo from tiposDocCons where idDoc = @tipodoc and idCia = @cia";  
            }

            if (codigoFormula == "FREG")
            {
                campo = "regimen";
                sql = "select regimen from adm_registro";
            }

            try
            {
                if (sql != "")
                {
                    using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                    {
                        conn.Open();

                        SqlCommand cmd = new SqlCommand(sql, conn);
                        cmd.CommandType = CommandType.Text;
                        // Parameters are added only when the chosen SQL names them, and a null
                        // tipoDoc or idCia is sent as "".
                        if (sql.Contains("@tipodoc"))
                        {
                            SqlParameter parameter = new SqlParameter("tipodoc", tipoDoc ?? "");
                            parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                            cmd.Parameters.Add(parameter);
                        }
                        if (sql.Contains("@cia"))
                        {
                            SqlParameter parameter = new SqlParameter("cia", idCia ?? "");
                            parameter.SqlDbType = System.Data.SqlDbType.VarChar;
                            cmd.Parameters.Add(parameter);
                        }
                        SqlDataReader leerDatos = cmd.ExecuteReader();

                        // Only the first row is read, even if the query returns several.
                        if (leerDatos.Read())
                        {
                            try
                            {
                                if (campo != "")
                                {
                                    dato = leerDatos[campo].ToString().Trim();
                                }

                                if (codigoFormula == "FNIT")
                                {
                                    string nit = leerDatos["nit"].ToString().Trim();
                                    string dv = leerDatos["dv"].ToString().Trim();

                                    // N0 formats the NIT with the current culture's group
                                    // separator and no decimals, so nit "900123456" with dv "7"
                                    // gives "900,123,456-7" under en-US. A non-numeric or empty
                                    // NIT throws, is caught below, and leaves dato as "".
                                    nit =  String.Format("{0:N0}", Convert.ToInt64(nit));
                                    dato = nit + "-" + dv;
                                }

                                if (codigoFormula == "FTEL")
                                {
                                    string telefono = leerDatos["telefono"].ToString().Trim();
                                    string fax = leerDatos["fax"].ToString().Trim();

                                    // With telefono "5551234" and fax "5555678" the result is
                                    // "5551234 FAX: 5555678"; an empty fax gives just the
                                    // telephone.
                                    if (fax != "") dato = " FAX: " + fax;
                                    dato = telefono + dato;
                                }

                                if (codigoFormula == "FDFEC")
                                {
                                    // Keeps the first ten characters of FechaRes in its
                                    // culture-dependent text form; shorter text, including "" from
                                    // a null column, becomes "".
                                    if (dato.Length >= 10)
                                        dato = dato.Substring(0, 10);
                                    else
                                        dato = ""; 
                                }

                            }
                            catch (Exception ex)
                            {
                                // This handler catches failures while reading columns or
                                // converting values after a row was found; dato then keeps
                                // whatever was assigned before the failure.
                                BD.listaSucesos.Add("Error leyendo datos en método leerDatoFormulaBD: " + ex.Message + " Formula: " + codigoFormula +
                                    " Tipo de documento: " + tipoDoc + " Cia: " + idCia);
                            }
                        }
                    }
                    
                }
                else
                {
                    BD.listaSucesos.Add("La fórmula: " + codigoFormula + " no tiene implementación definida. ");
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error leyendo dato de formula: " + codigoFormula + ". " + ex.Message);
            }

            // Every path ends here, so the result is always trimmed and never null.
            dato = dato.Trim();
            return dato;
        }

    /// <summary>
    /// Loads rep_tiposdoc rows whose documento column is 1 when the argument is true and 0 when
    /// false. The same table goes to BD.listaDoc for true or to BD.listaComprob for false, and is
    /// also returned. After an error an empty DataTable is stored and returned instead.
    /// </summary>
    public static DataTable llenarListTipoDocFromBD(bool documento)
        {
            string msgError = "";
            DataTable tabla = null;
            try
            {
                int valDocumento = 0;

                if(documento)
                    valDocumento = 1;

                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("select * from rep_tiposdoc where documento = " + valDocumento, conn);
                    cmd.CommandType = CommandType.Text;
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataSet ds = new DataSet();
                    adapter.Fill(ds);
                    // The first table of the DataSet is the single result set of the select.
                    tabla = ds.Tables[0];
                    adapter.Dispose();
                    cmd.Dispose();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                tabla = new DataTable();
                msgError = "Error cargando listado de documentos. " + ex.Message;
            }
            // The message is added on both paths; after success it is the empty msgError.
            BD.listaSucesos.Add(msgError);
            if (documento)
                BD.listaDoc = tabla;
            else
                BD.listaComprob = tabla;
            return tabla;
        }     

        /// <summary>
        /// Loads the tiposcom rows marked esEgreso = 1 and inactivo = 0 as codigo and nombre
        /// columns into BD.listaComprobEGR and returns them; an error yields an empty table. As
        /// above, msgError is added to listaSucesos on success too.
        /// </summary>
        public static DataTable llenarListTipoCompEGRFromBD()
        {
            string msgError = "";
            DataTable tabla = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("select idCom codigo, tipoCom nombre from tiposcom where esEgreso = 1 and inactivo = 0", conn);
                    cmd.CommandType = CommandType.Text;
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataSet ds = new DataSet();
                    adapter.Fill(ds);
                    tabla = ds.Tables[0];
                    adapter.Dispose();
                    cmd.Dispose();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                tabla = new DataTable();
                msgError = "Error cargando listado de documentos. " + ex.Message;
            }
            BD.listaSucesos.Add(msgError);
            BD.listaComprobEGR = tabla;
            return tabla;
        }   
        
        /// <summary>
        /// Reads at most one row, with all columns, from rep_tiposdoc_egr into BD.configComprobEGR;
        /// with no order by, the query itself does not fix which row that is. An error stores an
        /// empty table.
        /// </summary>
        public static DataTable llenarConfigTipoEGRFromBD()
        {
            string msgError = "";
            DataTable tabla = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("select top(1) * from rep_tiposdoc_egr", conn);
                    cmd.CommandType = CommandType.Text;
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataSet ds = new DataSet();
                    adapter.Fill(ds);
                    tabla = ds.Tables[0];
                    adapter.Dispose();
                    cmd.Dispose();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                tabla = new DataTable();
                msgError = "Error cargando listado de documentos. " + ex.Message;
            }
            BD.listaSucesos.Add(msgError);
            BD.configComprobEGR = tabla;
            return tabla;
        }     

        /// <summary>
        /// Loads idCia and compania from companias into BD.listaCia; unlike the methods above, it
        /// adds to listaSucesos only when an error occurs.
        /// </summary>
        public static DataTable llenarListaCia()
        {
            DataTable tabla = new DataTable();
            try
            {
                using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("select idCia, compania from companias", conn);
                    cmd.CommandType = CommandType.Text;
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataSet ds = new DataSet();
                    adapter.Fill(ds);
                    tabla = ds.Tables[0];
                    adapter.Dispose();
                    cmd.Dispose();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                tabla = new DataTable();
                BD.listaSucesos.Add("Error cargando listado de documentos. " + ex.Message);
            }
            BD.listaCia = tabla;
            return tabla;
        }

        /// <summary>
        /// Runs the caller's SQL as given and converts the "num" column of the first row to int.
        /// Returns 0 when the SQL is empty, no row comes back, num is null (its text "" fails to
        /// convert) or any other error is caught; a null select also ends in the handler. Callers
        /// cannot tell a real 0 from these cases.
        /// </summary>
        public static int leerNumerodeFecha(bool min, String select)
        {

            int resultado = 0;

            string selectQ = "";
            selectQ = select;
            try
            {
                if (selectQ.Length > 0)
                {
                    using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                    {
                        conn.Open();
                        SqlCommand cmd = new SqlCommand(selectQ, conn);
                        cmd.CommandType = CommandType.Text;
                        SqlDataReader leerDatos = cmd.ExecuteReader();
                        if (leerDatos.Read())
                        {
                            resultado = Convert.ToInt32(leerDatos["num"].ToString());
                        }
                    }
                }
                else
                {
                    BD.listaSucesos.Add("No hay SQL definido para encontrar el Min o Max. ");
                }
            }
            catch (Exception ex)
            {
                BD.listaSucesos.Add("Error leyendo numero max y min de las fechas. " + ex.Message + " SQL: " + selectQ);
            }

            return resultado;
        }

        /// <summary>
        /// Fills placeholders in both templates by plain text replacement with BD.tipoDoc,
        /// BD.fechaIni, BD.fechaFin and BD.idCia, then runs them to set BD.numIni and BD.numFin.
        /// Values are inserted as they are, so any quoting must be in the template. Nothing runs
        /// and false is returned when BD.fechaIni or selectMin is empty. It returns true even when
        /// a read failed, since leerNumerodeFecha logs its own errors and returns 0.
        /// </summary>
        public static Boolean buscar_MinMax_BD(string selectMin, string selectMax)
        {
            string msgError = "Buscando Min Max de fechas...";
            Boolean resultado = false;

            string auxSelect = "";
            
            try
            {
                if (BD.fechaIni != "" && selectMin != "")
                {
                    auxSelect = selectMin;
                    auxSelect = auxSelect.Replace("@tipodoc", BD.tipoDoc);
                    auxSelect = auxSelect.Replace("@fechaini", BD.fechaIni);
                    auxSelect = auxSelect.Replace("@fechafin", BD.fechaFin);
                    auxSelect = auxSelect.Replace("@cia", BD.idCia);


                    // selectMax is not checked for emptiness; an empty one makes leerNumerodeFecha
                    // log a message and sets numFin to 0.
                    selectMin = auxSelect;

                    auxSelect = selectMax;
                    auxSelect = auxSelect.Replace("@tipodoc", BD.tipoDoc);
                    auxSelect = auxSelect.Replace("@fechaini", BD.fechaIni);
                    auxSelect = auxSelect.Replace("@fechafin", BD.fechaFin);
                    auxSelect = auxSelect.Replace("@cia", BD.idCia);

                    selectMax = auxSelect;

                    /** Actualizar desde lo leido en BD */
                    BD.numIni = leerNumerodeFecha(true, selectMin);
                    BD.numFin = leerNumerodeFecha(false, selectMax);
                    auxSelect = "";
                    resultado = true;
                }
            }
            catch (Exception ex)
            {
                // auxSelect holds the template being built when the failure happened, so the SQL
                // is logged before the message that points to it.
                BD.listaLog.Add(auxSelect);
                msgError = "Error buscando num Max y Min. " + ex.Message + " Ver SQL Anterior.";
                BD.listaSucesos.Add(msgError);
                BD.listaLog.Add(msgError);
            }
            return resultado;
        }

        public static DataTable llenarListaClientesBD(string selectCliente, string selectMin, string selectMax)
        {
            string msgError = "Cargando listado de clientes...";
            DataTable tabla = new DataTable();
            string auxSelect = "";
            try
            {
                auxSelect = selectCliente;
                auxSelect = auxSelect.Replace("@tipodoc", BD.tipoDoc);
                auxSelect = auxSelect.Replace("@ini", BD.numIni.ToString());
                auxSelect = auxSelect.Replace("@fin", BD.numFin.ToString());
                auxSelect = auxSelect.Replace("@cia", BD.idCia);
                auxSelect = auxSelect.Replace("@egr", BD.codigoCompEGR);

                if (auxSelect.Length > 0)
                {
                    using (SqlConnection conn = new SqlConnection(BD.cadenaConexion))
                    {
                        conn.Open();
                        SqlCommand cmd = new SqlCommand(auxSelect, conn);
                        cmd.CommandType = CommandType.Text;
                        SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                        DataSet ds = new DataSet();
                        adapter.Fill(ds);
                        tabla = ds.Tables[0];
                        adapter.Dispose();
                        cmd.Dispose();
                    }
                }
                else
                {
                    msgError = "No hay una consulta definida para obtener la lista de clientes.";
                }
            }
            catch (Exception ex)
            {
                tabla = new DataTable();
                // The substituted SQL is logged first so that "Ver SQL Anterior" in the message
                // refers to it.
                BD.listaLog.Add(auxSelect);
                msgError = "Error cargando listado de clientes. " + ex.Message + " Ver SQL Anterior.";
            }
            BD.listaSucesos.Add(msgError);
            BD.listaLog.Add(msgError);
            return tabla;
        }
    }

    /// <summary>
    /// Holds one rep_log_rep row for the insert and update methods; codigoEGR feeds codigo_egr, and
    /// documento 4 is the only value that adds the documento column to an insert.
    /// </summary>
    public class logRepClase
    {
        /// <summary>
        /// fecha has no initializer, but the constructor, the only one declared, always sets it.
        /// </summary>
        public DateTime fecha;
        public int id = 0;
        public string id_cliente = "";
        public string email_cliente = "";
        public string nombre_cliente = "";
        public int cant_rep = 0;
        public string error = "";
        public bool inactivo = false;
        public bool enviado = false;
        public int cant_intentos = 0;
        public string fecha_completa = "";
        public string filtros = "";
        public string formato = "";
        public string codigoEGR = "";
        public int documento = 0;

        /// <summary>
        /// Assigns every field from its a-prefixed argument. Positional callers must follow this
        /// order: aenviado comes before aerror while ainactivo comes after it, which differs from
        /// the field order.
        /// </summary>
        public logRepClase(int aid, string aid_cliente,
            string aemail, string anombre, DateTime afecha, int acant_rep, bool aenviado,
            string aerror, bool ainactivo, int acant_intentos, string afecha_completa, string afiltros,
            string aformato, string aCodigoEGR, int aDocumento) {
            
            id = aid;
            id_cliente = aid_cliente;
            email_cliente = aemail;
            nombre_cliente = anombre;
            fecha = afecha;
            cant_rep = acant_rep;
            error = aerror;
            enviado = aenviado;
            inactivo = ainactivo;
            cant_intentos = acant_intentos;
            fecha_completa = afecha_completa;
            filtros = afiltros;
            formato = aformato;
            codigoEGR = aCodigoEGR;
            documento = aDocumento;
        }
    }
}
