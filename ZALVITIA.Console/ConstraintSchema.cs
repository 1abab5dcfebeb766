/*
 * Holds one row of constraint metadata: the constraint's catalog, schema, table and name, then a
 * table column and a foreign-key column, each with an ordinal position. Rows that share a
 * constraint key are merged by TableDefinition.AddConstraint into one ConstraintDefinition.
 */
namespace ZALVITIA.Console
{
    internal class ConstraintSchema : BaseSchema
    {
        public string ConstraintCatalogName { get; set; }

        public string ConstraintSchemaName { get; set; }

        public string ConstraintTableName { get; set; }

        public string ConstraintName { get; set; }

        public ConstraintType ConstraintType { get; set; }

        public string TableCatalogName { get; set; }

        public string TableSchemaName { get; set; }

        public string TableTableName { get; set; }

        public int TableOrdinalPosition { get; set; }

        public string TableColumnName { get; set; }

        public string ForeignKeyCatalogName { get; set; }

        public string ForeignKeySchemaName { get; set; }

        public string ForeignKeyTableName { get; set; }

        public int ForeignKeyOrdinalPosition { get; set; }

        public string ForeignKeyColumnName { get; set; }
    }
}
