// Stand-in for EntityFramework.SqlServerCompact (not served): Entity Framework 6's provider for
// invariant name System.Data.SqlServerCe.4.0. Compact speaks SQL Server's dialect, so the SQL
// comes from EF's own SqlProviderServices and runs on SqlCeCommand, which rewrites what SQLite
// lacks.
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.SqlServer;
using System.Data.SqlServerCe;

namespace System.Data.Entity.SqlServerCompact
{
    public sealed class SqlCeProviderServices : DbProviderServices
    {
        public static readonly SqlCeProviderServices Instance = new SqlCeProviderServices();

        private const string SqlServerManifestToken = "2008";

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return new SqlCeCommandDefinition(SqlProviderServices.Instance.CreateCommandDefinition(providerManifest, commandTree));
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return SqlProviderServices.Instance.GetProviderManifest(SqlServerManifestToken);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return "4.0";
        }

        /// <summary>
        /// Each command is the SQL Server command's text and parameters on a SqlCeCommand.
        /// </summary>
        private sealed class SqlCeCommandDefinition : DbCommandDefinition
        {
            private readonly DbCommandDefinition _definition;

            public SqlCeCommandDefinition(DbCommandDefinition definition)
            {
                _definition = definition;
            }

            public override DbCommand CreateCommand()
            {
                using (var source = _definition.CreateCommand())
                {
                    var command = new SqlCeCommand { CommandText = source.CommandText, CommandType = source.CommandType };
                    foreach (DbParameter sourceParameter in source.Parameters)
                    {
                        var parameter = command.CreateParameter();
                        parameter.ParameterName = sourceParameter.ParameterName;
                        parameter.DbType = sourceParameter.DbType;
                        parameter.Direction = sourceParameter.Direction;
                        parameter.Value = sourceParameter.Value;
                        command.Parameters.Add(parameter);
                    }
                    return command;
                }
            }
        }
    }
}
