/*
 * Creates the first schema version, a DatabaseType lookup table and a Project table that
 * references it, and seeds one SQL Server entry. Down undoes this by dropping the foreign key
 * before either table.
 */
using System;
using FluentMigrator;

namespace ZALVITIA.Migration.v1_0
{
    [FluentMigrator.Migration(1)]
    public class Step1 : FluentMigrator.Migration
    {
        public override void Up()
        {
            Create.Table("DatabaseType")
                    .WithColumnPK("DatabaseType")
                    .WithColumn("Description").AsString(100).Nullable()
                    .WithColumn("SchemaReader").AsString(25).Nullable()
                    .WithColumn("Inactive").AsBoolean().Nullable()
                    .WithColumnsAddedUpdated();
            
            Create.Table("Project")
                    .WithColumnPK("Project")
                    .WithColumn("Description").AsString(100).Nullable()
                    .WithColumn("ConnectionString").AsString(500).Nullable()
                    .WithColumn("ClassName").AsString(100).Nullable()
                    .WithColumn("DatabaseName").AsString(100).Nullable()
                    .WithColumnFK("Project", "DatabaseType")
                    .WithColumn("DestinationFolder").AsString(250).Nullable()
                    .WithColumn("MigrationNo").AsInt64().NotNullable()
                    .WithColumn("Namespace").AsString(250).Nullable()
                    .WithColumn("Profile").AsString(250).Nullable()
                    .WithColumn("Tags").AsString(250).Nullable()
                    .WithColumn("LastRun").AsDateTime().Nullable()
                    .WithColumnsAddedUpdated();

            // DatabaseTypePK is an identity column, so the seed row leaves it out and gets the
            // first generated value.
            Insert.IntoTable("DatabaseType").Row(new { Description = "SQL Server", SchemaReader = "SqlServer", AddedOn = DateTime.Now});
        }

        public override void Down()
        {
            // Dropping the constraint first lets DatabaseType be removed while Project still
            // references it by column.
            Delete.ForeignKey("FK_Project_DatabaseType").OnTable("Project");
            Delete.Table("DatabaseType");
            Delete.Table("Project");
        }
    }
}
