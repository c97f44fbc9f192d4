using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;

namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// Image Replacement Documents: reads the X9.37 file and draws its selected items as US Letter
    /// pages at DPI into WorkDirectory. Each bundle's items go in sheets of nUp slots, a front page
    /// (legend, front image, MICR line) and a back page (back image, endorsement). The other
    /// commands derive from it and override only what they draw differently.
    /// </summary>
    public class x9IRD
    {
        private static readonly Dictionary<PrinterType, string> m_micrFaces = new Dictionary<PrinterType, string>
        {
            { PrinterType.Generic, "MICR E13B" },
            { PrinterType.Troy, "TROY MICR" },
            { PrinterType.Oce, "OCE MICR" },
            { PrinterType.Xerox, "XEROX MICR" }
        };

        /// <summary>
        /// The height of the band along a front slot's bottom that holds the MICR line, in inches.
        /// </summary>
        private const float MicrBand = 0.625F;

        private int m_pageCount = 0;

        public string File { get; private set; }
        public PointF FrontSideOffsets { get; set; }
        public PointF BackSideOffsets { get; set; }
        public PointF FrontSideScaling { get; set; }
        public PointF BackSideScaling { get; set; }
        public x9Tray MainTray { get; set; }
        public x9Tray SeparatorTray { get; set; }
        public int PrintDensity { get; set; }
        public PrinterType PrinterType { get; set; }
        public string OutputToFileDestination { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreatorRoutingNumber { get; set; }
        public int DPI { get; set; }
        public bool GenerateSeparatorPages { get; set; }
        public bool IsQualifiedReturn { get; set; }
        public int nUp { get; set; }
        public bool ReverseFrontAndBack { get; set; }
        public bool Void { get; set; }
        public Range CashLetterRange { get; set; }
        public Range BundleRange { get; set; }
        public Range ItemRange { get; set; }
        public string WorkDirectory { get; set; }

        public x9IRD(string file)
        {
            File = file;
            FrontSideScaling = new PointF(1.0F, 1.0F);
            BackSideScaling = new PointF(1.0F, 1.0F);
            nUp = 3;
            DPI = 200;
            CreationDate = DateTime.Now;
            CashLetterRange = new Range(Int32.MinValue, Int32.MaxValue);
            BundleRange = new Range(Int32.MinValue, Int32.MaxValue);
            ItemRange = new Range(Int32.MinValue, Int32.MaxValue);
        }

        /// <summary>
        /// The text printed above the front image.
        /// </summary>
        protected virtual string Legend
        {
            get
            {
                return "This is a LEGAL COPY of your check. You can use it the same way you would use the original check.";
            }
        }

        /// <summary>
        /// The routing number as the MICR transit field.
        /// </summary>
        public virtual string Transit(string routing)
        {
            return "A" + routing + "A";
        }

        /// <summary>
        /// Reads the file and draws every page; returns the page files in print order.
        /// </summary>
        public List<string> Render()
        {
            List<x9Item> items = x9Item.Read(File).FindAll(Selects);
            if (items.Count == 0)
            {
                throw new InvalidOperationException("No items to print.");
            }
            List<string> pages = new List<string>();
            foreach (var bundle in items.GroupBy(item => new { item.CashLetterNumber, item.BundleNumber }))
            {
                List<x9Item> bundleItems = bundle.ToList();
                if (GenerateSeparatorPages)
                {
                    pages.Add(DrawPage(true, graphics => DrawSeparator(graphics, bundleItems)));
                }
                RenderBundle(bundleItems, pages);
            }
            return pages;
        }

        protected virtual bool Selects(x9Item item)
        {
            return CashLetterRange.Contains(item.CashLetterNumber) && BundleRange.Contains(item.BundleNumber) && ItemRange.Contains(item.ItemNumber);
        }

        /// <summary>
        /// Adds the bundle's sheets: nUp items a sheet, its front page and its back page.
        /// </summary>
        protected virtual void RenderBundle(List<x9Item> items, List<string> pages)
        {
            for (int first = 0; first < items.Count; first += nUp)
            {
                List<x9Item> sheet = items.GetRange(first, Math.Min(nUp, items.Count - first));
                string front = DrawPage(true, graphics => DrawSheet(graphics, sheet, DrawFront));
                string back = DrawPage(false, graphics => DrawSheet(graphics, sheet, DrawBack));
                pages.AddRange(ReverseFrontAndBack ? new[] { back, front } : new[] { front, back });
            }
        }

        /// <summary>
        /// Draws each item of the sheet into its slot k: the full width, 11/nUp in high, 11*k/nUp in
        /// from the top, less a margin.
        /// </summary>
        private void DrawSheet(Graphics graphics, List<x9Item> sheet, Action<Graphics, x9Item, RectangleF> draw)
        {
            for (int k = 0; k < sheet.Count; ++k)
            {
                draw(graphics, sheet[k], new RectangleF(0.25F * DPI, (11F * k / nUp + 0.1F) * DPI, 8F * DPI, (11F / nUp - 0.2F) * DPI));
            }
        }

        /// <summary>
        /// Draws one white Letter page, moved and scaled for its side, and saves it. Drawing is in
        /// dots, not in inches: under Mono, text does not follow Graphics.PageUnit.
        /// </summary>
        protected string DrawPage(bool front, Action<Graphics> draw)
        {
            using (Bitmap page = new Bitmap((int)(8.5 * DPI), 11 * DPI))
            {
                page.SetResolution(DPI, DPI);
                using (Graphics graphics = Graphics.FromImage(page))
                {
                    graphics.Clear(Color.White);
                    graphics.TranslateTransform((front ? FrontSideOffsets.X : BackSideOffsets.X) * DPI, (front ? FrontSideOffsets.Y : BackSideOffsets.Y) * DPI);
                    graphics.ScaleTransform(front ? FrontSideScaling.X : BackSideScaling.X, front ? FrontSideScaling.Y : BackSideScaling.Y);
                    draw(graphics);
                }
                string path = Path.Combine(WorkDirectory, "page" + (++m_pageCount).ToString("D4") + ".png");
                page.Save(path, ImageFormat.Png);
                return path;
            }
        }

        private void DrawSeparator(Graphics graphics, List<x9Item> items)
        {
            x9Item first = items[0];
            string text = "Cash letter " + first.CashLetterNumber + ": " + first.CashLetterID + "\nBundle " + first.BundleNumber + ": " + first.BundleID
                + "\nBusiness date: " + first.BundleBusinessDate + "\nItems: " + items.Count + "\nTotal amount: " + Dollars(items.Sum(item => item.Amount));
            using (Font font = NewFont(0.33F, FontStyle.Regular))
            {
                graphics.DrawString(text, font, Brushes.Black, DPI, DPI);
            }
        }

        protected virtual void DrawFront(Graphics graphics, x9Item item, RectangleF slot)
        {
            RectangleF area = DrawHeading(graphics, Legend, slot);
            area.Height -= MicrBand * DPI;
            DrawCheckImage(graphics, item.FrontImage, area);
            string micr = item.AuxiliaryOnUs.Length > 0 ? "C" + item.AuxiliaryOnUs + "C " : "";
            micr += "4 " + Transit(item.PayorRouting) + " " + item.OnUs.Replace('/', 'C') + " B" + item.Amount.ToString("D10") + "B";
            DrawMicr(graphics, micr, slot.X, area.Bottom + 0.05F * DPI);
            if (IsQualifiedReturn)
            {
                string routing = item.ReturnLocationRouting.Length > 0 ? item.ReturnLocationRouting : item.DestinationRouting;
                DrawMicr(graphics, "2 " + Transit(routing) + " B" + item.Amount.ToString("D10") + "B", slot.X, area.Bottom + 0.3F * DPI);
            }
        }

        protected virtual void DrawBack(Graphics graphics, x9Item item, RectangleF slot)
        {
            DrawCheckImage(graphics, item.BackImage, slot);
            string endorsement = CreatorRoutingNumber + " " + CreationDate.ToString("yyyyMMdd") + " " + item.SequenceNumber;
            DrawCentred(graphics, endorsement, 0.17F, Brushes.DarkBlue, slot);
        }

        /// <summary>
        /// Draws bold text of the given em height in inches, centred in the area.
        /// </summary>
        private void DrawCentred(Graphics graphics, string text, float inches, Brush brush, RectangleF area)
        {
            using (Font font = NewFont(inches, FontStyle.Bold))
            using (StringFormat format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                graphics.DrawString(text, font, brush, area, format);
            }
        }

        /// <summary>
        /// Draws the text across the top of the area; returns the area below it.
        /// </summary>
        protected RectangleF DrawHeading(Graphics graphics, string text, RectangleF area)
        {
            using (Font font = NewFont(0.125F, FontStyle.Regular))
            {
                float height = graphics.MeasureString(text, font, (int)area.Width).Height;
                graphics.DrawString(text, font, Brushes.Black, new RectangleF(area.X, area.Y, area.Width, height));
                return new RectangleF(area.X, area.Y + height, area.Width, area.Height - height);
            }
        }

        /// <summary>
        /// Draws the image centred in the area, scaled to fit with its aspect kept, and VOID over it
        /// when Void is set.
        /// </summary>
        protected void DrawCheckImage(Graphics graphics, byte[] data, RectangleF area)
        {
            using (Image image = Image.FromStream(new MemoryStream(data)))
            {
                float scale = Math.Min(area.Width / image.Width, area.Height / image.Height);
                RectangleF drawn = new RectangleF(area.X + (area.Width - image.Width * scale) / 2, area.Y + (area.Height - image.Height * scale) / 2, image.Width * scale, image.Height * scale);
                graphics.DrawImage(image, drawn);
                if (Void)
                {
                    DrawCentred(graphics, "VOID", drawn.Height / 2 / DPI, Brushes.Red, drawn);
                }
            }
        }

        /// <summary>
        /// Draws a MICR line in the printer type's face, stroked PrintDensity dots wide over its fill.
        /// </summary>
        private void DrawMicr(Graphics graphics, string text, float x, float y)
        {
            using (Font font = new Font(m_micrFaces[PrinterType], 12))
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddString(text, font.FontFamily, (int)FontStyle.Regular, 0.18F * DPI, new PointF(x, y), StringFormat.GenericDefault);
                graphics.FillPath(Brushes.Black, path);
                if (PrintDensity > 0)
                {
                    using (Pen pen = new Pen(Color.Black, PrintDensity))
                    {
                        graphics.DrawPath(pen, path);
                    }
                }
            }
        }

        /// <summary>
        /// A sans-serif font whose em is the given height in inches; under Mono a size in points
        /// does not follow the page's DPI.
        /// </summary>
        protected Font NewFont(float inches, FontStyle style)
        {
            return new Font(FontFamily.GenericSansSerif, inches * DPI, style, GraphicsUnit.Pixel);
        }

        protected static string Dollars(long cents)
        {
            return (cents / 100m).ToString("$#,##0.00", CultureInfo.InvariantCulture);
        }
    }
}
