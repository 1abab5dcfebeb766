/*
 * Flat row built by GetProjectStatusList, holding the database type's description as a string.
 */
namespace ZALVITIA.Data.Models
{
    using System;
    
    public partial class ProjectStatusModel
    {
        public int ProjectPK { get; set; }
        public string Description { get; set; }
        public string DatabaseType { get; set; }
        public string DatabaseName { get; set; }
        public Nullable<System.DateTime> LastRun { get; set; }
    }
}
