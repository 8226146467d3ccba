/*
 * Turns each administrative event into an AuditLog and hands it to a repository from DbFactory,
 * with a fresh repository for every call. Each method fixes the ActionType and fills only the
 * fields that event uses, leaving the rest null. Lists are flattened into semicolon-joined
 * strings, and ints and bools become their ToString text, so OldValue and NewValue are stored as
 * text. Nothing is returned, so whether a write failed is left to the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServerModel
{
    public class AuditLogWritter
    {
        /// <summary>
        /// The new user's ID goes into AffectedUser; a creation has no old or new value.
        /// </summary>
        public static void LogUserCreated(string adminID,string newUserID,string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.CREATED_USER,newUserID,null,null,date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }

        public static void LogUserUpdated(string adminID, string affectedUserID, string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.UPDATED_USER, affectedUserID,null,null,date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }

        public static void LogUserDeleted(string adminID, string affectedUserID,string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.DELETED_USER, affectedUserID,null,null,date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }

        /// <summary>
        /// Authentication events have no affected user, so the acting ID is the only identity
        /// stored.
        /// </summary>
        public static void LogUserAuthentication(string adminID, string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.AUTHENTICATED, null,null,null,date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }

        /// <summary>
        /// Same shape as a successful authentication, told apart only by the ActionType.
        /// </summary>
        public static void LogFailedAuth(string adminID, string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.FAILED_TO_AUTH, null,null,null,date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }

        /// <summary>
        /// Empty role lists are stored as null instead of an empty string, so a user who had no
        /// roles shows OldValue null. Example: old {} and new {Admin, Operator} give null and
        /// Admin;Operator.
        /// </summary>
        public static void LogRoleChange(string adminID, string affectedUserID, List<string> oldValues,List<string> newValues,string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.CHANGED_ROLE, affectedUserID,oldValues.Count > 0 ? String.Join(";", oldValues): null,newValues.Count > 0 ?String.Join(";",newValues):null,date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }

        /// <summary>
        /// Password changes record only who changed whose password; no values are stored.
        /// </summary>
        public static void LogPasswordChange(string adminID, string affectedUserID, string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.CHANGED_PASSWORD, affectedUserID,null,null,date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }

        /// <summary>
        /// The ints are stored as their decimal text, so a change from 480 to 600 records 480 and
        /// 600.
        /// </summary>
        public static void LogSessionDurationUpdated(string adminID, int oldValue, int newValue, string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.CHANGED_SESSION_DURATION, null, oldValue.ToString(), newValue.ToString(),date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }

        public static void LogMaxNumberOfAttemptsUpdated(string adminID, int oldValue, int newValue, string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.CHANGED_MAX_NUMBER_ATTEMPTS, null, oldValue.ToString(), newValue.ToString(),date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }

        /// <summary>
        /// bool.ToString writes True or False, and that text is what OldValue and NewValue receive.
        /// </summary>
        public static void LogChangedServerSSL(string adminID, bool oldValue, bool newValue, string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.CHANGED_SERVER_SSL, null,oldValue.ToString(),newValue.ToString(),date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }

        /// <summary>
        /// Unlike LogRoleChange, empty lists are not mapped to null: String.Join gives an empty
        /// string, and a null list throws.
        /// </summary>
        public static void LogCertificateConfiguration(string adminID, List<string> oldValues, List<string> newValues, string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.CHANGED_CERTIFICATE_CONFIGURATIONS,null,String.Join(";",oldValues),String.Join(";",newValues),date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }

        /// <summary>
        /// Hostnames are stored unchanged, including null.
        /// </summary>
        public static void LogServerHostnameChange(string adminID, string oldValue, string newValue, string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.CHANGED_SERVER_HOSTNAME,null,oldValue,newValue,date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }

        /// <summary>
        /// Finger numbers are joined with semicolons, so [1, 6] becomes 1;6, and an empty list is
        /// stored as an empty string.
        /// </summary>
        public static void LogMandatoryFingersChange(string adminID, List<int> oldValues, List<int> newValues, string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.CHANGED_MANDATORY_FINGERS, null, String.Join(";", oldValues), String.Join(";", newValues),date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }

        public static void LogLogFailedAuthChange(string adminID, bool oldValue, bool newValue, string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.CHANGED_LOG_FAILED_AUTH, null,oldValue.ToString(),newValue.ToString(),date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }

        /// <summary>
        /// Takes already formatted old and new text and stores it as given.
        /// </summary>
        public static void LogConfigurationChange(string adminID, string oldValue, string newValue, string date)
        {
            AuditLog log = new AuditLog(adminID, ActionType.CHANGED_CONFIGURATIONS, null,oldValue,newValue,date);
            IAuditLogRepository auditLogRepo = DbFactory.GetAuditLogRepositoryInstance();
            auditLogRepo.AddLog(log);
        }
    }
}
