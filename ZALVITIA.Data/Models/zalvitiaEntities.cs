/*
 * Entity Framework context exposing the DatabaseType and Project sets, with its connection looked
 * up by name in configuration.
 */
namespace ZALVITIA.Data.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class zalvitiaEntities : DbContext
    {
        public zalvitiaEntities()
            : base("name=zalvitiaEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here means the model has to come from an EDMX mapping, not code-first
            // conventions.
            throw new UnintentionalCodeFirstException();
        }
    
        public DbSet<DatabaseType> DatabaseTypes { get; set; }
        public DbSet<Project> Projects { get; set; }
    }
}
