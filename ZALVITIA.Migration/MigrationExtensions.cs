/*
 * Adds FluentMigrator table-builder extensions that fix naming conventions for key and audit
 * columns. Primary keys become "<name>PK" identity integers. Foreign keys become "<name>FK"
 * integer columns, each with its own index and a constraint named "FK_<table>_<name>" that points
 * at "<primaryTable>PK". Migrations chain these between ordinary WithColumn calls, so the names
 * produced here must match the names later used to drop constraints.
 */
using System;

using FluentMigrator.Builders;
using FluentMigrator.Builders.Create;
using FluentMigrator.Builders.Create.ForeignKey;
using FluentMigrator.Builders.Create.Table;
using FluentMigrator.Builders.Delete.Column;
using FluentMigrator.Builders.Delete.Table;
using FluentMigrator.Builders.Insert;
using FluentMigrator.Builders.Alter;
using FluentMigrator.Builders.Alter.Table;
using FluentMigrator.Runner;
using FluentMigrator.Builders.IfDatabase;

namespace ZALVITIA.Migration
{
    static class MigrationExtensions
    {
        public static ICreateTableColumnOptionOrWithColumnSyntax WithColumnPK(this ICreateTableWithColumnSyntax tableWithColumnSyntax, string columnName)
        {
            // Example: "Project" gives an int identity primary key column "ProjectPK".
            columnName = string.Format("{0}PK", columnName);
            return tableWithColumnSyntax.WithColumn(columnName).AsInt32().NotNullable().PrimaryKey().Identity();
        }

        public static ICreateTableColumnOptionOrWithColumnSyntax WithColumnFK(this ICreateTableWithColumnSyntax tableWithColumnSyntax, 
                                                                              string foreignTableName, 
                                                                              string primaryTableName, 
                                                                              string foreignColumnName = "", 
                                                                              string primaryTableSchema = "dbo")
                                                                              
        {
            // A blank or whitespace name falls back to the referenced table's name, so ("Project",
            // "DatabaseType") gives the column "DatabaseTypeFK".
            if (string.IsNullOrWhiteSpace(foreignColumnName))
                foreignColumnName = primaryTableName;

            string formattedForeignColumn = string.Format("{0}FK", foreignColumnName);
            // The constraint name uses the referencing table and the column stem, for example
            // "FK_Project_DatabaseType", and Step1.Down relies on this exact name.
            string formattedForeignKeyName = string.Format("FK_{0}_{1}", foreignTableName, foreignColumnName);
            // The target column follows the WithColumnPK convention, so the referenced table must
            // have been built with WithColumnPK.
            string formattedPrimaryKey = string.Format("{0}PK", primaryTableName);
            // The index name is built from the column alone, for example "IX_DatabaseTypeFK", and
            // does not include the table name.
            string formattedIndexName = string.Format("IX_{0}", formattedForeignColumn);

            return tableWithColumnSyntax.WithColumn(formattedForeignColumn).AsInt32().NotNullable()
                                        .Indexed(formattedIndexName)
                                        .ForeignKey(formattedForeignKeyName, primaryTableSchema, primaryTableName, formattedPrimaryKey);
         }

        public static ICreateTableColumnOptionOrWithColumnSyntax WithColumnFKOptional(this ICreateTableWithColumnSyntax tableWithColumnSyntax,
                                                                              string foreignTableName,
                                                                              string primaryTableName,
                                                                              string foreignColumnName = "",
                                                                              string primaryTableSchema = "dbo")

        {
            // Uses the same naming as WithColumnFK. The only difference is below, where the column
            // allows null, so the reference can be left unset.
            if (string.IsNullOrWhiteSpace(foreignColumnName))
                foreignColumnName = primaryTableName;

            string formattedForeignColumn = string.Format("{0}FK", foreignColumnName);
            string formattedForeignKeyName = string.Format("FK_{0}_{1}", foreignTableName, foreignColumnName);
            string formattedPrimaryKey = string.Format("{0}PK", primaryTableName);
            string formattedIndexName = string.Format("IX_{0}", formattedForeignColumn);

            return tableWithColumnSyntax.WithColumn(formattedForeignColumn).AsInt32().Nullable()
                                        .Indexed(formattedIndexName)
                                        .ForeignKey(formattedForeignKeyName, primaryTableSchema, primaryTableName, formattedPrimaryKey);
        }

        public static ICreateTableColumnOptionOrWithColumnSyntax WithColumnsAddedUpdated(this ICreateTableWithColumnSyntax tableWithColumnSyntax)
        {
            // Both audit columns are nullable, so rows inserted without them, such as seed data,
            // are still accepted.
            return tableWithColumnSyntax.WithColumn("AddedOn").AsDateTime().Nullable()
                                        .WithColumn("UpdatedOn").AsDateTime().Nullable();
        }
    }
}
