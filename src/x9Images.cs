using System.Drawing;

namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// Check images: the IRD sheets, a front slot holding the front image under one caption line and
    /// a back slot the back image, with no legend, MICR line or endorsement.
    /// </summary>
    public class x9Images : x9IRD
    {
        public x9Images(string file) : base(file)
        {
        }

        protected override void DrawFront(Graphics graphics, x9Item item, RectangleF slot)
        {
            string caption = "Cash letter " + item.CashLetterNumber + ", bundle " + item.BundleNumber + ", item " + item.ItemNumber
                + "    Sequence number " + item.SequenceNumber + "    Amount " + Dollars(item.Amount);
            DrawCheckImage(graphics, item.FrontImage, DrawHeading(graphics, caption, slot));
        }

        protected override void DrawBack(Graphics graphics, x9Item item, RectangleF slot)
        {
            DrawCheckImage(graphics, item.BackImage, slot);
        }
    }
}
