/*
 * Sends the rendered pages to an installed printer through System.Drawing.Printing, or to
 * OutputToFileDestination when that is not blank. The PrintPage handler walks the page list with a
 * captured counter, one image per page. The finally block deletes the IRD's work directory
 * recursively once printing returns or throws.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// An installed printer; Description is its name. The pages print on Letter paper, each page
    /// image drawn across the page, into OutputToFileDestination when it is set.
    /// </summary>
    public class x9Printer : x9Device
    {
        public x9Printer(string name)
        {
            Description = name;
        }

        public override void Print(x9IRD ird)
        {
            try
            {
                List<string> pages = ird.Render();
                int next = 0;
                using (PrintDocument document = new PrintDocument())
                {
                    document.PrinterSettings.PrinterName = Description;
                    document.DocumentName = Path.GetFileName(ird.File);
                    // PaperSize uses hundredths of an inch, so 850 by 1100 is 8.5 by 11 inches.
                    document.DefaultPageSettings.PaperSize = new PaperSize("Letter", 850, 1100);
                    if (!string.IsNullOrWhiteSpace(ird.OutputToFileDestination))
                    {
                        document.PrinterSettings.PrintToFile = true;
                        document.PrinterSettings.PrintFileName = ird.OutputToFileDestination;
                    }
                    // Each call draws pages[next] and advances the counter. HasMorePages turns
                    // false after the last page, so Print stops after exactly pages.Count pages.
                    document.PrintPage += (sender, e) =>
                    {
                        using (Image page = Image.FromFile(pages[next++]))
                        {
                            // PageBounds is the whole sheet, so the image is stretched edge to
                            // edge and the margins are ignored.
                            e.Graphics.DrawImage(page, e.PageBounds);
                        }
                        e.HasMorePages = next < pages.Count;
                    };
                    document.Print();
                }
            }
            finally
            {
                Directory.Delete(ird.WorkDirectory, true);
            }
        }
    }
}
