// Stand-in for CommandLineParser 1.9 (only 2.x, with another API, is served): the usage text
// that Options.GetUsage builds.
using System;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CommandLine.Text
{
    public class HeadingInfo
    {
        private readonly string _text;

        public HeadingInfo(string programName)
        {
            _text = programName;
        }

        public static implicit operator string(HeadingInfo info)
        {
            return info.ToString();
        }

        public override string ToString()
        {
            return _text;
        }
    }

    public class CopyrightInfo
    {
        private readonly string _author;
        private readonly int _year;

        public CopyrightInfo(string author, int year)
        {
            _author = author;
            _year = year;
        }

        public static implicit operator string(CopyrightInfo info)
        {
            return info.ToString();
        }

        public override string ToString()
        {
            return string.Format("Copyright (C) {0} {1}", _year, _author);
        }
    }

    /// <summary>
    /// Heading, copyright, then one entry per option: its names, "Required." where it is, and its
    /// help text.
    /// </summary>
    public class HelpText
    {
        private readonly StringBuilder _options = new StringBuilder();

        public string Heading { get; set; }

        public string Copyright { get; set; }

        public bool AdditionalNewLineAfterOption { get; set; }

        public bool AddDashesToOption { get; set; }

        public void AddOptions(object options)
        {
            var attributes = options.GetType().GetProperties()
                .Select(p => p.GetCustomAttribute<OptionAttribute>())
                .Where(a => a != null)
                .ToList();
            var names = attributes.Select(GetNames).ToList();
            int width = names.Max(n => n.Length) + 4;

            for (int i = 0; i < attributes.Count; i++)
            {
                var help = attributes[i].Required ? "Required. " + attributes[i].HelpText : attributes[i].HelpText;
                // Help text is written on one line however long it is, whereas CommandLineParser's
                // HelpText wraps it to its display width.
                _options.AppendLine(string.Format("  {0}{1}", names[i].PadRight(width), help));
                if (AdditionalNewLineAfterOption)
                {
                    _options.AppendLine();
                }
            }
        }

        public static implicit operator string(HelpText helpText)
        {
            return helpText.ToString();
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            text.AppendLine(Heading);
            text.AppendLine(Copyright);
            text.AppendLine();
            text.Append(_options);
            return text.ToString();
        }

        private string GetNames(OptionAttribute option)
        {
            var dash = AddDashesToOption ? "-" : "";
            var longName = option.LongName == null ? null : dash + dash + option.LongName;
            if (option.ShortName == null)
            {
                return longName;
            }
            var shortName = dash + option.ShortName;
            return longName == null ? shortName : shortName + ", " + longName;
        }
    }
}
