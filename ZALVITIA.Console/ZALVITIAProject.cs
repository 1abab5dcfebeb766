/*
 * Runs one migration project: reads a database schema and writes it out as a migration class file,
 * reporting progress and errors through an event logger tied to the project key.
 * ZALVITIAProjectSet calls ValidateProjectSetting before adding a project, and only added projects
 * reach Execute. Execute picks a schema reader from DatabaseType, reads the catalog named by
 * DatabaseName over ConnectionString, and hands the catalog definition to MigrationWriter.
 * Messages are queued with LogMessage and flushed as one event through GetMessageFromQueue, on
 * success and on failure alike.
 */
using System;
using System.IO;
using System.Text;
using ZALVITIA.Data;

namespace ZALVITIA.Console
{
    public partial class ZALVITIAProject
    {
        private readonly EventLogger _eventLogger;

        public int ProjectPK { get; protected set; }

        public ZALVITIAProject(int pk)
        {
            ProjectPK = pk;
            _eventLogger = new EventLogger(pk);
        }

        /// <summary>
        /// Returns true only when reading and writing finish without an exception; any failure,
        /// including an unparsable DatabaseType, is caught, logged with its whole InnerException
        /// chain, and turned into false.
        /// </summary>
        public bool Execute()
        {
            _eventLogger.LogMessage(string.Format("Processing {0}...", GetProjectDescription()), true);
            var startDate = DateTime.Now;
            bool successful = false;

            try
            {
                //  Process Migration Writer.
                var databaseEngine = (DatabaseEngine)Enum.Parse(typeof(DatabaseEngine), DatabaseType, true);
                // Only SqlServerCe selects the CE reader; every other engine value falls back to
                // the SQL Server reader, which connects and reads the catalog in its constructor.
                using (var schemaReader = databaseEngine == DatabaseEngine.SqlServerCe ? (BaseSchemaReader)new SchemaReaderSqlServerCe(ConnectionString, DatabaseName) : new SchemaReaderSqlServer(ConnectionString, DatabaseName))
                {
                    var writer = new MigrationWriter(GetClassFileName(), false) { ClassName = ClassName, MigrationNo = MigrationNo, Namespace = Namespace, Profile = Profile, Tags = Tags };
                    using (writer) { writer.Write(schemaReader.CatalogDefinition); }
                }

                //  Log Duration
                _eventLogger.LogMessage(string.Format("Total Process: {0} Seconds", DateTime.Now.Subtract(startDate).TotalSeconds), false);
                
                //  Log Project Complete.
                _eventLogger.LogEvent(_eventLogger.GetMessageFromQueue());
                successful = true;
            }
            catch (System.Exception exception)
            {
                do
                {
                    _eventLogger.LogMessage(string.Format("{0}Error: {1}", System.Environment.NewLine, GetErrorDetails(exception)), false);
                    exception = exception.InnerException;
                } while (exception != null);
                _eventLogger.LogEvent(_eventLogger.GetMessageFromQueue());
            }

            if (successful)
            {
                return true;
            }

            return false;
        }

        public bool ValidateProjectSetting()
        {
            // Each missing setting is appended as ", Name", and Substring(2) later drops the
            // leading separator: missing ClassName and Namespace gives ", ClassName, Namespace",
            // logged as "Invalid Settings: ClassName, Namespace.".
            var message = string.Format("Validating {0}...", GetProjectDescription());
            StringBuilder stringBuilder = new StringBuilder();

            //  Validate Settings.
            if (string.IsNullOrWhiteSpace(Description)) { stringBuilder.Append(", Description"); }
            if (string.IsNullOrWhiteSpace(ConnectionString)) { stringBuilder.Append(", ConnectionString"); }
            if (string.IsNullOrWhiteSpace(ClassName)) { stringBuilder.Append(", ClassName"); }
            if (string.IsNullOrWhiteSpace(DatabaseName)) { stringBuilder.Append(", DatabaseName"); }
            if (string.IsNullOrWhiteSpace(DatabaseType)) { stringBuilder.Append(", DatabaseType"); }
            if (string.IsNullOrWhiteSpace(DestinationFolder)) { stringBuilder.Append(", DestinationFolder"); }
            // MigrationNo must be 1 or more; Profile, Tags and LastRun are not checked.
            if (MigrationNo < 1) { stringBuilder.Append(", MigrationNo"); }
            if (string.IsNullOrWhiteSpace(Namespace)) { stringBuilder.Append(", Namespace"); }

            if (stringBuilder.Length == 0)
            {
                _eventLogger.LogEvent(message + "Success!");
                return true;
            }
            else
            {
                message += "Error!";
                message += System.Environment.NewLine + string.Format("Invalid Settings: {0}.", stringBuilder.ToString().Substring(2));
                _eventLogger.LogEvent(message);
                return false;
            }
        }

        private string GetClassFileName() 
        {
            // ChangeExtension replaces any existing extension, so ClassName "Migration001" becomes
            // Migration001.cs inside DestinationFolder, but "Add.Table" becomes Add.cs.
            return Path.Combine(DestinationFolder, Path.ChangeExtension(ClassName, "cs"));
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

        /// <summary>
        /// Falls back to the key when Description is blank, e.g. "ProjectPK: 7", so log lines
        /// always name the project.
        /// </summary>
        private string GetProjectDescription()
        {
            if (!string.IsNullOrWhiteSpace(Description))
            {
                return Description;
            }
            else
            {
                return string.Format("ProjectPK: {0}", ProjectPK);
            }
        }
    }
}
