using System.Linq;
using Xunit;
using ZALVITIA.Data.BusinessObjects;
using ZALVITIA.Data.Models;

namespace ZALVITIA.Tests
{
    public class StoreTests
    {
        [Fact]
        public void SavesAndFindsAProject()
        {
            using (var store = new Store())
            {
                store.Save(new Project { Description = " Shop ", DatabaseTypeFK = 1, MigrationNo = 1, ClassName = "Step1" });
                using (var bo = new ProjectBusinessObject())
                {
                    var p = bo.GetProject("Shop");
                    Assert.NotNull(p);
                    Assert.Equal("SQL Server", p.DatabaseType.Description);
                }
            }
        }
    }
}
