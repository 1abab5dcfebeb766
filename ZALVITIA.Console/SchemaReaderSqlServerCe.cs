/*
 * Reads the structure of a SQL Server Compact database through its INFORMATION_SCHEMA views. Each
 * row is converted to a schema record and passed to the base reader's processing methods. The
 * constructor opens one connection and runs the base Execute while it is open. Each of the four
 * overrides runs one query on that connection and hands rows on one at a time in the query's sort
 * order. Columns are read by position, so the SELECT list and the reader indexes must change
 * together.
 */
using System.Data.SqlServerCe;

namespace ZALVITIA.Console
{
	class SchemaReaderSqlServerCe : BaseSchemaReader
	{
		/// <summary>
		/// Shared by every query below. It is opened in the constructor and set to null on
		/// disposal, so queries work only between those two points.
		/// </summary>
		protected SqlCeConnection _sqlCeConnection;

		#region Constructors

		public SchemaReaderSqlServerCe(
			string connectionString,
			string catalogName)
			: base(connectionString, catalogName)
		{
			_sqlCeConnection = new SqlCeConnection(connectionString);

			_sqlCeConnection.Open();

			// If Execute throws, the connection is released and the exception is rethrown
			// unchanged, so a half-built reader leaves nothing open.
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

		#endregion

		#region Overridden Methods

		/// <summary>
		/// Only the disposing path touches the connection. The null check and reset make repeated
		/// calls do nothing.
		/// </summary>
		protected override void Dispose(
			bool disposing)
		{
			if (disposing)
			{
				if (_sqlCeConnection != null)
				{
					_sqlCeConnection.Close();
					_sqlCeConnection.Dispose();
					_sqlCeConnection = null;
				}
			}
		}

		/// <summary>
		/// Loads every column of every table, ordered by catalog, schema, table and ordinal
		/// position, so each table's columns arrive in column order.
		/// </summary>
		protected override void ProcessSchemaColumns()
		{
			using (SqlCeCommand cmd = _sqlCeConnection.CreateCommand())
			{
				cmd.CommandType = System.Data.CommandType.Text;
				// The CASE turns a non-null AUTOINC_SEED into 1 and a null one into 0 for
				// IsIdentity. CHARACTER_MAXIMUM_LENGTH becomes Size, which ColumnDefinition uses
				// for string and binary lengths.
				cmd.CommandText =
					@"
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
                        ,CAST(CASE WHEN c.AUTOINC_SEED IS NULL THEN 0 ELSE 1 END AS BIT) AS IsIdentity
                    FROM
	                    INFORMATION_SCHEMA.COLUMNS c
                    ORDER BY
	                     c.TABLE_CATALOG
                        ,c.TABLE_SCHEMA
                        ,c.TABLE_NAME
                        ,c.ORDINAL_POSITION
                    ";
				using (SqlCeDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						// Indexes 0 to 13 follow the SELECT list order. NUMERIC_PRECISION at index
						// 10 goes to NumericPrecision through the byte converter.
						ColumnSchema cs = new ColumnSchema
						{
							CatalogName = ConvertToString(reader[0]),
							SchemaName = ConvertToString(reader[1]),
							TableName = ConvertToString(reader[2]),
							ColumnName = ConvertToString(reader[3]),
							OrdinalPosition = ConvertToInt32(reader[4]),
							ColumnDefault = ConvertToString(reader[5]),
							IsNullable = ConvertToString(reader[6]),
							ColumnType = ConvertToColumnType(reader[7]),
							CharacterMaximumLength = ConvertToInt32(reader[8]),
							CharacterOctetLength = ConvertToInt32(reader[9]),
							NumericPrecision = ConvertToByte(reader[10]),
							NumericPrecisionRadix = ConvertToInt16(reader[11]),
							NumericScale = ConvertToInt32(reader[12]),
							IsIdentity = ConvertToBoolean(reader[13]),
						};

						ProcessSchemaColumn(cs);
					}
				}
			}
		}

		/// <summary>
		/// Loads one row per constrained column. Each constraint is joined to its key columns and,
		/// for foreign keys, to the columns of the referenced key.
		/// </summary>
		protected override void ProcessSchemaConstraints()
		{
			using (SqlCeCommand cmd = _sqlCeConnection.CreateCommand())
			{
				cmd.CommandType = System.Data.CommandType.Text;
				// Both joins to the referenced side are outer, so primary-key, unique and other
				// constraints still appear, with null ForeignKey values. Matching fkcu on
				// ORDINAL_POSITION pairs the n-th foreign-key column with the n-th referenced
				// column, so a two-column key gives two rows, not four. Within each table the
				// ORDER BY ranks primary keys 1, foreign keys 2, unique 3 and anything else 9,
				// then sorts by constraint name and column position.
				cmd.CommandText =
					@"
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
                    ";
				using (SqlCeDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						// Indexes 0 to 14 follow the SELECT list. Index 13 is the referenced
						// column position, which is null before conversion for constraints that
						// are not foreign keys.
						ConstraintSchema cs = new ConstraintSchema
						{
							ConstraintCatalogName = ConvertToString(reader[0]),
							ConstraintSchemaName = ConvertToString(reader[1]),
							ConstraintName = ConvertToString(reader[2]),
							ConstraintTableName = ConvertToString(reader[3]),
							ConstraintType = ConvertToConstraintType(reader[4]),
							TableCatalogName = ConvertToString(reader[5]),
							TableSchemaName = ConvertToString(reader[6]),
							TableTableName = ConvertToString(reader[7]),
							TableOrdinalPosition = ConvertToInt32(reader[8]),
							TableColumnName = ConvertToString(reader[9]),
							ForeignKeyCatalogName = ConvertToString(reader[10]),
							ForeignKeySchemaName = ConvertToString(reader[11]),
							ForeignKeyTableName = ConvertToString(reader[12]),
							ForeignKeyOrdinalPosition = ConvertToInt32(reader[13]),
							ForeignKeyColumnName = ConvertToString(reader[14]),
						};

						// Because of the sort, the rows of one constraint arrive together, one row
						// per column, in position order.
						ProcessSchemaConstraint(cs);
					}
				}
			}
		}

		/// <summary>
		/// Loads one row per indexed column from the INDEXES view, grouped by index and in column
		/// position order within each index.
		/// </summary>
		protected override void ProcessSchemaIndexes()
		{
			using (SqlCeCommand cmd = _sqlCeConnection.CreateCommand())
			{
				cmd.CommandType = System.Data.CommandType.Text;
				// The clustered flag becomes the text 'Clustered' or 'NonClustered' for the index
				// type converter. IsConstraint, IsDescending and IsIncluded are the constant 0 for
				// every index read here.
				cmd.CommandText =
					@"
                    SELECT
	                    i.table_catalog AS CatalogName
                       ,i.table_schema AS SchemaName
                       ,i.table_name AS TableName
                       ,i.index_name AS IndexName
                       ,CASE WHEN i.[clustered] = 1 THEN 'Clustered' ELSE 'NonClustered' END AS IndexType
                       ,0 AS IsConstraint
                       ,i.primary_key AS IsPrimaryKey
                       ,i.[unique] AS IsUnique
                       ,i.column_name AS ColumnName
                       ,i.ordinal_position AS OrdinalPosition
                       ,0 AS IsDescending
                       ,0 AS IsIncluded
                    FROM
	                    INFORMATION_SCHEMA.INDEXES i
                    ORDER BY
	                    i.table_catalog
                       ,i.table_schema
                       ,i.table_name
                       ,i.index_name
                       ,i.ordinal_position
                    ";
				using (SqlCeDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						// Indexes 0 to 11 follow the SELECT list. The constant columns at 5, 10
						// and 11 always arrive as 0.
						IndexSchema ixs = new IndexSchema
						{
							CatalogName = ConvertToString(reader[0]),
							SchemaName = ConvertToString(reader[1]),
							TableName = ConvertToString(reader[2]),
							IndexName = ConvertToString(reader[3]),
							IndexType = ConvertToIndexType(reader[4]),
							IsConstraint = ConvertToBoolean(reader[5]),
							IsPrimaryKey = ConvertToBoolean(reader[6]),
							IsUnique = ConvertToBoolean(reader[7]),
							ColumnName = ConvertToString(reader[8]),
							OrdinalPosition = ConvertToInt32(reader[9]),
							IsDescending = ConvertToBoolean(reader[10]),
							IsIncluded = ConvertToBoolean(reader[11]),
						};

						ProcessSchemaIndex(ixs);
					}
				}
			}
		}

		/// <summary>
		/// Loads only rows whose table_type is 'TABLE', each tagged with the constant text
		/// 'BaseTable' for the table type converter, ordered by schema and name.
		/// </summary>
		protected override void ProcessSchemaTables()
		{
			using (SqlCeCommand cmd = _sqlCeConnection.CreateCommand())
			{
				cmd.CommandType = System.Data.CommandType.Text;
				cmd.CommandText =
					@"
                    SELECT
	                    t.table_catalog AS CatalogName
                       ,t.table_schema AS SchemaName
                       ,t.table_name AS TableName
                       ,'BaseTable' AS TableType
                    FROM
	                    INFORMATION_SCHEMA.TABLES t
                    WHERE
	                    t.table_type = 'TABLE'
                    ORDER BY
	                    t.table_catalog
                       ,t.table_schema
                       ,t.table_name
                    ";
				using (SqlCeDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						// CatalogName comes from the catalog definition rather than from the
						// query. Every table row therefore carries the catalog name this reader's
						// definition tree was created with, whatever the view reports.
						TableSchema ts = new TableSchema
						{
							CatalogName = CatalogDefinition.CatalogName,
							SchemaName = ConvertToString(reader[1]),
							TableName = ConvertToString(reader[2]),
							TableType = ConvertToTableType(reader[3]),
						};

						ProcessSchemaTable(ts);
					}
				}
			}
		}

		#endregion
	}
}
