namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// An inclusive range of cash letter, bundle or item numbers.
    /// </summary>
    public class Range
    {
        public int Minimum { get; private set; }
        public int Maximum { get; private set; }

        public Range(int minimum, int maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public bool Contains(int value)
        {
            return value >= Minimum && value <= Maximum;
        }
    }
}
