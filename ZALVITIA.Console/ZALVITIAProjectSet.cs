/*
 * Loads stored projects, optionally filtered by key or description, turns each into a
 * ZALVITIAProject, and keeps only those that pass validation; Execute then runs them one after
 * another. Validation runs and logs during construction, so building a set already writes an event
 * for every matching project.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZALVITIA.Data.BusinessObjects;
using ZALVITIA.Data.Models;

namespace ZALVITIA.Console
{
    public class ZALVITIAProjectSet : Collection<ZALVITIAProject>
    {
        public ZALVITIAProjectSet()
        {
            GetProjects();
        }

        public ZALVITIAProjectSet(string projectDescription)
        {
            GetProjects(null, projectDescription);
        }

        public ZALVITIAProjectSet(int pk)
        {
            GetProjects(pk, null);
        }

        /// <summary>
        /// Wraps the given list without loading or validating anything.
        /// </summary>
        public ZALVITIAProjectSet(System.Collections.Generic.IList<ZALVITIAProject> list) : base(list)
        {
        }

        public void Execute()
        {
            // Each project's result is ignored, so one failed project does not stop the rest.
            foreach (var zalvitiaProject in this)
            {
                zalvitiaProject.Execute();
            }
        }

        protected void GetProjects(int? projectPK = null, string projectDescription = null)
        {
            using (var projectBusinessObject = new ProjectBusinessObject())
            {
                IEnumerable<Project> projects = projectBusinessObject.GetAllProjects();
                // A key filter wins over a description filter, and with neither every project is
                // loaded; the description must match exactly, case included.
                if (projectPK.HasValue)
                {
                    projects = projects.Where(x => x.ProjectPK == projectPK);
                }
                else if (projectDescription != null)
                {
                    projects = projects.Where(x => x.Description == projectDescription);
                }
                // Sorted by description and then by key, so projects that share a description run
                // in a fixed order.
                projects = projects.OrderBy(x => x.Description).ThenBy(x => x.ProjectPK);
                // The query is consumed inside the using block, before the business object is
                // disposed.
                foreach (var project in projects)
                {
                    ZALVITIAProject zalvitiaProject = new ZALVITIAProject(project.ProjectPK) 
                    {
                        Description = project.Description,
                        ConnectionString = project.ConnectionString,
                        ClassName = project.ClassName,
                        DatabaseName = project.DatabaseName,
                        DatabaseType = project.DatabaseType.SchemaReader,
                        DestinationFolder = project.DestinationFolder,
                        MigrationNo = project.MigrationNo,
                        Namespace = project.Namespace,
                        Profile = project.Profile,
                        Tags = project.Tags,
                        LastRun = project.LastRun,
                    };
                    // Projects with missing settings are logged by validation and left out of the
                    // set.
                    if (zalvitiaProject.ValidateProjectSetting())
                    {
                        Add(zalvitiaProject);
                    }
                }
                return;
            }
        }
    }
}
