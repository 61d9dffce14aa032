// Stand-in for HtmlRenderer.PdfSharp and HtmlRenderer.WinForms: no registry here serves them. The
// HTML is rendered for real by Debian's wkhtmltopdf and wkhtmltoimage.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using PdfSharp;
using PdfSharp.Pdf;

namespace TheArtOfDev.HtmlRenderer.PdfSharp
{
    public class PdfGenerateConfig
    {
        public PageOrientation PageOrientation { get; set; }
        public PageSize PageSize { get; set; }
    }

    public static class PdfGenerator
    {
        public static PdfDocument GeneratePdf(string html, PdfGenerateConfig config)
        {
            // The margins are always zero here, while HtmlRenderer's PdfGenerateConfig carries
            // margin settings that this stub's config lacks.
            return new PdfDocument(Wkhtml.Render("wkhtmltopdf", string.Format(
                "-q -T 0 -B 0 -L 0 -R 0 --page-size {0} --orientation {1}", config.PageSize, config.PageOrientation), html, ".pdf"));
        }
    }

    internal static class Wkhtml
    {
        /// <summary>
        /// Runs the tool over the HTML written to a file and returns the bytes that it writes.
        /// </summary>
        internal static byte[] Render(string tool, string options, string html, string extension)
        {
            string input = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".html");
            string output = Path.ChangeExtension(input, extension);
            try
            {
                File.WriteAllText(input, html);
                var start = new ProcessStartInfo(tool, string.Format("{0} \"{1}\" \"{2}\"", options, input, output)) { UseShellExecute = false };
                using (Process process = Process.Start(start))
                {
                    process.WaitForExit();
                    if (process.ExitCode != 0 && !File.Exists(output))
                    {
                        throw new IOException(tool + " failed with exit code " + process.ExitCode);
                    }
                }
                return File.ReadAllBytes(output);
            }
            finally
            {
                File.Delete(input);
                File.Delete(output);
            }
        }
    }
}

namespace TheArtOfDev.HtmlRenderer.WinForms
{
    public static class HtmlRender
    {
        public static Image RenderToImage(string html, int maxWidth, int maxHeight)
        {
            string options = "-q -f png" + (maxWidth > 0 ? " --width " + maxWidth : "") + (maxHeight > 0 ? " --height " + maxHeight : "");
            byte[] png = global::TheArtOfDev.HtmlRenderer.PdfSharp.Wkhtml.Render("wkhtmltoimage", options, html, ".png");
            return Image.FromStream(new MemoryStream(png));
        }
    }
}
