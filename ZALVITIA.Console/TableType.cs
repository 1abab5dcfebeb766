/*
 * Table kinds; MigrationWriter creates and drops only BaseTable entries, so views are left out.
 */
namespace ZALVITIA.Console
{
    internal enum TableType
    {
        BaseTable = 0,
        View = 1
    }
}
