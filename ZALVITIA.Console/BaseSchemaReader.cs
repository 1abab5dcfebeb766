using System;

namespace ZALVITIA.Console
{
	/// <summary>
	/// Base of the schema readers. A reader fills CatalogDefinition from its database; tables are
	/// read first and their constraints before their columns, because a column finds its primary
	/// key only among the constraints already loaded.
	/// </summary>
	internal abstract class BaseSchemaReader : BaseSchema, IDisposable
	{
		#region Properties

		public CatalogDefinition CatalogDefinition { get; protected set; }

		#endregion

		#region Constructors

		protected BaseSchemaReader(
			string connectionString,
			string catalogName)
		{
			CatalogDefinition = new CatalogDefinition(catalogName);
		}

		#endregion

		#region Public Methods

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Protected Methods

		protected virtual void Dispose(
			bool disposing)
		{
		}

		protected void Execute(
			string catalogName)
		{
			CatalogDefinition = new CatalogDefinition(catalogName);

			ProcessSchemaTables();
			ProcessSchemaConstraints();
			ProcessSchemaColumns();
			ProcessSchemaIndexes();
		}

		protected abstract void ProcessSchemaColumns();

		protected abstract void ProcessSchemaConstraints();

		protected abstract void ProcessSchemaIndexes();

		protected abstract void ProcessSchemaTables();

		protected void ProcessSchemaColumn(
			ColumnSchema cs)
		{
			GetTable(cs.CatalogName, cs.SchemaName, cs.TableName).AddColumn(cs);
		}

		protected void ProcessSchemaConstraint(
			ConstraintSchema cs)
		{
			GetTable(cs.ConstraintCatalogName, cs.ConstraintSchemaName, cs.ConstraintTableName).AddConstraint(cs);
		}

		protected void ProcessSchemaIndex(
			IndexSchema ixs)
		{
			GetTable(ixs.CatalogName, ixs.SchemaName, ixs.TableName).AddIndex(ixs);
		}

		/// <summary>
		/// The schema is added with its first table; later tables of that schema reuse it.
		/// </summary>
		protected void ProcessSchemaTable(
			TableSchema ts)
		{
			SchemaDefinition schemaDefinition;

			if (CatalogDefinition.SchemaDefinitions.TryGetValue(BaseDefinition.GetSchemaKey(ts.CatalogName, ts.SchemaName), out schemaDefinition) == false)
			{
				schemaDefinition = CatalogDefinition.AddSchema(ts.CatalogName, ts.SchemaName);
			}

			schemaDefinition.AddTable(ts);
		}

		#endregion

		#region Private Methods

		private TableDefinition GetTable(
			string catalogName,
			string schemaName,
			string tableName)
		{
			return CatalogDefinition
				.SchemaDefinitions[BaseDefinition.GetSchemaKey(catalogName, schemaName)]
				.TableDefinitions[BaseDefinition.GetTableKey(catalogName, schemaName, tableName)];
		}

		#endregion
	}
}
