/*
 * Drives ReprintFrm as a user would, opening it from Form1 against the stub server and the stub
 * printer. The tests cover the grid of the ten newest prints and a row click filling the serial
 * box. They also cover a reprint producing qty PDF copies, and the NG dialog for an unknown or
 * empty serial, which clears the static reprint fields and logs an error. The last test splits the
 * abbreviation into the technician, batch and frequency cells of the label.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using lib;
using Packing.lib.datasource;
using Xunit;

namespace Packing.Tests
{
    [Collection("Station")]
    public class ReprintFrmTests
    {
        private readonly Station station;

        /// <summary>
        /// Takes the collection's shared Station for its PrintFolder. Clearing tblHistoryPrint here
        /// gives every test an empty history.
        /// </summary>
        public ReprintFrmTests(Station station)
        {
            this.station = station;
            Station.Sql("DELETE FROM tblHistoryPrint");
        }

        [Fact]
        public void ListsTheTenNewestPrintsOldestFirstAndARowClickFillsTheSerialBox()
        {
            // i=1 gives P0001 printed on day 12, the newest, and i=12 gives P0012 on day 1, the
            // oldest. Each inspection date carries the same number, e.g. P0003 gets 2026-11-03.
            for (int i = 1; i <= 12; i++)
            {
                Station.AddHistory("P" + i.ToString("D4"), new DateTime(2026, 12, 13 - i, 8, 0, 0), "2026-11-" + i.ToString("D2"));
            }
            Ui.WithReprintFrm(frm =>
            {
                var grid = Ui.Field<DataGridView>(frm, "dataGridReprintList");
                // Only the ten newest, P0001 through P0010, are listed; P0011 and P0012 are
                // dropped.
                Assert.Equal(10, grid.Rows.Count);
                // Row 0 is P0010, the oldest of the ten, numbered 1, and row 9 is P0001. The
                // columns are row number, pallet and inspection date.
                Assert.Equal(new[] { "1", "P0010", "2026-11-10" }, grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
                Assert.Equal(new[] { "10", "P0001", "2026-11-01" }, grid.Rows[9].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
                // Rows count down from P0010, so row index 2 is P0008.
                Ui.ClickRow(grid, 2);
                Assert.Equal("P0008", Ui.Field<TextBox>(frm, "txtPalletSerialNumber").Text);
            });
        }

        [Fact]
        public void ReprintPrintsQtyCopiesOfTheStoredPallet()
        {
            // Station set qty=2 in Packing.ini, so one reprint should yield two files.
            Station.AddHistory("P0042", new DateTime(2026, 12, 1, 8, 0, 0), "2026-11-30");
            Ui.WithReprintFrm(frm =>
            {
                Ui.ClickRow(Ui.Field<DataGridView>(frm, "dataGridReprintList"), 0);
                Ui.Field<Button>(frm, "btnReprint").PerformClick();
            });
            // The stub printer writes each print as a numbered PDF in this printer's folder;
            // sorting by name puts 0001 first.
            string[] printed = Directory.GetFiles(station.PrintFolder).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "0001.pdf", "0002.pdf" }, printed.Select(Path.GetFileName));
            // pdftotext with "-" writes the PDF's text to standard output. The inspection date
            // 2026-11-30 should show as 30/11/2026.
            var pdftotext = Process.Start(new ProcessStartInfo("pdftotext", $"\"{printed[1]}\" -") { UseShellExecute = false, RedirectStandardOutput = true });
            string text = pdftotext.StandardOutput.ReadToEnd();
            pdftotext.WaitForExit();
            foreach (string expected in new[] { "P0042", "Valve body", "30/11/2026" }.Concat(Station.Serials("P0042").Split('|')))
            {
                Assert.Contains(expected, text);
            }
            // Removes the prints so later tests start with no folder and no earlier files.
            Directory.Delete(station.PrintFolder, true);
        }

        /// <summary>
        /// Runs once with a pallet absent from history and once with an empty box.
        /// </summary>
        [Theory]
        [InlineData("P0404")]
        [InlineData("")]
        public void AnUnknownOrEmptySerialShowsTheNgDialogAndClearsTheReprintFields(string serial)
        {
            // Leaves one real record so the history table is not empty when the lookup fails.
            Station.AddHistory("P0001", new DateTime(2026, 12, 1, 8, 0, 0));
            // Presets the statics to "old" so the null checks below prove the failed reprint
            // cleared them.
            LeakTestCodeDs.ReprintPalletSerialNo = LeakTestCodeDs.ReprintPartName = LeakTestCodeDs.ReprintSerialNo = "old";
            string ng = Ui.WithReprintFrm(frm =>
            {
                Ui.Field<TextBox>(frm, "txtPalletSerialNumber").Text = serial;
                Ui.Field<Button>(frm, "btnReprint").PerformClick();
            });
            // WithReprintFrm returns the dialog's header and sub-header joined by " : ".
            Assert.Equal("No print data NG!! : History print not found.", ng);
            Assert.Null(LeakTestCodeDs.ReprintPalletSerialNo);
            Assert.Null(LeakTestCodeDs.ReprintPartName);
            Assert.Null(LeakTestCodeDs.ReprintSerialNo);
            // log.txt sits beside the assembly that holds LogWriter. Its last line must be this
            // error in the "|LEVEL|message" layout.
            string log = Path.Combine(Path.GetDirectoryName(typeof(LogWriter).Assembly.GetModules()[0].FullyQualifiedName), "log.txt");
            Assert.EndsWith("|ERROR|No print data NG!! : History print not found.", File.ReadLines(log).Last());
            // Nothing was printed, so the printer folder was never created.
            Assert.False(Directory.Exists(station.PrintFolder));
        }

        [Fact]
        public void TheAbbreviationFillsTechnicianBatchAndFrequency()
        {
            // The abbreviation is split on '/', and one to three parts fill Technician, Batch
            // check and Frequency check in order, with missing parts left empty. Four parts leave
            // all three empty.
            foreach (var (abbreviation, expected) in new[] {
                ("T1", new[] { "T1", "", "" }), ("T1/B2", new[] { "T1", "B2", "" }),
                ("T1/B2/F3", new[] { "T1", "B2", "F3" }), ("T1/B2/F3/X4", new[] { "", "", "" }) })
            {
                // Clears history each round so P0007 holds only this round's abbreviation.
                Station.Sql("DELETE FROM tblHistoryPrint");
                Station.AddHistory("P0007", DateTime.Now, abbreviation: abbreviation);
                string label = null;
                Ui.WithReprintFrm(frm =>
                {
                    Ui.Field<TextBox>(frm, "txtPalletSerialNumber").Text = "P0007";
                    Ui.Field<Button>(frm, "btnReprint").PerformClick();
                    // printBuffer is the form's private label HTML. The regex below takes the cell
                    // after each heading cell.
                    label = Ui.Field<string>(frm, "printBuffer");
                });
                Assert.Equal(expected, new[] { "Technician", "Batch check", "Frequency check" }
                    .Select(name => Regex.Match(label, name + "</td><td>(.*?)</td>").Groups[1].Value));
            }
            // Deletes the PDFs made by the four reprints.
            Directory.Delete(station.PrintFolder, true);
        }
    }
}
