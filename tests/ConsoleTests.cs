/*
 * Tests the console program from two sides: it runs the built executable under mono with no
 * arguments and checks the usage text, and it validates ZALVITIAProject settings in process,
 * reading what validation prints through Capture, which SchemaTests also uses.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;
using ZALVITIA.Console;

namespace ZALVITIA.Tests
{
    public class ConsoleTests
    {
        /// <summary>
        /// Console.Out is process-wide, so this works only because the assembly runs tests one at a
        /// time; everything the action writes is returned as one string.
        /// </summary>
        internal static string Capture(Action action)
        {
            var output = new StringWriter();
            var original = System.Console.Out;
            System.Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restoring in finally means a throwing action does not leave later tests writing
                // into this writer.
                System.Console.SetOut(original);
            }
            return output.ToString();
        }

        [Fact]
        public void WithoutArgumentsPrintsTheUsageAndEnds()
        {
            var start = new ProcessStartInfo("mono", "zalvitia.console.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            using (var process = Process.Start(start))
            {
                // Reading to the end before waiting keeps a full output pipe from blocking the
                // child while the test waits for it to exit.
                var output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.Contains("-p, --project", output);
                Assert.Contains("Required. Project Description.", output);
                Assert.Contains("--pause", output);
            }
        }

        [Fact]
        public void ValidationNamesEveryInvalidSetting()
        {
            var project = new ZALVITIAProject(3) { Description = "Shop", ConnectionString = "x", ClassName = "Step1", DatabaseName = "Shop", DatabaseType = "SqlServer", DestinationFolder = "/tmp", MigrationNo = 1, Namespace = "Shop" };
            var valid = false;
            Assert.Equal("Validating Shop...Success!" + Environment.NewLine + Environment.NewLine, Capture(() => valid = project.ValidateProjectSetting()));
            Assert.True(valid);

            // Blank Description and Namespace, a whitespace ConnectionString and MigrationNo 0
            // fail together, named in that order; with no Description the header falls back to the
            // key.
            project = new ZALVITIAProject(4) { ConnectionString = " ", ClassName = "Step1", DatabaseName = "Shop", DatabaseType = "SqlServer", DestinationFolder = "/tmp", MigrationNo = 0 };
            var output = Capture(() => valid = project.ValidateProjectSetting());
            Assert.False(valid);
            Assert.StartsWith("Validating ProjectPK: 4...Error!", output);
            Assert.Contains("Invalid Settings: Description, ConnectionString, MigrationNo, Namespace.", output);
        }
    }
}
