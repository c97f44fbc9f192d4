using System;

namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// An installed printer; Description is its name.
    /// </summary>
    public class x9Printer : x9Device
    {
        public x9Printer(string name)
        {
            Description = name;
        }

        public override void Print(x9IRD ird)
        {
            throw new NotImplementedException();
        }
    }
}
