/*
 * Attributes that mark properties of a settings class as command-line switches for
 * CommandLineParser's reflection constructor, plus one that adds extra switch names. The concrete
 * switch attributes differ only in the DataType placeholder they show in usage text; the switch's
 * actual type comes from the property itself. DefaultValue, Optional and AllowedValues are named
 * arguments, read when the SwitchRecord is built.
 */
using System;

namespace MelsaRia.IRDPrint
{
    [AttributeUsage(AttributeTargets.Property)]
    abstract public class CommandLineSwitchAttribute: Attribute
    {
        public string Name { get; private set; }
        public string Description { get; private set; }
        /// <summary>
        /// Used for the [default: ...] part of usage text; the starting value of a property comes
        /// from its own initialisation.
        /// </summary>
        public string DefaultValue { get; set; }
        /// <summary>
        /// False unless set, so an attributed property is required unless it says Optional = true.
        /// </summary>
        public bool Optional { get; set; }
        /// <summary>
        /// A semicolon-separated list: '75;100' allows the values 75 and 100, matched ignoring
        /// case. Enum properties ignore it and use their member names instead.
        /// </summary>
        public string AllowedValues { get; set; }

        /// <summary>
        /// Shown as &lt;DataType&gt; after the switch name in usage; empty means no placeholder, as
        /// for bool flags.
        /// </summary>
        public string DataType { get; protected set; }

        public CommandLineSwitchAttribute(string name, string description)
        {
            Name = name;
            Description = description;
            Optional = false;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NummericSwitchAttribute: CommandLineSwitchAttribute
    {
        public NummericSwitchAttribute(string name, string description) : base(name, description)
        {
            DataType = "number";
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class StringSwitchAttribute: CommandLineSwitchAttribute
    {
        public StringSwitchAttribute(string name, string description): base(name, description)
        {
            DataType = "string";
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DateSwitchAttribute: CommandLineSwitchAttribute
    {
        public DateSwitchAttribute(string name, string description): base(name, description)
        {
            DataType = "yyyymmdd";
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class BoolSwitchAttribute: CommandLineSwitchAttribute
    {
        public BoolSwitchAttribute(string name, string description): base(name, description)
        {
            DataType = "";
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class BoundedSwitchAttribute: NummericSwitchAttribute
    {
        /// <summary>
        /// Verbose usage appends these as '(Minimum to Maximum)'.
        /// </summary>
        public int Minimum { get; set; }
        public int Maximum { get; set; }

        public BoundedSwitchAttribute(string name, string description): base(name, description)
        {
            DataType = "number";
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class EnumSwitchAttribute: CommandLineSwitchAttribute
    {
        public EnumSwitchAttribute(string name, string description) : base(name, description)
        {
            DataType = "value";
        }
    }

    /// <summary>
    /// AllowMultiple defaults to false, so a property can carry only one alias of this kind.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CommandLineAliasAttribute: Attribute
    {
        public string Alias { get; private set; }

        public CommandLineAliasAttribute(string alias)
        {
            Alias = alias;
        }

    }
}
