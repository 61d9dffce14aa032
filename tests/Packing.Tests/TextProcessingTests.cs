/*
 * Checks TextProcessing, built from a '|'-separated list of variables with optional types and
 * formats. ParseInput assigns delimited input values to those variables in order. ReplaceVariables
 * fills ${...} placeholders: nested ones, decimals, datetimes reformatted, values read from an ini
 * section, and a QR code as base64 PNG. A plain variable it does not know raises an exception.
 */
using System;
using System.IO;
using System.Linq;
using lib;
using Xunit;

namespace Packing.Tests
{
    public class TextProcessingTests
    {
        /// <summary>
        /// Each entry is a name, optionally followed by ":type" and a format in parentheses.
        /// </summary>
        private readonly TextProcessing tp = new TextProcessing("pallet_no|amount:decimal|made:datetime(yyyy-MM-dd)|shipped:datetime(yyyy-MM-dd)", '|');

        [Fact]
        public void ParseInputMapsTheDelimitedValuesOntoTheVariablesInOrder()
        {
            // Padding is trimmed (" P0001 " becomes "P0001"), and "-" is kept as given even for a
            // datetime variable.
            var vars = tp.ParseInput(" P0001 |12.50|2026-11-30|-", '|');
            Assert.Equal("P0001", vars["pallet_no"].value);
            Assert.Equal("12.50", vars["amount"].value);
            Assert.Equal("yyyy-MM-dd", vars["made"].format);
            Assert.Equal("-", vars["shipped"].value);
        }

        [Fact]
        public void ReplaceVariablesFillsPlainDecimalDatetimeIniAndQrCodeVariables()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "[Site]\nName=Line ${pallet_no}\n");
            tp.ParseInput("P0001|12.50|2026-11-30|-", '|');

            // made 2026-11-30 becomes 30/11/2026, while shipped "-" is not a date and passes
            // through unchanged. The ini value "Line ${pallet_no}" has its own placeholder filled,
            // giving "Line P0001".
            string filled = TextProcessing.ReplaceVariables(tp,
                "${${pallet_no}-:qrcodePNGbase64};${pallet_no};${amount:decimal};${made:datetime(dd/MM/yyyy)};${shipped:datetime(dd/MM/yyyy)};${[Site]:ini(Name)}", new IniFile(path));

            string[] parts = filled.Split(';');
            Assert.Equal(new[] { "P0001", "12.50", "30/11/2026", "-", "Line P0001" }, parts.Skip(1));
            byte[] png = Convert.FromBase64String(parts[0]);
            // A PNG starts with the signature bytes 0x89, 'P', 'N', 'G'.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        }

        [Fact]
        public void ReplaceVariablesThrowsForAnUnknownPlainVariable()
        {
            // Called without an ini file; the unknown name is reported in brackets.
            var error = Assert.Throws<Exception>(() => TextProcessing.ReplaceVariables(tp, "<b>${missing}</b>"));
            Assert.Equal("Variable [missing] not found error!", error.Message);
        }
    }
}
