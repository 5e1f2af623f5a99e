// Stand-in for SQL Server used for development and tests: T-SQL tokenizer and statement splitter.
// Only the T-SQL that the project uses is understood; everything else is handed to SQLite as is.
using System.Text;

namespace SqlServerStandIn;

enum K { Word, Str, Bracket, Quoted, Num, Var, Op }

sealed class Tok
{
    public K Kind;
    public string Text;
    public Tok(K kind, string text) { Kind = kind; Text = text; }
    public string Up => Kind == K.Word ? Text.ToUpperInvariant() : "";
    public bool Is(string word) => Kind == K.Word && Text.Equals(word, StringComparison.OrdinalIgnoreCase);
    public bool IsOp(string op) => Kind == K.Op && Text == op;
    public bool IsName => Kind is K.Word or K.Bracket or K.Quoted;
    /// <summary>Identifier without brackets or quotes.</summary>
    public string Name => Kind == K.Bracket ? Text[1..^1].Replace("]]", "]")
                        : Kind == K.Quoted ? Text[1..^1].Replace("\"\"", "\"") : Text;
    /// <summary>Value of a string literal, without N prefix and quotes.</summary>
    public string StrValue => Text[(Text.IndexOf('\'') + 1)..^1].Replace("''", "'");
    public override string ToString() => Text;
}

static class Sql
{
    public static List<Tok> Tokenize(string s)
    {
        var list = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*')
            {
                int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = e < 0 ? n : e + 2; continue;
            }
            int st = i;
            if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
            {
                i = s.IndexOf('\'', i) + 1;
                while (true)
                {
                    int e = s.IndexOf('\'', i);
                    if (e < 0) throw new SqlError("Unclosed quotation mark after the character string '" + s[st..] + "'.", 105);
                    if (e + 1 < n && s[e + 1] == '\'') { i = e + 2; continue; }
                    i = e + 1; break;
                }
                list.Add(new Tok(K.Str, s[st..i]));
            }
            else if (c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : '"';
                i++;
                while (true)
                {
                    int e = s.IndexOf(close, i);
                    if (e < 0) throw new SqlError("Unclosed identifier near " + s[st..], 105);
                    if (e + 1 < n && s[e + 1] == close) { i = e + 2; continue; }
                    i = e + 1; break;
                }
                list.Add(new Tok(c == '[' ? K.Bracket : K.Quoted, s[st..i]));
            }
            else if (char.IsLetter(c) || c == '_' || c == '#' || c == '@')
            {
                i++;
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] is '_' or '#' or '$' or '@')) i++;
                list.Add(new Tok(c == '@' ? K.Var : K.Word, s[st..i]));
            }
            else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                // A 0x literal becomes a Num token here, while SQL Server treats it as a binary
                // constant.
                if (c == '0' && i + 1 < n && (s[i + 1] | 0x20) == 'x') { i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++; }
                else
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && (s[i] | 0x20) == 'e' && i + 1 < n && (char.IsDigit(s[i + 1]) || s[i + 1] is '+' or '-'))
                    { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                }
                list.Add(new Tok(K.Num, s[st..i]));
            }
            else
            {
                string two = i + 1 < n ? s.Substring(i, 2) : "";
                if (two is "<=" or ">=" or "<>" or "!=" or "!<" or "!>" or "||") { list.Add(new Tok(K.Op, two)); i += 2; }
                else { list.Add(new Tok(K.Op, c.ToString())); i++; }
            }
        }
        return list;
    }

    public static string Join(IEnumerable<Tok> toks)
    {
        var sb = new StringBuilder();
        foreach (var t in toks) { if (sb.Length > 0) sb.Append(' '); sb.Append(t.Text); }
        return sb.ToString();
    }

    static readonly HashSet<string> Starters = new()
    {
        "IF", "ELSE", "BEGIN", "END", "CREATE", "DROP", "ALTER", "INSERT", "UPDATE", "DELETE", "TRUNCATE",
        "EXEC", "EXECUTE", "DECLARE", "PRINT", "USE", "GO", "SET", "SELECT", "COMMIT", "ROLLBACK",
    };

    /// <summary>
    /// Splits a batch into statements: on ';' and, since T-SQL needs no separator, before a keyword
    /// that starts a statement at parenthesis depth 0. IF conditions, ELSE, and BEGIN/END of blocks
    /// come out as chunks of their own.
    /// </summary>
    public static List<List<Tok>> Split(List<Tok> toks)
    {
        var chunks = new List<List<Tok>>();
        var cur = new List<Tok>();
        int depth = 0, caseDepth = 0;
        void Flush() { if (cur.Count > 0) chunks.Add(cur); cur = new List<Tok>(); caseDepth = 0; }
        for (int i = 0; i < toks.Count; i++)
        {
            var t = toks[i];
            if (t.IsOp("(")) depth++;
            else if (t.IsOp(")")) depth--;
            if (depth == 0 && t.IsOp(";")) { Flush(); continue; }
            if (t.Is("CASE")) caseDepth++;
            if (depth == 0 && cur.Count > 0 && Starters.Contains(t.Up))
            {
                string first = cur[0].Up, prev = cur[^1].Up;
                bool split = t.Up switch
                {
                    "END" or "ELSE" => caseDepth == 0,
                    "SELECT" => !(first is "CREATE" or "ALTER" || (first == "INSERT" && !cur.Any(x => x.Is("VALUES")))
                                  || prev is "UNION" or "ALL" or "EXCEPT" or "INTERSECT"),
                    "SET" => !(first == "UPDATE" && !cur.Any(x => x.Is("SET"))),
                    "DROP" or "ALTER" => first != "ALTER",
                    // BEGIN/COMMIT/ROLLBACK TRAN: "TRAN" is not a starter, so the words stay together.
                    _ => true,
                };
                // A block BEGIN stands alone; BEGIN TRAN is a statement.
                if (split) Flush();
            }
            if (t.Is("END") && caseDepth > 0) caseDepth--;
            cur.Add(t);
            if (depth == 0 && cur.Count == 1 && (t.Is("ELSE") || (t.Is("BEGIN") && !(i + 1 < toks.Count && (toks[i + 1].Is("TRAN") || toks[i + 1].Is("TRANSACTION"))))))
                Flush();
            if (depth == 0 && cur.Count == 1 && t.Is("END")) Flush();
        }
        Flush();
        return chunks;
    }

    /// <summary>Index of the parenthesis that closes the one at <paramref name="open"/>.</summary>
    public static int Close(List<Tok> t, int open)
    {
        int d = 0;
        for (int i = open; i < t.Count; i++)
        {
            if (t[i].IsOp("(")) d++;
            else if (t[i].IsOp(")") && --d == 0) return i;
        }
        // SQL Server's error 102 names the token near which the syntax fails; this message names
        // none.
        throw new SqlError("Incorrect syntax: missing ')'.", 102);
    }

    /// <summary>Parses a dotted name starting at i (e.g. db.dbo.t, [dbo].[t], db..t).</summary>
    public static List<string> Dotted(List<Tok> t, ref int i)
    {
        var parts = new List<string> { t[i].Name };
        while (i + 1 < t.Count && t[i + 1].IsOp("."))
        {
            if (i + 2 < t.Count && t[i + 2].IsName) { parts.Add(t[i + 2].Name); i += 2; }
            else if (i + 2 < t.Count && t[i + 2].IsOp(".")) { parts.Add(""); i += 1; }
            else break;
        }
        return parts;
    }
}

sealed class SqlError : Exception
{
    public int Number;
    public SqlError(string message, int number = 50000) : base(message) { Number = number; }
}
