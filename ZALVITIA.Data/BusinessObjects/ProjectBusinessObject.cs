/*
 * Loads, creates, saves and deletes Project rows through the base class's context, and maps
 * projects to flat status rows. SaveProject chooses insert or update by whether the key is zero,
 * and each write method calls SaveChanges before it returns.
 */
namespace ZALVITIA.Data.BusinessObjects
{
    using ZALVITIA.Data.Models;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public class ProjectBusinessObject : BaseBusinessObject
    {
        public ProjectBusinessObject()
            : base()
        { }

        public ProjectBusinessObject(zalvitiaEntities db)
            : base(db)
        { }


        public void DeleteProject(int? projectPK)
        {
            Project p = GetProject(projectPK);
            _db.Projects.Remove(p);
            _db.SaveChanges();
        }


        public Project GetProject(int? projectPK)
        {
            return _db.Projects.Where(p => p.ProjectPK == projectPK).FirstOrDefault();
        }


        public Project GetProject(string description)
        {
            return _db.Projects.Where(p => p.Description == description).FirstOrDefault();
        }


        static public IEnumerable<ProjectStatusModel> GetProjectStatusList(IEnumerable<Project> ieProjects)
        {
            // ToList materialises the input first, so the Select runs in memory and each
            // enumeration of the result builds new ProjectStatusModel objects; each project's
            // DatabaseType must be reachable for its Description to be read.
            return ieProjects
                .ToList()
                .Select(p => new ProjectStatusModel
                    {
                        ProjectPK = p.ProjectPK,
                        Description = p.Description,
                        DatabaseType = p.DatabaseType.Description,
                        DatabaseName = p.DatabaseName,
                        LastRun = p.LastRun
                    });
        }


        public IEnumerable<Project> GetAllProjects()
        {
            return _db.Projects
                .OrderBy(p => p.ProjectPK);
        }


        static public Project NewProject()
        {
            // Defaults for a new, unsaved project; ProjectPK stays 0, which SaveProject treats as
            // an insert.
            return new Project()
            {
                ConnectionString = "data source=ServerName;initial catalog=DatabaseName;integrated security=True;",
                ClassName = "Step1",
                MigrationNo = 1
            };
        }


        public void SaveProject(Project p)
        {
            // A zero key means the entity has not been saved yet; the insert path stamps AddedOn,
            // the update path only UpdatedOn.
            if (p.ProjectPK == 0)
            {
                TrimAllStrings(p, null);
                p.AddedOn = BaseBusinessObject.GetCurrentDateTime();
                _db.Projects.Add(p);
            }
            else
            {
                Project s = GetProject(p.ProjectPK);
                UpdateProperties(s, p, "ProjectPK");
                s.UpdatedOn = BaseBusinessObject.GetCurrentDateTime();
            }
            _db.SaveChanges();
        }
    }
}
