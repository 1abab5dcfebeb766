// Stand-in for SQL Server Compact 4.0 (Windows only, not served): a connection to a database
// file, which here is a SQLite database reached through Microsoft.Data.Sqlite.
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection
    {
        private readonly SqliteConnection _connection = new SqliteConnection();
        private string _connectionString = "";

        public SqlCeConnection()
        {
            _connection.StateChange += (sender, e) => OnStateChange(e);
        }

        public SqlCeConnection(string connectionString)
            : this()
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Inner
        {
            get { return _connection; }
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                _connectionString = value ?? "";
                // Only the Data Source reaches the SQLite connection string; other Compact
                // keywords such as Password or Max Database Size are ignored in this stub, while
                // Compact applies them.
                _connection.ConnectionString = _connectionString.Length == 0 ? "" : GetSqliteConnectionString(_connectionString, SqliteOpenMode.ReadWrite);
            }
        }

        /// <summary>
        /// Compact has no catalog of its own; the file's name stands for it.
        /// </summary>
        public override string Database
        {
            get { return Path.GetFileNameWithoutExtension(DataSource); }
        }

        public override string DataSource
        {
            get { return GetDatabasePath(_connectionString); }
        }

        public override string ServerVersion
        {
            get { return "4.0.8876.1"; }
        }

        public override ConnectionState State
        {
            get { return _connection.State; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return SqlCeProviderFactory.Instance; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("SQL Server Compact has one database per file.");
        }

        public override void Close()
        {
            _connection.Close();
        }

        public new SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand { Connection = this };
        }

        /// <summary>
        /// A missing file fails here, as Compact's own "database file cannot be found" does.
        /// </summary>
        public override void Open()
        {
            _connection.Open();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new SqlCeTransaction(this, _connection.BeginTransaction(isolationLevel == IsolationLevel.Unspecified ? IsolationLevel.Serializable : isolationLevel));
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _connection.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Data Source of a Compact connection string, with |DataDirectory| replaced by the
        /// AppDomain's "DataDirectory" data.
        /// </summary>
        internal static string GetDatabasePath(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            object dataSource;
            if (!builder.TryGetValue("Data Source", out dataSource))
            {
                throw new ArgumentException("The connection string has no Data Source.");
            }
            var path = (string)dataSource;
            const string token = "|DataDirectory|";
            if (path.StartsWith(token, StringComparison.OrdinalIgnoreCase))
            {
                var dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory;
                path = Path.Combine(dataDirectory, path.Substring(token.Length).TrimStart('/', '\\'));
            }
            return path;
        }

        /// <summary>
        /// Connections are not pooled, so that no handle outlives Close and a compacted file can
        /// replace the original.
        /// </summary>
        internal static string GetSqliteConnectionString(string connectionString, SqliteOpenMode mode)
        {
            return new SqliteConnectionStringBuilder
            {
                DataSource = GetDatabasePath(connectionString),
                Mode = mode,
                ForeignKeys = true,
                Pooling = false
            }.ToString();
        }
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        private readonly SqlCeConnection _connection;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction transaction)
        {
            _connection = connection;
            Inner = transaction;
        }

        internal SqliteTransaction Inner { get; private set; }

        public override IsolationLevel IsolationLevel
        {
            get { return Inner.IsolationLevel; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
        }

        public override void Commit()
        {
            Inner.Commit();
        }

        public override void Rollback()
        {
            Inner.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
