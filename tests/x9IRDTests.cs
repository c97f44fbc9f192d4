/*
 * Renders the sample through x9IRD with one option changed at a time and compares the page images
 * with the plain pages. Comparisons are byte for byte or by counts of inked pixels. Every render
 * uses DPI 100, a fixed creation date and a new work directory, so pages from separate runs can be
 * compared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Xunit;

namespace MelsaRia.IRDPrint.Tests
{
    /// <summary>
    /// The page rules of the IRD options, on the pages that x9IRD renders for the sample.
    /// </summary>
    public class x9IRDTests
    {
        private static List<string> Render(Action<x9IRD> set)
        {
            x9IRD ird = new x9IRD("data/sample.x9") { DPI = 100, CreationDate = new DateTime(2026, 1, 2) };
            // A GUID-named directory under the temp path keeps each render's files apart; the
            // tests do not delete it.
            ird.WorkDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            set(ird);
            return ird.Render();
        }

        private static void SamePage(string expected, string actual)
        {
            // Byte equality requires rendering to be deterministic for the same item and options.
            Assert.Equal(File.ReadAllBytes(expected), File.ReadAllBytes(actual));
        }

        /// <summary>
        /// The number of pixels that are not white, of those the number that are black, and the
        /// first row that holds any of them.
        /// </summary>
        private static int[] Inked(string page)
        {
            // The counts are {non-white pixels, pixels with brightness below 0.5, first row with
            // any non-white pixel}. The first row stays int.MaxValue on a blank page.
            int[] inked = new int[] { 0, 0, int.MaxValue };
            using (Bitmap bitmap = new Bitmap(page))
            {
                for (int y = 0; y < bitmap.Height; ++y)
                {
                    for (int x = 0; x < bitmap.Width; ++x)
                    {
                        Color pixel = bitmap.GetPixel(x, y);
                        inked[0] += pixel.ToArgb() != Color.White.ToArgb() ? 1 : 0;
                        inked[1] += pixel.GetBrightness() < 0.5 ? 1 : 0;
                        inked[2] = pixel.ToArgb() != Color.White.ToArgb() ? Math.Min(inked[2], y) : inked[2];
                    }
                }
            }
            return inked;
        }

        [Fact]
        public void SheetsSeparatorsAndReverseOrderThePages()
        {
            List<string> plain = Render(ird => { });
            using (Image page = Image.FromFile(plain[0]))
            {
                // At DPI 100, 850 by 1100 pixels is an 8.5 by 11 inch sheet.
                Assert.Equal(new Size(850, 1100), page.Size);
            }
            Assert.Equal(4, plain.Count);
            // With nUp set to 1, the sample's five items give ten pages instead of four.
            Assert.Equal(10, Render(ird => ird.nUp = 1).Count);

            List<string> reversed = Render(ird => ird.ReverseFrontAndBack = true);
            // Reversing swaps the first front and back pages.
            SamePage(plain[1], reversed[0]);
            SamePage(plain[0], reversed[1]);

            List<string> separated = Render(ird => ird.GenerateSeparatorPages = true);
            // Two separator pages are added. plain[0] moving to separated[1] and plain[2] to
            // separated[4] puts a separator at index 0 and at index 3.
            Assert.Equal(6, separated.Count);
            SamePage(plain[0], separated[1]);
            SamePage(plain[2], separated[4]);
        }

        [Fact]
        public void OptionsDrawOnTheirSideOfTheSheet()
        {
            List<string> plain = Render(ird => { });
            int[] front = Inked(plain[0]);
            int[] back = Inked(plain[1]);

            List<string> voided = Render(ird => ird.Void = true);
            // Void adds ink to both the front and the back.
            Assert.True(Inked(voided[0])[0] > front[0] && Inked(voided[1])[0] > back[0]);

            List<string> qualified = Render(ird => ird.IsQualifiedReturn = true);
            // A qualified return adds dark pixels to the front and leaves the back identical.
            Assert.True(Inked(qualified[0])[1] > front[1]);
            SamePage(plain[1], qualified[1]);

            List<string> dense = Render(ird => ird.PrintDensity = 5);
            Assert.True(Inked(dense[0])[1] > front[1]);
            SamePage(plain[1], dense[1]);

            List<string> moved = Render(ird => { ird.FrontSideOffsets = new PointF(0.5F, 0.5F); ird.BackSideScaling = new PointF(0.5F, 0.5F); });
            // A 0.5-inch front offset at 100 DPI moves the first inked row down exactly 50 pixels.
            // Halving the back's scale leaves fewer non-white pixels.
            Assert.Equal(front[2] + 50, Inked(moved[0])[2]);
            Assert.True(Inked(moved[1])[0] < back[0]);
        }
    }
}
