/*
 * Turns an X9.37 file into a flat list of items. Read walks records that each begin with a 4-byte
 * length. Cash letter (10) and bundle (20) records update a running template object, and each item
 * record (25 or 31) clones that template, so the item carries the current cash letter and bundle
 * fields and counters. Image records then attach to the most recently read item: a view detail
 * record (50) chooses the side, and the next image data record (52) fills it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// One item of an X9.37 file: a forward item (type 25) or a return item (type 31), with the
    /// fields of its cash letter and bundle and its front and back images.
    /// </summary>
    public class x9Item
    {
        public int CashLetterNumber { get; private set; }
        public string CashLetterID { get; private set; }
        public int BundleNumber { get; private set; }
        public string BundleID { get; private set; }
        public string BundleBusinessDate { get; private set; }
        public string DestinationRouting { get; private set; }
        public string ReturnLocationRouting { get; private set; }
        public int ItemNumber { get; private set; }
        public bool IsReturn { get; private set; }
        public string AuxiliaryOnUs { get; private set; }
        public string PayorRouting { get; private set; }
        public string OnUs { get; private set; }
        public long Amount { get; private set; }
        public string SequenceNumber { get; private set; }
        public string ReturnReason { get; private set; }
        public byte[] FrontImage { get; private set; }
        public byte[] BackImage { get; private set; }

        /// <summary>
        /// The field at 1-based, inclusive positions.
        /// </summary>
        private static string Field(string record, int first, int last)
        {
            // Positions are 1-based and inclusive, so Field(record, 45, 52) reads Substring(44, 8)
            // and trims it. A record shorter than last makes Substring throw.
            return record.Substring(first - 1, last - first + 1).Trim();
        }

        /// <summary>
        /// Reads every item of the file in file order; items are numbered from 1 within their
        /// bundle, bundles within their cash letter and cash letters within the file.
        /// </summary>
        public static List<x9Item> Read(string file)
        {
            byte[] data = System.IO.File.ReadAllBytes(file);
            // Byte 4 is the first byte of the first record, just after its length. When it is
            // 0xF0, records are decoded with code page 37 (EBCDIC), otherwise as ASCII.
            Encoding encoding = data.Length > 4 && data[4] == 0xF0 ? Encoding.GetEncoding(37) : Encoding.ASCII;
            List<x9Item> items = new List<x9Item>();
            // The template is never added to the list. Its counters start at 0, so the first 10,
            // 20 and 25 records number cash letter, bundle and item 1.
            x9Item bundle = new x9Item();
            x9Item item = null;
            bool backView = false;
            int offset = 0;
            while (offset < data.Length)
            {
                // The length is big-endian, so bytes 00 00 00 50 give 80. With fewer than 4 bytes
                // left, the length becomes long.MaxValue so that the check below throws instead of
                // reading past the array.
                long length = data.Length - offset < 4 ? long.MaxValue : ((long)data[offset] << 24) | ((long)data[offset + 1] << 16) | ((long)data[offset + 2] << 8) | data[offset + 3];
                offset += 4;
                // A length larger than the bytes remaining is rejected, so a file that is not
                // length-prefixed records usually fails here on its first few bytes.
                if (length > data.Length - offset)
                {
                    throw new InvalidDataException(file + " is not an X9.37 file.");
                }
                // Both encodings map one byte to one character, so character positions in record
                // equal byte offsets in data. The type 52 parsing below relies on this. Record
                // types not listed below are skipped unchanged.
                string record = encoding.GetString(data, offset, (int)length);
                switch (record.Substring(0, 2))
                {
                    case "10":
                        bundle.CashLetterNumber++;
                        bundle.CashLetterID = Field(record, 45, 52);
                        // A new cash letter restarts bundle numbering; item numbering restarts at
                        // each bundle record.
                        bundle.BundleNumber = 0;
                        break;
                    case "20":
                        bundle.BundleNumber++;
                        bundle.DestinationRouting = Field(record, 5, 13);
                        bundle.BundleBusinessDate = Field(record, 23, 30);
                        bundle.BundleID = Field(record, 39, 48);
                        bundle.ReturnLocationRouting = Field(record, 55, 63);
                        bundle.ItemNumber = 0;
                        break;
                    case "25":
                        bundle.ItemNumber++;
                        // The clone copies the template's current cash letter and bundle fields
                        // and counters; the item fields are then filled in from this record.
                        item = (x9Item)bundle.MemberwiseClone();
                        item.AuxiliaryOnUs = Field(record, 3, 17);
                        item.PayorRouting = Field(record, 19, 27);
                        item.OnUs = Field(record, 28, 47);
                        // long.Parse throws FormatException when the trimmed amount field is empty
                        // or not digits.
                        item.Amount = long.Parse(Field(record, 48, 57));
                        item.SequenceNumber = Field(record, 58, 72);
                        items.Add(item);
                        break;
                    case "31":
                        bundle.ItemNumber++;
                        item = (x9Item)bundle.MemberwiseClone();
                        item.IsReturn = true;
                        // Returns carry an empty AuxiliaryOnUs rather than whatever the template
                        // held.
                        item.AuxiliaryOnUs = "";
                        item.PayorRouting = Field(record, 3, 11);
                        item.OnUs = Field(record, 12, 31);
                        item.Amount = long.Parse(Field(record, 32, 41));
                        item.ReturnReason = Field(record, 42, 42);
                        item.SequenceNumber = Field(record, 54, 68);
                        items.Add(item);
                        break;
                    case "50":
                        // Only "1" marks the back view; any other value means front. The choice
                        // holds until the next 50 record.
                        backView = Field(record, 32, 32) == "1";
                        break;
                    case "52":
                        // After the image reference key (length X at 102-105) and the digital
                        // signature (5 digits length Y) come 7 digits length Z, then the image.
                        int at = 105 + int.Parse(Field(record, 102, 105));
                        at += 5 + int.Parse(record.Substring(at, 5));
                        byte[] image = new byte[int.Parse(record.Substring(at, 7))];
                        // The bytes are copied from the raw data, not the decoded string, so
                        // decoding cannot alter them. offset already points at the start of this
                        // record's body.
                        Array.Copy(data, offset + at + 7, image, 0, image.Length);
                        if (backView)
                        {
                            item.BackImage = image;
                        }
                        else
                        {
                            item.FrontImage = image;
                        }
                        break;
                }
                // Together with the 4 added above, this moves offset to the next record's length
                // prefix.
                offset += (int)length;
            }
            return items;
        }
    }
}
