// Stand-in for SQL Server used for development and tests: rewrites the T-SQL the project uses into SQLite SQL.
namespace SqlServerStandIn;

sealed partial class Session
{
    /// <summary>
    /// Unlike SQL Server, where GETDATE returns a typed datetime, the current time comes out as
    /// local-time text with milliseconds, so comparisons against it are text comparisons.
    /// </summary>
    const string Now = "(strftime('%Y-%m-%d %H:%M:%f','now','localtime'))";
    static readonly HashSet<string> TextTypes = new(StringComparer.OrdinalIgnoreCase)
        { "char", "varchar", "nchar", "nvarchar", "text", "ntext", "sysname", "uniqueidentifier", "xml" };
    static readonly HashSet<string> DateTypes = new(StringComparer.OrdinalIgnoreCase)
        { "datetime", "smalldatetime", "date", "datetime2", "time" };

    static Tok W(string s) => new(K.Word, s);

    /// <summary>
    /// Rewrites tokens [from, to) into SQLite SQL. ownerDb, when set, is the database whose view body
    /// is being translated: tables named after FROM/JOIN without a database are looked up there.
    /// </summary>
    string Translate(List<Tok> t, int from, int to, string ownerDb = null)
    {
        var o = new List<Tok>();
        var limits = new Dictionary<int, string>();
        int depth = 0;
        for (int i = from; i < to; i++)
        {
            var k = t[i];
            Tok Next(int d = 1) => i + d < to ? t[i + d] : new Tok(K.Op, "");
            string prevUp = o.Count > 0 ? o[^1].Up : "";
            if (k.IsName && Next().IsOp("."))
            {
                int j = i;
                var parts = Sql.Dotted(t, ref j);
                if (parts.Count >= 3 && (parts[1] == "" || parts[1].Equals("dbo", StringComparison.OrdinalIgnoreCase)))
                {
                    o.Add(W(ThreePart(parts[0], parts[2])));
                    foreach (var p in parts.Skip(3)) { o.Add(new Tok(K.Op, ".")); o.Add(W($"[{p}]")); }
                    i = j; continue;
                }
                if (parts.Count == 2 && parts[0].Equals("dbo", StringComparison.OrdinalIgnoreCase))
                {
                    o.Add(W(ownerDb != null && prevUp is "FROM" or "JOIN" ? ThreePart(ownerDb, parts[1]) : $"[{parts[1]}]"));
                    i = j; continue;
                }
            }
            if (ownerDb != null && k.IsName && prevUp is "FROM" or "JOIN" && !Next().IsOp(".") && !Next().IsOp("("))
            { o.Add(W(ThreePart(ownerDb, k.Name))); continue; }
            switch (k.Kind)
            {
                case K.Str:
                    o.Add(k.Text[0] == '\'' ? k : new Tok(K.Str, k.Text[1..]));
                    continue;
                case K.Var:
                    string up = k.Text.ToUpperInvariant();
                    // @@TRANCOUNT only ever becomes 1 or 0 here, for an open or pending
                    // transaction. SQL Server instead counts nested BEGIN TRANSACTION levels.
                    if (up == "@@IDENTITY") o.Add(W("last_insert_rowid()"));
                    else if (up == "@@ROWCOUNT") o.Add(W("changes()"));
                    else if (up == "@@TRANCOUNT") o.Add(W(sqlTx || pendingBegin ? "1" : "0"));
                    else o.Add(new Tok(K.Var, pars?.Keys.FirstOrDefault(x => x.Equals(k.Text, StringComparison.OrdinalIgnoreCase)) ?? k.Text));
                    continue;
                case K.Op when k.Text == "+" && (prevIsStr(o) || Next().Kind == K.Str):
                    o.Add(new Tok(K.Op, "||"));
                    continue;
                case K.Op when k.Text == "(":
                    // (max) after a type name, and table hints such as WITH (NOLOCK)
                    if (Next().Is("MAX") && Next(2).IsOp(")")) { i += 2; continue; }
                    // These table hints are simply removed, so the locking and dirty reads SQL
                    // Server applies for them are not imitated.
                    if (Next().Is("NOLOCK") || Next().Is("READUNCOMMITTED") || Next().Is("ROWLOCK") || Next().Is("UPDLOCK"))
                    {
                        if (o.Count > 0 && o[^1].Is("WITH")) o.RemoveAt(o.Count - 1);
                        i = Sql.Close(t, i); continue;
                    }
                    depth++; o.Add(k);
                    continue;
                case K.Op when k.Text == ")":
                    if (limits.Remove(depth, out var lim)) { o.Add(W("LIMIT")); o.Add(W(lim)); }
                    depth--; o.Add(k);
                    continue;
                case K.Word:
                    break;
                default:
                    o.Add(k); continue;
            }
            bool call = Next().IsOp("(");
            switch (k.Up)
            {
                case "ISNULL" when call: o.Add(W("ifnull")); break;
                case "LEN" when call: o.Add(W("length")); break;
                case "GETDATE" or "SYSDATETIME" when call: o.Add(W(Now)); i += 2; break;
                case "GETUTCDATE" when call: o.Add(W("(strftime('%Y-%m-%d %H:%M:%f','now'))")); i += 2; break;
                case "CURRENT_TIMESTAMP": o.Add(W(Now)); break;
                case "SCOPE_IDENTITY" when call: o.Add(W("last_insert_rowid()")); i += 2; break;
                case "CLUSTERED" or "NONCLUSTERED": break;
                case "TOP":
                {
                    int j = i + 1;
                    string n = t[j].IsOp("(") ? Translate(t, j + 1, (j = Sql.Close(t, j)), ownerDb) : t[j].Text;
                    if (j + 1 < to && t[j + 1].Is("PERCENT")) throw new SqlError("TOP PERCENT is not supported by the stand-in.");
                    limits[depth] = n; i = j;
                    break;
                }
                case "OBJECT_ID" when call:
                {
                    int close = Sql.Close(t, i + 1);
                    var args = t.Skip(i + 2).Take(close - i - 2).Where(x => x.Kind == K.Str).Select(x => x.StrValue).ToList();
                    o.Add(W(ObjectId(args[0], args.Count > 1 ? args[1] : null)));
                    i = close; break;
                }
                case "CONVERT" when call:
                {
                    // CONVERT(type, expr[, style]) -> CAST(expr AS type); dates stay text.
                    int close = Sql.Close(t, i + 1), comma = i + 2, d = 0;
                    for (; comma < close; comma++)
                    {
                        if (t[comma].IsOp("(")) d++; else if (t[comma].IsOp(")")) d--;
                        else if (d == 0 && t[comma].IsOp(",")) break;
                    }
                    int end = comma + 1; d = 0;
                    for (; end < close; end++)
                    {
                        if (t[end].IsOp("(")) d++; else if (t[end].IsOp(")")) d--;
                        else if (d == 0 && t[end].IsOp(",")) break;
                    }
                    string expr = Translate(t, comma + 1, end, ownerDb);
                    // Unlike SQL Server, any style argument is never read, so CONVERT(varchar, d,
                    // 103) does not reformat a date. A date target type returns the expression as
                    // it is, with no check that it is a valid date.
                    o.Add(W(DateTypes.Contains(t[i + 2].Text) ? $"({expr})" : $"CAST({expr} AS {Translate(t, i + 2, comma, ownerDb)})"));
                    i = close; break;
                }
                case "AS" when DateTypes.Contains(Next().Text) && o.Count > 2 && IsCastOpen(o):
                    o.Add(k); o.Add(W("TEXT")); i++; break;
                case "INSERT" when o.Count == 0 && !Next().Is("INTO"): o.Add(k); o.Add(W("INTO")); break;
                case "DELETE" when o.Count == 0 && !Next().Is("FROM"): o.Add(k); o.Add(W("FROM")); break;
                default: o.Add(k); break;
            }
        }
        if (limits.Remove(0, out var last)) { o.Add(W("LIMIT")); o.Add(W(last)); }
        return Sql.Join(o);

        static bool prevIsStr(List<Tok> o) => o.Count > 0 && o[^1].Kind == K.Str;
    }

    /// <summary>True when the innermost open parenthesis in the output was opened by CAST.</summary>
    static bool IsCastOpen(List<Tok> o)
    {
        int d = 0;
        for (int i = o.Count - 1; i > 0; i--)
        {
            if (o[i].IsOp(")")) d++;
            else if (o[i].IsOp("(") && d-- == 0) return o[i - 1].Is("CAST");
        }
        return false;
    }

    /// <summary>CREATE TABLE: identity columns become INTEGER PRIMARY KEY AUTOINCREMENT, text columns COLLATE NOCASE.</summary>
    string CreateTable(List<Tok> t)
    {
        int open = t.FindIndex(x => x.IsOp("("));
        if (open < 0) throw new SqlError("Incorrect syntax near CREATE TABLE.", 102);
        int close = Sql.Close(t, open);
        var defs = new List<List<Tok>> { new() };
        for (int i = open + 1, d = 0; i < close; i++)
        {
            if (t[i].IsOp("(")) d++; else if (t[i].IsOp(")")) d--;
            if (d == 0 && t[i].IsOp(",")) defs.Add(new()); else defs[^1].Add(t[i]);
        }
        var identity = defs.FirstOrDefault(x => x.Count > 1 && x.Any(y => y.Is("IDENTITY")))?[0].Name;
        var outDefs = new List<string>();
        foreach (var def in defs.Where(x => x.Count > 0))
        {
            if (def[0].Up is "CONSTRAINT" or "PRIMARY" or "UNIQUE" or "FOREIGN" or "CHECK")
            {
                int pk = def.FindIndex(x => x.Is("PRIMARY"));
                if (identity != null && pk >= 0)
                {
                    int p = def.FindIndex(pk, x => x.IsOp("("));
                    var cols = def.Skip(p + 1).TakeWhile(x => !x.IsOp(")")).Where(x => x.IsName && x.Up is not "ASC" and not "DESC").ToList();
                    if (cols.Count == 1 && cols[0].Name.Equals(identity, StringComparison.OrdinalIgnoreCase)) continue;
                    def[pk] = W("UNIQUE"); def.RemoveAt(pk + 1);
                }
                var stripped = StripOptions(def);
                outDefs.Add(Translate(stripped, 0, stripped.Count));
                continue;
            }
            var rest = new List<Tok>();
            int i2 = 2;
            if (def.Count > 2 && def[2].IsOp("(")) i2 = Sql.Close(def, 2) + 1;
            // Microsoft.Data.Sqlite reports declared types without "(...)", so decimal(18,2) is kept as decimal_18_2.
            string type = def.Count < 2 || def[1].Is("IDENTITY") ? "int" : def[1].Name + Translate(def, 2, i2).Replace(" ", "");
            // SQL Server rounds values to the scale of decimal(18,2). Here the precision and scale
            // survive only in the type name, and SQLite gives such a column numeric affinity
            // without rounding.
            if (def.Count > 1 && (def[1].Is("decimal") || def[1].Is("numeric"))) type = type.Replace('(', '_').Replace(',', '_').TrimEnd(')');
            bool isIdentity = def.Any(x => x.Is("IDENTITY")), isText = def.Count > 1 && TextTypes.Contains(def[1].Name);
            for (int i = i2; i < def.Count; i++)
            {
                var k = def[i];
                if (k.Is("IDENTITY")) { if (i + 1 < def.Count && def[i + 1].IsOp("(")) i = Sql.Close(def, i + 1); }
                else if (k.Is("COLLATE")) { isText = !def[++i].Text.Contains("_CS", StringComparison.OrdinalIgnoreCase); if (!isText) rest.AddRange(new[] { k, W("BINARY") }); }
                else if (k.Is("PRIMARY") && (isIdentity || identity != null)) { i++; if (!isIdentity) rest.Add(W("UNIQUE")); }
                else if (!k.Is("CLUSTERED") && !k.Is("NONCLUSTERED")) rest.Add(k);
            }
            string head = def[0].Kind == K.Word ? $"[{def[0].Text}]" : def[0].Text;
            outDefs.Add(isIdentity
                ? $"{head} INTEGER PRIMARY KEY AUTOINCREMENT {Translate(rest, 0, rest.Count)}"
                : $"{head} {type}{(isText ? " COLLATE NOCASE" : "")} {Translate(rest, 0, rest.Count)}");
        }
        return Translate(t, 0, open) + " (" + string.Join(", ", outDefs) + ")";
    }

    /// <summary>Drops index options (WITH (...)) and filegroups (ON [PRIMARY]) of a table constraint.</summary>
    static List<Tok> StripOptions(List<Tok> def)
    {
        var r = new List<Tok>();
        for (int i = 0; i < def.Count; i++)
        {
            if (def[i].Is("WITH") && i + 1 < def.Count && def[i + 1].IsOp("(")) { i = Sql.Close(def, i + 1); continue; }
            if (def[i].Is("ON") && i + 1 < def.Count && def[i + 1].Name.Equals("PRIMARY", StringComparison.OrdinalIgnoreCase)) { i++; continue; }
            r.Add(def[i]);
        }
        return r;
    }
}
