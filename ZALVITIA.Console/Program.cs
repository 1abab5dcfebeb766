/*
 * Entry point that installs a process-wide crash reporter, parses the command line and runs the
 * stored projects whose description matches the -p value. Parsed options flow into a
 * ZALVITIAProjectSet, which loads, validates and executes the projects. Any unhandled exception
 * ends in ApplicationErrorHandler, which prints the whole exception chain and exits with code -1.
 */
using CommandLine;
using System;

namespace ZALVITIA.Console
{
    class Program
    {
        static void Main(string[] arguments)
        {
            //  Hook in the Unhandled Exception Event.
            AppDomain.CurrentDomain.UnhandledException += ApplicationErrorHandler;

            //  Set AppDomain data to point to the common data folder.
            AppDomain.CurrentDomain.SetData("DataDirectory", Common.AssemblyInfoHelper.CommonDataPath);

            //  Process Parameters.
            var options = new Options();
            // ParseArguments returns false when a required option is missing or help is requested;
            // then no project runs, but the pause check below still applies.
            if (Parser.Default.ParseArguments(arguments, options))
            {
                System.Console.WriteLine(Common.AssemblyInfoHelper.VersionedProduct);
                System.Console.WriteLine(string.Format("Copyright (C) {0} {1}", Common.AssemblyInfoHelper.Copyright, Common.AssemblyInfoHelper.Company));
                System.Console.Write(System.Environment.NewLine);
                
                //  Run Project Set...
                var projectSet = new ZALVITIAProjectSet(options.ProjectDescription);
                projectSet.Execute();
            }

            // Pausing also happens under a debugger, so the console window stays open long enough
            // to read the output.
            if (System.Diagnostics.Debugger.IsAttached || options.Pause)
            {
                System.Console.Write(System.Environment.NewLine);
                System.Console.Write("Press any key to continue . . .");
                System.Console.ReadKey();
            }
        }

        private static void ApplicationErrorHandler(object sender, UnhandledExceptionEventArgs args)
        {
            System.Exception exception = (System.Exception)args.ExceptionObject;
            System.Text.StringBuilder builder = new System.Text.StringBuilder("An unexpected error has occured.");
            builder.AppendLine();

            // Walks the InnerException chain from outermost to innermost, one entry per exception;
            // each entry also prints its own InnerException, so nested errors appear twice.
            do
            {
                builder.AppendLine(string.Format("{0}Error: {1}", Environment.NewLine, GetErrorDetails(exception)));
                exception = exception.InnerException;
            } while (exception != null);

            System.Console.WriteLine(builder.ToString());
            // Exits explicitly with -1 so the calling process sees a failure code.
            System.Environment.Exit(-1);
        }

        private static string GetErrorDetails(Exception e)
        {
            var builder = new System.Text.StringBuilder();
            builder.AppendLine();
            builder.AppendLine(string.Format("Data: {0}", e.Data));
            builder.AppendLine(string.Format("HelpLink: {0}", e.HelpLink));
            builder.AppendLine(string.Format("InnerException: {0}", e.InnerException));
            builder.AppendLine(string.Format("Message: {0}", e.Message));
            builder.AppendLine(string.Format("Source: {0}", e.Source));
            builder.AppendLine(string.Format("TargetSite: {0}", e.TargetSite));
            builder.AppendLine("StackTrace:");
            builder.AppendLine(e.StackTrace);
            return builder.ToString();
        }
    }
}
