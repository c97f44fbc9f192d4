using System.Collections.Generic;
using System.Drawing.Printing;

namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// Where the pages of an x9IRD go: an installed printer or a PDF file.
    /// </summary>
    public abstract class x9Device
    {
        public string Description { get; protected set; }

        /// <summary>
        /// One x9Printer for each installed printer, in the system's order, then the file device.
        /// </summary>
        public static List<x9Device> Installed
        {
            get
            {
                List<x9Device> devices = new List<x9Device>();
                foreach (string printer in PrinterSettings.InstalledPrinters)
                {
                    devices.Add(new x9Printer(printer));
                }
                devices.Add(new x9File());
                return devices;
            }
        }

        /// <summary>
        /// Renders the IRD's pages, outputs them and deletes its WorkDirectory.
        /// </summary>
        public abstract void Print(x9IRD ird);
    }
}
