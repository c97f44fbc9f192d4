/*
 * Reads the sample file and checks that it yields five items. The first, a forward item, must
 * carry its cash letter and bundle fields and item fields as parsed. The fifth, a return, must
 * carry its bundle and return fields and front and back images that both decode.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Xunit;

namespace MelsaRia.IRDPrint.Tests
{
    public class x9ItemTests
    {
        [Fact]
        public void ReadsTheFieldsOfForwardAndReturnItems()
        {
            List<x9Item> items = x9Item.Read("data/sample.x9");

            Assert.Equal(5, items.Count);
            x9Item forward = items[0];
            // ReturnLocationRouting is empty because Field trims an all-blank field. ItemNumber 1
            // shows numbering starting at 1 within the bundle.
            Assert.Equal(new object[] { 1, "CL000001", 1, "B000000001", "20260101", "011000015", "", 1, false },
                new object[] { forward.CashLetterNumber, forward.CashLetterID, forward.BundleNumber, forward.BundleID, forward.BundleBusinessDate, forward.DestinationRouting, forward.ReturnLocationRouting, forward.ItemNumber, forward.IsReturn });
            Assert.Equal(new object[] { "7001", "021000021", "12345678/1001", 12345L, "000000000000101" },
                new object[] { forward.AuxiliaryOnUs, forward.PayorRouting, forward.OnUs, forward.Amount, forward.SequenceNumber });
            x9Item returned = items[4];
            // The return is the second item of the second bundle, and its amount is parsed from
            // the return record's own positions.
            Assert.Equal(new object[] { 2, 2, true, "021000021", "000412345", "44455566/2002", 1234567L, "C", "000000000000202" },
                new object[] { returned.BundleNumber, returned.ItemNumber, returned.IsReturn, returned.ReturnLocationRouting, returned.PayorRouting, returned.OnUs, returned.Amount, returned.ReturnReason, returned.SequenceNumber });
            // Both arrays must decode as images. Equal sizes but different bytes show that the
            // back view was stored in BackImage rather than overwriting the front.
            using (Image front = Image.FromStream(new MemoryStream(returned.FrontImage)))
            using (Image back = Image.FromStream(new MemoryStream(returned.BackImage)))
            {
                Assert.Equal(front.Size, back.Size);
                Assert.NotEqual(returned.FrontImage, returned.BackImage);
            }
        }
    }
}
