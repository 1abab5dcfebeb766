/*
 * Reads a SQL Server database's schema through the shared `_sqlConnection` in four passes:
 * columns, constraints, indexes and tables. Each pass either runs one ordered query or asks the
 * connection for a schema collection, then walks the result row by row. Every row becomes a
 * column, constraint, index or table schema object, built with the `BaseSchema` converters, and
 * goes to the matching `ProcessSchema...` method before the next row is read. None of the passes
 * opens or closes the connection, so it must already be open when any of them is called.
 */
using System.Data;
using System.Data.SqlClient;
using ZALVITIA.Data;

namespace ZALVITIA.Console
{
    internal partial class SchemaReaderSqlServer
    {
        #region Columns

        /// <summary>
        /// Reads every column of every table in the connected database. Rows are ordered by table
        /// and ordinal position, so ProcessSchemaColumn receives each table's columns in declared
        /// order.
        /// </summary>
        protected override void ProcessSchemaColumns()
        {
            //  Get all Column information.
            using (var command = _sqlConnection.CreateCommand())
            {
                // The command is plain SQL text with no parameters, so it runs exactly as written
                // and reads only the INFORMATION_SCHEMA views the connection's login can see.
                command.CommandType = CommandType.Text;
                // COLUMNPROPERTY needs an object id, built here from "schema.table". If OBJECT_ID
                // cannot resolve that name, IsIdentity comes back null.
                command.CommandText = @"
                    SELECT
                         c.TABLE_CATALOG AS CatalogName
                        ,c.TABLE_SCHEMA AS SchemaName
                        ,c.TABLE_NAME AS TableName
                        ,c.COLUMN_NAME AS ColumnName
                        ,c.ORDINAL_POSITION AS OrdinalPosition
                        ,c.COLUMN_DEFAULT AS ColumnDefault
                        ,c.IS_NULLABLE AS IsNullable
                        ,c.DATA_TYPE AS ColumnType
                        ,c.CHARACTER_MAXIMUM_LENGTH AS CharacterMaximumLength
                        ,c.CHARACTER_OCTET_LENGTH AS CharacterOctetLength
                        ,c.NUMERIC_PRECISION AS NumericPosition
                        ,c.NUMERIC_PRECISION_RADIX AS NumericPrecisionRadix
                        ,c.NUMERIC_SCALE AS NumericScale
                        ,CAST(COLUMNPROPERTY(OBJECT_ID(c.TABLE_SCHEMA + '.' + c.TABLE_NAME), c.COLUMN_NAME, 'ISIDENTITY') AS BIT) AS IsIdentity
                    FROM
                        INFORMATION_SCHEMA.COLUMNS c
                    ORDER BY
                         c.TABLE_CATALOG
                        ,c.TABLE_SCHEMA
                        ,c.TABLE_NAME
                        ,c.ORDINAL_POSITION
                    ";
                // `ExecuteReader` needs an open connection. The reader and command are disposed by
                // their using blocks, but the connection is left open for the other passes.
                using (var sqlDataReader = command.ExecuteReader())
                {
                    // `Read` moves one row at a time and returns false after the last one. A
                    // database with no columns never enters the loop, so `ProcessSchemaColumn` is
                    // not called.
                    while (sqlDataReader.Read())
                    {
                        // Fields are read by position, so these indexes must match the SELECT list
                        // order. Adding or moving a selected column means renumbering here.
                        var columnSchema = new ColumnSchema()
                        {
                            CatalogName = BaseSchema.ConvertToString(sqlDataReader[0]),
                            SchemaName = BaseSchema.ConvertToString(sqlDataReader[1]),
                            TableName = BaseSchema.ConvertToString(sqlDataReader[2]),
                            ColumnName = BaseSchema.ConvertToString(sqlDataReader[3]),
                            OrdinalPosition = BaseSchema.ConvertToInt32(sqlDataReader[4]),
                            ColumnDefault = BaseSchema.ConvertToString(sqlDataReader[5]),
                            IsNullable = BaseSchema.ConvertToString(sqlDataReader[6]),
                            ColumnType = BaseSchema.ConvertToColumnType(sqlDataReader[7]),
                            CharacterMaximumLength = BaseSchema.ConvertToInt32(sqlDataReader[8]),
                            CharacterOctetLength = BaseSchema.ConvertToInt32(sqlDataReader[9]),
                            NumericPrecision = BaseSchema.ConvertToByte(sqlDataReader[10]),
                            NumericPrecisionRadix = BaseSchema.ConvertToInt16(sqlDataReader[11]),
                            NumericScale = BaseSchema.ConvertToInt32(sqlDataReader[12]),
                            IsIdentity = BaseSchema.ConvertToBoolean(sqlDataReader[13]),
                        };
                        // Each column is handed on while the reader is still open. A table with
                        // three columns therefore produces three calls in ordinal order 1, 2, 3
                        // before the next table's first call.
                        ProcessSchemaColumn(columnSchema);
                    }
                    // Returning inside the using blocks still disposes the reader first and then
                    // the command.
                    return;
                }
            }
        }

        #endregion Columns


        #region Constraints

        /// <summary>
        /// Returns one row per constraint column. Foreign keys also get the referenced key column
        /// through the referential constraint. For other constraint types the outer joins leave the
        /// foreign key fields null.
        /// </summary>
        protected override void ProcessSchemaConstraints()
        {
            //  Get all Constraint information.
            using (var command = _sqlConnection.CreateCommand())
            {
                // The query is fixed text with no parameters. It joins each constraint to its key
                // columns and, for foreign keys, to the key columns of the unique or primary key
                // it references.
                command.CommandType = CommandType.Text;
                // Within each table, primary keys sort first, then foreign keys, then unique
                // constraints, then anything else. Columns within a constraint follow their
                // ordinal position. Only constraints with key columns appear, because of the inner
                // join.
                command.CommandText = @"
                    SELECT
                         tc.CONSTRAINT_CATALOG AS ConstraintCatalogName
                        ,tc.CONSTRAINT_SCHEMA AS ConstraintSchemaName
                        ,tc.CONSTRAINT_NAME AS ConstraintName
                        ,tc.TABLE_NAME AS ConstraintTableName
                        ,tc.CONSTRAINT_TYPE AS ConstraintType
                        ,kcu.TABLE_CATALOG AS TableCatalogName
                        ,kcu.TABLE_SCHEMA AS TableSchemaName
                        ,kcu.TABLE_NAME AS TableTableName
                        ,kcu.ORDINAL_POSITION AS TableOrdinalPosition
                        ,kcu.COLUMN_NAME AS TableColumnName
                        ,fkcu.TABLE_CATALOG AS ForeignKeyCatalogName
                        ,fkcu.TABLE_SCHEMA AS ForeignKeySchemaName
                        ,fkcu.TABLE_NAME AS ForeignKeyTableName
                        ,fkcu.ORDINAL_POSITION AS ForeignKeyOrdinalPosition
                        ,fkcu.COLUMN_NAME AS ForeignKeyColumnName
                    FROM
                        INFORMATION_SCHEMA.TABLE_CONSTRAINTS AS tc
                        INNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE AS kcu
                            ON tc.CONSTRAINT_CATALOG = kcu.CONSTRAINT_CATALOG
                                AND tc.CONSTRAINT_SCHEMA = kcu.CONSTRAINT_SCHEMA
                                AND tc.CONSTRAINT_NAME = kcu.CONSTRAINT_NAME
                        LEFT OUTER JOIN INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS AS rc
                            ON tc.CONSTRAINT_CATALOG = rc.CONSTRAINT_CATALOG
                                AND tc.CONSTRAINT_SCHEMA = rc.CONSTRAINT_SCHEMA
                                AND tc.CONSTRAINT_NAME = rc.CONSTRAINT_NAME
                        LEFT OUTER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE AS fkcu
                            ON rc.UNIQUE_CONSTRAINT_CATALOG = fkcu.CONSTRAINT_CATALOG
                                AND rc.UNIQUE_CONSTRAINT_SCHEMA = fkcu.CONSTRAINT_SCHEMA
                                AND rc.UNIQUE_CONSTRAINT_NAME = fkcu.CONSTRAINT_NAME
                                AND kcu.ORDINAL_POSITION = fkcu.ORDINAL_POSITION
                    ORDER BY
                         tc.CONSTRAINT_CATALOG
                        ,tc.CONSTRAINT_SCHEMA
                        ,tc.TABLE_NAME
                        ,CASE tc.CONSTRAINT_TYPE
                            WHEN 'PRIMARY KEY' THEN 1
                            WHEN 'FOREIGN KEY' THEN 2
                            WHEN 'UNIQUE' THEN 3
                            ELSE 9
                        END
                        ,tc.CONSTRAINT_NAME
                        ,kcu.ORDINAL_POSITION
                        ,fkcu.ORDINAL_POSITION
                    ";
                // The reader is disposed when the block ends; the connection stays open for the
                // next pass.
                using (var sqlDataReader = command.ExecuteReader())
                {
                    // A constraint over several columns yields several rows. Take a foreign key on
                    // (A, B) referencing a key on (X, Y): the ordinal join gives row 1 as A→X and
                    // row 2 as B→Y, and both rows carry the same constraint name.
                    while (sqlDataReader.Read())
                    {
                        // Columns 10 to 14 are DBNull for constraints that are not foreign keys,
                        // so the converters receive DBNull for them.
                        var constraintSchema = new ConstraintSchema()
                        {
                            ConstraintCatalogName = BaseSchema.ConvertToString(sqlDataReader[0]),
                            ConstraintSchemaName = BaseSchema.ConvertToString(sqlDataReader[1]),
                            ConstraintName = BaseSchema.ConvertToString(sqlDataReader[2]),
                            ConstraintTableName = BaseSchema.ConvertToString(sqlDataReader[3]),
                            ConstraintType = BaseSchema.ConvertToConstraintType(sqlDataReader[4]),
                            TableCatalogName = BaseSchema.ConvertToString(sqlDataReader[5]),
                            TableSchemaName = BaseSchema.ConvertToString(sqlDataReader[6]),
                            TableTableName = BaseSchema.ConvertToString(sqlDataReader[7]),
                            TableOrdinalPosition = BaseSchema.ConvertToInt32(sqlDataReader[8]),
                            TableColumnName = BaseSchema.ConvertToString(sqlDataReader[9]),
                            ForeignKeyCatalogName = BaseSchema.ConvertToString(sqlDataReader[10]),
                            ForeignKeySchemaName = BaseSchema.ConvertToString(sqlDataReader[11]),
                            ForeignKeyTableName = BaseSchema.ConvertToString(sqlDataReader[12]),
                            ForeignKeyOrdinalPosition = BaseSchema.ConvertToInt32(sqlDataReader[13]),
                            ForeignKeyColumnName = BaseSchema.ConvertToString(sqlDataReader[14])
                        };
                        // Rows arrive grouped by table and then by constraint. Consecutive rows
                        // with the same `ConstraintName` belong to one constraint, and a
                        // multi-column constraint is delivered as several calls.
                        ProcessSchemaConstraint(constraintSchema);
                    }
                    // Leaving through return disposes the reader and command just as falling out
                    // of the blocks would.
                    return;
                }
            }
        }

        #endregion Constraints


        #region Indexes

        /// <summary>
        /// Reads indexes on user tables only (type 'U'), one row per index column, including
        /// included columns. Included columns have key_ordinal 0, so they sort ahead of the key
        /// columns of the same index.
        /// </summary>
        protected override void ProcessSchemaIndexes()
        {
            //  Get all Index information.
            using (var command = _sqlConnection.CreateCommand())
            {
                // This is unparameterised SQL text over the sys catalog views. The inner joins
                // keep only indexes that have rows in `sys.index_columns`, each joined to its
                // column name.
                command.CommandType = CommandType.Text;
                // The sys catalog views cover only the current database, so DB_NAME() supplies the
                // catalog name.
                command.CommandText = @"
                    SELECT
                        DB_NAME() AS CatalogName
                       ,SCHEMA_NAME(o.schema_id) AS SchemaName
                       ,o.name AS TableName
                       ,i.name AS IndexName
                       ,i.type_desc AS IndexType
                       ,i.is_unique_constraint AS IsConstraint
                       ,i.is_primary_key AS IsPrimaryKey
                       ,i.is_unique AS IsUnique
                       ,ac.name AS ColumnName
                       ,ic.key_ordinal AS OrdinalPosition
                       ,ic.is_descending_key AS IsDescending
                       ,ic.is_included_column AS IsIncluded
                    FROM
                        sys.indexes i
                        JOIN sys.objects o
                            ON i.object_id = o.object_id
                        JOIN sys.index_columns ic
                            ON i.object_id = ic.object_id
                               AND i.index_id = ic.index_id
                        JOIN sys.all_columns ac
                            ON i.object_id = ac.object_id
                               AND ic.column_id = ac.column_id
                    WHERE
                        o.type = 'U'
                    ORDER BY
                        DB_NAME()
                       ,SCHEMA_NAME(o.schema_id)
                       ,o.name
                       ,i.name
                       ,ic.key_ordinal
                    ";
                // Positions 5 to 7 and 10 to 11 are bit columns read as booleans.
                using (var sqlDataReader = command.ExecuteReader())
                {
                    // Each row is one column of one index. An index over two key columns plus one
                    // included column gives three rows.
                    while (sqlDataReader.Read())
                    {
                        // Index-level values such as `IndexType`, `IsPrimaryKey` and `IsUnique`
                        // repeat on every row of the same index. Take an index keyed on (LastName,
                        // FirstName) that includes Email: Email comes first with `OrdinalPosition`
                        // 0 and `IsIncluded` true, then LastName 1 and FirstName 2.
                        var indexSchema = new IndexSchema()
                        {
                            CatalogName = BaseSchema.ConvertToString(sqlDataReader[0]),
                            SchemaName = BaseSchema.ConvertToString(sqlDataReader[1]),
                            TableName = BaseSchema.ConvertToString(sqlDataReader[2]),
                            IndexName = BaseSchema.ConvertToString(sqlDataReader[3]),
                            IndexType = BaseSchema.ConvertToIndexType(sqlDataReader[4]),
                            IsConstraint = BaseSchema.ConvertToBoolean(sqlDataReader[5]),
                            IsPrimaryKey = BaseSchema.ConvertToBoolean(sqlDataReader[6]),
                            IsUnique = BaseSchema.ConvertToBoolean(sqlDataReader[7]),
                            ColumnName = BaseSchema.ConvertToString(sqlDataReader[8]),
                            OrdinalPosition = BaseSchema.ConvertToInt32(sqlDataReader[9]),
                            IsDescending = BaseSchema.ConvertToBoolean(sqlDataReader[10]),
                            IsIncluded = BaseSchema.ConvertToBoolean(sqlDataReader[11]),
                        };
                        // Rows reach `ProcessSchemaIndex` grouped by table and then by index name,
                        // so one index's columns arrive together in `key_ordinal` order.
                        ProcessSchemaIndex(indexSchema);
                    }
                    // The reader and command are disposed on return; the connection is not closed
                    // here.
                    return;
                }
            }
        }

        #endregion Indexes


        #region Tables

        /// <summary>
        /// Uses the ADO.NET "Tables" schema collection. Its first four columns are catalog, schema,
        /// name and table type, and the collection can include views as well as base tables.
        /// </summary>
        protected override void ProcessSchemaTables()
        {
            //  Get all Table information.
            using (var dataTable = _sqlConnection.GetSchema("Tables"))
            {
                // `GetSchema("Tables")` returns a filled DataTable, not a live reader, so the loop
                // does not hold the connection while it runs. An empty collection gives no
                // `ProcessSchemaTable` calls.
                foreach (DataRow row in dataTable.Rows)
                {
                    // The fields are read by position 0 to 3 in the collection's column order.
                    // `TableType` is converted from the collection's type text, which can
                    // distinguish base tables from views.
                    var tableSchema = new TableSchema()
                    {
                        CatalogName = BaseSchema.ConvertToString(row[0]),
                        SchemaName = BaseSchema.ConvertToString(row[1]),
                        TableName = BaseSchema.ConvertToString(row[2]),
                        TableType = BaseSchema.ConvertToTableType(row[3])
                    };
                    // Each row is passed on in the order the collection returns it, since this
                    // pass applies no sorting of its own.
                    ProcessSchemaTable(tableSchema);
                }
                // Returning inside the using block disposes the DataTable before the method exits.
                return;
            }
        }

        #endregion Tables
    }
}
