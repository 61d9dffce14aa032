/*
 * Splits CSV text into fields, one row per physical line. FileParse reads a file line by line and
 * hands each line to Parse, so a quoted field is never carried onto the next line.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
namespace lib
{
    class CsvParser
    {
        public static List<string[]> FileParse(string filename)
        {
            var result = new List<string[]>();
            using (var file = new StreamReader(filename))
            {
                string line;
                while ((line = file.ReadLine()) != null)
                {
                    List<string> ret = Parse(line);
                    result.Add(ret.ToArray());
                }
            }
            return result;
        }
        /// <summary>
        /// A quote outside quoting starts quoting. Inside quoting, a quote followed by another
        /// quote sets scape, so the second one is kept as a literal. Commas inside quotes are kept
        /// as text. Example: a,"b""c",d gives a, b"c and d.
        /// </summary>
        public static List<string> Parse(string line)
        {
            bool quote = false, scape = false;
            var sb = new StringBuilder();
            var result = new List<string>();

            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                switch (c)
                {
                    case '\"':
                        if (!quote)
                            quote = true;
                        else
                        {
                            if (!scape)
                            {
                                if (i + 1 < line.Length && line[i + 1] == '\"')
                                    scape = true;
                                else
                                    quote = false;
                            }
                            else
                            {
                                sb.Append(c);
                                scape = false;
                            }
                        }
                        break;
                    case ',':
                        if (quote)
                            sb.Append(c);
                        else
                        {
                            result.Add(sb.ToString());
                            sb.Length = 0;
                        }
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            // An empty line yields no fields, while a trailing comma yields a final empty field:
            // "a," gives "a" and "".
            if (line.Length > 0)
                result.Add(sb.ToString());
            return result;
        }
    }
}
