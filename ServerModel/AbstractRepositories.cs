/*
 * Declares the storage contracts the server model depends on: one writes audit log entries, the
 * other stores, reads, deletes and expires sessions.
 */
namespace ServerModel
{
    public interface IAuditLogRepository
    {
        void AddLog(AuditLog al);
    }

    public interface ISessionRepository
    {
        bool InsertSession(ZenrilinSession session);
        ZenrilinSession GetSession(string sessionKey);
        void DeleteSession(string sessionKey);
        int GetSessionDuration();
        void RemoveExpiredSessions();
    }
}
