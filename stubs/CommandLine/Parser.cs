// Stand-in for CommandLineParser 1.9 (only 2.x, with another API, is served): the parser that
// fills an options object from the arguments.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CommandLine
{
    public class Parser
    {
        private static readonly Parser _default = new Parser(Console.Out);

        private readonly TextWriter _helpWriter;

        private Parser(TextWriter helpWriter)
        {
            _helpWriter = helpWriter;
        }

        public static Parser Default
        {
            get { return _default; }
        }

        /// <summary>
        /// Accepts "-p value" and "--project value"; a bool option is a switch. On --help, an
        /// unknown option, a missing value or a missing required option, it writes the
        /// [HelpOption] method's text and returns false.
        /// </summary>
        public bool ParseArguments(string[] args, object options)
        {
            var properties = options.GetType().GetProperties()
                .Select(p => new { Property = p, Option = p.GetCustomAttribute<OptionAttribute>() })
                .Where(x => x.Option != null)
                .ToList();
            var given = new System.Collections.Generic.HashSet<PropertyInfo>();

            for (int i = 0; i < args.Length; i++)
            {
                var arg = args[i];
                var match = properties.FirstOrDefault(x => arg == "--" + x.Option.LongName || x.Option.ShortName != null && arg == "-" + x.Option.ShortName);
                if (match == null)
                {
                    return WriteHelp(options);
                }
                if (match.Property.PropertyType == typeof(bool))
                {
                    match.Property.SetValue(options, true);
                }
                else if (i + 1 < args.Length)
                {
                    match.Property.SetValue(options, Convert.ChangeType(args[++i], match.Property.PropertyType));
                }
                else
                {
                    return WriteHelp(options);
                }
                given.Add(match.Property);
            }

            if (properties.Any(x => x.Option.Required && !given.Contains(x.Property)))
            {
                return WriteHelp(options);
            }
            return true;
        }

        private bool WriteHelp(object options)
        {
            var helpMethod = options.GetType().GetMethods().FirstOrDefault(m => m.GetCustomAttribute<HelpOptionAttribute>() != null);
            if (helpMethod != null)
            {
                _helpWriter.WriteLine(helpMethod.Invoke(options, null));
            }
            return false;
        }
    }
}
