/*
 * Builds one table's definition under a SchemaDefinition by gathering column, constraint and index
 * metadata rows into three sorted lists keyed by strings from the inherited key helpers. Each Add
 * method first passes the row's catalog, schema and table names to the inherited validators, then
 * builds a key. For constraints and indexes, a row whose key already exists is handed to the
 * existing definition, so multi-row constraints and indexes become one object. Columns are one row
 * each, so a repeated column key raises an exception.
 */
using System.Collections.Generic;

using ZALVITIA.Data.BusinessObjects;

namespace ZALVITIA.Console
{
    internal class TableDefinition : BaseDefinition
    {
        #region Constructor

        /// <summary>
        /// Catalog and schema names come from the parent sd, not from the ts row; only the table
        /// name and type are read from ts.
        /// </summary>
        public TableDefinition(SchemaDefinition sd,
                               TableSchema ts)
        {
            Schema = sd;

            CatalogName = sd.Catalog.CatalogName;

            // SortedList keeps entries in the default string order of their keys, so enumeration
            // follows key order, not insertion order.
            ColumnDefinitions = new SortedList<string, ColumnDefinition>();
            ConstraintDefinitions = new SortedList<string, ConstraintDefinition>();
            IndexDefinitions = new SortedList<string, IndexDefinition>();

            SchemaName = sd.SchemaName;
            TableName = ts.TableName;
            Type = ts.TableType;
        }

        #endregion Constructor

        #region Properties

        public SortedList<string, ColumnDefinition> ColumnDefinitions { get; protected set; }

        public SortedList<string, ConstraintDefinition> ConstraintDefinitions { get; protected set; }

        public SortedList<string, IndexDefinition> IndexDefinitions { get; protected set; }

        public SchemaDefinition Schema { get; protected set; }

        public TableType Type { get; protected set; }

        #endregion Properties

        #region Methods

        public ColumnDefinition AddColumn(ColumnSchema cs)
        {
            ValidateCatalogName(cs.CatalogName);
            ValidateSchemaName(cs.SchemaName);
            ValidateTableName(cs.TableName);

            string key = GetColumnKey(cs.CatalogName,
                                      cs.SchemaName,
                                      cs.TableName,
                                      cs.OrdinalPosition,
                                      cs.ColumnName);

            ColumnDefinition cd;

            // On a repeat, a plain Exception naming the key is thrown and nothing is added.
            if (ColumnDefinitions.TryGetValue(key, out cd))
            {
                throw new System.Exception($"Duplicate Column: {key}");
            }
            else
            {
                cd = new ColumnDefinition(this, cs);
                ColumnDefinitions.Add(key, cd);
            }

            return cd;
        }

        public ConstraintDefinition AddConstraint(ConstraintSchema cs)
        {
            ValidateCatalogName(cs.ConstraintCatalogName);
            ValidateSchemaName(cs.ConstraintSchemaName);
            ValidateTableName(cs.ConstraintTableName);

            string key = GetConstraintKey(cs.ConstraintCatalogName,
                                          cs.ConstraintSchemaName,
                                          cs.ConstraintTableName,
                                          cs.ConstraintName);

            ConstraintDefinition cd;

            // An existing key means another row of the same constraint, such as a further column
            // of a composite constraint. AddConstraintDetail merges it, and the same object is
            // returned.
            if (ConstraintDefinitions.TryGetValue(key, out cd))
            {
                cd.AddConstraintDetail(cs);
            }
            else
            {
                cd = new ConstraintDefinition(this, cs);
                ConstraintDefinitions.Add(key, cd);
            }

            return cd;
        }

        public IndexDefinition AddIndex(IndexSchema ixs)
        {
            ValidateCatalogName(ixs.CatalogName);
            ValidateSchemaName(ixs.SchemaName);
            ValidateTableName(ixs.TableName);

            string key = GetIndexKey(ixs.CatalogName,
                                     ixs.SchemaName,
                                     ixs.TableName,
                                     ixs.IndexName);

            IndexDefinition id;

            // A later row of an index with the same key is merged into the existing definition
            // instead of creating a new one.
            if (IndexDefinitions.TryGetValue(key, out id))
            {
                id.AddIndexDetail(ixs);
            }
            else
            {
                id = new IndexDefinition(this, ixs);
                IndexDefinitions.Add(key, id);
            }

            return id;
        }

        #endregion Methods
    }
}
