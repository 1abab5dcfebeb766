/*
 * Holds one project's settings, copied from a stored project record by ZALVITIAProjectSet;
 * DatabaseType must name a DatabaseEngine member, ignoring case, or Execute fails.
 */
using System;

namespace ZALVITIA.Console
{
    public partial class ZALVITIAProject
    {
        public string Description { get; set; }

        public string ConnectionString { get; set; }

        public string ClassName { get; set; }

        public string DatabaseName { get; set; }

        public string DatabaseType { get; set; }

        public string DestinationFolder { get; set; }

        public long MigrationNo { get; set; }

        public string Namespace { get; set; }

        public string Profile { get; set; }

        public string Tags { get; set; }

        public DateTime? LastRun { get; set; }
    }
}
