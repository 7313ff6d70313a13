// Stand-in for SQL Server: rewrites the T-SQL that the program's SqlClient code sends into the
// dialect of the program's SQLite file.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace Brimemex.Stubs.SqlServer
{
    /// <summary>A statement ready for SQLite, with the SQL Server types of its computed columns.</summary>
    internal sealed class Statement
    {
        public string Sql;
        public Dictionary<string, string> Hints;
        public bool CountsRows;
    }

    /// <summary>
    /// Splits a T-SQL batch into statements and rewrites each into SQLite's dialect through a
    /// short list of token rules: only what the program's own SqlClient code sends. It knows the
    /// file's tables and column types (for schema-qualified table names, string concatenation
    /// and the types of computed columns).
    /// </summary>
    internal sealed partial class SqlRewriter
    {
        private enum Kind { Space, Word, Quoted, String, Number, Symbol, Raw }

        private sealed class Token
        {
            public Kind Kind;
            public string Text;
            public Token(Kind kind, string text) { Kind = kind; Text = text; }
            public bool Is(string word) => Kind == Kind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
            public bool IsName => Kind == Kind.Word || Kind == Kind.Quoted;
            /// <summary>The identifier without its brackets or quotes.</summary>
            public string Name => Kind == Kind.Quoted ? Text.Substring(1, Text.Length - 2) : Text;
        }

        /// <summary>Declared column types by table (and view) name, then column name.</summary>
        private readonly Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, bool> textColumns = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        /// <summary>SQL Server types of the views' computed columns, by column name.</summary>
        public readonly Dictionary<string, string> ViewHints = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public SqlRewriter(SQLiteConnection db)
        {
            var views = new List<string>();
            using (var command = new SQLiteCommand("SELECT name, type, sql FROM sqlite_master WHERE type IN ('table', 'view')", db))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    tables[reader.GetString(0)] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    if (reader.GetString(1) == "view") views.Add(reader.GetString(2));
                }
            foreach (var table in tables)
                using (var command = new SQLiteCommand("PRAGMA table_info([" + table.Key + "])", db))
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        string column = reader.GetString(1), type = reader.GetString(2);
                        table.Value[column] = type;
                        bool text = SqlType.FromDeclared(type)?.Kind == SqlKind.NVarChar;
                        textColumns[column] = text && (!textColumns.TryGetValue(column, out bool all) || all);
                    }
            foreach (string view in views)
                foreach (var hint in Hints(Tokenize(view)).Where(h => !h.Key.StartsWith("#")))
                    ViewHints[hint.Key] = hint.Value;
        }

        /// <summary>
        /// The batch's statements in SQLite's dialect; statements with nothing to do in SQLite
        /// (SET options) are left out. stringParameters names the parameters holding text.
        /// </summary>
        public List<Statement> Rewrite(string tsql, ISet<string> stringParameters)
        {
            var statements = new List<Statement>();
            foreach (var t in Split(Tokenize(tsql)))
            {
                var hints = Hints(t);
                string verb = At(t, Next(t, -1)).Text.ToUpperInvariant();
                if (verb == "SET") continue; // SET NOCOUNT, XACT_ABORT, TRANSACTION ISOLATION LEVEL …
                if (verb == "EXEC" || verb == "EXECUTE") { statements.Add(Procedure(t)); continue; }
                DropTable(t);
                SelectInto(t);
                Names(t);
                Functions(t);
                Casts(t);
                NoLock(t);
                CaseInsensitive(t);
                Top(t);
                OffsetFetch(t);
                Concatenation(t, stringParameters);
                statements.Add(new Statement { Sql = Join(t, 0, t.Count), Hints = hints, CountsRows = verb == "INSERT" || verb == "UPDATE" || verb == "DELETE" });
            }
            return statements;
        }

        private static List<Token> Tokenize(string s)
        {
            var tokens = new List<Token>();
            for (int i = 0; i < s.Length; )
            {
                int start = i;
                char c = s[i];
                Kind kind;
                if (char.IsWhiteSpace(c)) { kind = Kind.Space; while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
                else if (c == '-' && At(s, i + 1) == '-') { kind = Kind.Space; while (i < s.Length && s[i] != '\n') i++; }
                else if (c == '/' && At(s, i + 1) == '*') { kind = Kind.Space; i = s.IndexOf("*/", i + 2) < 0 ? s.Length : s.IndexOf("*/", i + 2) + 2; }
                else if (c == '\'' || (c == 'N' || c == 'n') && At(s, i + 1) == '\'')
                {
                    // N'…' is a plain string in SQLite: the prefix is dropped.
                    if (c != '\'') start = ++i;
                    kind = Kind.String;
                    for (i++; i < s.Length; i++)
                        if (s[i] == '\'') { if (At(s, i + 1) == '\'') i++; else break; }
                    i++;
                }
                else if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    kind = Kind.Quoted;
                    for (i++; i < s.Length; i++)
                        if (s[i] == close) { if (At(s, i + 1) == close) i++; else break; }
                    i++;
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#') { kind = Kind.Word; while (i < s.Length && (char.IsLetterOrDigit(s[i]) || "_@#$".IndexOf(s[i]) >= 0)) i++; }
                else if (char.IsDigit(c)) { kind = Kind.Number; while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++; }
                else
                {
                    kind = Kind.Symbol;
                    i += new[] { "<>", "<=", ">=", "!=", "||" }.Contains(s.Substring(i, Math.Min(2, s.Length - i))) ? 2 : 1;
                }
                tokens.Add(new Token(kind, s.Substring(start, Math.Min(i, s.Length) - start)));
            }
            return tokens;
        }

        private static char At(string s, int i) => i < s.Length ? s[i] : '\0';

        /// <summary>The token at i, or an empty one past either end.</summary>
        private static Token At(List<Token> t, int i) => i >= 0 && i < t.Count ? t[i] : new Token(Kind.Space, "");

        /// <summary>Statements end at a top-level semicolon or a GO line.</summary>
        private static IEnumerable<List<Token>> Split(List<Token> all)
        {
            var current = new List<Token>();
            int depth = 0;
            for (int i = 0; i < all.Count; i++)
            {
                var t = all[i];
                if (t.Text == "(") depth++;
                else if (t.Text == ")") depth--;
                bool go = t.Is("GO") && (i == 0 || all[i - 1].Kind == Kind.Space && all[i - 1].Text.Contains("\n"))
                    && (i == all.Count - 1 || all[i + 1].Kind == Kind.Space && all[i + 1].Text.Contains("\n"));
                if (depth == 0 && (t.Kind == Kind.Symbol && t.Text == ";" || go))
                {
                    if (current.Any(k => k.Kind != Kind.Space)) yield return current;
                    current = new List<Token>();
                }
                else current.Add(t);
            }
            if (current.Any(k => k.Kind != Kind.Space)) yield return current;
        }

        /// <summary>EXEC IndexAllTables (the only procedure the program calls) rebuilds the indexes: REINDEX.</summary>
        private static Statement Procedure(List<Token> t)
        {
            int name = Next(t, Next(t, -1));
            while (At(t, Next(t, name)).Text == ".") name = Next(t, Next(t, name));
            if (At(t, name).Name.Equals("IndexAllTables", StringComparison.OrdinalIgnoreCase))
                return new Statement { Sql = "REINDEX", Hints = new Dictionary<string, string>() };
            throw new InvalidOperationException("Could not find stored procedure '" + At(t, name).Name + "'.");
        }

        /// <summary>DROP TABLE #tmp and IF OBJECT_ID('tempdb..#tmp') IS NOT NULL DROP TABLE #tmp → DROP TABLE IF EXISTS.</summary>
        private static void DropTable(List<Token> t)
        {
            int drop = t.FindIndex(k => k.Is("DROP"));
            if (drop < 0 || !At(t, Next(t, drop)).Is("TABLE") || !(At(t, Next(t, -1)).Is("IF") || drop == Next(t, -1))) return;
            int name = Next(t, Next(t, drop));
            if (At(t, name).Is("IF")) name = Next(t, Next(t, name));
            t.RemoveRange(0, name);
            t.Insert(0, new Token(Kind.Raw, "DROP TABLE IF EXISTS "));
        }

        /// <summary>SELECT … INTO #tmp FROM … → CREATE TEMP TABLE [#tmp] AS SELECT … FROM ….</summary>
        private static void SelectInto(List<Token> t)
        {
            int first = Next(t, -1), depth = 0;
            if (!At(t, first).Is("SELECT")) return;
            for (int i = first; i < t.Count; i++)
            {
                if (t[i].Text == "(") depth++;
                else if (t[i].Text == ")") depth--;
                else if (depth == 0 && t[i].Is("FROM")) return;
                else if (depth == 0 && t[i].Is("INTO"))
                {
                    int name = Next(t, i);
                    var target = t[name];
                    t.RemoveRange(i, name - i + 1);
                    t.InsertRange(first, new[] { new Token(Kind.Raw, target.Text.StartsWith("#") ? "CREATE TEMP TABLE " : "CREATE TABLE "), target, new Token(Kind.Raw, " AS ") });
                    return;
                }
            }
        }

        /// <summary>
        /// #tmp → [#tmp] (a temporary table); [db].[dbo].[X], dbo.X → X; cfg.JsonDocuments,
        /// [rpt].[LabResultFact] → [cfg.JsonDocuments], [rpt.LabResultFact] (tables named with the dot).
        /// </summary>
        private void Names(List<Token> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Kind == Kind.Word && t[i].Text.StartsWith("#")) { t[i] = new Token(Kind.Quoted, "[" + t[i].Text + "]"); continue; }
                if (!t[i].IsName || i > 0 && t[i - 1].Text == ".") continue;
                int end = i;
                while (end + 2 < t.Count && t[end + 1].Text == "." && (t[end + 2].IsName || t[end + 2].Text == ".")) end += t[end + 2].Text == "." ? 1 : 2;
                int dbo = -1;
                for (int j = i; j < end; j++) if (t[j].IsName && t[j].Name.Equals("dbo", StringComparison.OrdinalIgnoreCase) || t[j].Text == "." && t[j + 1].Text == ".") dbo = j;
                if (dbo >= 0)
                {
                    t.RemoveRange(i, dbo + 2 - i);
                    end -= dbo + 2 - i;
                }
                if (end >= i + 2 && tables.ContainsKey(t[i].Name + "." + t[i + 2].Name))
                {
                    t[i] = new Token(Kind.Quoted, "[" + t[i].Name + "." + t[i + 2].Name + "]");
                    t.RemoveRange(i + 1, 2);
                }
            }
        }

        /// <summary>
        /// ISNULL → IFNULL, LEN → LENGTH, GETDATE() → local time as System.Data.SQLite stores
        /// dates, GETUTCDATE() → UTC time, SCOPE_IDENTITY() and @@IDENTITY → last_insert_rowid().
        /// </summary>
        private static void Functions(List<Token> t)
        {
            var calls = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["GETDATE"] = "datetime('now','localtime')", ["SYSDATETIME"] = "datetime('now','localtime')",
                ["GETUTCDATE"] = "datetime('now')", ["SCOPE_IDENTITY"] = "last_insert_rowid()",
            };
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Is("@@IDENTITY")) { t[i] = new Token(Kind.Raw, "last_insert_rowid()"); continue; }
                int open = Next(t, i);
                if (t[i].Kind != Kind.Word || At(t, open).Text != "(") continue;
                if (t[i].Is("ISNULL")) t[i] = new Token(Kind.Word, "IFNULL");
                else if (t[i].Is("LEN")) t[i] = new Token(Kind.Word, "LENGTH");
                else if (calls.TryGetValue(t[i].Text, out string call))
                {
                    t.RemoveRange(i + 1, Close(t, open) - i);
                    t[i] = new Token(Kind.Raw, call);
                }
            }
        }

        /// <summary>
        /// CAST(x AS NVARCHAR(n)/VARCHAR(MAX)…) → AS TEXT, AS INT/BIGINT/BIT → AS INTEGER,
        /// AS FLOAT → AS REAL, CAST(x AS DATE) → date(x), CAST(x AS DATETIME) → datetime(x).
        /// </summary>
        private static void Casts(List<Token> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                int open = Next(t, i);
                if (!t[i].Is("CAST") || At(t, open).Text != "(") continue;
                int close = Close(t, open), depth = 0, @as = -1;
                for (int j = open + 1; j < close; j++)
                {
                    if (t[j].Text == "(") depth++;
                    else if (t[j].Text == ")") depth--;
                    else if (depth == 0 && t[j].Is("AS")) @as = j;
                }
                if (@as < 0) continue;
                string type = At(t, Next(t, @as)).Text.ToUpperInvariant(), to = null;
                if (type.Contains("CHAR") || type.Contains("TEXT") || type == "SYSNAME") to = "TEXT";
                else if (type.EndsWith("INT") || type == "BIT") to = "INTEGER";
                else if (type == "FLOAT") to = "REAL";
                else if (type == "DATE" || type.StartsWith("DATETIME") || type == "SMALLDATETIME")
                {
                    t[i] = new Token(Kind.Raw, type == "DATE" ? "date" : "datetime");
                    t.RemoveRange(@as, close - @as);
                    continue;
                }
                if (to == null) continue;
                t.RemoveRange(@as + 1, close - @as - 1);
                t.Insert(@as + 1, new Token(Kind.Raw, " " + to));
            }
        }

        /// <summary>
        /// SQL Server compares text without regard to case (the CI collation it reports); SQLite's = does not:
        /// WHERE x = 'text' → WHERE x = 'text' COLLATE NOCASE (Hash Invoices matches lowercased invoice numbers).
        /// </summary>
        private static void CaseInsensitive(List<Token> t)
        {
            bool where = false;
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Is("WHERE")) where = true;
                if (!where || t[i].Kind != Kind.String || At(t, Prev(t, i)).Text != "=" || At(t, Next(t, i)).Text == "+") continue;
                t.Insert(i + 1, new Token(Kind.Raw, " COLLATE NOCASE"));
            }
        }

        /// <summary>WITH (NOLOCK) and other locking table hints → removed.</summary>
        private static void NoLock(List<Token> t)
        {
            var hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "NOLOCK", "READUNCOMMITTED", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "," };
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Text != "(") continue;
                int close = Close(t, i);
                var inner = t.Skip(i + 1).Take(close - i - 1).Where(k => k.Kind != Kind.Space).ToList();
                if (inner.Count == 0 || !inner.All(k => hints.Contains(k.Text))) continue;
                int with = Prev(t, i);
                int from = with >= 0 && t[with].Is("WITH") ? with : i;
                t.RemoveRange(from, close - from + 1);
                i = from - 1;
            }
        }

        /// <summary>SELECT [DISTINCT] TOP (n) / TOP n … → SELECT … LIMIT n, at the end of that SELECT.</summary>
        private static void Top(List<Token> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                int before = Prev(t, i);
                if (!t[i].Is("TOP") || !(At(t, before).Is("SELECT") || At(t, before).Is("DISTINCT") || At(t, before).Is("ALL"))) continue;
                int count = Next(t, i), last = At(t, count).Text == "(" ? Close(t, count) : count;
                string limit = Join(t, count, last + 1);
                t.RemoveRange(i, last - i + 1);
                int end = i, depth = 0;
                for (; end < t.Count; end++)
                {
                    if (t[end].Text == "(") depth++;
                    else if (t[end].Text == ")" && depth-- == 0) break;
                }
                t.Insert(end, new Token(Kind.Raw, " LIMIT " + limit + " "));
            }
        }

        /// <summary>ORDER BY … OFFSET n ROWS [FETCH NEXT m ROWS ONLY] → ORDER BY … LIMIT m OFFSET n.</summary>
        private static void OffsetFetch(List<Token> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].Is("OFFSET")) continue;
                int rows = t.FindIndex(i, k => k.Is("ROWS") || k.Is("ROW"));
                if (rows < 0) continue;
                string offset = Join(t, i + 1, rows), limit = "-1";
                int last = rows, fetch = Next(t, rows);
                if (At(t, fetch).Is("FETCH"))
                {
                    int next = Next(t, fetch), fetchRows = t.FindIndex(next, k => k.Is("ROWS") || k.Is("ROW"));
                    limit = Join(t, next + 1, fetchRows);
                    last = Next(t, fetchRows); // ONLY
                }
                t.RemoveRange(i, last - i + 1);
                t.Insert(i, new Token(Kind.Raw, "LIMIT " + limit.Trim() + " OFFSET " + offset.Trim()));
            }
        }

        /// <summary>
        /// a + b → a || b where an operand is text: a string literal, a parameter holding a
        /// string, a column that is text in every table, or a parenthesised or called
        /// expression holding a string literal or string parameter.
        /// </summary>
        private void Concatenation(List<Token> t, ISet<string> strings)
        {
            for (int i = 0; i < t.Count; i++)
                if (t[i].Kind == Kind.Symbol && t[i].Text == "+" && (IsText(t, Prev(t, i), false, strings) || IsText(t, Next(t, i), true, strings)))
                    t[i] = new Token(Kind.Symbol, "||");
        }

        private bool IsText(List<Token> t, int i, bool forward, ISet<string> strings)
        {
            if (i < 0 || i >= t.Count) return false;
            var k = t[i];
            if (k.Kind == Kind.String) return true;
            if (k.Kind == Kind.Word && k.Text.StartsWith("@")) return strings.Contains(k.Text);
            if (!forward && k.Text == ")") return HasText(t, Open(t, i), i, strings);
            if (forward && k.Text == "(") return HasText(t, i, Close(t, i), strings);
            if (!k.IsName) return false;
            if (forward)
            {
                while (i + 2 < t.Count && t[i + 1].Text == "." && t[i + 2].IsName) i += 2;
                int open = Next(t, i);
                if (At(t, open).Text == "(") return HasText(t, open, Close(t, open), strings);
            }
            return textColumns.TryGetValue(t[i].Name, out bool text) && text;
        }

        private static bool HasText(List<Token> t, int open, int close, ISet<string> strings) =>
            t.Skip(open).Take(close - open).Any(k => k.Kind == Kind.String || k.Kind == Kind.Word && strings.Contains(k.Text) || k.Is("TEXT"));

        private static int Next(List<Token> t, int i)
        {
            for (i++; i < t.Count && t[i].Kind == Kind.Space; i++) { }
            return i;
        }

        private static int Prev(List<Token> t, int i)
        {
            for (i--; i >= 0 && t[i].Kind == Kind.Space; i--) { }
            return i;
        }

        /// <summary>The index of the parenthesis closing the one at open (or the end).</summary>
        private static int Close(List<Token> t, int open)
        {
            for (int i = open, depth = 0; i < t.Count; i++)
                if (t[i].Text == "(") depth++;
                else if (t[i].Text == ")" && --depth == 0) return i;
            return t.Count - 1;
        }

        private static int Open(List<Token> t, int close)
        {
            for (int i = close, depth = 0; i >= 0; i--)
                if (t[i].Text == ")") depth++;
                else if (t[i].Text == "(" && --depth == 0) return i;
            return 0;
        }

        private static string Join(List<Token> t, int from, int to)
        {
            var text = new StringBuilder();
            for (int i = Math.Max(from, 0); i < Math.Min(to, t.Count); i++) text.Append(t[i].Text);
            return text.ToString();
        }
    }
}
