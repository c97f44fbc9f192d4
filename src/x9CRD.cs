using System;

namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// Canadian IRDs: the IRD sheets with the bilingual cheque legend and the Canadian transit.
    /// </summary>
    public class x9CRD : x9IRD
    {
        public x9CRD(string file) : base(file)
        {
            throw new NotImplementedException();
        }
    }
}
