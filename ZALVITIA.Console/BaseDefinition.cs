/*
 * Base class for the catalog, schema, table, column, constraint and index definitions. It holds
 * the catalog, schema and table names, and it builds the dotted text keys that the derived classes
 * use to index their SortedList collections. Each key nests the key above it, so a table key
 * starts with its schema key and a column key starts with its table key. The protected checks let
 * a parent reject a row whose names belong to a different catalog, schema or table, ignoring case,
 * before it adds a child.
 */
using System;

namespace ZALVITIA.Console
{
	class BaseDefinition
	{
		#region Properties

		public string CatalogName { get; protected set; }
		public string SchemaName { get; protected set; }
		public string TableName { get; protected set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Example: catalog "Db", schema "dbo", table "Orders", position 3 and column "Id" give
		/// "Db.dbo.Orders.3.Id". Entries are ordered by the whole key as text, not by numeric
		/// position.
		/// </summary>
		public static string GetColumnKey(
			string catalogName,
			string schemaName,
			string tableName,
			int ordinalPosition,
			string columnName)
		{
			return
				String.Format(
					"{0}.{1}.{2}",
					GetTableKey(catalogName, schemaName, tableName),
					ordinalPosition,
					columnName);
		}

		public static string GetConstraintKey(
			string catalogName,
			string schemaName,
			string tableName,
			string constraintName)
		{
			return
				String.Format(
					"{0}.{1}",
					GetTableKey(catalogName, schemaName, tableName),
					constraintName);
		}

		/// <summary>
		/// String.Format writes a null argument as an empty segment. So with a null
		/// fkOrdinalPosition and an empty fkColumnName the key ends in two dots, e.g.
		/// "Db.dbo.Orders.1.Id..".
		/// </summary>
		public static string GetConstraintDetailKey(
			string catalogName,
			string schemaName,
			string tableName,
			int tableOrdinalPosition,
			string tableColumnName,
			int? fkOrdinalPosition,
			string fkColumnName)
		{
			return
				String.Format(
					"{0}.{1}.{2}.{3}.{4}",
					GetTableKey(catalogName, schemaName, tableName),
					tableOrdinalPosition,
					tableColumnName,
					fkOrdinalPosition,
					fkColumnName);
		}

		public static string GetIndexKey(
			string catalogName,
			string schemaName,
			string tableName,
			string indexName)
		{
			return
				String.Format(
					"{0}.{1}",
					GetTableKey(catalogName, schemaName, tableName),
					indexName);
		}

		public static string GetIndexDetailKey(
			string catalogName,
			string schemaName,
			string tableName,
			string indexName,
			int ordinalPosition,
			string columnName)
		{
			return
				String.Format(
					"{0}.{1}.{2}",
					GetIndexKey(catalogName, schemaName, tableName, indexName),
					ordinalPosition,
					columnName);
		}

		public static string GetSchemaKey(
			string catalogName,
			string schemaName)
		{
			return
				String.Format(
					"{0}.{1}",
					catalogName,
					schemaName);
		}

		public static string GetTableKey(
			string catalogName,
			string schemaName,
			string tableName)
		{
			return
				String.Format(
					"{0}.{1}",
					GetSchemaKey(catalogName, schemaName),
					tableName);
		}


		#endregion

		#region Protected Methods

		/// <summary>
		/// Both sides are upper-cased before comparing, so "dbo" matches "DBO". A mismatch throws
		/// and names the rejected value. The property being compared must already be set. The
		/// schema and table checks below follow the same rule.
		/// </summary>
		protected void ValidateCatalogName(
			string catalogName)
		{
			if (catalogName.ToUpper() != CatalogName.ToUpper())
			{
				throw new Exception(String.Format("Invalid Catalog Name: {0}", catalogName));
			}
		}

		protected void ValidateSchemaName(
			string schemaName)
		{
			if (schemaName.ToUpper() != SchemaName.ToUpper())
			{
				throw new Exception(String.Format("Invalid Schema Name: {0}", schemaName));
			}
		}

		protected void ValidateTableName(
			string tableName)
		{
			if (tableName.ToUpper() != TableName.ToUpper())
			{
				throw new Exception(String.Format("Invalid Table Name: {0}", tableName));
			}
		}

		#endregion
	}
}
