// Stand-in for SQL Server Compact 4.0 (Windows only, not served): the ADO.NET provider factory
// registered for invariant name System.Data.SqlServerCe.4.0.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        public override DbConnection CreateConnection()
        {
            return new SqlCeConnection();
        }
    }
}
