/*
 * Groups the rows of one table constraint. The constructor takes the names and type from the first
 * ConstraintSchema row and stores that row as the first detail; each later row for the same
 * constraint goes through AddConstraintDetail. Details are keyed by table, constrained column
 * position and name, and referenced column position and name, so a composite key gets one detail
 * per column.
 */
using System;
using System.Collections.Generic;

namespace ZALVITIA.Console
{
	class ConstraintDefinition : BaseDefinition
	{
		#region Properties

		public string ConstraintName { get; protected set; }

		public SortedList<string, ConstraintDetail> ConstraintDetails { get; protected set; }

		public TableDefinition Table { get; protected set; }

		public ConstraintType Type { get; protected set; }

		#endregion

		#region Constructors

		public ConstraintDefinition(
			TableDefinition td,
			ConstraintSchema cs)
		{
			Table = td;

			CatalogName = cs.ConstraintCatalogName;
			ConstraintName = cs.ConstraintName;
			ConstraintDetails = new SortedList<string, ConstraintDetail>();
			SchemaName = cs.ConstraintSchemaName;
			TableName = cs.ConstraintTableName;
			Type = cs.ConstraintType;

			// The names set just above come from this same row, so the validations inside cannot
			// fail for the first detail.
			AddConstraintDetail(cs);
		}

		#endregion

		#region Public Methods

		public ConstraintDetail AddConstraintDetail(
			ConstraintSchema cs)
		{
			ValidateCatalogName(cs.ConstraintCatalogName);
			ValidateSchemaName(cs.ConstraintSchemaName);
			ValidateTableName(cs.ConstraintTableName);

			string constraintDetailKey = GetConstraintDetailKey(
				cs.ConstraintCatalogName,
				cs.ConstraintSchemaName,
				cs.ConstraintTableName,
				cs.TableOrdinalPosition,
				cs.TableColumnName,
				cs.ForeignKeyOrdinalPosition,
				cs.ForeignKeyColumnName);

			ConstraintDetail constraintDetail;

			// The same column pairing arriving twice throws instead of being merged.
			if (ConstraintDetails.TryGetValue(constraintDetailKey, out constraintDetail) == true)
			{
				throw new Exception(String.Format("Duplicate Constraint Detail: {0}", constraintDetailKey));
			}
			else
			{
				constraintDetail = new ConstraintDetail(this, cs);
				ConstraintDetails.Add(constraintDetailKey, constraintDetail);
			}

			return constraintDetail;
		}

		#endregion
	}
}
