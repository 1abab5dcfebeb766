// Stand-in for FluentMigrator 1.x's runner API, which DbManager.MigrateUp calls (FluentMigrator
// 8.0.1 is served, without these types). It hands on to FluentMigrator 8.0.1's runner and its
// SQLite processor, on the file of the SQL Server Compact stand-in.
extern alias fm8;

using System;
using System.Reflection;
using FluentMigrator.Runner.Announcers;
using FluentMigrator.Runner.Initialization;
using FluentMigrator.Runner.Processors;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;

namespace FluentMigrator.Runner.Announcers
{
    /// <summary>
    /// Takes the runner's messages; FluentMigrator 8.0.1 logs through its own loggers instead,
    /// so nothing is written to it.
    /// </summary>
    public class TextWriterAnnouncer
    {
        public TextWriterAnnouncer(Action<string> write)
        {
        }

        public bool ShowSql { get; set; }
    }
}

namespace FluentMigrator.Runner.Initialization
{
    public class RunnerContext
    {
        public RunnerContext(TextWriterAnnouncer announcer)
        {
        }
    }
}

namespace FluentMigrator.Runner.Processors
{
    public class ProcessorOptions
    {
        public bool PreviewOnly { get; set; }

        /// <summary>
        /// Seconds.
        /// </summary>
        public int Timeout { get; set; }
    }
}

namespace FluentMigrator.Runner.Processors.SqlServer
{
    /// <summary>
    /// A Compact database is a SQLite file in this stand-in, so the processor is SQLite's.
    /// </summary>
    public class SqlServerCeProcessorFactory
    {
        public SqlServerCeProcessor Create(string connectionString, TextWriterAnnouncer announcer, ProcessorOptions options)
        {
            var sqliteConnectionString = new SqliteConnectionStringBuilder
            {
                DataSource = new System.Data.SqlServerCe.SqlCeConnection(connectionString).DataSource,
                ForeignKeys = true,
                Pooling = false
            }.ToString();
            return new SqlServerCeProcessor(sqliteConnectionString, options);
        }
    }

    /// <summary>
    /// Holds no connection: the 8.0.1 runner opens and closes its own within MigrateUp.
    /// </summary>
    public class SqlServerCeProcessor : IDisposable
    {
        internal SqlServerCeProcessor(string connectionString, ProcessorOptions options)
        {
            ConnectionString = connectionString;
            Options = options;
        }

        internal string ConnectionString { get; private set; }

        internal ProcessorOptions Options { get; private set; }

        public void Dispose()
        {
        }
    }
}

namespace FluentMigrator.Runner
{
    using fm8::FluentMigrator.Runner;
    using FluentMigrator.Runner.Processors.SqlServer;

    public class MigrationRunner
    {
        private readonly Assembly _assembly;
        private readonly SqlServerCeProcessor _processor;

        public MigrationRunner(Assembly assembly, RunnerContext context, SqlServerCeProcessor processor)
        {
            _assembly = assembly;
            _processor = processor;
        }

        /// <summary>
        /// Applies the assembly's migrations above the version that the database records.
        /// </summary>
        public void MigrateUp(bool useAutomaticTransactionManagement)
        {
            var services = fm8::Microsoft.Extensions.DependencyInjection.FluentMigratorServiceCollectionExtensions.AddFluentMigratorCore(new ServiceCollection());
            fm8::Microsoft.Extensions.DependencyInjection.FluentMigratorServiceCollectionExtensions.ConfigureRunner(services, rb =>
                rb.AddSQLite().WithGlobalConnectionString(_processor.ConnectionString).ScanIn(_assembly).For.Migrations());
            services.Configure<fm8::FluentMigrator.Runner.Processors.ProcessorOptions>(o =>
            {
                o.PreviewOnly = _processor.Options.PreviewOnly;
                o.Timeout = TimeSpan.FromSeconds(_processor.Options.Timeout);
            });
            using (var serviceProvider = services.BuildServiceProvider(false))
            using (var scope = serviceProvider.CreateScope())
            {
                var runner = (fm8::FluentMigrator.Runner.MigrationRunner)scope.ServiceProvider.GetRequiredService<fm8::FluentMigrator.Runner.IMigrationRunner>();
                runner.MigrateUp(useAutomaticTransactionManagement);
            }
        }
    }
}
