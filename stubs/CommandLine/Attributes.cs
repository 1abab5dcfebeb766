// Stand-in for CommandLineParser 1.9 (only 2.x, with another API, is served): the option
// attributes that the console's Options class is marked with.
using System;

namespace CommandLine
{
    /// <summary>
    /// Binds a property to "-x value" and/or "--name value"; a bool property is a switch.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OptionAttribute : Attribute
    {
        public OptionAttribute(char shortName, string longName)
        {
            ShortName = shortName;
            LongName = longName;
        }

        public OptionAttribute(string longName)
        {
            LongName = longName;
        }

        public char? ShortName { get; private set; }

        public string LongName { get; private set; }

        public bool Required { get; set; }

        public string HelpText { get; set; }
    }

    /// <summary>
    /// Marks the method that returns the usage text shown on --help or a parse failure.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class HelpOptionAttribute : Attribute
    {
    }
}
