/*
 * Holds one column pairing of a constraint, copied unchanged from a ConstraintSchema row. The
 * Table properties name the constrained column and its position, and the ForeignKey properties
 * name the matching column of the referenced key. Apart from these and the back-reference to the
 * owning constraint, nothing is set; the inherited catalog, schema and table names stay unset.
 */
using System;

namespace ZALVITIA.Console
{
	class ConstraintDetail : BaseDefinition
	{
		#region Properties

		public ConstraintDefinition Constraint { get; protected set; }

		public string ForeignKeyCatalogName { get; protected set; }

		public string ForeignKeyColumnName { get; protected set; }

		public int ForeignKeyOrdinalPosition { get; protected set; }

		public string ForeignKeySchemaName { get; protected set; }

		public string ForeignKeyTableName { get; protected set; }

		public string TableCatalogName { get; protected set; }

		public string TableColumnName { get; protected set; }

		public int TableOrdinalPosition { get; protected set; }

		public string TableSchemaName { get; protected set; }

		public string TableTableName { get; protected set; }

		#endregion

		#region Constructors

		public ConstraintDetail(
			ConstraintDefinition cd,
			ConstraintSchema cs)
		{
			Constraint = cd;
			ForeignKeyCatalogName = cs.ForeignKeyCatalogName;
			ForeignKeyColumnName = cs.ForeignKeyColumnName;
			ForeignKeyOrdinalPosition = cs.ForeignKeyOrdinalPosition;
			ForeignKeySchemaName = cs.ForeignKeySchemaName;
			ForeignKeyTableName = cs.ForeignKeyTableName;
			TableCatalogName = cs.TableCatalogName;
			TableColumnName = cs.TableColumnName;
			TableOrdinalPosition = cs.TableOrdinalPosition;
			TableSchemaName = cs.TableSchemaName;
			TableTableName = cs.TableTableName;
		}

		#endregion
	}
}
