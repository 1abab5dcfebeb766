/*
 * Groups the rows of one index on a table. The constructor copies the index name, kind and flags
 * from the first IndexSchema row and records that row as the first column; AddIndexDetail appends
 * each further column. Every column is checked against the index's own catalog, schema and table
 * names and keyed by index key, position and column name.
 */
using System;
using System.Collections.Generic;

namespace ZALVITIA.Console
{
	class IndexDefinition : BaseDefinition
	{
		#region Properties

		public SortedList<string, IndexDetail> IndexDetails { get; protected set; }

		public string IndexName { get; protected set; }

		public bool IsConstraint { get; protected set; }

		public bool IsPrimaryKey { get; protected set; }

		public bool IsUnique { get; protected set; }

		public TableDefinition Table { get; protected set; }

		public IndexType Type { get; protected set; }

		#endregion

		#region Constructors

		public IndexDefinition(
			TableDefinition td,
			IndexSchema ixs)
		{
			Table = td;

			CatalogName = ixs.CatalogName;
			IndexDetails = new SortedList<string, IndexDetail>();
			IsConstraint = ixs.IsConstraint;
			IsPrimaryKey = ixs.IsPrimaryKey;
			IsUnique = ixs.IsUnique;
			IndexName = ixs.IndexName;
			SchemaName = ixs.SchemaName;
			TableName = ixs.TableName;
			Type = ixs.IndexType;

			// Validation always passes here because the names were just copied from this row.
			AddIndexDetail(ixs);
		}

		#endregion

		#region Public Methods

		public IndexDetail AddIndexDetail(
			IndexSchema ixs)
		{
			ValidateCatalogName(ixs.CatalogName);
			ValidateSchemaName(ixs.SchemaName);
			ValidateTableName(ixs.TableName);

			string indexDetailKey = GetIndexDetailKey(
				ixs.CatalogName,
				ixs.SchemaName,
				ixs.TableName,
				ixs.IndexName,
				ixs.OrdinalPosition,
				ixs.ColumnName);

			IndexDetail indexDetail;

			// A repeated position and column name for the same index throws.
			if (IndexDetails.TryGetValue(indexDetailKey, out indexDetail) == true)
			{
				throw new Exception(String.Format("Duplicate Index Detail: {0}", indexDetailKey));
			}
			else
			{
				indexDetail = new IndexDetail(this, ixs);
				IndexDetails.Add(indexDetailKey, indexDetail);
			}

			return indexDetail;
		}

		#endregion
	}
}
