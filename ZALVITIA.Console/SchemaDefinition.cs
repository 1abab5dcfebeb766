/*
 * One schema within a catalog, owning its tables keyed by the catalog, schema and table text key.
 * AddTable checks that the row belongs to this catalog and schema, ignoring case, then builds the
 * TableDefinition with this schema as its parent. A table seen twice throws with its key.
 */
using System;
using System.Collections.Generic;

namespace ZALVITIA.Console
{
	class SchemaDefinition : BaseDefinition
	{
		#region Properties

		public CatalogDefinition Catalog { get; protected set; }

		public SortedList<string, TableDefinition> TableDefinitions { get; protected set; }

		#endregion

		#region Constructors

		public SchemaDefinition(
			CatalogDefinition cd,
			string schemaName)
		{
			Catalog = cd;
			// The catalog name is taken from the parent, so later checks compare against the same
			// text.
			CatalogName = cd.CatalogName;
			SchemaName = schemaName;
			TableDefinitions = new SortedList<string, TableDefinition>();
		}

		#endregion

		#region Public Methods

		public TableDefinition AddTable(
			TableSchema ts)
		{
			ValidateCatalogName(ts.CatalogName);
			ValidateSchemaName(ts.SchemaName);

			string tableKey = GetTableKey(
				ts.CatalogName,
				ts.SchemaName,
				ts.TableName);

			TableDefinition tableDefinition;

			if (TableDefinitions.TryGetValue(tableKey, out tableDefinition) == true)
			{
				throw new Exception(String.Format("Duplicate Table: {0}", tableKey));
			}
			else
			{
				tableDefinition = new TableDefinition(this, ts);
				TableDefinitions.Add(tableKey, tableDefinition);
			}

			return tableDefinition;
		}

		#endregion
	}
}
