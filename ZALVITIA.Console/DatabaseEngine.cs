/*
 * Lists two database engine values, SqlServer and SqlServerCe, as a plain enum.
 */
namespace ZALVITIA.Console
{
    internal enum DatabaseEngine
    {
        SqlServer,
        SqlServerCe
    }
}
