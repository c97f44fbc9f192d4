/*
 * Places each page image rendered for the IRD on its own Letter-size PDF page, stretched to fill
 * the page, and saves the document to OutputToFileDestination. The finally block deletes the IRD's
 * work directory and everything under it, whether rendering, drawing or saving succeeds or throws.
 */
using System.IO;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// Writes the pages into a PDF file at the IRD's OutputToFileDestination, one Letter page each.
    /// </summary>
    public class x9File : x9Device
    {
        public x9File()
        {
            Description = "File";
        }

        public override void Print(x9IRD ird)
        {
            try
            {
                using (PdfDocument document = new PdfDocument())
                {
                    foreach (string page in ird.Render())
                    {
                        PdfPage pdfPage = document.AddPage();
                        // The size is set before FromPdfPage, so the graphics and the Width and
                        // Height read below use Letter dimensions.
                        pdfPage.Size = PageSize.Letter;
                        using (XGraphics graphics = XGraphics.FromPdfPage(pdfPage))
                        using (XImage image = XImage.FromFile(page))
                        {
                            // The image fills the full page width and height in points, so it is
                            // stretched to the page whatever its own size or aspect ratio.
                            graphics.DrawImage(image, 0, 0, pdfPage.Width.Point, pdfPage.Height.Point);
                        }
                    }
                    document.Save(ird.OutputToFileDestination);
                }
            }
            finally
            {
                Directory.Delete(ird.WorkDirectory, true);
            }
        }
    }
}
