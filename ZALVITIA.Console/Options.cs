/*
 * Defines the command-line switches the console accepts, a required project description and an
 * optional pause flag, and builds the help text the parser shows.
 */
using System;
using CommandLine;
using CommandLine.Text;

namespace ZALVITIA.Console
{
    internal class Options
    {
        [Option('p', "project", Required = true, HelpText = "Project Description.")]
        public string ProjectDescription { get; set; }

        [Option("pause", Required = false, HelpText = "Pause After Execution.")]
        public bool Pause { get; set; }

        [HelpOption]
        public string GetUsage()
        {
            var help = new HelpText
            {
                Heading = new HeadingInfo(Common.AssemblyInfoHelper.VersionedProduct),
                Copyright = new CopyrightInfo(Common.AssemblyInfoHelper.Company, Convert.ToInt16(Common.AssemblyInfoHelper.Copyright)),
                AdditionalNewLineAfterOption = true,
                AddDashesToOption = true
            };
            help.AddOptions(this);
            return help;
        }
    }
}
