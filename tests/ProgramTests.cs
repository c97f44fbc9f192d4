/*
 * Runs the program end to end under mono as a child process and reads its standard output. The
 * tests check PDF page counts for each command, the Canadian transit format, printing into a file,
 * and error messages followed by the usage text.
 */
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using PdfSharp.Pdf.IO;
using Xunit;

namespace MelsaRia.IRDPrint.Tests
{
    /// <summary>
    /// The jobs as a user runs them: IRDPrint.exe under mono, in the test's output folder.
    /// </summary>
    public class ProgramTests
    {
        public static string Run(string arguments, string program = "IRDPrint.exe")
        {
            // The arguments are joined with spaces and no quoting, so any space inside a path
            // splits it into separate arguments.
            ProcessStartInfo start = new ProcessStartInfo("mono", program + " " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                // Standard output is read to the end before WaitForExit, so a child writing more
                // than the pipe buffer cannot block both processes.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        private static int PdfPages(string arguments)
        {
            // GetTempFileName creates an empty file, which the program overwrites with the PDF.
            // Opening it in Import mode is enough to count the pages.
            string pdf = Path.GetTempFileName();
            Run(arguments + " --dpi 75 --outputDevice File --file " + pdf + " data/sample.x9");
            return PdfReader.Open(pdf, PdfDocumentOpenMode.Import).PageCount;
        }

        /// <summary>
        /// One PDF page per rendered page of the sample, at 75 DPI to keep the images small.
        /// </summary>
        [Theory]
        [InlineData("ird", 4)]
        [InlineData("images --nUp 2", 6)]
        [InlineData("rnl --creationDate 20260102 --routeNumber 011000015", 2)]
        [InlineData("crd", 4)]
        public void EachCommandPrintsItsPages(string arguments, int pages)
        {
            Assert.Equal(pages, PdfPages(arguments));
        }

        [Fact]
        public void TheCanadianTransitIsBranchDashInstitution()
        {
            // The 9-digit number "000412345" becomes "A12345D004A".
            Assert.Equal("A12345D004A", new x9CRD("data/sample.x9").Transit("000412345"));
        }

        [Fact]
        public void APrinterPrintsIntoAFileAsManyPagesAsTheFileDevice()
        {
            string postScript = Path.GetTempFileName();
            Run("ird --dpi 75 --outputDevice PDF --file " + postScript + " data/sample.x9");
            // Pages are counted as "%%Page:" comments at line starts in the written file, and must
            // match the File device's PDF page count for the same command.
            Assert.Equal(PdfPages("ird"), Regex.Matches(File.ReadAllText(postScript), "^%%Page:", RegexOptions.Multiline).Count);
        }

        [Theory]
        [InlineData("ird --outputDevice File data/sample.x9", "ERROR: Output device requires a file.")]
        [InlineData("ird --file x.pdf --outputDevice File IRDPrint.exe", "ERROR: IRDPrint.exe is not an X9.37 file.")]
        [InlineData("rnl --file x.pdf --outputDevice File data/forward.x9", "ERROR: No items to print.")]
        public void ErrorsEndInTheUsage(string arguments, string error)
        {
            string output = Run(arguments);
            // The error, a blank line and "usage: " must appear together, joined by line feeds.
            Assert.Contains(error + "\n\nusage: ", output);
        }
    }
}
