/*
 * Parses the process's own command-line arguments into a command, a set of typed switches and a
 * trailing file name, and prints usage text. Switches are SwitchRecord objects, registered by hand
 * through AddSwitch or built by reflection from attributed properties of a settings object, and
 * both constructors add a built-in help switch first. Parse reads Environment.GetCommandLineArgs
 * and drops the program path. It then consumes the command, then switches with their values, then
 * the file, removing each item from one shared argument list as it goes. Callers read values
 * through the indexer, which prefers a bound property's value, or through InternalValue, which
 * holds only what the command line set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Diagnostics;

namespace MelsaRia.IRDPrint
{
    public class CommandLineParser
    {
        /// <summary>
        /// Registered commands. HandleCommands matches the first remaining argument against these
        /// names exactly and case-sensitively.
        /// </summary>
        private List<CommandRecord> m_commands = new List<CommandRecord>();
        /// <summary>
        /// Help comes first, then the attribute-built switches, then any added by hand. Parsing
        /// matches a switch by name or alias; the indexer and InternalValue match by name only,
        /// ignoring case.
        /// </summary>
        private List<SwitchRecord> m_switches = new List<SwitchRecord>();
        public string ApplicationName { get; private set; }
        public string Command { get; private set; }
        public string File { get; private set; }

        /// <summary>
        /// Built-in help switch. It has no bound property, so its Value stays null until an
        /// argument such as -help, --h or /? sets it to true.
        /// </summary>
        private SwitchRecord m_help;

        /// <summary>
        /// Working copy of the arguments without the program path. Parse creates it and each stage
        /// removes what it consumes, so CheckFile sees only what the command and switch stages left
        /// behind.
        /// </summary>
        private List<string> m_arguments;

        /// <summary>
        /// Raw text, prefix included, of each argument that looked like a switch but matched no
        /// name or alias.
        /// </summary>
        private List<string> m_unhandledSwitches = new List<string>();

        /// <summary>
        /// Takes the first leftover argument as the input file; anything after it is ignored. An
        /// unknown switch placed before the file is still in the list, so it is taken as the file
        /// name and fails the existence check.
        /// </summary>
        private void CheckFile()
        {
            if (m_arguments.Count == 0)
            {
                throw new ArgumentException("No file specified.");
            }
            string name = m_arguments[0];
            m_arguments.RemoveAt(0);
            Console.WriteLine("FILE: " + name);
            if (!System.IO.File.Exists(name))
            {
                throw new ArgumentException("File name is invalid or file does not exist.");
            }
            File = name;
        }

        /// <summary>
        /// The command must be the very first argument after the program path and must equal a
        /// registered name exactly, so 'IRD', or a switch in that position, throws 'Command not
        /// specified.'
        /// </summary>
        private void HandleCommands()
        {
            bool bHasCommand = false;
            if (m_arguments.Count > 0)
            {
                string argument = m_arguments[0];
                foreach (CommandRecord cmd in m_commands)
                {
                    if (cmd.Name == argument)
                    {
                        Command = cmd.Name; 
                        m_arguments.RemoveAt(0);
                        cmd.IsSet = true;
                        bHasCommand = true;
                        break;
                    }
                }
            }
            if (!bHasCommand)
            {
                throw new ArgumentException("Command not specified.");
            }
        }

        /// <summary>
        /// Recognises '-name', '--name' and '/name' and compares the stripped text with each
        /// switch's name and aliases exactly. A bool switch takes no value and is set true by its
        /// presence, so it cannot be turned off from the command line; any other type consumes the
        /// following argument as its value. Matched items are removed in place, and the index is
        /// stepped back so the loop resumes at the element that slid into the removed slot.
        /// </summary>
        private void HandleSwitches()
        {
            for (int i = 0; i < m_arguments.Count; ++i)
            {
                string argument = m_arguments[i];
                // -1 marks a plain argument; 1 or 2 is the length of the prefix to strip.
                int nNumCharsToSkip = -1;
                // An empty-string argument throws IndexOutOfRange here; a lone "-" matches no
                // switch and is left in the list.
                if (argument[0] == '-')
                {
                    nNumCharsToSkip = 1;
                    if (argument.Length > 1 && argument[1] == '-')
                    {
                        nNumCharsToSkip++;
                    }
                }
                else
                {
                    if (argument[0] == '/')
                    {
                        nNumCharsToSkip = 1;
                    }
                }
                if (nNumCharsToSkip > 0)
                {
                    argument = argument.Substring(nNumCharsToSkip);
                    bool bHandled = false;
                    foreach (SwitchRecord rec in m_switches)
                    {
                        if (argument == rec.Name || rec.Aliases.Contains(argument))
                        {
                            bHandled = true;
                            if (rec.Type == typeof(bool))
                            {
                                rec.Notify(true);
                                // RemoveAt(i--) drops the flag and offsets the for loop's ++i, so
                                // the next element is not skipped.
                                m_arguments.RemoveAt(i--);
                            }
                            else
                            {
                                // A value switch given as the last argument has nothing to
                                // consume.
                                if (i == m_arguments.Count - 1)
                                {
                                    throw new ArgumentException("The argument, \"" + rec.Name + "\", did not have a value.");
                                }
                                // Get the next argument
                                string value = m_arguments[i + 1];
                                List<string> values = rec.Enumerations;
                                // Enumerations hold the enum names or the attribute's
                                // AllowedValues. When the list is non-empty, the value must equal
                                // one of them ignoring case, and this is checked before
                                // conversion; for example, --dpi 250 against
                                // 75;100;150;200;300;600 throws here.
                                if (values.Count > 0)
                                {
                                    bool bFound = false;
                                    foreach (string possibleValue in values)
                                    {
                                        if (string.Compare(possibleValue, value, true) == 0)
                                        {
                                            bFound = true;
                                            break;
                                        }
                                    }
                                    if (!bFound)
                                    {
                                        throw new ArgumentException("Argument specified for \"" + rec.Name + "\" is not a valid value.");
                                    }
                                }
                                // Conversion follows the record's Type. Int32.Parse, Enum.Parse
                                // and DateTime.ParseExact throw their own exceptions on bad text;
                                // for example, a date written with dashes fails the exact yyyyMMdd
                                // format, which wants eight digits.
                                if (rec.Type == typeof(string))
                                {
                                    rec.Notify(value);
                                }
                                else if (rec.Type == typeof(int))
                                {
                                    rec.Notify(Int32.Parse(value));
                                }
                                else if (rec.Type.IsEnum)
                                {
                                    // Ignores case, so 'generic' parses to the member Generic.
                                    rec.Notify(Enum.Parse(rec.Type, value, true));
                                }
                                else if (rec.Type == typeof(DateTime))
                                {
                                    rec.Notify(DateTime.ParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture));
                                }
                                // Remove this argument
                                m_arguments.RemoveAt(i);
                                // Remove the value
                                m_arguments.RemoveAt(i);
                                // Step back
                                --i;
                            }
                        }
                    }
                    // Unmatched switches stay in the list as given, so a path that starts with
                    // '/' still reaches CheckFile.
                    if (!bHandled)
                    {
                        m_unhandledSwitches.Add(m_arguments[i]);
                    }
                }
            }
            // Required switches are checked only when help was not requested and at least one
            // argument was given. A switch counts as supplied once Notify has set its IsSet.
            if (m_help.Value == null || !((bool)m_help.Value))
            {
                if (Environment.GetCommandLineArgs().Length > 1)
                {
                    foreach (SwitchRecord rec in m_switches)
                    {
                        if (!rec.IsOptional)
                        {
                            if (!rec.IsSet)
                            {
                                throw new ArgumentException("The required argument, \"" + rec.Name + "\", was not specified.");
                            }
                        }
                    }
                }
            }
            // Usage is printed here when help was asked for; Parse then skips the file check.
            if (m_help.Value != null && ((bool)m_help.Value))
            {
                ShowUsage();
            }
        }

        /// <summary>
        /// Returns the Value of the first switch whose Name equals name ignoring case; aliases are
        /// not searched. A property-backed switch yields the property's current value, which is its
        /// constructor default when the switch was not given. An unknown name yields null.
        /// </summary>
        public object this[string name]
        {
            get 
            {
                foreach (SwitchRecord rec in m_switches)
                {
                    if (string.Compare(rec.Name, name, true) == 0)
                    {
                        return rec.Value;
                    }
                }
                return null;
            }
        }

        public List<string> UnhandledSwitches
        {
            get 
            {
                return m_unhandledSwitches;
            }
        }

        public CommandLineParser(string commandLine)
        {
            Command = "";
            File = "";
            // Help is optional, so it never trips the required-switch check. Its aliases h and ?
            // make -h and /? work.
            m_help = new SwitchRecord("help", "Show usage", typeof(bool)) {IsOptional=true};
            m_help.AddAlias("h");
            m_help.AddAlias("?");
            m_switches.Add(m_help);
        }

        public CommandLineParser(string commandLine, object classForAutoAttributes) : this(commandLine)
        {
            // GetMembers with no flags returns only public members. Each property that carries a
            // CommandLineSwitchAttribute subclass becomes a switch bound to this object, and the
            // record calls that property's getter and setter during parsing.
            MemberInfo[] members = classForAutoAttributes.GetType().GetMembers();
            foreach (MemberInfo memberInfo in members)
            {
                object[] objects = memberInfo.GetCustomAttributes(false);
                if (objects.Length > 0)
                {
                    SwitchRecord rec = null;
                    // The first switch attribute on a property wins, because break stops later
                    // ones from replacing it. Members that are not properties leave rec null and
                    // are skipped.
                    foreach (object obj in objects)
                    {
                        if (obj is CommandLineSwitchAttribute)
                        {
                            CommandLineSwitchAttribute attribute = (CommandLineSwitchAttribute)obj;
                            if (memberInfo is PropertyInfo)
                            {
                                PropertyInfo property = (PropertyInfo)memberInfo;
                                rec = new SwitchRecord(attribute, property.PropertyType);
                                rec.fnGet = property.GetGetMethod();
                                rec.fnSet = property.GetSetMethod();
                                rec.PropertyOwner = classForAutoAttributes;
                                break;
                            }
                        }
                    }
                    if (rec != null)
                    {
                        // Aliases are collected only after a switch record exists, so an alias
                        // attribute on its own adds nothing.
                        foreach (object obj in objects)
                        {
                            if (obj is CommandLineAliasAttribute)
                            {
                                CommandLineAliasAttribute attribute = (CommandLineAliasAttribute)obj;
                                rec.AddAlias(attribute.Alias);
                            }
                        }
                        if (m_switches != null)
                        {
                            m_switches.Add(rec);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Commands appear in usage in registration order. A duplicate name is kept, but only the
        /// first entry with that name is ever matched.
        /// </summary>
        public void AddCommand(string name, string description)
        {
            CommandRecord record = new CommandRecord(name, description);
            m_commands.Add(record);
        }

        public void AddSwitch(string name, string description, Type type)
        {
            SwitchRecord record = new SwitchRecord(name, description, type);
            m_switches.Add(record);
        }

        /// <summary>
        /// The first name becomes the switch name and the rest become aliases; an empty array
        /// throws on names[0].
        /// </summary>
        public void AddSwitch(string[] names, string description, Type type)
        {
            SwitchRecord record = new SwitchRecord(names[0], description, type);
            for (int i = 1; i < names.Length; ++i)
            {
                record.AddAlias(names[i]);
            }
            m_switches.Add(record);
        }

        /// <summary>
        /// Adds a caller-built record as is, so its Enumerations, DefaultValue and IsOptional are
        /// used unchanged.
        /// </summary>
        public void AddSwitch(SwitchRecord rec) 
        {
            m_switches.Add(rec);
        }

        /// <summary>
        /// The order is fixed: the command comes first, switches may follow in any order, and the
        /// file is taken from what remains. Errors surface as exceptions, and the method returns
        /// true whenever it returns. For example, 'app ird --dpi 300 in.x9' leaves [--dpi, 300,
        /// in.x9] after the command and [in.x9] after the switches, so File becomes in.x9 and DPI
        /// is set to 300 through the settings setter. Passing false skips the file step.
        /// </summary>
        public bool Parse(bool checkFile)
        {
            // Grab the command args
            m_arguments = new List<string>(System.Environment.GetCommandLineArgs());
            // Throw away the first argument (the application name)
            if (m_arguments.Count > 0)
            {
                m_arguments.RemoveAt(0);
            }
            // Process name without path or extension; it is used in the usage line.
            ApplicationName = Process.GetCurrentProcess().ProcessName;

            // Get the command
            // Loop through the arguments and grab any switches
            HandleCommands();
            HandleSwitches();

            // If there is anything left in the argument list, it's the file spec which must be last--or it is an error.
            // No file is needed when help was asked for.
            if (checkFile && (m_help.Value == null || !((bool)m_help.Value)))
            {
                CheckFile();
            }

            return true;
        }

        /// <summary>
        /// Unlike the indexer, this returns only what the command line set. When dpi is not given,
        /// the indexer yields 200 from Settings while this yields null.
        /// </summary>
        public object InternalValue(string name)
        {
            foreach (SwitchRecord rec in m_switches)
            {
                if (string.Compare(rec.Name, name, true) == 0)
                {
                    return rec.InternalValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Prints a synopsis line and then a detailed entry for every switch, help included, sorted
        /// by name through the dictionary; a duplicate name keeps the last record. The synopsis
        /// lists the commands joined by '|', then each required switch in short form, then
        /// '[options]' if any switch is optional, e.g. 'usage: app ird|images|rnl|crd [options]'.
        /// If Parse has not run, ApplicationName is null and the name part comes out empty.
        /// </summary>
        public void ShowUsage()
        {
            SortedDictionary<string, SwitchRecord> dict = new SortedDictionary<string, SwitchRecord>();
            // Sort the switches up front
            foreach (SwitchRecord rec in m_switches)
            {
                dict[rec.Name] = rec;
            }
            // First show them what the argmuents are
            Console.WriteLine();
            string s = "usage: " + ApplicationName;
            if (m_commands.Count > 0)
            {
                s = s + " " + m_commands[0].Name;
                for (int i = 1; i < m_commands.Count; ++i)
                {
                    s = s + "|" + m_commands[i].Name;
                }
            }
            int numOptions = 0;
            foreach (KeyValuePair<string, SwitchRecord> kvp in dict)
            {
                if (!kvp.Value.IsOptional)
                {
                    s += " " + kvp.Value.Usage("", false);
                }
                else
                {
                    numOptions++;
                }
            }
            if (numOptions > 0)
            {
                s += " [options]";
            }
            Console.WriteLine(s);
            Console.WriteLine();

            if (m_commands.Count > 0)
            {
                Console.WriteLine("    commands:");
                Console.WriteLine();
                for (int i = 0; i < m_commands.Count; ++i)
                {
                    // Names are padded to 30 columns so the descriptions line up.
                    Console.WriteLine("        " + m_commands[i].Name.PadRight(30) + m_commands[i].Description);
                }
                Console.WriteLine();
            }
            Console.WriteLine("    options:");
            Console.WriteLine();
            s = "";
            foreach (KeyValuePair<string, SwitchRecord> kvp in dict)
            {
                // Each verbose entry already ends in a newline, so the block is written with
                // Write.
                s += kvp.Value.Usage("        ", true);
            }
            Console.Write(s);
        }
    }
}
