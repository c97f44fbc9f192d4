/*
 * Describes one switch, with its name, aliases, type, allowed values and usage text, and holds the
 * value parsed for it. A record can be bound to a property of another object. Notify then writes
 * through the setter as well as storing the value, and Value reads back through the getter,
 * falling back to the stored value. Both constructors accept only bool, string, int, enum and
 * DateTime, the types the parser knows how to convert.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MelsaRia.IRDPrint
{
    public class SwitchRecord
    {
        /// <summary>
        /// The last value passed to Notify; null until then.
        /// </summary>
        private object m_value;
        /// <summary>
        /// Set only by the attribute constructor. It supplies the DataType placeholder and the
        /// bounds shown in usage.
        /// </summary>
        public CommandLineSwitchAttribute m_attribute;

        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Returns null for an unbound record. A boxed value-type property is never null, so for
        /// int, bool, enum or DateTime properties the getter's value is what Value returns.
        /// </summary>
        public object ReadValue()
        {
            if (PropertyOwner != null && fnGet != null)
            {
                object value = fnGet.Invoke(PropertyOwner, null);
                if (value != null)
                {
                    return value;
                }
            }
            return null;
        }

        /// <summary>
        /// Prefers the bound property's current value, so it also reports constructor defaults.
        /// Unbound records such as help return the Notify value, or null.
        /// </summary>
        public object Value 
        {
            get 
            {
                object value = ReadValue();
                if (value == null)
                {
                    return m_value;
                }
                return value; 
            }
        }

        public object InternalValue
        {
            get 
            {
                return m_value;
            }
        }

        public Type Type { get; private set; }
        public List<string> Aliases { get; private set; }

        /// <summary>
        /// Usage.  Prefix to use, whether to be verbose or not.
        /// </summary>
        public string Usage(string prefix, bool verbose)
        {
            // Aliases are joined by '|', e.g. '--help|h|?'. For dpi with an eight-space prefix the
            // short form is '        --dpi <number>'. Verbose mode pads that to 38 columns, adds
            // the description and '[default: 200]', then lists each allowed value on its own line
            // indented 42 spaces.
            string msg = prefix + "--" + Name;
            foreach (string alias in Aliases)
            {
                msg = msg + "|" + alias;
            }
            // The trailing space is kept even when no placeholder follows.
            msg = msg + " ";
            if (m_attribute != null && !string.IsNullOrWhiteSpace(m_attribute.DataType))
            {
                msg = msg + "<" + m_attribute.DataType + ">";
            }
            if (verbose)
            {
                msg = msg.PadRight(38) + Description;
                if (m_attribute is BoundedSwitchAttribute)
                {
                    BoundedSwitchAttribute attribute = (BoundedSwitchAttribute)m_attribute;
                    msg = msg + " (" + attribute.Minimum + " to " + attribute.Maximum + ")";
                }
                string defaultValue = DefaultValue;
                if (!string.IsNullOrWhiteSpace(defaultValue))
                {
                    msg = msg + " [default: " + defaultValue + "]";
                }
                msg = msg + "\n";
                List<string> enumerations = Enumerations;
                if (enumerations.Count > 0)
                {
                    msg = msg + "\n";
                    foreach (string value in enumerations)
                    {
                        msg = msg + new String(' ', 42) + value + "\n";
                    }
                    msg = msg + "\n";
                }
            }
            return msg;
        }

        public bool IsOptional { get; set; }
        public string DefaultValue { get; set; }
        public bool IsSet { get; private set; }

        public List<string> Enumerations { get; set; }

        public MethodInfo fnGet { private get; set; }
        public MethodInfo fnSet { private get; set; }
        public object PropertyOwner { private get; set; }

        public SwitchRecord(string name, string description, Type type)
        {
            // Any other type, such as long or double, is rejected here.
            if (type != typeof(bool) && type != typeof(string) && type != typeof(int) && !type.IsEnum && type != typeof(DateTime))
            {
                throw new ArgumentException("Currently, only int, bool, string, DateTime and enumerations are supported.");
            }
            Aliases = new List<string>();
            Type = type;
            Description = description;
            Name = name;
            IsOptional = false;
            DefaultValue = "";
            IsSet = false;
            Enumerations = new List<string>();
            // Enum types use their member names as the allowed values.
            if (type.IsEnum)
            {
                Enumerations.AddRange(Enum.GetNames(Type));
            }
        }

        public SwitchRecord(CommandLineSwitchAttribute attribute, Type type)
        {
            if (type != typeof(bool) && type != typeof(string) && type != typeof(int) && !type.IsEnum && type != typeof(DateTime))
            {
                throw new ArgumentException("Currently, only int, bool, string, DateTime and enumerations are supported.");
            }
            Aliases = new List<string>();
            m_attribute = attribute;
            Type = type;
            Description = attribute.Description;
            Name = attribute.Name;
            IsOptional = attribute.Optional;
            // This may be null when the attribute leaves it unset; Usage treats null like empty.
            DefaultValue = attribute.DefaultValue;
            IsSet = false;
            Enumerations = new List<string>();
            if (type.IsEnum)
            {
                Enumerations.AddRange(Enum.GetNames(Type));
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(attribute.AllowedValues))
                {
                    // Split keeps empty entries, so 'a;b;' yields a, b and an empty string.
                    string[] items = attribute.AllowedValues.Split(';');
                    Enumerations.AddRange(items);
                }
            }
        }

	public void AddAlias(string alias)
        {
            Aliases.Add(alias);
        }

        /// <summary>
        /// The value must already match the property's type because it is passed to the setter by
        /// reflection; the parser converts it according to Type first. IsSet is what the
        /// required-switch check reads.
        /// </summary>
        public void Notify(object value)
        {
            if (PropertyOwner != null && fnSet != null)
            {
                fnSet.Invoke(PropertyOwner, new object[] { value });
            }
            m_value = value;
            IsSet = true;
        }
    }
}
