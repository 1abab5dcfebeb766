using System;
using System.IO;
using ZALVITIA.Data.BusinessObjects;
using ZALVITIA.Data.Models;
using ZALVITIA.Migration;

namespace ZALVITIA.Tests
{
    /// <summary>
    /// A new, migrated store in a temporary data folder, set as DataDirectory as Program sets the
    /// common one.
    /// </summary>
    internal sealed class Store : IDisposable
    {
        public Store()
        {
            Folder = Path.Combine(Path.GetTempPath(), "zalvitia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
            DbManager.CreateDatabase("zalvitia");
            DbManager.MigrateUp("zalvitia");
        }

        public string Folder { get; private set; }

        public Project Save(Project project)
        {
            using (var bo = new ProjectBusinessObject())
            {
                bo.SaveProject(project);
            }
            return project;
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
