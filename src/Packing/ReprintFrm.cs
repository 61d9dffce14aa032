/*
 * Reprints a pallet label from stored history. Load fills the grid from the reprint history, and
 * clicking a row copies its pallet serial into the text box. Reprint looks that serial up, copies
 * the first matching row into LeakTestCodeDs's static reprint fields, and joins the fields into
 * one '|' string. printLabel turns that string into HTML through setContentPrintBuffer, saves it
 * as a PDF and hands it to PrintPdf. printBuffer is the state these steps share, and it also feeds
 * the PrintPage handler.
 */
using Packing.lib.datasource;
using lib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace Packing
{
    public partial class ReprintFrm : Form
    {
        /// <summary>
        /// Shared by all instances and read again on every load, lookup and print, so edits to the
        /// file apply on the next action.
        /// </summary>
        public static IniFile ini = new IniFile("Packing.ini");
        /// <summary>
        /// The first character of the Reader/Delimiter value; an empty value makes the index throw
        /// while the type is initialised, so no instance can be created.
        /// </summary>
        private static char delimiter = ini.Read("Delimiter", "Reader").ToCharArray()[0];
        private const string INI = "Packing.ini";
        private string printerName;
        private string selected_preset;
        private string qty;
        private string pdfPath;
        /// <summary>
        /// Its PrintPage handler draws printBuffer as an image, separate from the PDF path that
        /// btnReprint_Click takes.
        /// </summary>
        private PrintDocument printDocument;

        private TextProcessing textProcessing;

        /// <summary>
        /// Holds the HTML label that setContentPrintBuffer builds and that both the PDF generator
        /// and ThePrintDocument_PrintLabel read.
        /// </summary>
        private string printBuffer;

        public ReprintFrm()
        {
            InitializeComponent();
            printDocument = new PrintDocument();
            printDocument.PrintPage += new PrintPageEventHandler(this.ThePrintDocument_PrintLabel);
            var input = ini.Read("input", selected_preset);
            // Built once per form from the "input" key, then reused by each setContentPrintBuffer
            // call to parse the print string.
            this.textProcessing = new TextProcessing(input, delimiter);
        }

        private void ReprintFrm_Load(object sender, EventArgs e)
        {
            this.txtPalletSerialNumber.Text = string.Empty;

            this.pdfPath = @"C:\Program Files\Adobe\Acrobat DC\Acrobat\Acrobat.exe";
            // The Packing/PDF value becomes the reader path that PrintPdf passes to the PDF
            // printer.
            this.pdfPath = ini.Read("PDF", "Packing");

            var reprintlist = LeakTestCodeDs.GetRelatedReprintData();
            // The static list is replaced on each load, so reopening the form rebuilds the grid
            // from current history and never appends duplicates.
            ReprintDs.list = new List<ReprintDs>();
            // A 1-based running number: the first history row gets "1", the second "2", and so on.
            int _No = 1;
            foreach (var _get in reprintlist)
            {
                // Only fields 0 and 1 of each history row go into the grid.
                ReprintDs.list.Add(new ReprintDs(_No.ToString(), _get[0].ToString(), _get[1].ToString()));
                _No = _No + 1;
            }

            dataGridReprintList.DataSource = ReprintDs.list;
            // Columns are addressed by position, so the grid's column order must keep the serial
            // in column 1, the column that CellClick reads.
            dataGridReprintList.Columns[0].Width = 150;
            dataGridReprintList.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridReprintList.Columns[2].Width = 300;
            dataGridReprintList.Columns[1].HeaderText = "Pallet serial number";
            dataGridReprintList.Columns[2].HeaderText = " Inspection date";

            this.dataGridReprintList.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;

        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void dataGridReprintList_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {

        }

        private void dataGridReprintList_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void dataGridReprintList_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the header row arrive with RowIndex -1 and are ignored.
            if (e.RowIndex < 0)
            {
                return;
            }
            this.txtPalletSerialNumber.Text = this.dataGridReprintList.Rows[e.RowIndex].Cells[1].Value.ToString();
        }

        private void btnReprint_Click(object sender, EventArgs e)
        {
            // Only the first returned row is used. Its fields 0 to 9 map, in order, to the static
            // reprint properties below.
            var _getLeakTestCode = LeakTestCodeDs.GetRelatedReprintDataSelect(this.txtPalletSerialNumber.Text.Trim());
            if (_getLeakTestCode.Count > 0)
            {
                this.Cursor = Cursors.WaitCursor;

                //Fill in dataset
                LeakTestCodeDs.ReprintPalletSerialNo = _getLeakTestCode[0][0].ToString();
                LeakTestCodeDs.ReprintPrintDate = _getLeakTestCode[0][1].ToString();
                LeakTestCodeDs.ReprintPartNo = _getLeakTestCode[0][2].ToString();
                LeakTestCodeDs.ReprintPartCode = _getLeakTestCode[0][3].ToString();
                LeakTestCodeDs.ReprintPartName = _getLeakTestCode[0][4].ToString();
                LeakTestCodeDs.ReprintAbbreviation = _getLeakTestCode[0][5].ToString();
                LeakTestCodeDs.ReprintSerialNo = _getLeakTestCode[0][6].ToString();
                LeakTestCodeDs.ReprintInspectionDate = _getLeakTestCode[0][7].ToString();
                LeakTestCodeDs.ReprintQty = _getLeakTestCode[0][8].ToString();
                LeakTestCodeDs.ReprintUserName = _getLeakTestCode[0][9].ToString();
                // Reorders a date text such as "YYYY-MM-DD..." into "DD/MM/YYYY" by taking
                // characters 8-9, 5-6 and 0-3. The value must be at least 10 characters long, or
                // Substring throws.
                LeakTestCodeDs.ReprintInspectionDate = LeakTestCodeDs.ReprintInspectionDate.Substring(8, 2) + "/" + LeakTestCodeDs.ReprintInspectionDate.Substring(5, 2) + "/" + LeakTestCodeDs.ReprintInspectionDate.Substring(0, 4);

                string[] _splitText;
                string _sTechnician = string.Empty, _sBatchCheck = string.Empty, _sFreqCheck = string.Empty;
                string[] _serialNo = new string[48];
                string _tech = string.Empty, _batch = string.Empty, _freq = string.Empty;

                // Splits the abbreviation into up to three parts. "A/B" gives technician "A",
                // batch "B" and an empty freq. Any other part count, such as four, leaves all
                // three empty.
                _splitText = LeakTestCodeDs.ReprintAbbreviation.Split('/');
                if (_splitText.Length == 3)
                {
                    _sTechnician = _splitText[0];
                    _sBatchCheck = _splitText[1];
                    _sFreqCheck = _splitText[2];
                }
                else if (_splitText.Length == 2)
                {
                    _sTechnician = _splitText[0];
                    _sBatchCheck = _splitText[1];
                    _sFreqCheck = string.Empty;
                }
                else if (_splitText.Length == 1)
                {
                    _sTechnician = _splitText[0];
                    _sBatchCheck = string.Empty;
                    _sFreqCheck = string.Empty;
                }

                // The split result replaces the 48-slot array. ReprintSerialNo must therefore have
                // at least 48 '|'-separated fields, or the index reads below throw.
                _serialNo = LeakTestCodeDs.ReprintSerialNo.Split('|');
                _tech = _serialNo[0];
                _batch = _serialNo[1];
                _freq = _serialNo[2];

                if (_tech.Trim().Length == 0)
                {
                    // Each of the first three serial fields becomes a fragment placed after an
                    // HTML style attribute. A value closes the attribute with '">' and then
                    // appears. A blank value becomes a white underscore run that keeps the line's
                    // space.
                    _tech = " color:White;\">_________________";
                }
                else
                {
                    _tech = " \">" + _serialNo[0];
                }

                if (_batch.Trim().Length == 0)
                {
                    // For a filled technician value, the trimmed length is 2 (the quote and
                    // bracket) plus the value's length. A 17-character value therefore gives 19
                    // and picks the longer placeholder. Any other length picks the run one
                    // underscore shorter.
                    if (_tech.Trim().Length == 19)
                    {
                        _batch = " color:White;\">_________________";
                    }
                    else
                    {
                        _batch = " color:White;\">________________";
                    }
                }
                else
                {
                    _batch = " \">" + _serialNo[1];
                }

                if (_freq.Trim().Length == 0)
                {
                    if (_tech.Trim().Length == 19)
                    {
                        _freq = " color:White;\">_________________";
                    }
                    else
                    {
                        _freq = " color:White;\">________________";
                    }
                }
                else
                {
                    _freq = " \">" + _serialNo[2];
                }

                // Sends 57 fields: the 9 header fields, the three styled fragments, and serial
                // fields 3 to 47.
                printLabel(sender, e,

                    LeakTestCodeDs.ReprintPalletSerialNo + "|" +
                    LeakTestCodeDs.ReprintPartCode + "|" +
                    LeakTestCodeDs.ReprintPartName + "|" +
                    LeakTestCodeDs.ReprintInspectionDate + "|" +
                    LeakTestCodeDs.ReprintQty + "|" +
                    _sTechnician + "|" +
                    _sBatchCheck + "|" +
                    _sFreqCheck + "|" +
                    LeakTestCodeDs.ReprintUserName + "|" +
                    _tech + "|" +
                    _batch + "|" +
                    _freq + "|" +
                    _serialNo[3] + "|" +
                    _serialNo[4] + "|" +
                    _serialNo[5] + "|" +
                    _serialNo[6] + "|" +
                    _serialNo[7] + "|" +
                    _serialNo[8] + "|" +
                    _serialNo[9] + "|" +
                    _serialNo[10] + "|" +
                    _serialNo[11] + "|" +
                    _serialNo[12] + "|" +
                    _serialNo[13] + "|" +
                    _serialNo[14] + "|" +
                    _serialNo[15] + "|" +
                    _serialNo[16] + "|" +
                    _serialNo[17] + "|" +
                    _serialNo[18] + "|" +
                    _serialNo[19] + "|" +
                    _serialNo[20] + "|" +
                    _serialNo[21] + "|" +
                    _serialNo[22] + "|" +
                    _serialNo[23] + "|" +
                    _serialNo[24] + "|" +
                    _serialNo[25] + "|" +
                    _serialNo[26] + "|" +
                    _serialNo[27] + "|" +
                    _serialNo[28] + "|" +
                    _serialNo[29] + "|" +
                    _serialNo[30] + "|" +
                    _serialNo[31] + "|" +
                    _serialNo[32] + "|" +
                    _serialNo[33] + "|" +
                    _serialNo[34] + "|" +
                    _serialNo[35] + "|" +
                    _serialNo[36] + "|" +
                    _serialNo[37] + "|" +
                    _serialNo[38] + "|" +
                    _serialNo[39] + "|" +
                    _serialNo[40] + "|" +
                    _serialNo[41] + "|" +
                    _serialNo[42] + "|" +
                    _serialNo[43] + "|" +
                    _serialNo[44] + "|" +
                    _serialNo[45] + "|" +
                    _serialNo[46] + "|" +
                    _serialNo[47]
                    );
                this.Cursor = Cursors.Default;
            }
            else
            {
                // On a miss, the static reprint fields are cleared so stale data from an earlier
                // reprint is not kept, and the NG dialog is shown.
                LeakTestCodeDs.ReprintPalletSerialNo = null;
                LeakTestCodeDs.ReprintPrintDate = null;
                LeakTestCodeDs.ReprintPartNo = null;
                LeakTestCodeDs.ReprintPartCode = null;
                LeakTestCodeDs.ReprintPartName = null;
                LeakTestCodeDs.ReprintAbbreviation = null;
                LeakTestCodeDs.ReprintSerialNo = null;
                LeakTestCodeDs.ReprintInspectionDate = null;
                LeakTestCodeDs.ReprintQty = null;
                LeakTestCodeDs.ReprintUserName = null;
                NgFrm _ngfrm = new NgFrm("No print data NG!!", "History print not found.");
                _ngfrm.ShowDialog();
            }
        }

        private void printLabel(object sender, EventArgs e, string strprintBuffer)
        {
            // The printer and copy count are read before the buffer is built, and PrintPdf uses
            // them afterwards.
            printerName = ini.Read("printer", selected_preset);
            qty = ini.Read("qty", selected_preset);
            // Nothing is written or printed when the template cannot be read or filled.
            if (setContentPrintBuffer(strprintBuffer))
            {
                var config = new TheArtOfDev.HtmlRenderer.PdfSharp.PdfGenerateConfig();
                // The HTML is laid out on a landscape A7 page.
                config.PageOrientation = PdfSharp.PageOrientation.Landscape;
                config.PageSize = PdfSharp.PageSize.A7;

                var document = TheArtOfDev.HtmlRenderer.PdfSharp.PdfGenerator.GeneratePdf(this.printBuffer, config);
                // Written under a fixed name in the working directory, so each reprint overwrites
                // the last file before PrintPdf opens it.
                document.Save("document_new.pdf");
                this.PrintPdf();
            }
        }

        private Boolean setContentPrintBuffer(string str)
        {
            bool result = true;
            Dictionary<string, VarObject> rslt = textProcessing.ParseInput(str, delimiter);

            foreach (string _HeaData in rslt.Keys)
            {
                VarObject vObj;
                rslt.TryGetValue(_HeaData, out vObj);
            }

            // Any failure reading the template or replacing its variables shows an NG dialog and
            // returns false, and printLabel then prints nothing.
            try
            {
                //get the label format (template) from ini
                string printContent = System.IO.File.ReadAllText(@ini.Read("template", selected_preset));
                //replace variables in content wiith the value in the query.
                printContent = TextProcessing.ReplaceVariables(this.textProcessing, printContent, ini);

                // printBuffer is assigned only on success, so a failure leaves the previous label
                // HTML in place.
                this.printBuffer = printContent;
            }
            catch (Exception ex)
            {
                result = false;
                NgFrm _ngfrm = new NgFrm("Print NG!!", ex.Message);
                _ngfrm.ShowDialog();
            }
            return result;
        }

        protected void ThePrintDocument_PrintLabel(System.Object sender, System.Drawing.Printing.PrintPageEventArgs ev)
        {
            SolidBrush brush = new SolidBrush(Color.Black);
            string width = ini.Read("width", selected_preset);
            string height = ini.Read("height", selected_preset);
            // Convert.ToInt32 throws on non-numeric width or height values, and a missing (null)
            // value becomes 0.
            int pic_width = Convert.ToInt32(width);
            int pic_height = Convert.ToInt32(height);

            Image printed = TheArtOfDev.HtmlRenderer.WinForms.HtmlRender.RenderToImage(this.printBuffer, 0,0);
            ev.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            ev.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            ev.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            Rectangle myRectangle = new Rectangle(0, 0, pic_width, pic_height);
            // The rendered HTML image is stretched into a width-by-height rectangle at the page
            // origin.
            ev.Graphics.DrawImage(printed, myRectangle);

            // Every label fits on one page, so printing stops after this page.
            ev.HasMorePages = false;

            brush.Dispose();
        }

        public void PrintPdf()
        {
            PdfSharp.Pdf.Printing.PdfFilePrinter.AdobeReaderPath = pdfPath;
            PdfSharp.Pdf.Printing.PdfFilePrinter printer = new PdfSharp.Pdf.Printing.PdfFilePrinter("document_new.pdf");
            printer.PrinterName = printerName;
            // qty is parsed per loop test. "2" prints two copies, a null value gives 0 copies, and
            // non-numeric text throws.
            for (int i = 0; i < Convert.ToInt16(qty); i++)
            {
                // Each copy gets a 5000 ms wait from the PDF printer.
                printer.Print(5000);
            }
            System.Threading.Thread.Sleep(6000);
            // After a further 6 s pause, the first process whose name contains "Acrobat" is ended.
            this.FindAndKillProcess("Acrobat");
        }

        /// <summary>
        /// Matches by case-sensitive substring, ends only the first match and returns true. It
        /// returns false when no process name matches.
        /// </summary>
        public bool FindAndKillProcess(string name)
        {
            foreach (var proc in System.Diagnostics.Process.GetProcesses())
            {
                if (proc.ProcessName.Contains(name))
                {
                    proc.Kill();
                    return true;
                }
            }
            return false;
        }
    }
}
