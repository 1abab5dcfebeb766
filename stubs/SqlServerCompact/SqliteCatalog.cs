// PLACEHOLDER: to be written (see the SQL Server stand-in's brief).
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    internal static class SqliteCatalog
    {
        public static bool IsCatalogQuery(string sql) { return false; }

        public static void Refresh(SqliteConnection connection, string catalogName, bool compact) { }

        public static string Rewrite(string sql) { return sql; }
    }
}
