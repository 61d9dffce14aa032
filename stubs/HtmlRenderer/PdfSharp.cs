// Stand-in for the PDFsharp types that Packing calls (PageSize, PageOrientation, PdfDocument,
// PdfFilePrinter): no registry here serves a PDFsharp that has PageSize.A7 and PdfFilePrinter.
using System.Diagnostics;
using System.IO;

namespace PdfSharp
{
    public enum PageSize
    {
        A7
    }

    public enum PageOrientation
    {
        Portrait,
        Landscape
    }
}

namespace PdfSharp.Pdf
{
    /// <summary>
    /// A rendered PDF file held as its bytes.
    /// </summary>
    public class PdfDocument
    {
        private readonly byte[] content;

        internal PdfDocument(byte[] content)
        {
            this.content = content;
        }

        public void Save(string path)
        {
            File.WriteAllBytes(path, content);
        }
    }
}

namespace PdfSharp.Pdf.Printing
{
    /// <summary>
    /// Prints a PDF file by starting the program at AdobeReaderPath with Acrobat's print command
    /// line: /t "file" "printer".
    /// </summary>
    public class PdfFilePrinter
    {
        public static string AdobeReaderPath { get; set; }

        private readonly string pdfFileName;

        public PdfFilePrinter(string pdfFileName)
        {
            this.pdfFileName = pdfFileName;
        }

        public string PrinterName { get; set; }

        public void Print(int milliseconds)
        {
            string args = string.Format("/t \"{0}\" \"{1}\"", Path.GetFullPath(pdfFileName), PrinterName);
            using (Process process = Process.Start(new ProcessStartInfo(AdobeReaderPath, args) { UseShellExecute = false }))
            {
                if (!process.WaitForExit(milliseconds))
                {
                    process.Kill();
                }
            }
        }
    }
}
