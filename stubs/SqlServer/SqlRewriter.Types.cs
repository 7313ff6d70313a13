// Stand-in for SQL Server: the SQL Server types of computed result columns, which the program's
// SQLite file cannot declare, worked out from the T-SQL the program's SqlClient code sends.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimemex.Stubs.SqlServer
{
    /// <summary>
    /// Type hints: what SQL Server would declare for select-list items SQLite leaves untyped
    /// (COUNT(*) is int, CAST(… AS bit) bit, MAX(col) the column's type, an INT times a
    /// DECIMAL a decimal), so callers casting (int)COUNT(*) or (decimal) and (bool) values get them.
    /// </summary>
    internal sealed partial class SqlRewriter
    {
        /// <summary>The tables a statement names, by alias and by name, while its hints are worked out.</summary>
        private Dictionary<string, string> scope = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// SQL Server types of the outer select list's items, by position ("#0", "#1" … where
        /// the list has no *) and by alias: COUNT(*) is int, CAST(… AS bit) bit, MAX(col) the
        /// column's type, an INT times a DECIMAL a decimal, and so on.
        /// </summary>
        private Dictionary<string, string> Hints(List<Token> t)
        {
            var hints = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            scope = Scope(t);
            int select = -1, depth = 0;
            for (int j = 0; j < t.Count && select < 0; j++)
            {
                if (t[j].Text == "(") depth++;
                else if (t[j].Text == ")") depth--;
                else if (depth == 0 && t[j].Is("SELECT")) select = j;
            }
            if (select < 0) return hints;
            int i = Next(t, select);
            while (At(t, i).Is("DISTINCT") || At(t, i).Is("ALL")) i = Next(t, i);
            if (At(t, i).Is("TOP")) { i = Next(t, i); i = Next(t, At(t, i).Text == "(" ? Close(t, i) : i); }
            var items = Items(t, i);
            bool star = items.Any(item => t[item.Item2].Text == "*");
            for (int n = 0; n < items.Count; n++)
            {
                var (a, b) = items[n];
                int end = b, before = Prev(t, b);
                string alias = null;
                if (before >= a && t[b].IsName && !t[b].Is("END") && !t[b].Is("NULL") && (t[before].Is("AS") || t[before].IsName || t[before].Text == ")" || t[before].Kind == Kind.String))
                {
                    alias = t[b].Name;
                    end = t[before].Is("AS") ? Prev(t, before) : before;
                }
                string type = Type(t, a, end);
                if (string.IsNullOrEmpty(type)) continue;
                if (!star) hints["#" + n] = type;
                if (alias != null) hints[alias] = type;
            }
            return hints;
        }

        /// <summary>The tables after FROM, JOIN, UPDATE and INTO, by their aliases and names.</summary>
        private Dictionary<string, string> Scope(List<Token> t)
        {
            var found = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < t.Count; i++)
            {
                if (!(t[i].Is("FROM") || t[i].Is("JOIN") || t[i].Is("UPDATE") || t[i].Is("INTO"))) continue;
                int last = Next(t, i);
                while (At(t, last + 1).Text == "." && At(t, last + 2).IsName) last += 2;
                string table = At(t, last).Name, dotted = At(t, last - 2).Name + "." + table;
                if (tables.ContainsKey(dotted)) table = dotted;
                if (!tables.ContainsKey(table)) continue;
                found[table] = table;
                int alias = Next(t, last);
                if (At(t, alias).Is("AS")) alias = Next(t, alias);
                var keywords = new[] { "WHERE", "JOIN", "LEFT", "RIGHT", "INNER", "OUTER", "CROSS", "ON", "ORDER", "GROUP", "SET", "WITH", "VALUES", "SELECT" };
                if (At(t, alias).IsName && !keywords.Any(At(t, alias).Is)) found[At(t, alias).Name] = table;
            }
            return found;
        }

        /// <summary>A column's declared type: in the qualifier's table, else the first table in scope having it, else any table.</summary>
        private string ColumnType(string qualifier, string column)
        {
            if (qualifier != null && scope.TryGetValue(qualifier, out string table) && tables[table].TryGetValue(column, out string type)) return type;
            foreach (var name in scope.Values.Concat(tables.Keys))
                if (tables[name].TryGetValue(column, out type)) return type;
            return null;
        }

        /// <summary>The (first, last) non-space token of each comma-separated item of a select list starting at i.</summary>
        private static List<(int, int)> Items(List<Token> t, int i)
        {
            var items = new List<(int, int)>();
            int start = i, depth = 0;
            var ends = new[] { "FROM", "INTO", "WHERE", "GROUP", "ORDER", "UNION" };
            for (int j = i; ; j++)
            {
                bool end = j >= t.Count || depth == 0 && (ends.Any(t[j].Is) || t[j].Text == ")");
                if (end || depth == 0 && t[j].Text == ",")
                {
                    int a = Next(t, start - 1), b = Prev(t, j);
                    if (a <= b) items.Add((a, b));
                    start = j + 1;
                    if (end) return items;
                }
                else if (t[j].Text == "(") depth++;
                else if (t[j].Text == ")") depth--;
            }
        }

        /// <summary>The SQL Server type of the expression t[a..b], or null where it cannot tell.</summary>
        private string Type(List<Token> t, int a, int b)
        {
            if (a > b) return null;
            var first = t[a];
            if (a == b)
                return first.Kind == Kind.String ? "TEXT" : first.Kind == Kind.Number ? (first.Text.Contains(".") ? "DECIMAL(38," + (first.Text.Length - first.Text.IndexOf('.') - 1) + ")" : "INT")
                    : first.IsName ? ColumnType(null, first.Name) : null;
            if (Enumerable.Range(a, b - a + 1).All(j => (j - a) % 2 == 0 ? t[j].IsName : t[j].Text == "."))
                return ColumnType(t[b - 2].Name, t[b].Name);
            int open = Next(t, a);
            if (first.Text == "(" && Close(t, a) == b)
                return At(t, Next(t, a)).Is("SELECT") ? Items(t, Next(t, Next(t, a))).Select(item => Type(t, item.Item1, item.Item2)).FirstOrDefault() : Type(t, Next(t, a), Prev(t, b));
            if (first.Kind == Kind.Word && t[open].Text == "(" && Close(t, open) == b)
            {
                var args = Items(t, Next(t, open));
                switch (first.Text.ToUpperInvariant())
                {
                    case "COUNT": return "INT";
                    case "COUNT_BIG": return "BIGINT";
                    case "LEN": case "DATEDIFF": case "CHARINDEX": return "INT";
                    case "GETDATE": case "GETUTCDATE": case "DATEADD": return "DATETIME";
                    case "UPPER": case "LOWER": case "LTRIM": case "RTRIM": case "TRIM": case "SUBSTRING": case "REPLACE": case "LEFT": case "RIGHT": return "TEXT";
                    case "CAST":
                        int @as = Enumerable.Range(open, b - open).LastOrDefault(j => t[j].Is("AS"));
                        return @as > 0 ? Join(t, Next(t, @as), b) : null;
                    case "CONVERT": return args.Count > 0 ? Join(t, args[0].Item1, args[0].Item2 + 1) : null;
                    case "MAX": case "MIN": case "SUM": case "AVG": case "ABS": case "ROUND": case "ISNULL": case "COALESCE":
                        return args.Select(arg => Type(t, arg.Item1, arg.Item2)).FirstOrDefault(type => type != null);
                }
                return null;
            }
            // Arithmetic and concatenation: the widest of the operands' types.
            var types = new List<string>();
            int start = a, depth = 0;
            for (int j = a; j <= b + 1; j++)
            {
                if (j <= b && t[j].Text == "(") depth++;
                else if (j <= b && t[j].Text == ")") depth--;
                else if (j > b || depth == 0 && t[j].Kind == Kind.Symbol && "+-*/%||".Contains(t[j].Text))
                {
                    if (start == a && j > b) return null;
                    types.Add(Type(t, Next(t, start - 1), Prev(t, j)));
                    start = j + 1;
                }
            }
            var kinds = types.Select(type => (type, kind: SqlType.FromDeclared(type)?.Kind)).Where(x => x.kind != null).ToList();
            foreach (var kind in new[] { SqlKind.NVarChar, SqlKind.Decimal, SqlKind.Float, SqlKind.BigInt, SqlKind.Int })
                if (kinds.Any(x => x.kind == kind)) return kinds.First(x => x.kind == kind).type;
            return null;
        }
    }
}
