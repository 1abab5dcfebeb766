/*
 * Holds one table metadata row; TableDefinition reads only its table name and type.
 */
namespace ZALVITIA.Console
{
    internal class TableSchema : BaseSchema
    {
        public string CatalogName { get; set; }

        public string SchemaName { get; set; }

        public string TableName { get; set; }

        public TableType TableType { get; set; }
    }
}
