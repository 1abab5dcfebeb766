using System;
using System.IO;
using ZALVITIA.Data.BusinessObjects;
using ZALVITIA.Data.Models;
using ZALVITIA.Migration;

namespace ZALVITIA.Tests
{
    /// <summary>
    /// A new, migrated store in a temporary data folder, set as DataDirectory as Program sets the
    /// common one. DbManager finds its file in the common data folder, so its own tests use that
    /// folder, with a store already there moved aside meanwhile.
    /// </summary>
    internal sealed class Store : IDisposable
    {
        private readonly bool _common;

        public Store(bool common = false)
        {
            _common = common;
            Folder = common ? Common.AssemblyInfoHelper.CommonDataPath : Path.Combine(Path.GetTempPath(), "zalvitia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            if (common && File.Exists(FilePath))
            {
                File.Move(FilePath, FilePath + ".saved");
            }
            AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
            DbManager.CreateDatabase("zalvitia");
            DbManager.MigrateUp("zalvitia");
        }

        public string Folder { get; private set; }

        public string FilePath
        {
            get { return Path.Combine(Folder, "zalvitia.sdf"); }
        }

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
            if (!_common)
            {
                Directory.Delete(Folder, true);
                return;
            }
            File.Delete(FilePath);
            if (File.Exists(FilePath + ".saved"))
            {
                File.Move(FilePath + ".saved", FilePath);
            }
        }
    }
}
