/*
 * These tests read and parse CSV text. CsvReader is fed the same text three ways: from a file, a
 * stream and a StringBuilder. ReadToEnd, ReadToEndAsync, ReadRow and ReadRowAsync must give the
 * same rows, and ReadRow gives null once the rows are used up. CsvParser.Parse splits a single
 * line, and CsvParser.FileParse splits each line of a file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using lib;
using Packing.lib;
using Xunit;

namespace Packing.Tests
{
    public class CsvTests
    {
        /// <summary>
        /// The text holds a quoted comma, doubled quotes, a line break inside quotes, an empty last
        /// field and a stray quote after 12. Rows pins the expected result: three rows, with that
        /// stray quote not kept.
        /// </summary>
        private const string Text = "a,\"b,c\",\"say \"\"hi\"\"\"\n\"multi\nline\",x,\n5,12\"\n";
        private static readonly List<List<string>> Rows = new List<List<string>> {
            new List<string> { "a", "b,c", "say \"hi\"" },
            new List<string> { "multi\nline", "x", "" },
            new List<string> { "5", "12" } };

        [Fact]
        public async Task CsvReaderReadsQuotedFieldsFromAFileAStreamAndAStringBuilder()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, Text);
            using (var reader = new CsvReader(path))
            {
                Assert.Equal(Rows, reader.ReadToEnd());
            }
            using (var reader = new CsvReader(new MemoryStream(Encoding.UTF8.GetBytes(Text))))
            {
                Assert.Equal(Rows[0], await reader.ReadRowAsync());
                Assert.Equal(Rows[1], reader.ReadRow());
                Assert.Equal(Rows[2], reader.ReadRow());
                Assert.Null(reader.ReadRow());
            }
            using (var reader = new CsvReader(new StringBuilder(Text)))
            {
                Assert.Equal(Rows, await reader.ReadToEndAsync());
            }
        }

        [Fact]
        public void CsvParserSplitsLinesOfAFileAtCommasOutsideQuotes()
        {
            // A doubled quote inside quotes gives one quote, and an empty field between or after
            // commas gives "".
            Assert.Equal(new[] { "a", "b,c", "x\"y", "" , "z" }, CsvParser.Parse("a,\"b,c\",\"x\"\"y\",,z"));
            Assert.Equal(new[] { "a", "b", "" }, CsvParser.Parse("a,b,"));
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "1,\"2,3\"\n4,5\n");
            Assert.Equal(new[] { new[] { "1", "2,3" }, new[] { "4", "5" } }, CsvParser.FileParse(path));
        }
    }
}
