/*
 * Reads DatabaseType rows through the context held by the base class, with active-only, full and
 * single-row lookups, each list ordered by primary key.
 */
namespace ZALVITIA.Data.BusinessObjects
{
    using ZALVITIA.Data.Models;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public class DatabaseTypeBusinessObject : BaseBusinessObject
    {
        public DatabaseTypeBusinessObject()
            : base()
        {  }

        public DatabaseTypeBusinessObject(zalvitiaEntities db)
            : base(db)
        { }


        public IEnumerable<DatabaseType> GetActiveDatabaseTypes()
        {
            // Inactive is nullable, so != true keeps rows where it is false or null; only an
            // explicit true leaves a row out.
            return _db.DatabaseTypes
                .Where(dt => dt.Inactive != true)
                .OrderBy(dt => dt.DatabaseTypePK);
        }
        

        public IEnumerable<DatabaseType> GetAllDatabaseTypes()
        {
            return _db.DatabaseTypes
                .OrderBy(dt => dt.DatabaseTypePK);
        }

        public DatabaseType GetDatabaseType(int? databaseTypePK)
        {
            return _db.DatabaseTypes.Where(dt => dt.DatabaseTypePK == databaseTypePK).FirstOrDefault();
        }



    }
}
