/*
 * Maintains a SQL Server Compact database named by a configured connection string. CreateDatabase
 * makes the .sdf file only when it is absent, and MigrateUp applies the FluentMigrator migrations
 * compiled into this assembly. CompactDatabase rewrites the file into a sibling ".tmp" copy and
 * then swaps that copy into place. Each method looks up its own connection string, so they share
 * no state.
 */
using FluentMigrator.Runner;
using FluentMigrator.Runner.Announcers;
using FluentMigrator.Runner.Initialization;
using FluentMigrator.Runner.Processors;
using FluentMigrator.Runner.Processors.SqlServer;
using System;
using System.Configuration;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;
using System.Data.SqlClient;
using ZALVITIA.Common;

namespace ZALVITIA.Migration
{
    public class DbManager
    {
        public static void CompactDatabase(string connectionName)
        {
            // An unknown connection name gives null here, and the next line then throws.
            ConnectionStringSettings connectionString = ConfigurationManager.ConnectionStrings[connectionName];
            var builder = new SqlConnectionStringBuilder { ConnectionString = connectionString.ConnectionString };
            // Resolves the file path, for example "|DataDirectory|\App.sdf" becomes CommonDataPath
            // + "\App.sdf".
            string originalDatabase = builder.DataSource.Replace("|DataDirectory|", AssemblyInfoHelper.CommonDataPath);
            // Every ".sdf" in the string is rewritten, so compaction writes to "App.sdf.tmp" next
            // to the original.
            string modifiedConnectionString = connectionString.ConnectionString.Replace(".sdf", ".sdf.tmp");
            string compactedDatabase = originalDatabase + ".tmp";

            // Clears a leftover temp file from an earlier run so the compaction target path is
            // free.
            if (File.Exists(compactedDatabase))
                File.Delete(compactedDatabase);

            using (SqlCeEngine engine = new SqlCeEngine(connectionString.ConnectionString))
            {
                engine.Compact(modifiedConnectionString);
            }

            // The original is deleted only after Compact returns, so a failed compaction leaves it
            // in place.
            File.Delete(originalDatabase);
            File.Move(compactedDatabase, originalDatabase);
        }

        public static void CreateDatabase(string connectionName)
        {
            var connectionString = ConfigurationManager.ConnectionStrings[connectionName];
            var builder = new SqlConnectionStringBuilder { ConnectionString = connectionString.ConnectionString };
            // An existing file is left untouched, which makes this call safe to repeat at startup.
            if (File.Exists(builder.DataSource.Replace("|DataDirectory|", AssemblyInfoHelper.CommonDataPath)))
                return;
            using (SqlCeEngine engine = new SqlCeEngine(connectionString.ConnectionString))
            {   
                engine.CreateDatabase();    
            }
        }

        public static void MigrateUp(string connectionName)
        {
            var connectionString = ConfigurationManager.ConnectionStrings[connectionName];
            // The empty writer discards all announcer output, so ShowSql has no visible effect.
            var announcer = new TextWriterAnnouncer(s => { }) { ShowSql = true };
            // Migrations are found by scanning this assembly, which is where Step1 lives.
            var assembly = Assembly.GetExecutingAssembly();
            var migrationContext = new RunnerContext(announcer);
            var options = new ProcessorOptions
            {
                PreviewOnly = false,
                Timeout = 60
            };
            
            var processorFactory = new SqlServerCeProcessorFactory();
            // Disposing the processor closes its connection, so the file is not left locked.
            using (var processor = processorFactory.Create(connectionString.ConnectionString, announcer, options))
            {
                var runner = new MigrationRunner(assembly, migrationContext, processor);
                // Runs every migration in the assembly that the database has not yet recorded as
                // applied.
                runner.MigrateUp(true);
            }
        }
    }
}
