namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// A printer's paper source; Default leaves the choice to the printer.
    /// </summary>
    public enum x9Tray
    {
        Default
    }
}
