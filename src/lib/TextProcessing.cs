/*
 * Fills text templates. A TextProcessing is built from a delimited list of variable specs such as
 * name:type(format). ParseInput assigns a delimited line of input values to those variables by
 * position, and ReplaceVariables substitutes each ${...} placeholder in a template from them, from
 * an IniFile, or with a base64 PNG QR code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace lib
{
    class VarObject {
        /// <summary>
        /// Group 1 is the name, group 3 holds the type plus any (format), and group 5 holds the
        /// (format) alone; regexPattern returns these as its first three items. Example:
        /// d:datetime(yyyyMMdd) yields d, datetime(yyyyMMdd) and (yyyyMMdd) before trimming.
        /// </summary>
        const string _VAR_PATTERN = @"([\w\d\[\]/\(\)\-_]+)($|:(([\w\d\[\]/]+)($|\(([\w\d\[\]/\-:\.]+)\))))";
        public string name { get; set; }
        public string type { get; set; }
        public string format { get; set; }
        public string value { get; set; }
        /// <summary>
        /// A non-empty format is reduced to the text inside its first parentheses, so a format
        /// without parentheses makes the [0] index throw.
        /// </summary>
        public VarObject(String name, string type, string format)
        {
            this.name = name;
            this.type = type;
            if(format != null)
                if (!format.Equals(string.Empty)) {
                    format = Utils.regexPattern(format, @"\(([\w\(\)\d\[\]/]+)\)")[0];
                }
            this.format = format;
        }
        public VarObject(String input)
        {
            List<string> ret = Utils.regexPattern(input, _VAR_PATTERN);
            name = ret[0];
            // A spec with no colon, such as qty, still yields unmatched groups whose text is
            // empty, so type and format become empty strings rather than null.
            type = ret.Count > 1 ? ret[1] : null;
            if (type != null)
                if (!type.Equals(string.Empty))
                {
                    type = Utils.regexPattern(type, "([\\w\\d\\[\\]/]+)")[0];
                }
            format = ret.Count > 2 ? ret[2] : "word";
            if (format != null)
                if (!format.Equals(string.Empty))
                {
                    format = Utils.regexPattern(format, @"\(([\w\(\)\d\[\]/\-:\.]+)\)")[0];
                }
            value = null;
        }
        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}, {3}", name, type, format, value);
        }
    }

    class TextProcessing
    {
        private Dictionary<String, VarObject> Vars { get; set; }
        private string str { get; set; }
        /// <summary>
        /// Each token becomes a VarObject keyed by name. A token that fails to parse, or repeats an
        /// earlier name, throws inside the loop, is printed to the console and is skipped.
        /// </summary>
        public TextProcessing(string str, char delimiter)
        {
            Console.WriteLine(str);
            Vars = new Dictionary<string, VarObject>();
            string[] toks = str.Split(delimiter);
            foreach (string t in toks)
            {
                try
                {
                    VarObject vo = new VarObject(t);
                    Vars.Add(vo.name, vo);
                    Console.WriteLine(vo.ToString());
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message + e.StackTrace);
                }
            }
        }
        /// <summary>
        /// Assigns trimmed input fields to variables in the order the dictionary yields its keys,
        /// stopping when fields run out; extra fields are ignored. Example: template a,b,c and
        /// input "1, 2" give a=1 and b=2, while c keeps its previous value.
        /// </summary>
        public Dictionary<String, VarObject> ParseInput(string input, char delimiter)
        {
            int i = 0;
            string[] ins = input.Split(delimiter);
            foreach (string key in Vars.Keys)
            {
                VarObject value = null;
                Vars.TryGetValue(key, out value);
                if (value != null)
                {
                    value.value = ins[i++].Trim();
                }
                if (i >= ins.Length)
                {
                    break;
                }
            }
            return Vars;
        }
        public static string ReplaceVariables(TextProcessing tp, string input, IniFile ini = null)
        {
            // The character class also admits $, { and }, so a placeholder with another
            // placeholder inside is captured whole, up to its last closing brace.
            string pattern = @"\$\{([\w:\-\(\)\d\[\]/\$\{\}]+)\}";
            Regex r = new Regex(pattern, RegexOptions.Compiled);
            foreach (Match m in r.Matches(input))
            {
                Console.WriteLine(m);
                string varname = Utils.regexPattern(m.ToString(), pattern)[0];
                Console.WriteLine(varname);
                VarObject varobj = new VarObject(varname);
                Console.WriteLine(varobj.ToString());
                // An unknown name is an error only for untyped, w, decimal and datetime
                // placeholders; the other types need no template variable.
                if (!tp.Vars.TryGetValue(varobj.name, out VarObject value))
                {
                    if (varobj.type.Equals(string.Empty) || varobj.type.Equals("w") || varobj.type.Equals("decimal") || varobj.type.Equals("datetime"))
                    {
                        throw new Exception(string.Format("Variable [{0}] not found error!", varobj.name));
                    }
                }
                switch (varobj.type)
                {
                    case "w":
                    case "":
                    case "decimal":
                        input = input.Replace(m.ToString(), value.value);
                        break;
                    case "datetime":
                        if (value.value != null && !value.value.Equals("-"))
                        {
                            // Parses the stored value with the format from the template spec and
                            // rewrites it with the placeholder's own format; null or - is inserted
                            // as is.
                            input = input.Replace(m.ToString(), DateTime.ParseExact(value.value, value.format, null).ToString(varobj.format));
                        }
                        else
                        {
                            input = input.Replace(m.ToString(), value.value);
                        }
                        break;
                    case "ini":
                        {
                            // The section comes from the brackets in the name and the key from the
                            // format, so ${[Print]:ini(Printer)} reads key Printer in section
                            // Print. The value read is itself expanded, and with no ini the
                            // placeholder becomes empty.
                            string section = Utils.regexPattern(varobj.name, @"\[([\w\d\-\(\)_]+)\]")[0];
                            string key = varobj.format;
                            string val = ini != null ? ini.Read(key, section) : (string.Empty);

                            input = input.Replace(m.ToString(), ReplaceVariables(tp, val, ini));
                        }
                        break;
                    case "qrcodePNGbase64":
                        {
                            // Runs only when the captured text itself contains a placeholder. That
                            // inner text is expanded first, and the part before :qrcodePNGbase64
                            // is encoded as a level Q QR code at 20 pixels per module. The PNG
                            // bytes then replace the placeholder as base64; otherwise the
                            // placeholder stays.
                            Match m2 = Regex.Match(varname, pattern);
                            if (m2.Success)
                            {
                                varname = ReplaceVariables(tp, varname, ini);
                                varname = Utils.regexPattern(varname, @"([\w\d\|\-\s\(\)_\-:,/\.#]+):qrcodePNGbase64")[0];
                                QRCoder.QRCodeGenerator qrGenerator = new QRCoder.QRCodeGenerator();
                                QRCoder.QRCodeData qrCodeData = qrGenerator.CreateQrCode(varname, QRCoder.QRCodeGenerator.ECCLevel.Q);
                                QRCoder.QRCode qrCode = new QRCoder.QRCode(qrCodeData);
                                System.Drawing.Bitmap bitMap = qrCode.GetGraphic(20);
                                MemoryStream ms = new MemoryStream();
                                bitMap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                                ms.Position = 0;

                                byte[] bytes = ms.ToArray();
                                ms.Close();
                                bitMap.Dispose();
                                qrCode.Dispose();
                                qrCodeData.Dispose();
                                qrGenerator.Dispose();
                                string base64 = Convert.ToBase64String(bytes);
                                
                                bytes = null;

                                input = input.Replace(m.ToString(), base64);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            return input;
        }
    }
}
