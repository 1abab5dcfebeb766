/*
 * Opens a SQL Server connection and reads the catalog's schema while being constructed, and
 * releases the connection through the Dispose(bool) override.
 */
using System;
using System.Data.SqlClient;
using ZALVITIA.Data;

namespace ZALVITIA.Console
{
    internal partial class SchemaReaderSqlServer : BaseSchemaReader
    {
        protected SqlConnection _sqlConnection;

        public SchemaReaderSqlServer(string connectionString, string catalogName)
            : base(connectionString, catalogName)
        {
            //  Connect.
            _sqlConnection = new SqlConnection(connectionString);
            _sqlConnection.Open();

            // If reading fails the caller never receives the object, so the connection is disposed
            // here before the exception is rethrown.
            try
            {
                Execute(catalogName);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_sqlConnection != null)
                {
                    _sqlConnection.Close();
                    _sqlConnection.Dispose();
                    // Clearing the field makes a second Dispose call skip the close.
                    _sqlConnection = null;
                }
            }
        }
    }
}
