using System;
using System.IO;

namespace lib
{
    /// <summary>
    /// Reads a Windows-style ini file ([section] lines, key=value lines). Like the Windows profile
    /// functions it reads the file on every call and matches names without regard to case.
    /// </summary>
    public class IniFile
    {
        private string path;
        private string defaultSection;

        public IniFile(string path)
        {
            this.path = path;
            this.defaultSection = Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// A null section reads the section named like the file ([Packing] for Packing.ini). A
        /// missing file, section or key gives "".
        /// </summary>
        public string Read(string key, string section = null)
        {
            if (!File.Exists(path)) return string.Empty;
            string current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(current, section ?? defaultSection, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(eq + 1).Trim();
                }
            }
            return string.Empty;
        }
    }
}
