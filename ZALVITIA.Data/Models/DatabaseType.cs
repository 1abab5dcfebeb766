/*
 * Entity for a database type: a description, a schema reader setting, an inactive flag and audit
 * timestamps, plus its projects.
 */
namespace ZALVITIA.Data.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class DatabaseType
    {
        public DatabaseType()
        {
            // Starts the navigation collection empty, so Add can be called on a new entity.
            this.Projects = new HashSet<Project>();
        }
    
        public int DatabaseTypePK { get; set; }
        public string Description { get; set; }
        public string SchemaReader { get; set; }
        public Nullable<bool> Inactive { get; set; }
        public Nullable<System.DateTime> AddedOn { get; set; }
        public Nullable<System.DateTime> UpdatedOn { get; set; }
    
        public virtual ICollection<Project> Projects { get; set; }
    }
}
