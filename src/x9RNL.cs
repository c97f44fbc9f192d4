using System;

namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// Return notification letters: one letter page for each return item.
    /// </summary>
    public class x9RNL : x9IRD
    {
        public x9RNL(string file) : base(file)
        {
            throw new NotImplementedException();
        }
    }
}
