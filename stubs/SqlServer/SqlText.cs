// Part of the SQL Server stand-in: turns the T-SQL that the program writes into SQLite's SQL.
using System.Text.RegularExpressions;

namespace SqlServer;

public static class SqlText
{
    /// <summary>
    /// SCOPE_IDENTITY() becomes last_insert_rowid(), and "SELECT TOP n" becomes a LIMIT n at the end
    /// of that SELECT (before the parenthesis that closes a nested one). Square-bracket names stay:
    /// SQLite takes them.
    /// </summary>
    public static string Translate(string sql)
    {
        sql = Regex.Replace(sql, @"SCOPE_IDENTITY\(\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
        Match m;
        while ((m = Regex.Match(sql, @"\bSELECT\s+TOP\s+(\d+)\s", RegexOptions.IgnoreCase)).Success)
        {
            int end = Scan(sql, m.Index + m.Length);
            sql = sql.Substring(0, m.Index) + "SELECT " + sql.Substring(m.Index + m.Length, end - m.Index - m.Length)
                + " LIMIT " + m.Groups[1].Value + " " + sql.Substring(end);
        }
        return sql;
    }

    /// <summary>
    /// Splits a batch into its statements at the semicolons outside strings, names and parentheses.
    /// </summary>
    public static List<string> Split(string sql)
    {
        var statements = new List<string>();
        int start = 0;
        while (start < sql.Length)
        {
            int end = Scan(sql, start);
            if (sql.Substring(start, end - start).Trim().Length > 0)
            {
                statements.Add(sql.Substring(start, end - start));
            }
            start = end + 1;
        }
        return statements;
    }

    /// <summary>
    /// The index of the first ')' that closes no parenthesis opened after start, of the first ';'
    /// at that depth, or the end of the text.
    /// </summary>
    private static int Scan(string sql, int start)
    {
        int depth = 0;
        for (int i = start; i < sql.Length; i++)
        {
            char c = sql[i];
            if (c == '\'' || c == '"' || c == '[')
            {
                char close = c == '[' ? ']' : c;
                i = sql.IndexOf(close, i + 1);
                if (i < 0) return sql.Length;
            }
            else if (c == '(') depth++;
            else if (c == ')' && depth-- == 0) return i;
            else if (c == ';' && depth == 0) return i;
        }
        return sql.Length;
    }
}
