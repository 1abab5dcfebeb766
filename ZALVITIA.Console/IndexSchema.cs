/*
 * Holds one column row of index metadata. TableDefinition.AddIndex merges rows with the same
 * catalog, schema, table and index name into one IndexDefinition, with OrdinalPosition,
 * IsDescending and IsIncluded describing each column.
 */
namespace ZALVITIA.Console
{
    internal class IndexSchema : BaseSchema
    {
        public string CatalogName { get; set; }

        public string SchemaName { get; set; }

        public string TableName { get; set; }

        public string IndexName { get; set; }

        public IndexType IndexType { get; set; }

        public bool IsConstraint { get; set; }

        public bool IsPrimaryKey { get; set; }

        public bool IsUnique { get; set; }

        public string ColumnName { get; set; }

        public int OrdinalPosition { get; set; }

        public bool IsDescending { get; set; }

        public bool IsIncluded { get; set; }
    }
}
