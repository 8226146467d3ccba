/*
 * Holds one audit record: who acted, the kind of action, the user affected, old and new values as
 * strings, and the date as a string, all set by the constructor.
 */
namespace ServerModel
{
    public class AuditLog
    {
        public string ActionOwner { get; set; }
        public ActionType ActionType { get; set; }
        public string AffectedUser { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public string Date { get; set; }

        public AuditLog(string adminID,ActionType action,string userAffected,string oldValue,string newValue, string date)
        {
            ActionOwner = adminID;
            ActionType = action;
            AffectedUser = userAffected;
            OldValue = oldValue;
            NewValue = newValue;
            Date = date;
        }
    }
}
