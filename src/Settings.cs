/*
 * Holds the print options. Each attributed property becomes a parser switch bound to this
 * instance, so parsing writes values straight into the properties through their setters. The
 * constructor's assignments are the effective defaults, because the attributes' DefaultValue
 * strings only appear in usage text, and the parser's indexer returns these values for switches
 * that were not given. Dump echoes the final values before printing.
 */
using System;

namespace MelsaRia.IRDPrint
{
    class Settings
    {
        /// <summary>
        /// An enum property, so the allowed values are the enum's member names, matched ignoring
        /// case.
        /// </summary>
        [EnumSwitch("printerType", "The printer type (generic, oce, troy, xerox)", DefaultValue = "Generic", Optional = true)]
        public PrinterType PrinterType { get; set; }

        /// <summary>
        /// A string property, so the text is stored exactly as typed; NummericSwitch only sets the
        /// &lt;number&gt; placeholder.
        /// </summary>
        [NummericSwitch("routeNumber", "The creator's route number", DefaultValue = "123456789", Optional = true)]
        public string RouteNumber { get; set; }

        /// <summary>
        /// There is no DefaultValue, so usage shows no default. The constructor uses the current
        /// date and time, and --creationDate parses an eight-digit yyyyMMdd value to midnight of
        /// that day.
        /// </summary>
        [DateSwitch("creationDate", "The creation date (yyyymmdd)", Optional = true)]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Minimum and Maximum appear in usage as '(1 to 4)'.
        /// </summary>
        [BoundedSwitch("nUp", "The number of checks per page", Minimum = 1, Maximum = 4, DefaultValue = "3", Optional = true)]
        public int nUp { get; set; }

        /// <summary>
        /// The value must be one of the listed strings before it is parsed as an int, so --dpi 250
        /// throws.
        /// </summary>
        [NummericSwitch("dpi", "The image resolution in dots per inch", AllowedValues = "75;100;150;200;300;600", DefaultValue = "200", Optional = true)]
        public int DPI { get; set; }

        /// <summary>
        /// Bool switches are flags: --reverse sets true, and no form of the switch sets false.
        /// </summary>
        [BoolSwitch("reverse", "Reverse front and back", DefaultValue = "false", Optional = true)]
        public bool ReverseFrontAndBack { get; set; }

        [BoundedSwitch("printDensity", "Print density", Minimum = 0, Maximum = 5, DefaultValue = "0", Optional = true)]
        public int PrintDensity { get; set; }

        [BoolSwitch("qualifiedReturn", "Print the checks as qualified returns", DefaultValue = "false", Optional = true)]
        public bool QualifiedReturn { get; set; }

        [BoolSwitch("generateSeparators", "Generate separator pages between bundles", DefaultValue = "false", Optional = true)]
        public bool GenerateSeparatorPages { get; set; }

        [StringSwitch("file", "The name of the output file", Optional = true)]
        public string File { get; set; }

        [BoolSwitch("void", "Prints a watermark over the check image.", Optional = true)]
        public bool Void { get; set; }

        public Settings()
        {
            this.PrinterType = PrinterType.Generic;
            RouteNumber = "123456789";
            CreationDate = DateTime.Now;
            nUp = 3;
            QualifiedReturn = false;
            GenerateSeparatorPages = false;
            DPI = 200;
            ReverseFrontAndBack = false;
            PrintDensity = 0;
            File = "";
            Void = false;
        }

        public void Dump()
        {
            Console.WriteLine("PrinterType: " + this.PrinterType);
            Console.WriteLine("File: " + File);
            Console.WriteLine("RouteNumber: " + RouteNumber);
            Console.WriteLine("CreationDate: " + CreationDate.ToShortDateString());
            Console.WriteLine("nUp: " + nUp);
            Console.WriteLine("QualifiedReturn: " + QualifiedReturn.ToString());
            Console.WriteLine("GenSeps: " + GenerateSeparatorPages.ToString()); 
            Console.WriteLine("DPI: " + DPI);
            Console.WriteLine("Reverse: " + ReverseFrontAndBack.ToString());
            Console.WriteLine("PrintDensity: " + PrintDensity);
            Console.WriteLine("Void: " + Void.ToString());
        }
    }
}
