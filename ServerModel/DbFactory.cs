/*
 * Hands out a new SQLite-backed repository on every call, so callers never share a connection
 * object.
 */
namespace ServerModel
{
    static class DbFactory
    {

        internal static ISessionRepository GetSessionRepositoryInstance()
        {
            return new SQLiteSessionRepository();
        }

        internal static IAuditLogRepository GetAuditLogRepositoryInstance()
        {
            return new SQLiteAuditLogRepository();
        }

    }
}
