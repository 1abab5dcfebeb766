// Stand-in for SQL Server Compact 4.0 (Windows only, not served): creates and compacts a
// database file, which here is a SQLite database.
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string _connectionString;

        public SqlCeEngine(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Makes the empty database file.
        /// </summary>
        public void CreateDatabase()
        {
            using (var connection = new SqliteConnection(SqlCeConnection.GetSqliteConnectionString(_connectionString, SqliteOpenMode.ReadWriteCreate)))
            {
                connection.Open();
            }
        }

        /// <summary>
        /// Writes a compacted copy of the database to the Data Source of the given connection
        /// string; the original is left as it is.
        /// </summary>
        public void Compact(string destinationConnectionString)
        {
            using (var connection = new SqliteConnection(SqlCeConnection.GetSqliteConnectionString(_connectionString, SqliteOpenMode.ReadWrite)))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "VACUUM INTO @destination";
                    command.Parameters.AddWithValue("@destination", SqlCeConnection.GetDatabasePath(destinationConnectionString));
                    command.ExecuteNonQuery();
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
