/*
 * Renders return notification letters. Selects narrows the base selection to return items, and
 * RenderBundle draws one page per selected item through DrawPage. Each page holds a text letter
 * with the item's fields, followed by the front image and then the back image in the space left
 * below the text.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// Return notification letters: one letter page for each return item, with its front and back
    /// images; nUp and ReverseFrontAndBack do not apply.
    /// </summary>
    public class x9RNL : x9IRD
    {
        public x9RNL(string file) : base(file)
        {
        }

        protected override bool Selects(x9Item item)
        {
            // An item must be a return and must also pass the base rules.
            return item.IsReturn && base.Selects(item);
        }

        protected override void RenderBundle(List<x9Item> items, List<string> pages)
        {
            foreach (x9Item item in items)
            {
                // A foreach variable is fresh on each pass, so each lambda draws its own item even
                // if it runs later.
                pages.Add(DrawPage(true, graphics => DrawLetter(graphics, item)));
            }
        }

        private void DrawLetter(Graphics graphics, x9Item item)
        {
            // The date uses the invariant culture, so the month name is English on any machine; 2
            // January 2026 gives "January 2, 2026".
            string letter = "RETURN NOTIFICATION\n\n" + CreationDate.ToString("MMMM d, yyyy", CultureInfo.InvariantCulture)
                + "\n\nFrom: " + CreatorRoutingNumber + "\nTo: " + item.DestinationRouting
                + "\n\nThe following item has been returned to you:\n\nPayor bank routing number: " + item.PayorRouting
                + "\nOn-us: " + item.OnUs + "\nAmount: " + Dollars(item.Amount) + "\nSequence number: " + item.SequenceNumber
                + "\nReturn reason: " + item.ReturnReason;
            // The letter box starts one inch from the top and left, is 6.5 by 9 inches, and is
            // scaled by DPI.
            RectangleF area = DrawHeading(graphics, letter, new RectangleF(DPI, DPI, 6.5F * DPI, 9F * DPI));
            // The returned area is split in half by height: the front image goes in the top half,
            // the back directly below. A height of 600 gives two areas 300 high.
            area.Height /= 2;
            DrawCheckImage(graphics, item.FrontImage, area);
            area.Y += area.Height;
            DrawCheckImage(graphics, item.BackImage, area);
        }
    }
}
