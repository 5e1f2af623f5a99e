// Stand-in for SQL Server used for development and tests: one client connection. It answers the
// TDS requests (login, batches, sp_executesql, transactions) and runs each statement on SQLite.
using System.Globalization;
using System.Net.Sockets;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

sealed partial class Session
{
    public static string DataDir;
    static readonly bool Trace = Environment.GetEnvironmentVariable("STANDIN_TRACE") == "1";
    static int viewsVersion;
    const string Catalog = "__standin_views";

    readonly TdsStream tds;
    SqliteConnection db;
    string dbName, loginDb;
    readonly HashSet<string> attached = new(StringComparer.OrdinalIgnoreCase);
    readonly HashSet<string> tempViews = new(StringComparer.OrdinalIgnoreCase);
    int viewsLoaded = -1;
    bool sqlTx, pendingBegin;   // a SQLite transaction is open / TM BEGIN received, not yet started
    long txId;
    TokenWriter tw;
    Dictionary<string, object> pars;
    bool rpc;

    public Session(NetworkStream s) { tds = new TdsStream(s); }

    public void Run()
    {
        try
        {
            while (tds.Read() is var (type, status, data))
            {
                if ((status & 0x08) != 0) Reset();
                switch (type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: Login(data); break;
                    case 0x01: Batch(data); break;
                    case 0x03: Rpc(data); break;
                    case 0x0E: Transaction(data); break;
                    // An attention (cancel) packet only gets a DONE with the 0x20 acknowledge bit.
                    // Each request runs to its end before the next packet is read, so, unlike SQL
                    // Server, nothing is cancelled.
                    case 0x06: var a = new TokenWriter(); a.Done(0xFD, 0x20, 0, 0); tds.Write(4, a.ToArray()); break;
                    default: throw new IOException($"unsupported TDS packet type 0x{type:X2}");
                }
            }
        }
        finally { Release(); db?.Dispose(); }
    }

    void PreLogin()
    {
        // VERSION, ENCRYPTION = not supported, INSTOPT, THREADID (empty), MARS = off.
        var opts = new (byte token, byte[] data)[] {
            (0, new byte[] { 16, 0, 0x03, 0xE8, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, Array.Empty<byte>()), (4, new byte[] { 0 }) };
        var w = new TokenWriter();
        int off = opts.Length * 5 + 1;
        foreach (var (token, d) in opts)
        {
            w.Byte(token); w.Byte((byte)(off >> 8)); w.Byte((byte)off); w.Byte(0); w.Byte((byte)d.Length);
            off += d.Length;
        }
        w.Byte(0xFF);
        foreach (var (_, d) in opts) foreach (var x in d) w.Byte(x);
        tds.Write(4, w.ToArray());
    }

    /// <summary>
    /// Unlike SQL Server, the user name and password are never read or checked, so any credentials
    /// connect.
    /// </summary>
    void Login(byte[] data)
    {
        var r = new TdsReader(data, 8);
        int packetSize = r.Int();
        r.Pos = 68;
        int dbOff = r.UShort(), dbLen = r.UShort();
        r.Pos = dbOff;
        loginDb = dbLen > 0 ? r.Unicode(dbLen) : "master";
        tw = new TokenWriter();
        // A name with no file yet gets a new, empty database, because Microsoft.Data.Sqlite opens
        // in read-write-create mode by default. SQL Server refuses such a login with error 4060.
        try { OpenDb(loginDb); }
        catch (Exception e)
        {
            tw.Error(4060, $"Cannot open database \"{loginDb}\" requested by the login. {e.Message}", 11);
            tw.Done(0xFD, TokenWriter.DoneError, 0, 0);
            tds.Write(4, tw.ToArray());
            return;
        }
        tw.EnvChange(1, dbName, "master");
        tw.EnvChangeBytes(7, TokenWriter.Collation, Array.Empty<byte>());
        tw.EnvChange(2, "us_english", "");
        tw.LoginAck();
        tds.PacketSize = Math.Clamp(packetSize, 512, 32767);
        tw.EnvChange(4, tds.PacketSize.ToString(), "4096");
        tw.Done(0xFD, 0, 0, 0);
        tds.Write(4, tw.ToArray());
    }

    /// <summary>Pooled connection handed out again: roll back what was left open, go back to the login database.</summary>
    void Reset()
    {
        pendingBegin = false;
        if (sqlTx) { Raw("ROLLBACK"); sqlTx = false; }
        Release();
        if (db != null && !dbName.Equals(loginDb, StringComparison.OrdinalIgnoreCase)) OpenDb(loginDb);
    }

    void Batch(byte[] data)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        Execute(r.Unicode((data.Length - r.Pos) / 2), null, false);
    }

    void Rpc(byte[] data)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        int nameLen = r.UShort();
        string proc = nameLen == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "proc id") : r.Unicode(nameLen);
        r.UShort();
        var values = new List<(string name, object value)>();
        string stmt = null;
        try
        {
            while (!r.Eof)
            {
                string name = r.Unicode(r.Byte());
                r.Byte();
                values.Add((name, r.Value()));
            }
            // SQL Server runs any stored procedure called this way. Here only sp_executesql
            // (procedure id 10) runs, and every other name or id ends in error 2812.
            if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                throw new SqlError($"Could not find stored procedure '{proc}'. The stand-in runs only text commands.", 2812);
            stmt = values[0].value as string;
        }
        catch (SqlError e)
        {
            var w = new TokenWriter(); w.Error(e.Number, e.Message); w.Done(0xFE, TokenWriter.DoneError, 0, 0);
            tds.Write(4, w.ToArray());
            return;
        }
        var p = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (var (name, value) in values.Skip(2)) p[name.StartsWith('@') ? name : "@" + name] = value;
        Execute(stmt ?? "", p, true);
    }

    void Transaction(byte[] data)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        int req = r.UShort();
        var w = new TokenWriter();
        var id = BitConverter.GetBytes(txId);
        try
        {
            if (req == 5)
            {
                // SQL Server accepts a BEGIN inside an open transaction and raises @@TRANCOUNT.
                // This stub refuses it, even while the earlier begin is still pending.
                if (sqlTx || pendingBegin) throw new SqlError("The stand-in supports no nested transactions.");
                pendingBegin = true;
                id = BitConverter.GetBytes(++txId);
                w.EnvChangeBytes(8, id, Array.Empty<byte>());
            }
            else if (req is 7 or 8)
            {
                if (sqlTx) Raw(req == 7 ? "COMMIT" : "ROLLBACK");
                Release();
                sqlTx = pendingBegin = false;
                w.EnvChangeBytes((byte)(req == 7 ? 9 : 10), Array.Empty<byte>(), id);
            }
            w.Done(0xFD, 0, 0, 0);
        }
        catch (Exception e)
        {
            var (num, msg) = ErrorOf(e);
            w = new TokenWriter(); w.Error(num, msg); w.Done(0xFD, TokenWriter.DoneError, 0, 0);
        }
        tds.Write(4, w.ToArray());
    }

    void Execute(string text, Dictionary<string, object> p, bool isRpc)
    {
        tw = new TokenWriter();
        pars = p; rpc = isRpc;
        try
        {
            RefreshViews();
            RunBatch(text);
            if (rpc) { tw.Byte(0x79); tw.Int(0); tw.Done(0xFE, 0, 0, 0); }
            else tw.Finish();
        }
        catch (Exception e)
        {
            var (num, msg) = ErrorOf(e);
            tw.Error(num, msg);
            tw.Done((byte)(rpc ? 0xFE : 0xFD), TokenWriter.DoneError, 0, 0);
        }
        tds.Write(4, tw.ToArray());
    }

    static (int, string) ErrorOf(Exception e)
    {
        if (e is SqlError se) return (se.Number, se.Message);
        if (e is not SqliteException sq) { Console.Error.WriteLine(e); return (50000, e.Message); }
        string m = sq.Message;
        int q = m.IndexOf('\''), q2 = m.LastIndexOf('\'');
        if (q >= 0 && q2 > q) m = m[(q + 1)..q2];
        if (m.StartsWith("no such table: ")) return (208, $"Invalid object name '{m[15..]}'.");
        if (m.StartsWith("no such column: ")) return (207, $"Invalid column name '{m[16..]}'.");
        if (m.StartsWith("UNIQUE constraint failed") || m.StartsWith("PRIMARY KEY"))
            return (2627, "Violation of PRIMARY KEY or UNIQUE constraint. " + m);
        if (m.StartsWith("NOT NULL constraint failed")) return (515, "Cannot insert the value NULL. " + m);
        // Any other SQLite error goes out as 50000 with SQLite's wording, where SQL Server would
        // send its own number and text.
        return (50000, m);
    }

    void RunBatch(string text)
    {
        var chunks = Sql.Split(Sql.Tokenize(text));
        for (int i = 0; i < chunks.Count;) i = Exec(chunks, i, true);
    }

    /// <summary>Runs (or, when run is false, skips) the statement at i; IF/ELSE and BEGIN..END span several chunks.</summary>
    int Exec(List<List<Tok>> c, int i, bool run)
    {
        var t = c[i];
        if (t[0].Is("IF"))
        {
            bool cond = run && Scalar("SELECT CASE WHEN " + Translate(t, 1, t.Count) + " THEN 1 ELSE 0 END") is long l && l == 1;
            int j = i + 1 < c.Count ? Exec(c, i + 1, cond) : i + 1;
            if (j < c.Count && c[j][0].Is("ELSE")) j = j + 1 < c.Count ? Exec(c, j + 1, run && !cond) : j + 1;
            return j;
        }
        if (t.Count == 1 && t[0].Is("BEGIN"))
        {
            int j = i + 1;
            while (j < c.Count && !(c[j].Count == 1 && c[j][0].Is("END"))) j = Exec(c, j, run);
            return j + 1;
        }
        if (run) Statement(t);
        return i + 1;
    }

    void Statement(List<Tok> t)
    {
        string first = t[0].Up, second = t.Count > 1 ? t[1].Up : "";
        switch (first)
        {
            // SET has no effect and PRINT sends no message, unlike SQL Server. GO is skipped here,
            // whereas SQL Server rejects it as a statement, since only client tools use it as a
            // separator.
            case "SET": case "PRINT": case "GO": return;
            case "USE":
                // SQL Server allows USE inside a transaction. Here the transaction lives on the
                // SQLite connection that OpenDb would dispose.
                if (sqlTx) throw new SqlError("USE is not allowed inside a transaction in the stand-in.");
                string old = dbName;
                OpenDb(t[1].Kind == K.Str ? t[1].StrValue : t[1].Name);
                tw.EnvChange(1, dbName, old);
                Done(0, -1); return;
            case "BEGIN": Run("BEGIN", 0); sqlTx = true; return;
            case "COMMIT": case "ROLLBACK": Run(first, 0); sqlTx = pendingBegin = false; return;
            case "EXEC": case "EXECUTE":
                if (t.Count > 1 && t[1].IsOp("("))
                { RunBatch(string.Concat(t.Skip(2).Where(x => x.Kind == K.Str).Select(x => x.StrValue))); return; }
                if (second == "SP_EXECUTESQL" && t.Count > 2 && t[2].Kind == K.Str) { RunBatch(t[2].StrValue); return; }
                throw new SqlError("The stand-in does not run stored procedures.", 2812);
            case "DECLARE": throw new SqlError("The stand-in does not support variables (DECLARE).");
            case "CREATE" when second == "VIEW": CreateView(t); return;
            case "DROP" when second == "VIEW": DropView(t); return;
            case "CREATE" when second == "TABLE": Run(CreateTable(t), 0); return;
        }
        int cmd = first switch { "SELECT" => 0xC1, "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
        Run(Translate(t, 0, t.Count), cmd);
    }

    void Done(int cmd, long count) =>
        tw.Done((byte)(rpc ? 0xFF : 0xFD), TokenWriter.DoneMore | (count >= 0 ? TokenWriter.DoneCount : 0), cmd, Math.Max(count, 0));

    /// <summary>The session whose transaction has written to each database. SQLite lets one connection
    /// write at a time; SQL Server lets other connections read and write other rows meanwhile, and the
    /// program does so (a second connection updates a table while the first one's transaction is open).
    /// So a transaction starts at its first write (reads before it see the last committed data, as in
    /// READ COMMITTED), and the statements of other connections run inside it until it ends (its
    /// rollback then undoes them too).</summary>
    static readonly Dictionary<string, Session> writers = new(StringComparer.OrdinalIgnoreCase);

    void Release()
    {
        lock (writers) if (dbName != null && writers.TryGetValue(dbName, out var w) && w == this) writers.Remove(dbName);
    }

    /// <summary>Runs one translated statement and writes its result set and DONE.</summary>
    void Run(string sql, int cmd)
    {
        Session owner;
        lock (writers) writers.TryGetValue(dbName, out owner);
        var conn = owner != null && owner != this && cmd != 0 ? owner.db : db;
        if (conn == db && pendingBegin && !sqlTx && cmd is 0xC3 or 0xC4 or 0xC5)
        {
            Raw("BEGIN IMMEDIATE"); sqlTx = true; pendingBegin = false;
            lock (writers) writers[dbName] = this;
        }
        lock (conn)
        {
            using var c = conn.CreateCommand();
            c.CommandText = sql;
            if (Trace) Console.Error.WriteLine("sql: " + sql);
            if (pars != null)
                foreach (var (name, value) in pars)
                    if (sql.Contains(name, StringComparison.Ordinal)) c.Parameters.AddWithValue(name, value ?? DBNull.Value);
            using var r = c.ExecuteReader();
            if (r.FieldCount > 0) { Done(0xC1, SendRows(r)); return; }
            Done(cmd, cmd is 0xC3 or 0xC4 or 0xC5 ? r.RecordsAffected : -1);
        }
    }

    void Raw(string sql) { using var c = db.CreateCommand(); c.CommandText = sql; c.ExecuteNonQuery(); }

    object Scalar(string sql, params (string, object)[] args)
    {
        using var c = db.CreateCommand();
        c.CommandText = sql;
        if (Trace) Console.Error.WriteLine("sql: " + sql);
        if (pars != null)
            foreach (var (name, value) in pars)
                if (sql.Contains(name, StringComparison.Ordinal)) c.Parameters.AddWithValue(name, value ?? DBNull.Value);
        foreach (var (n, v) in args) c.Parameters.AddWithValue(n, v);
        var v2 = c.ExecuteScalar();
        return v2 is DBNull ? null : v2;
    }

    // ---- databases, attached databases and the catalog of views ----

    static string FileOf(string name)
    {
        if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Contains(".."))
            throw new SqlError($"Invalid database name '{name}'.", 911);
        var hit = Directory.EnumerateFiles(DataDir, "*.db")
            .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase));
        return hit ?? Path.Combine(DataDir, name + ".db");
    }

    void OpenDb(string name)
    {
        var conn = new SqliteConnection(new SqliteConnectionStringBuilder
        { DataSource = FileOf(name), Pooling = false, DefaultTimeout = 30 }.ToString());
        conn.Open();
        // Text compares without regard to case, as SQL Server does by default (columns get COLLATE NOCASE).
        conn.CreateCollation("NOCASE", (a, b) => string.Compare(a, b, StringComparison.OrdinalIgnoreCase));
        db?.Dispose();
        db = conn;
        dbName = Path.GetFileNameWithoutExtension(FileOf(name));
        attached.Clear(); tempViews.Clear();
        Raw("PRAGMA busy_timeout=30000; PRAGMA journal_mode=WAL;");
        viewsLoaded = -1;
        RefreshViews();
    }

    bool IsCurrent(string database) => database.Length == 0 || database.Equals(dbName, StringComparison.OrdinalIgnoreCase);

    /// <summary>Attaches the file of a database under its own name; returns the schema name to use.</summary>
    string Attach(string database)
    {
        if (IsCurrent(database)) return "main";
        if (attached.Contains(database)) return database;
        // SQL Server reaches any database inside a transaction, but SQLite cannot ATTACH while one
        // is open, hence the refusal.
        if (sqlTx) throw new SqlError($"The stand-in cannot reach database '{database}' for the first time inside a transaction; use it once before BEGIN TRANSACTION.");
        using (var c = db.CreateCommand())
        {
            c.CommandText = $"ATTACH DATABASE $f AS [{database}]";
            c.Parameters.AddWithValue("$f", FileOf(database));
            c.ExecuteNonQuery();
        }
        Raw($"PRAGMA [{database}].journal_mode=WAL");
        attached.Add(database);
        return database;
    }

    string ViewBody(string schema, string name)
    {
        if (Scalar($"SELECT count(*) FROM [{schema}].sqlite_master WHERE name = '{Catalog}'") is not long n || n == 0) return null;
        return Scalar($"SELECT body FROM [{schema}].[{Catalog}] WHERE name = $n", ("$n", name)) as string;
    }

    /// <summary>Views live in a catalog table of their database and are made TEMP views on each connection,
    /// since SQLite keeps no view in a database file that reads another database.</summary>
    void RefreshViews()
    {
        int version = Volatile.Read(ref viewsVersion);
        if (version == viewsLoaded || sqlTx) return;
        foreach (var v in tempViews) Raw($"DROP VIEW IF EXISTS temp.[{v}]");
        tempViews.Clear();
        var list = new List<(string, string)>();
        if (Scalar($"SELECT count(*) FROM main.sqlite_master WHERE name = '{Catalog}'") is long n && n > 0)
        {
            using var c = db.CreateCommand();
            c.CommandText = $"SELECT name, body FROM main.[{Catalog}]";
            using var r = c.ExecuteReader();
            while (r.Read()) list.Add((r.GetString(0), r.GetString(1)));
        }
        foreach (var (name, body) in list)
            try { MakeTempView(name, body, null); }
            catch (Exception e) { Console.Error.WriteLine($"view {name} in {dbName}: {e.Message}"); }
        viewsLoaded = version;
    }

    void MakeTempView(string tempName, string body, string ownerDb)
    {
        var t = Sql.Tokenize(body);
        Raw($"CREATE TEMP VIEW [{tempName}] " + Translate(t, 0, t.Count, ownerDb));
        tempViews.Add(tempName);
    }

    /// <summary>Object name for db.dbo.name: the table itself, an attached table, or a TEMP view of another database's view.</summary>
    string ThreePart(string database, string name)
    {
        string schema = Attach(database);
        if (schema == "main") return $"[{name}]";
        string alias = database + "$" + name;
        if (tempViews.Contains(alias)) return $"[{alias}]";
        var body = ViewBody(schema, name);
        if (body == null) return $"[{database}].[{name}]";
        MakeTempView(alias, body, database);
        return $"[{alias}]";
    }

    /// <summary>OBJECT_ID('name'[, 'U'|'V']): 1 when a table or view of that name exists, else NULL.</summary>
    string ObjectId(string fullName, string kind)
    {
        var parts = fullName.Split('.').Select(p => p.Trim().TrimStart('[').TrimEnd(']')).ToList();
        string schema = Attach(parts.Count >= 3 ? parts[^3] : ""), name = parts[^1];
        kind = kind?.Trim().ToUpperInvariant();
        bool table = kind != "V" && Scalar($"SELECT count(*) FROM [{schema}].sqlite_master WHERE type = 'table' AND name = $n COLLATE NOCASE", ("$n", name)) is long a && a > 0;
        bool view = kind != "U" && ViewBody(schema, name) != null;
        // SQL Server's OBJECT_ID gives the object's own number. Here any match gives 1, and a kind
        // other than U or V, or none, matches either a table or a view.
        return table || view ? "1" : "NULL";
    }

    void CreateView(List<Tok> t)
    {
        int i = 2;
        var parts = Sql.Dotted(t, ref i);
        // SQL Server rejects any database prefix in CREATE VIEW with error 166. This stub still
        // accepts the current database's name there.
        if (parts.Count >= 3 && !IsCurrent(parts[^3])) throw new SqlError("CREATE VIEW names a view of the current database only.", 166);
        string name = parts[^1];
        string body = Sql.Join(t.Skip(i + 1));
        if (ObjectId(name, null) != "NULL") throw new SqlError($"There is already an object named '{name}' in the database.", 2714);
        MakeTempView(name, body, null);
        Raw($"CREATE TABLE IF NOT EXISTS main.[{Catalog}] (name TEXT PRIMARY KEY COLLATE NOCASE, body TEXT NOT NULL)");
        using (var c = db.CreateCommand())
        {
            c.CommandText = $"INSERT INTO main.[{Catalog}] (name, body) VALUES ($n, $b)";
            c.Parameters.AddWithValue("$n", name); c.Parameters.AddWithValue("$b", body);
            c.ExecuteNonQuery();
        }
        Interlocked.Increment(ref viewsVersion);
        Done(0, -1);
    }

    void DropView(List<Tok> t)
    {
        int i = 2;
        bool ifExists = t.Count > 3 && t[2].Is("IF") && t[3].Is("EXISTS");
        if (ifExists) i = 4;
        string name = Sql.Dotted(t, ref i)[^1];
        if (ViewBody("main", name) == null)
        {
            if (ifExists) { Done(0, -1); return; }
            throw new SqlError($"Cannot drop the view '{name}', because it does not exist or you do not have permission.", 3701);
        }
        using (var c = db.CreateCommand())
        {
            c.CommandText = $"DELETE FROM main.[{Catalog}] WHERE name = $n";
            c.Parameters.AddWithValue("$n", name);
            c.ExecuteNonQuery();
        }
        Raw($"DROP VIEW IF EXISTS temp.[{name}]");
        tempViews.Remove(name);
        Interlocked.Increment(ref viewsVersion);
        Done(0, -1);
    }

    // ---- results ----

    static readonly string[] DateFormats = {
        "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
        "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd",
        "d/M/yyyy H:mm:ss", "d/M/yyyy H:mm", "d/M/yyyy h:mm:ss tt", "d/M/yyyy", "M/d/yyyy h:mm:ss tt", "M/d/yyyy H:mm:ss", "M/d/yyyy" };

    public static string DateText(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

    static DateTime? ParseDate(object v)
    {
        var s = Convert.ToString(v, CultureInfo.InvariantCulture).Trim();
        if (DateTime.TryParseExact(s, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var d)) return d;
        if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
        // SQL Server would refuse such a value when it is stored. SQLite keeps any text, so the
        // fault only shows when the value is read, and the client gets NULL without an error.
        Console.Error.WriteLine($"not a date: '{s}', sent as NULL");
        return null;
    }

    static ColType FromDecl(string decl, out int scale)
    {
        scale = 0;
        var d = decl.ToLowerInvariant();
        int p = d.IndexOfAny(new[] { '(', '_' });
        string baseType = (p < 0 ? d : d[..p]).Trim();
        switch (baseType)
        {
            case "int": return ColType.Int;
            case "bigint": return ColType.BigInt;
            case "smallint": return ColType.SmallInt;
            case "tinyint": return ColType.TinyInt;
            case "bit": return ColType.Bit;
            // These types do not go out as SQL Server's own types: real goes out as an 8-byte
            // float, date and datetime2 as datetime, and money and smallmoney as decimal with
            // scale 4. SqlClient reads money as decimal either way.
            case "float": case "real": case "double": return ColType.Float;
            case "datetime": case "smalldatetime": case "date": case "datetime2": return ColType.DateTime;
            case "money": case "smallmoney": scale = 4; return ColType.Decimal;
            case "decimal": case "numeric":
                var args = p < 0 ? Array.Empty<string>() : d[(p + 1)..].TrimEnd(')').Split(',', '_');
                if (args.Length > 1) int.TryParse(args[1], out scale);
                return ColType.Decimal;
            default: return ColType.NVarChar;
        }
    }

    static object Convert1(ColType type, object v)
    {
        if (v is DBNull || v == null) return null;
        var inv = CultureInfo.InvariantCulture;
        try
        {
            switch (type)
            {
                case ColType.Int: case ColType.BigInt: case ColType.SmallInt: case ColType.TinyInt:
                    return v is string s1 && long.TryParse(s1, out var l) ? l : (long)Convert.ToDouble(v, inv);
                case ColType.Decimal: return Convert.ToDecimal(v, inv);
                case ColType.Float: return Convert.ToDouble(v, inv);
                case ColType.Bit: return v is string s2 ? s2 == "1" || s2.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToDouble(v, inv) != 0;
                case ColType.DateTime: return ParseDate(v);
                default: return v is byte[] b ? Convert.ToHexString(b) : v is double dd ? dd.ToString("R", inv) : Convert.ToString(v, inv);
            }
        }
        catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException)
        {
            Console.Error.WriteLine($"value '{v}' does not fit {type}, sent as NULL");
            return null;
        }
    }

    /// <summary>Sends COLMETADATA and the rows; column types follow declared types, or the values for expressions.</summary>
    long SendRows(SqliteDataReader r)
    {
        int n = r.FieldCount;
        var decl = new string[n];
        for (int i = 0; i < n; i++) decl[i] = r.GetDataTypeName(i);
        var rows = new List<object[]>();
        while (r.Read()) { var row = new object[n]; r.GetValues(row); rows.Add(row); }
        var cols = new List<(string name, ColType type, int scale, bool plp)>();
        for (int i = 0; i < n; i++)
        {
            ColType type; int scale = 0;
            if (decl[i] is "INTEGER" or "REAL" or "TEXT" or "BLOB" or "" or null)
            {
                var vals = rows.Select(x => x[i]).Where(x => x is not DBNull).ToList();
                // An expression column with no non-null value goes out as nvarchar, where SQL
                // Server types it from the expression (SELECT NULL is int).
                type = vals.Count == 0 || vals.Any(x => x is string or byte[]) ? ColType.NVarChar
                     : vals.Any(x => x is double) ? ColType.Float
                     : vals.All(x => (long)x is >= int.MinValue and <= int.MaxValue) ? ColType.Int : ColType.BigInt;
            }
            else type = FromDecl(decl[i], out scale);
            foreach (var row in rows) row[i] = Convert1(type, row[i]);
            bool plp = type == ColType.NVarChar && rows.Any(x => x[i] is string s && s.Length > 4000);
            cols.Add((r.GetName(i), type, scale, plp));
        }
        tw.ColMetadata(cols);
        foreach (var row in rows)
        {
            tw.Byte(0xD1);
            for (int i = 0; i < n; i++) tw.Value(cols[i].type, cols[i].scale, cols[i].plp, row[i]);
        }
        return rows.Count;
    }
}
