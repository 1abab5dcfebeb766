/*
 * Entity for a project: connection and target settings, a migration counter, last run time and
 * audit timestamps, linked to a DatabaseType.
 */
namespace ZALVITIA.Data.Models
{
    using System;
    
    public partial class Project
    {
        public int ProjectPK { get; set; }
        public string Description { get; set; }
        public string ConnectionString { get; set; }
        public string ClassName { get; set; }
        public string DatabaseName { get; set; }
        /// <summary>
        /// Non-nullable, so every project carries a value here, 0 when unset.
        /// </summary>
        public int DatabaseTypeFK { get; set; }
        public string DestinationFolder { get; set; }
        /// <summary>
        /// NewProject starts this at 1.
        /// </summary>
        public long MigrationNo { get; set; }
        public string Namespace { get; set; }
        public string Profile { get; set; }
        public string Tags { get; set; }
        public Nullable<System.DateTime> LastRun { get; set; }
        public Nullable<System.DateTime> AddedOn { get; set; }
        public Nullable<System.DateTime> UpdatedOn { get; set; }
    
        public virtual DatabaseType DatabaseType { get; set; }
    }
}
