// Stand-in for SQL Server on SQLite (not a real SQL Server): rule-based rewrite of the T-SQL EF6 and the app write into SQLite SQL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerOnSqlite
{
    public static class SqlTranslator
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

        // One name part, [bracketed] or plain, and a table name with an optional schema.
        private const string Part = @"(?:\[[^\]]+\]|\w+)";
        private const string Table = @"(?:(?<schema>" + Part + @")\.)?(?<table>" + Part + ")";

        public static string Translate(string sql)
        {
            if (string.IsNullOrWhiteSpace(sql))
            {
                return sql;
            }
            var literals = new List<string>();
            var text = HideLiterals(sql, literals).Trim();

            text = SkipGuards(text);
            if (Regex.IsMatch(text, @"^DECLARE\b", Options))
            {
                // SQL Server's default-constraint lookup before DROP COLUMN / ALTER COLUMN: keep only a DROP COLUMN.
                var drop = Regex.Match(text, @"\bALTER\s+TABLE\s+" + Table + @"\s+DROP\s+COLUMN\s+" + Part, Options);
                text = drop.Success ? drop.Value : "";
            }
            // SQLite has no constraints to alter and no stored procedures: these statements are skipped.
            if (Regex.IsMatch(text, @"^ALTER\s+TABLE\s+" + Table + @"\s+(ADD\s+CONSTRAINT|DROP\s+CONSTRAINT|ALTER\s+COLUMN)\b", Options)
                || Regex.IsMatch(text, @"^(CREATE|DROP)\s+PROCEDURE\b", Options))
            {
                // Constraint changes and ALTER COLUMN are dropped without error, where SQL Server
                // applies them.
                return "";
            }

            text = Regex.Replace(text, @"\bTRUNCATE\s+TABLE\b", "DELETE FROM", Options);
            text = Regex.Replace(text, @"\bCREATE\s+(?<unique>UNIQUE\s+)?(?:(?:NON)?CLUSTERED\s+)?INDEX\s+(?<index>" + Part + @")\s+ON\s+" + Table, m =>
                "CREATE " + m.Groups["unique"].Value + "INDEX " + IndexName(m) + " ON [" + Unquote(m.Groups["table"].Value) + "]", Options);
            text = Regex.Replace(text, @"\bDROP\s+INDEX\s+(?<index>" + Part + @")\s+ON\s+" + Table, m =>
                "DROP INDEX IF EXISTS " + IndexName(m), Options);
            text = DropSchemas(text);

            text = Regex.Replace(text, @"\bINSERT\s+(?!INTO\b)", "INSERT INTO ", Options);
            if (Regex.IsMatch(text, @"^UPDATE\b", Options) || Regex.IsMatch(text, @"^INSERT\b.*\bVALUES\b", Options | RegexOptions.Singleline))
            {
                // EF's "INSERT ... VALUES (...)" or "UPDATE ... WHERE (...)" followed by a SELECT of generated values.
                text = new Regex(@"(?<=\)|\bVALUES)[ \t]*\r?\n\s*(?=SELECT\b)", Options).Replace(text, ";\n", 1);
            }
            text = Regex.Replace(text, @"@@ROWCOUNT\b", "changes()", Options);
            text = Regex.Replace(text, @"\bscope_identity\s*\(\s*\)", "last_insert_rowid()", Options);

            // Types: an identity key becomes INTEGER, which the table's PRIMARY KEY turns into the rowid.
            text = Regex.Replace(text, @"\[?\b(?:int|bigint)\b\]?\s+NOT\s+NULL\s+IDENTITY(?:\s*\(\s*\d+\s*,\s*\d+\s*\))?", "INTEGER NOT NULL", Options);
            text = Regex.Replace(text, @"\s*\(\s*max\s*\)", "", Options);
            text = Regex.Replace(text, @"(?<![\w.])0x(?<hex>[0-9a-f]*)\b", m =>
                "X'" + (m.Groups["hex"].Length % 2 == 1 ? "0" : "") + m.Groups["hex"].Value + "'", Options);

            text = TopToLimit(text);
            return Regex.Replace(text, "\u0001(\\d+)\u0001", m => literals[int.Parse(m.Groups[1].Value)]);
        }

        // Replaces 'string' literals by placeholders so that no rule touches them; N'...' loses its N.
        private static string HideLiterals(string sql, List<string> literals)
        {
            var result = new StringBuilder();
            for (var i = 0; i < sql.Length; i++)
            {
                var c = sql[i];
                if (c == '[')
                {
                    var close = sql.IndexOf(']', i);
                    close = close < 0 ? sql.Length - 1 : close;
                    result.Append(sql, i, close - i + 1);
                    i = close;
                }
                else if (c == '\'')
                {
                    var end = i + 1;
                    while (end < sql.Length && (sql[end] != '\'' || (end + 1 < sql.Length && sql[end + 1] == '\'')))
                    {
                        end += sql[end] == '\'' ? 2 : 1;
                    }
                    var n = result.Length;
                    if (n > 0 && (result[n - 1] == 'N' || result[n - 1] == 'n') && (n == 1 || !IsWordChar(result[n - 2])))
                    {
                        result.Length = n - 1;
                    }
                    literals.Add(sql.Substring(i, Math.Min(end, sql.Length - 1) - i + 1));
                    result.Append('\u0001').Append(literals.Count - 1).Append('\u0001');
                    i = end;
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        // Drops the IF guards EF writes around DROP INDEX / DROP CONSTRAINT; schema creation has no SQLite counterpart.
        private static string SkipGuards(string text)
        {
            if (Regex.IsMatch(text, @"^IF\s+schema_id\s*\(", Options))
            {
                return "";
            }
            var guard = Regex.Match(text, @"^IF\s+(?:NOT\s+)?EXISTS\s*\(", Options);
            if (guard.Success)
            {
                var close = EndOfSelect(text, guard.Index + guard.Length);
                return close < text.Length ? text.Substring(close + 1).Trim() : text;
            }
            return Regex.Replace(text, @"^IF\s+object_id\s*\([^()]*\)\s+IS\s+(?:NOT\s+)?NULL\s+", "", Options);
        }

        // Removes schema prefixes ([dbo]., dbo., [wechat01_012345].) of the tables the statement names.
        private static string DropSchemas(string text)
        {
            var schemas = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "dbo" };
            var tables = Regex.Matches(text, @"\b(?:FROM|JOIN|INTO|UPDATE|TABLE|REFERENCES|INSERT|DELETE)\s+" + Part + @"\.(?=[\[\w])", Options);
            foreach (Match m in tables)
            {
                var schema = Regex.Match(m.Value, Part + @"\.$").Value;
                schemas.Add(Unquote(schema.TrimEnd('.')));
            }
            foreach (var schema in schemas.OrderByDescending(s => s.Length))
            {
                var name = Regex.Escape(schema);
                text = Regex.Replace(text, @"(?<![\w\].])(?:\[" + name + @"\]|\b" + name + @")\.(?=[\[\w])", "", Options);
            }
            return text;
        }

        // SELECT TOP (n) ... becomes SELECT ... LIMIT n at the end of that same SELECT.
        private static string TopToLimit(string text)
        {
            var top = new Regex(@"\bSELECT\s+TOP\s*(?:\((?<count>[^()]*)\)|(?<count>\d+))\s*", Options);
            Match m;
            while ((m = top.Match(text)).Success)
            {
                var start = m.Index + m.Length;
                var end = EndOfSelect(text, start);
                text = text.Substring(0, m.Index) + "SELECT "
                    + text.Substring(start, end - start).TrimEnd() + " LIMIT " + m.Groups["count"].Value.Trim()
                    + (end < text.Length ? " " : "") + text.Substring(end);
            }
            return text;
        }

        // Index of the ')' that closes the enclosing parenthesis (or of a top-level ';', or the end).
        private static int EndOfSelect(string text, int start)
        {
            var depth = 0;
            for (var i = start; i < text.Length; i++)
            {
                var c = text[i];
                if (c == '[')
                {
                    i = text.IndexOf(']', i);
                    if (i < 0)
                    {
                        return text.Length;
                    }
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')' && depth-- == 0)
                {
                    return i;
                }
                else if (c == ';' && depth == 0)
                {
                    return i;
                }
            }
            return text.Length;
        }

        private static string IndexName(Match m)
        {
            return "[" + Unquote(m.Groups["table"].Value) + "_" + Unquote(m.Groups["index"].Value) + "]";
        }

        private static string Unquote(string name)
        {
            return name.Trim('[', ']');
        }

        private static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';
        }
    }
}
