/*
 * Static helpers for regex group extraction, filling a column map from an array, CSV format
 * strings, a 16-digit check and random hex strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;


namespace lib
{
    class Utils
    {
        private static readonly Random random = new Random();
        /// <summary>
        /// Overwrites each existing key's value with data in key order; fewer data items than keys
        /// throws.
        /// </summary>
        public static Dictionary<string, string> parseArrayData(Dictionary<string, string> cols, string[] data)
        {
            int count = 0;
            foreach (KeyValuePair<string, string> col in cols.ToList())
            {
                cols[col.Key] = data[count++];
            }
            return cols;
        }

        /// <summary>
        /// Collects group 1 of each match. Every match's groups are copied from slot gSize, gSize
        /// grows by 2, and the odd slots are read until an empty one. Example: "a1 b2" with (\w)\d
        /// gives a and b. With more groups, later matches overwrite earlier slots, mixing groups
        /// from different matches.
        /// </summary>
        public static List<String> regexPattern(String input, string pattern)
        {
            List<String> ret = new List<String>();
            MatchCollection mCollection = Regex.Matches(input, pattern, RegexOptions.IgnoreCase);
            object[] arry = new object[1024];
            int gSize = 0;
            foreach (Match m in mCollection)
            {
                m.Groups.CopyTo(arry, gSize);
                gSize += 2;
            }
            for (int i = 1; i <= arry.GetUpperBound(0); i += 2)
            {
                if (arry[i] == null)
                {
                    break;
                }
                ret.Add(arry[i].ToString());
            }
            return ret;
        }
        public static string getCsvFormatString(int cols)
        {
            string ret = "";
            for (int i = 0; i < cols; i++)
            {
                ret += (i > 0 ? "," : "") + "\"{" + i.ToString() + "}\"";
            }
            return ret;
        }

        /// <summary>
        /// The pattern is unanchored, so this returns true when the string contains 16 consecutive
        /// digits anywhere.
        /// </summary>
        public static bool isDigit(string str)
        {
            return Regex.IsMatch(str,@"[\d]{16}");
        }

        /// <summary>
        /// Half the digits come from random bytes, two hex characters each, and an odd count adds
        /// one more character: 5 gives 4 + 1.
        /// </summary>
        public static string GetRandomHexNumber(int digits = 16)
        {
            byte[] buffer = new byte[digits / 2];
            random.NextBytes(buffer);
            string result = String.Concat(buffer.Select(x => x.ToString("X2")).ToArray());
            if (digits % 2 == 0)
                return result;
            return result + random.Next(16).ToString("X");
        }

    }
}
