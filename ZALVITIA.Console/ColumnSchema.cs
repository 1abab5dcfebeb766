/*
 * Holds one column's metadata row, filled through the inherited BaseSchema converters.
 * TableDefinition.AddColumn builds a key from catalog, schema, table, ordinal position and name,
 * and it throws on a repeated key.
 */
namespace ZALVITIA.Console
{
    internal class ColumnSchema : BaseSchema
    {
        public string CatalogName { get; set; }

        public string ColumnDefault { get; set; }

        public string ColumnName { get; set; }

        public ColumnType ColumnType { get; set; }

        public int CharacterMaximumLength { get; set; }

        public int CharacterOctetLength { get; set; }

        public string IsNullable { get; set; }

        public bool IsIdentity { get; set; }

        public byte NumericPrecision { get; set; }

        public short NumericPrecisionRadix { get; set; }

        public int NumericScale { get; set; }

        public int OrdinalPosition { get; set; }

        public string SchemaName { get; set; }

        public string TableName { get; set; }
    }
}
