/*
 * Static data layer for the email alarms. It keeps the mail account in emailClass and the run
 * times in static fields, and reads and writes alarms, recipients and send logs. Every query goes
 * through consultar, which opens a new connection per call, binds name/value pairs as SQL
 * parameters and returns a DataTable, or null after logging the error. The write methods return
 * true whenever consultar did not return null, so a statement that matches no rows still counts as
 * success. leerConfigEmail fills emailClass and the dates; actualizarConfigEmail writes those same
 * values back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using VelvaTro;

/// <summary>
/// Datos de la MiniApp de alarmas por email, en la base de datos de BD.cadenaConexion (donde
/// corren las consultas de las alarmas): cuenta de correo y hora de ejecución (config_email),
/// alarmas (alarma), sus destinatarios (destinatario_alarma) y los logs de envío (log_alarma,
/// log_alarma_prop).
/// </summary>
public static class BDAlarmas
{
    /// <summary>
    /// Collects the error messages from consultar, without the SQL text that goes to
    /// BD.listaSucesos.
    /// </summary>
    public static List<string> logEmail = new List<string>();
    public static DateTime fechaEjecucion;          // hoy a la hora configurada
    /// <summary>
    /// DateTime.MinValue stands for a NULL fecha_ult_ejecucion, both when reading and when writing
    /// it back.
    /// </summary>
    public static DateTime fechaUltEjecucion;
    public static bool enviarAlEjecutarse = false;
    public static bool ejecutado = false;
    public static bool autenticado = false;
    public static bool administrador = false;

    /// <summary>
    /// cargarAlarma reads columns by position, so the order of this select list is part of its
    /// contract.
    /// </summary>
    const string sqlAlarmas = "select id, nombre, dias_aviso, sql, dias_rep, cant_rep, asunto, encab, pie, columna_fecha, inactivo, sqlProp from alarma";

    public static void leerConfigEmail()
    {
        try
        {
            // If the table is empty, Rows[0] throws; if consultar failed, Rows on null throws.
            // Both are caught below, and the static values keep whatever they held before.
            DataRow fila = consultar("select remitente, nombre_remitente, servidor, usuario, pass, puerto, ssl, fecha_ejecucion, fecha_ult_ejecucion, enviar_al_ejecutarse from config_email").Rows[0];
            emailClass.remitente = fila[0].ToString();
            emailClass.nombre_remitente = fila[1].ToString();
            emailClass.servidor = fila[2].ToString();
            emailClass.usuario = fila[3].ToString();
            emailClass.pass = fila[4].ToString();
            emailClass.puerto = Convert.ToInt32(fila[5]);
            emailClass.ssl = Convert.ToBoolean(fila[6]);
            // Only the time of day of the stored value is used. A stored time of 08:30 becomes
            // today at 08:30, whatever date the column holds.
            fechaEjecucion = DateTime.Today.Add(Convert.ToDateTime(fila[7]).TimeOfDay);
            fechaUltEjecucion = fila[8] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(fila[8]);
            enviarAlEjecutarse = Convert.ToBoolean(fila[9]);
        }
        catch (Exception ex)
        {
            BD.listaSucesos.Add("Error leyendo configuración de correo de alarmas: " + ex.Message);
        }
    }

    public static bool actualizarConfigEmail()
    {
        // The delete and the insert run as one batch, so config_email holds one row, which is the
        // row leerConfigEmail reads as Rows[0].
        return consultar("delete from config_email; insert into config_email (remitente, nombre_remitente, servidor, usuario, pass, puerto, ssl, fecha_ejecucion, fecha_ult_ejecucion, enviar_al_ejecutarse) " +
            "values (@remitente, @nombre_remitente, @servidor, @usuario, @pass, @puerto, @ssl, @fecha_ejecucion, @fecha_ult_ejecucion, @enviar_al_ejecutarse)",
            "remitente", emailClass.remitente, "nombre_remitente", emailClass.nombre_remitente, "servidor", emailClass.servidor, "usuario", emailClass.usuario,
            "pass", emailClass.pass, "puerto", emailClass.puerto, "ssl", emailClass.ssl, "fecha_ejecucion", fechaEjecucion,
            "fecha_ult_ejecucion", fechaUltEjecucion == DateTime.MinValue ? (object)DBNull.Value : fechaUltEjecucion, "enviar_al_ejecutarse", enviarAlEjecutarse) != null;
    }

    public static DataTable leerAlarmas()
    {
        return consultar(sqlAlarmas);
    }

    public static DataTable leerAlarmasActivas()
    {
        return consultar(sqlAlarmas + " where inactivo = 0");
    }

    public static DataTable leerAlarmasActivasProp()
    {
        // isnull turns a NULL sqlProp into an empty string, so this keeps only active alarms with
        // a non-empty property query.
        return consultar(sqlAlarmas + " where inactivo = 0 and isnull(sqlProp, '') <> ''");
    }

    public static AlarmaCl cargarAlarma(DataTable tabla, int pos)
    {
        DataRow f = tabla.Rows[pos];
        // Indexes follow sqlAlarmas: 0 id, 4 dias_rep, 5 cant_rep, 9 columna_fecha, 10 inactivo,
        // 11 sqlProp. A NULL in any numeric or bit column makes Convert throw, and nothing here
        // catches it.
        return new AlarmaCl(Convert.ToInt32(f[0]), f[1].ToString(), Convert.ToInt32(f[2]), f[3].ToString(), Convert.ToInt32(f[4]), Convert.ToInt32(f[5]),
            f[6].ToString(), f[7].ToString(), f[8].ToString(), Convert.ToInt32(f[9]), Convert.ToBoolean(f[10]), f[11].ToString());
    }

    public static bool guardarAlarma(AlarmaCl a)
    {
        string sql = "insert into alarma (nombre, dias_aviso, sql, dias_rep, cant_rep, asunto, encab, pie, columna_fecha, inactivo, sqlProp) " +
            "values (@nombre, @dias_aviso, @sql, @dias_rep, @cant_rep, @asunto, @encab, @pie, @columna_fecha, @inactivo, @sqlProp)";
        // An id of 0 means a new alarma and keeps the insert. The id parameter is bound in both
        // cases, but only the update text uses it.
        if (a.id != 0)
            sql = "update alarma set nombre = @nombre, dias_aviso = @dias_aviso, sql = @sql, dias_rep = @dias_rep, cant_rep = @cant_rep, asunto = @asunto, encab = @encab, " +
                "pie = @pie, columna_fecha = @columna_fecha, inactivo = @inactivo, sqlProp = @sqlProp where id = @id";
        return consultar(sql, "id", a.id, "nombre", a.nombre, "dias_aviso", a.dias_aviso, "sql", a.sql, "dias_rep", a.dias_rep, "cant_rep", a.cant_rep, "asunto", a.asunto,
            "encab", a.encab, "pie", a.pie, "columna_fecha", a.columna_fecha, "inactivo", a.inactivo, "sqlProp", a.sqlProp) != null;
    }

    /// <summary>
    /// Columnas: 0 id del destinatario, 1 nombre, 2 email.
    /// </summary>
    public static DataTable leerDestinatarios_Alarma(int id_alarma)
    {
        return consultar("select id, nombre, email from destinatario_alarma where id_alarma = @id_alarma and inactivo = 0", "id_alarma", id_alarma);
    }

    public static bool guardarDestinatario(int id, int id_alarma, string nombre, string email)
    {
        string sql = "insert into destinatario_alarma (id_alarma, nombre, email, inactivo) values (@id_alarma, @nombre, @email, 0)";
        // The update changes only the name and the email. The alarm and the inactivo flag of an
        // existing recipient stay as they were.
        if (id != 0)
            sql = "update destinatario_alarma set nombre = @nombre, email = @email where id = @id";
        return consultar(sql, "id", id, "id_alarma", id_alarma, "nombre", nombre, "email", email) != null;
    }

    public static bool desactivarDestinatario(int id)
    {
        // This is a soft delete: leerDestinatarios_Alarma and leerAlarmasParaRepetir both filter
        // on inactivo = 0, so the row drops out of both.
        return consultar("update destinatario_alarma set inactivo = 1 where id = @id", "id", id) != null;
    }

    public static bool insert_updateLogAlarma(logAlarmaCl log, string accion)
    {
        string sql = "insert into log_alarma (id_alarma, id_dest, fecha, cant_rep, enviado, error, inactivo, cant_intentos) " +
            "values (@id_alarma, @id_dest, @fecha, @cant_rep, @enviado, @error, @inactivo, @cant_intentos)";
        // "U" in either case updates the row with log.id; any other value of accion inserts a new
        // row.
        if (accion.ToUpper() == "U")
            sql = "update log_alarma set id_alarma = @id_alarma, id_dest = @id_dest, fecha = @fecha, cant_rep = @cant_rep, enviado = @enviado, error = @error, " +
                "inactivo = @inactivo, cant_intentos = @cant_intentos where id = @id";
        return consultar(sql, "id", log.id, "id_alarma", log.id_alarma, "id_dest", log.id_dest, "fecha", log.fecha, "cant_rep", log.cant_rep,
            "enviado", log.enviado, "error", log.error, "inactivo", log.inactivo, "cant_intentos", log.cant_intentos) != null;
    }

    public static bool insert_updateLogAlarmaProp(logAlarmaClProp log, string accion)
    {
        string sql = "insert into log_alarma_prop (id_alarma, id_prop, nombre_prop, email_prop, fecha, cant_rep, enviado, error, inactivo, cant_intentos) " +
            "values (@id_alarma, @id_prop, @nombre_prop, @email_prop, @fecha, @cant_rep, @enviado, @error, @inactivo, @cant_intentos)";
        if (accion.ToUpper() == "U")
            sql = "update log_alarma_prop set id_alarma = @id_alarma, id_prop = @id_prop, nombre_prop = @nombre_prop, email_prop = @email_prop, fecha = @fecha, " +
                "cant_rep = @cant_rep, enviado = @enviado, error = @error, inactivo = @inactivo, cant_intentos = @cant_intentos where id = @id";
        return consultar(sql, "id", log.id, "id_alarma", log.id_alarma, "id_prop", log.id_prop, "nombre_prop", log.nombre_prop, "email_prop", log.email_prop,
            "fecha", log.fecha, "cant_rep", log.cant_rep, "enviado", log.enviado, "error", log.error, "inactivo", log.inactivo, "cant_intentos", log.cant_intentos) != null;
    }

    /// <summary>
    /// Deja activa solo la entrada del log de la fecha dada (la recién guardada) para la alarma y
    /// el destinatario.
    /// </summary>
    public static bool desactivarAlarmasViejas(int id_alarma, int id_dest, DateTime fecha)
    {
        // The comparison is strict, so entries with exactly this fecha, including the one just
        // saved, stay active.
        return consultar("update log_alarma set inactivo = 1 where id_alarma = @id_alarma and id_dest = @id_dest and fecha < @fecha",
            "id_alarma", id_alarma, "id_dest", id_dest, "fecha", fecha) != null;
    }

    public static bool desactivarAlarmasViejasProp(int id_alarma, string id_prop, DateTime fecha)
    {
        return consultar("update log_alarma_prop set inactivo = 1 where id_alarma = @id_alarma and id_prop = @id_prop and fecha < @fecha",
            "id_alarma", id_alarma, "id_prop", id_prop, "fecha", fecha) != null;
    }

    /// <summary>
    /// Entradas activas del log de destinatarios activos enviadas hasta la fecha dada (hoy menos
    /// dias_rep) a las que les quedan repeticiones. Columnas: 0 id del destinatario, 1 repeticiones restantes, 2 email.
    /// </summary>
    public static DataTable leerAlarmasParaRepetir(int id_alarma, DateTime fecha)
    {
        // The inner join also drops entries whose recipient row no longer exists.
        return consultar("select l.id_dest, l.cant_rep, d.email from log_alarma l inner join destinatario_alarma d on d.id = l.id_dest " +
            "where l.id_alarma = @id_alarma and l.inactivo = 0 and d.inactivo = 0 and l.cant_rep > 0 and l.fecha <= @fecha", "id_alarma", id_alarma, "fecha", fecha);
    }

    /// <summary>
    /// Columnas: 0 id del propietario, 1 repeticiones restantes, 2 email, 3 nombre.
    /// </summary>
    public static DataTable leerAlarmasParaRepetirProp(int id_alarma, DateTime fecha)
    {
        // Unlike the recipient log, there is no join here: the owner's name and email are read
        // from the log row itself.
        return consultar("select id_prop, cant_rep, email_prop, nombre_prop from log_alarma_prop " +
            "where id_alarma = @id_alarma and inactivo = 0 and cant_rep > 0 and fecha <= @fecha", "id_alarma", id_alarma, "fecha", fecha);
    }

    /// <summary>
    /// Ejecuta el SQL con los parámetros dados como pares nombre, valor. Devuelve null si falla.
    /// </summary>
    static DataTable consultar(string sql, params object[] parametros)
    {
        // The table starts empty, so a statement that returns no result set still gives a
        // non-null, zero-row table.
        DataTable tabla = new DataTable();
        try
        {
            using (SqlConnection conexion = new SqlConnection(BD.cadenaConexion))
            {
                SqlCommand comando = new SqlCommand(sql, conexion);
                // parametros alternates names and values. An odd count makes parametros[i + 1]
                // throw, which the catch turns into a null result.
                for (int i = 0; i < parametros.Length; i += 2)
                    comando.Parameters.AddWithValue("@" + parametros[i], parametros[i + 1]);
                // Fill opens and closes the connection itself, so no Open call is needed here.
                new SqlDataAdapter(comando).Fill(tabla);
            }
        }
        catch (Exception ex)
        {
            // Null is the only failure signal the callers get; the reason is in the two logs.
            tabla = null;
            BD.listaSucesos.Add("Error en datos de alarmas: " + ex.Message + "  SQL: " + sql);
            logEmail.Add("Error en datos de alarmas: " + ex.Message);
        }
        return tabla;
    }
}
