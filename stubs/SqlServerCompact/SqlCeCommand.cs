// Stand-in for SQL Server Compact 4.0 (Windows only, not served): a command on a Compact file.
// The T-SQL forms that SQLite lacks are rewritten before the command runs, and a query of the
// catalog views is answered from the file's real tables (SqliteCatalog).
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : DbCommand
    {
        private readonly SqliteCommand _command = new SqliteCommand();
        private SqlCeConnection _connection;
        private SqlCeTransaction _transaction;

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return _command.CommandTimeout; }
            set { _command.CommandTimeout = value; }
        }

        public override CommandType CommandType { get; set; }

        public new SqlCeConnection Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set { _connection = (SqlCeConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _command.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _transaction; }
            set { _transaction = (SqlCeTransaction)value; }
        }

        public override void Cancel()
        {
            _command.Cancel();
        }

        public override int ExecuteNonQuery()
        {
            return Bind().ExecuteNonQuery();
        }

        public new SqlCeDataReader ExecuteReader()
        {
            return (SqlCeDataReader)ExecuteDbDataReader(CommandBehavior.Default);
        }

        public override object ExecuteScalar()
        {
            return Bind().ExecuteScalar();
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return _command.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return new SqlCeDataReader(Bind().ExecuteReader(behavior));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _command.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rewrites what Entity Framework's SQL Server generator writes and SQLite does not take:
        /// the dbo schema, TOP (n), INSERT and DELETE without INTO and FROM, scope_identity(),
        /// @@ROWCOUNT, and the line break between an INSERT and the SELECT of its key.
        /// </summary>
        private static string RewriteTransactSql(string sql)
        {
            sql = sql.Replace("[dbo].", "");
            sql = Regex.Replace(sql, @"^(\s*SELECT\s+)TOP\s*\((\d+)\)(.*)$", "$1$3 LIMIT $2", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"^(\s*)INSERT\s+\[", "$1INSERT INTO [", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"^(\s*)DELETE\s+\[", "$1DELETE FROM [", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"scope_identity\(\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"@@ROWCOUNT", "changes()", RegexOptions.IgnoreCase);
            if (Regex.IsMatch(sql, @"^\s*INSERT\s", RegexOptions.IgnoreCase))
            {
                sql = Regex.Replace(sql, @"\r?\n\s*SELECT\s", ";\nSELECT ", RegexOptions.IgnoreCase);
            }
            return sql;
        }

        private SqliteCommand Bind()
        {
            var sql = RewriteTransactSql(CommandText);
            if (SqliteCatalog.IsCatalogQuery(sql))
            {
                SqliteCatalog.Refresh(_connection.Inner, _connection.Database, true);
                sql = SqliteCatalog.Rewrite(sql);
            }
            _command.Connection = _connection.Inner;
            _command.Transaction = _transaction == null ? null : _transaction.Inner;
            _command.CommandText = sql;
            return _command;
        }
    }
}
