/*
 * A named command with its description. HandleCommands marks the matched command through IsSet,
 * and Usage returns only the name whatever its arguments.
 */
namespace MelsaRia.IRDPrint
{
    public class CommandRecord
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsSet { get; set; }

        public CommandRecord(string name, string description)
        {
            Name = name;
            Description = description;
            IsSet = false;
        }

        public string Usage(string prefix, bool verbose)
        {
            return Name;
        }
    }
}
