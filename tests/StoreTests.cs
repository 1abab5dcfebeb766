/*
 * Checks the store layer behind the Store helper: that DbManager's create and migrate steps can be
 * repeated without doubling the seed, that compacting keeps rows, that a project is saved,
 * updated, found by key and description, listed and deleted through ProjectBusinessObject, and
 * that inactive database types are left out of the active list. Tests that call DbManager directly
 * use the common data folder.
 */
using System.IO;
using System.Linq;
using Xunit;
using ZALVITIA.Data.BusinessObjects;
using ZALVITIA.Data.Models;
using ZALVITIA.Migration;

namespace ZALVITIA.Tests
{
    public class StoreTests
    {
        [Fact]
        public void CreateAndMigrateMakeTheSeededStoreOnceOnly()
        {
            using (var store = new Store(true))
            {
                // Store has already created and migrated this store, so these second calls must
                // change nothing.
                DbManager.CreateDatabase("zalvitia");
                DbManager.MigrateUp("zalvitia");

                using (var types = new DatabaseTypeBusinessObject())
                using (var projects = new ProjectBusinessObject())
                {
                    // Exactly one type remains, so seeding ran once; no project rows are seeded.
                    var type = Assert.Single(types.GetAllDatabaseTypes());
                    Assert.Equal("SQL Server", type.Description);
                    Assert.Equal("SqlServer", type.SchemaReader);
                    Assert.Empty(projects.GetAllProjects());
                }
            }
        }

        [Fact]
        public void CompactKeepsTheRows()
        {
            using (var store = new Store(true))
            {
                store.Save(new Project { Description = "Shop", DatabaseTypeFK = 1, MigrationNo = 1 });

                DbManager.CompactDatabase("zalvitia");

                // No file with the .tmp suffix may remain beside the store after compacting.
                Assert.False(File.Exists(store.FilePath + ".tmp"));
                using (var bo = new ProjectBusinessObject())
                {
                    // The project's link to its database type still resolves after compaction.
                    Assert.Equal("SQL Server", bo.GetProject("Shop").DatabaseType.Description);
                }
            }
        }

        [Fact]
        public void ProjectIsSavedUpdatedFoundListedAndDeleted()
        {
            using (var store = new Store())
            {
                // Saving trims " Shop " to "Shop" and stamps AddedOn.
                var project = store.Save(new Project { Description = " Shop ", DatabaseTypeFK = 1, MigrationNo = 1, Namespace = "Shop.Migrations" });
                Assert.Equal("Shop", project.Description);
                Assert.NotNull(project.AddedOn);

                project.MigrationNo = 7;
                project.Namespace = "Shop.Data";
                // Saving the same object again updates the row in place, so lookup by "Shop" still
                // returns the same key.
                store.Save(project);

                using (var bo = new ProjectBusinessObject())
                {
                    var stored = bo.GetProject(project.ProjectPK);
                    Assert.Equal(7, stored.MigrationNo);
                    Assert.Equal("Shop.Data", stored.Namespace);
                    Assert.NotNull(stored.UpdatedOn);
                    Assert.Equal(project.ProjectPK, bo.GetProject("Shop").ProjectPK);

                    // The status list has one entry, naming the type by description.
                    var status = Assert.Single(ProjectBusinessObject.GetProjectStatusList(bo.GetAllProjects()));
                    Assert.Equal("SQL Server", status.DatabaseType);

                    bo.DeleteProject(project.ProjectPK);
                    // After deletion a lookup by key returns null.
                    Assert.Null(bo.GetProject(project.ProjectPK));
                }
            }
        }

        [Fact]
        public void ActiveDatabaseTypesLeaveOutOnlyInactiveOnes()
        {
            using (var store = new Store())
            {
                using (var db = new zalvitiaEntities())
                {
                    db.DatabaseTypes.Add(new DatabaseType { Description = "Old", SchemaReader = "SqlServer", Inactive = true });
                    db.DatabaseTypes.Add(new DatabaseType { Description = "Compact", SchemaReader = "SqlServerCe", Inactive = false });
                    db.SaveChanges();
                }

                using (var bo = new DatabaseTypeBusinessObject())
                {
                    // Only the inactive row is dropped, and the seeded type stays first, ahead of
                    // "Compact".
                    Assert.Equal(new[] { "SQL Server", "Compact" }, bo.GetActiveDatabaseTypes().Select(x => x.Description).ToArray());
                }
            }
        }
    }
}
