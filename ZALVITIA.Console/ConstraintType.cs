/*
 * Kinds of table constraint; MigrationWriter writes foreign-key statements only for ForeignKey
 * entries.
 */
namespace ZALVITIA.Console
{
    internal enum ConstraintType
    {
        ForeignKey = 0,
        PrimaryKey = 1,
        Unique = 2
    }
}
