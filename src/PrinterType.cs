namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// The kind of MICR printer; it picks the font face of the MICR line.
    /// </summary>
    public enum PrinterType
    {
        Generic,
        Oce,
        Troy,
        Xerox
    }
}
