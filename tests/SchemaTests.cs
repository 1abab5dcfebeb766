/*
 * Checks the generated FluentMigrator code and the settings tests against real databases.
 * SqlServerFixture starts sqlserver.exe once per test class with a temporary folder holding a Shop
 * database built by MakeShopDatabase, then reads its port. ConnectionString points at that port;
 * Run waits for a settings test's background result; WriteMigration saves a project and runs the
 * "Shop" project set, returning the written file. A Compact case runs the same schema from an .sdf
 * file.
 */
using System;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;
using ZALVITIA.Console;
using ZALVITIA.Data.Models;

namespace ZALVITIA.Tests
{
    /// <summary>
    /// The SQL Server stand-in on a free port, its databases in a temporary folder.
    /// </summary>
    public sealed class SqlServerFixture : IDisposable
    {
        private readonly Process _server;

        /// <summary>
        /// xUnit builds this once for the class and shares it with every test there.
        /// </summary>
        public SqlServerFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "sqlserver-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            SchemaTests.MakeShopDatabase(Path.Combine(Folder, "Shop.db"));
            // Port 0 asks for a free port; the server is started from the test output folder,
            // where sqlserver.exe sits.
            _server = Process.Start(new ProcessStartInfo("mono", string.Format("sqlserver.exe 0 \"{0}\"", Folder))
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            // ReadLine blocks until the server writes its first line, so tests start only once it
            // is listening; the text after the first colon is taken, so "port:51234" gives
            // "51234".
            Port = _server.StandardOutput.ReadLine().Split(':')[1];
        }

        public string Folder { get; private set; }

        public string Port { get; private set; }

        public void Dispose()
        {
            // The process is killed before the folder is deleted, so its files are no longer in
            // use.
            _server.Kill();
            Directory.Delete(Folder, true);
        }
    }

    public class SchemaTests : IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture _server;

        public SchemaTests(SqlServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// SqlCeEngine.CreateDatabase refuses an existing file, so each path must be new. The
        /// schema holds two unique constraints on Customer, one over (Region, Code); a foreign key
        /// and an index on Order; and a Visit key that references that composite unique pair rather
        /// than the primary key.
        /// </summary>
        internal static void MakeShopDatabase(string path)
        {
            var connectionString = "Data Source=" + path;
            using (var engine = new SqlCeEngine(connectionString))
            {
                engine.CreateDatabase();
            }
            using (var connection = new SqlCeConnection(connectionString))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = @"
                    CREATE TABLE Customer (CustomerId INTEGER PRIMARY KEY AUTOINCREMENT, Name NVARCHAR(50) NOT NULL, Email NVARCHAR(100) NULL,
                        Region NVARCHAR(10) NULL, Code CHAR(5) NULL,
                        CONSTRAINT UQ_Customer_Email UNIQUE (Email), CONSTRAINT UQ_Customer_Region_Code UNIQUE (Region, Code));
                    CREATE TABLE [Order] (OrderId INTEGER PRIMARY KEY AUTOINCREMENT, CustomerId INT NOT NULL, Total DECIMAL(18,2) NOT NULL,
                        PlacedOn DATETIME NULL, Paid BIT NOT NULL,
                        CONSTRAINT FK_Order_Customer FOREIGN KEY (CustomerId) REFERENCES Customer(CustomerId));
                    CREATE INDEX IX_Order_PlacedOn ON [Order] (PlacedOn);
                    CREATE TABLE Visit (VisitId INTEGER PRIMARY KEY AUTOINCREMENT, Region NVARCHAR(10) NOT NULL, Code CHAR(5) NOT NULL, Rating FLOAT NULL, Photo BLOB NULL,
                        CONSTRAINT FK_Visit_Customer FOREIGN KEY (Region, Code) REFERENCES Customer(Region, Code));";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The handler is attached before starting so the completion cannot be missed; the wait
        /// fails the test after 60 seconds, and the result is whatever the worker put in e.Result.
        /// </summary>
        internal static TestResult Run(BaseSettingsTest test, Project project)
        {
            using (var done = new ManualResetEventSlim())
            {
                TestResult result = null;
                test.RunWorkerCompleted += (sender, e) => { result = (TestResult)e.Result; done.Set(); };
                test.RunWorkerAsync(project);
                Assert.True(done.Wait(60000));
                return result;
            }
        }

        /// <summary>
        /// Fills the fields every case shares and saves, then runs the project set named "Shop";
        /// the failing-project test relies on every saved "Shop" project taking part.
        /// </summary>
        private static string WriteMigration(Store store, Project project)
        {
            project.Description = "Shop";
            project.DatabaseName = "Shop";
            project.DestinationFolder = store.Folder;
            project.ClassName = "ShopSchema";
            project.Namespace = "Shop.Migrations";
            project.MigrationNo = 3;
            store.Save(project);

            new ZALVITIAProjectSet("Shop").Execute();

            // Line endings are made \n so the expected text below can use \n everywhere.
            return File.ReadAllText(Path.Combine(store.Folder, "ShopSchema.cs")).Replace("\r\n", "\n");
        }

        private string ConnectionString(string database)
        {
            // Every catalog is reached on the fixture's port with the sa login; "Nowhere" is a
            // catalog the server does not have.
            return string.Format("Data Source=127.0.0.1,{0};Initial Catalog={1};User ID=sa;Password=x", _server.Port, database);
        }

        [Fact]
        public void WritesTheMigrationOfASqlServerDatabase()
        {
            using (var store = new Store())
            {
                // Profile and Tags are set here so their attributes appear; "a, b" is split and
                // trimmed into Tags("a", "b").
                var code = WriteMigration(store, new Project { ConnectionString = ConnectionString("Shop"), DatabaseTypeFK = 1, Profile = "Dev", Tags = "a, b" });

                Assert.Contains("namespace Shop.Migrations\n{\n\t[Migration(3)]\n\t[Profile(\"Dev\")]\n\t[Tags(\"a\", \"b\")]\n\tpublic class ShopSchema : FluentMigrator.Migration", code);
                // NVARCHAR(50) becomes AsString(50), CHAR(5) becomes AsFixedLengthAnsiString(5),
                // and the AUTOINCREMENT key becomes Identity().
                Assert.Contains("\t\t\tCreate.Table(\"Customer\").InSchema(\"dbo\")\n"
                    + "\t\t\t\t.WithColumn(\"CustomerId\").AsInt32().Identity().NotNullable().PrimaryKey()\n"
                    + "\t\t\t\t.WithColumn(\"Name\").AsString(50).NotNullable()\n"
                    + "\t\t\t\t.WithColumn(\"Email\").AsString(100).Nullable()\n"
                    + "\t\t\t\t.WithColumn(\"Region\").AsString(10).Nullable()\n"
                    + "\t\t\t\t.WithColumn(\"Code\").AsFixedLengthAnsiString(5).Nullable();\n", code);
                Assert.Contains("\t\t\t\t.WithColumn(\"Total\").AsDecimal(18,2).NotNullable()\n"
                    + "\t\t\t\t.WithColumn(\"PlacedOn\").AsDateTime().Nullable()\n"
                    + "\t\t\t\t.WithColumn(\"Paid\").AsBoolean().NotNullable();\n", code);
                Assert.Contains("\t\t\tCreate.ForeignKey(\"FK_Order_Customer\")\n"
                    + "\t\t\t\t.FromTable(\"Order\").InSchema(\"dbo\").ForeignColumns(\"CustomerId\")\n"
                    + "\t\t\t\t.ToTable(\"Customer\").InSchema(\"dbo\").PrimaryColumns(\"CustomerId\");\n", code);
                // FLOAT maps to AsDouble and BLOB to AsBinary(Int32.MaxValue).
                Assert.Contains("\t\t\t\t.WithColumn(\"Rating\").AsDouble().Nullable()\n\t\t\t\t.WithColumn(\"Photo\").AsBinary(Int32.MaxValue).Nullable();\n", code);
                Assert.Contains("\t\t\tCreate.ForeignKey(\"FK_Visit_Customer\")\n"
                    + "\t\t\t\t.FromTable(\"Visit\").InSchema(\"dbo\").ForeignColumns(\"Region\", \"Code\")\n"
                    + "\t\t\t\t.ToTable(\"Customer\").InSchema(\"dbo\").PrimaryColumns(\"Region\", \"Code\");\n", code);
                // Visit's key needs Customer's (Region, Code) unique constraint, so Up creates
                // unique constraints before foreign keys and Down removes them after.
                Assert.True(code.IndexOf("Create.UniqueConstraint(") < code.IndexOf("Create.ForeignKey("));
                Assert.True(code.IndexOf("Delete.ForeignKey(") < code.IndexOf("Delete.UniqueConstraint("));
                Assert.Contains("\t\t\tCreate.UniqueConstraint(\"UQ_Customer_Email\")\n\t\t\t\t.OnTable(\"Customer\").WithSchema(\"dbo\")\n\t\t\t\t.Column(\"Email\");\n", code);
                // A composite unique constraint lists its columns as one comma-joined string.
                Assert.Contains("\t\t\t\t.Columns(\"Region,Code\".Split(','));\n", code);
                Assert.Contains("\t\t\tCreate.Index(\"IX_Order_PlacedOn\")\n\t\t\t\t.OnTable(\"Order\").InSchema(\"dbo\")\n"
                    + "\t\t\t\t.OnColumn(\"PlacedOn\").Ascending()\n\t\t\t\t.WithOptions()\n\t\t\t\t.NonClustered();\n", code);
                // The dbo schema is used but never created.
                Assert.DoesNotContain("Create.Schema(", code);
                Assert.Contains("\t\t\tDelete.UniqueConstraint(\"UQ_Customer_Email\").FromTable(\"Customer\").InSchema(\"dbo\");\n", code);
                Assert.Contains("\t\t\tDelete.ForeignKey(\"FK_Order_Customer\").OnTable(\"Order\").InSchema(\"dbo\");\n", code);
                Assert.Contains("\t\t\tDelete.Table(\"Customer\").InSchema(\"dbo\");\n\t\t\tDelete.Table(\"Order\").InSchema(\"dbo\");\n", code);
            }
        }

        [Fact]
        public void AProjectThatFailsIsLoggedAndTheNextStillRuns()
        {
            using (var store = new Store())
            {
                store.Save(new Project { Description = "Shop", ConnectionString = ConnectionString("Nowhere"), DatabaseName = "Nowhere", DatabaseTypeFK = 1, DestinationFolder = store.Folder, ClassName = "Lost", Namespace = "Shop", MigrationNo = 1 });
                var output = ConsoleTests.Capture(() => WriteMigration(store, new Project { ConnectionString = ConnectionString("Shop"), DatabaseTypeFK = 1 }));

                // The first project points at the catalog Nowhere; its error is printed, no
                // Lost.cs appears, and ShopSchema.cs must still be written or WriteMigration
                // throws.
                Assert.Contains("Message: Cannot open database \"Nowhere\" requested by the login.", output);
                Assert.False(File.Exists(Path.Combine(store.Folder, "Lost.cs")));
            }
        }

        [Fact]
        public void DatabaseSettingsTestConnectsOrReportsTheServersMessage()
        {
            using (var store = new Store())
            {
                var result = Run(new TestDatabaseSettings(), new Project { ConnectionString = ConnectionString("Shop"), DatabaseTypeFK = 1 });
                Assert.Equal(TestStatus.Passed, result.Status);

                // A failure carries the server's own message in Summary.
                result = Run(new TestDatabaseSettings(), new Project { ConnectionString = ConnectionString("Nowhere"), DatabaseTypeFK = 1 });
                Assert.Equal(TestStatus.Failed, result.Status);
                Assert.Contains("Cannot open database \"Nowhere\" requested by the login. The login failed.", result.Summary);
            }
        }

        [Fact]
        public void WritesTheMigrationOfACompactDatabase()
        {
            using (var store = new Store())
            {
                using (var db = new zalvitiaEntities())
                {
                    // This row gets key 2 after the seeded type, matching DatabaseTypeFK below.
                    db.DatabaseTypes.Add(new DatabaseType { Description = "SQL Server Compact", SchemaReader = "SqlServerCe" });
                    db.SaveChanges();
                }
                var file = Path.Combine(store.Folder, "Shop.sdf");
                MakeShopDatabase(file);
                var project = new Project { ConnectionString = "Data Source=" + file, DatabaseTypeFK = 2 };

                // The settings test must pass on the file before the migration is written from it.
                Assert.Equal(TestStatus.Passed, Run(new TestDatabaseSettings(), project).Status);
                var code = WriteMigration(store, project);

                // Compact has no schemas, so every InSchema argument is empty.
                Assert.Contains("\t\t\tCreate.Table(\"Customer\").InSchema(\"\")\n\t\t\t\t.WithColumn(\"CustomerId\").AsInt32().Identity().NotNullable().PrimaryKey()\n", code);
                Assert.Contains("\t\t\tCreate.Table(\"Order\").InSchema(\"\")\n", code);
                Assert.Contains("\t\t\tCreate.ForeignKey(\"FK_Order_Customer\")\n"
                    + "\t\t\t\t.FromTable(\"Order\").InSchema(\"\").ForeignColumns(\"CustomerId\")\n"
                    + "\t\t\t\t.ToTable(\"Customer\").InSchema(\"\").PrimaryColumns(\"CustomerId\");\n", code);
                Assert.Contains("\t\t\tCreate.Index(\"IX_Order_PlacedOn\")\n\t\t\t\t.OnTable(\"Order\").InSchema(\"\")\n", code);
            }
        }
    }
}
