/*
 * Root of the definition tree: one catalog that owns its schemas, keyed by the catalog-and-schema
 * text key.
 */
using System;
using System.Collections.Generic;

namespace ZALVITIA.Console
{
	class CatalogDefinition : BaseDefinition
	{
		#region Properties

		public SortedList<string, SchemaDefinition> SchemaDefinitions { get; protected set; }

		#endregion

		#region Constructors

		public CatalogDefinition(
			string catalogName)
		{
			CatalogName = catalogName;
			SchemaDefinitions = new SortedList<string, SchemaDefinition>();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Rejects a catalog name other than this one, then creates the schema with this catalog as
		/// its parent. A second call with the same names throws rather than returning the existing
		/// schema.
		/// </summary>
		public SchemaDefinition AddSchema(
			string catalogName,
			string schemaName)
		{
			ValidateCatalogName(catalogName);

			string schemaKey = GetSchemaKey(
				catalogName,
				schemaName);

			SchemaDefinition schemaDefinition;

			if (SchemaDefinitions.TryGetValue(schemaKey, out schemaDefinition) == true)
			{
				throw new Exception("Duplicate Schema");
			}
			else
			{
				schemaDefinition = new SchemaDefinition(this, schemaName);
				SchemaDefinitions.Add(schemaKey, schemaDefinition);
			}

			return schemaDefinition;
		}

		#endregion
	}
}
