using System;

namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// Check images: the front and back images of every item, with a caption.
    /// </summary>
    public class x9Images : x9IRD
    {
        public x9Images(string file) : base(file)
        {
            throw new NotImplementedException();
        }
    }
}
