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
        /// Accepts "-p value", "-pvalue", "--project value" and "--project=value"; a bool option
        /// takes no value. On --help, an unknown option, a missing value or a missing required
        /// option, it writes the [HelpOption] method's text and returns false.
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
                string arg = args[i], name, value = null;
                if (arg == "--help")
                {
                    return WriteHelp(options);
                }
                if (arg.StartsWith("--") && arg.Length > 2)
                {
                    name = arg.Substring(2);
                    int equals = name.IndexOf('=');
                    if (equals >= 0)
                    {
                        value = name.Substring(equals + 1);
                        name = name.Substring(0, equals);
                    }
                }
                else if (arg.StartsWith("-") && arg.Length > 1)
                {
                    name = arg.Substring(1, 1);
                    if (arg.Length > 2)
                    {
                        value = arg.Substring(2);
                    }
                }
                else
                {
                    return WriteHelp(options);
                }

                var match = properties.FirstOrDefault(x => name.Length == 1 && x.Option.ShortName == name[0] || x.Option.LongName == name);
                if (match == null)
                {
                    return WriteHelp(options);
                }
                if (match.Property.PropertyType == typeof(bool))
                {
                    match.Property.SetValue(options, value == null || bool.Parse(value));
                }
                else
                {
                    if (value == null)
                    {
                        if (i + 1 >= args.Length)
                        {
                            return WriteHelp(options);
                        }
                        value = args[++i];
                    }
                    match.Property.SetValue(options, Convert.ChangeType(value, match.Property.PropertyType));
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
