using System;

namespace ServerModel
{
    /// <summary>
    /// Plain session record. HasExpired and IsSearchOnly are not stored in the database;
    /// ZenrilinSessionAPI sets them after lookup.
    /// </summary>
    public class ZenrilinSession
    {
        public string SessionID { get; set; }
        public DateTime Created { get; set; }
        public int ProcessID { get; set; }
        public string HardwareID { get; set; }
        public string UserID { get; set; }
        /// <summary>
        /// Remains false unless GetSessionInformation computes it.
        /// </summary>
        public bool HasExpired { get; set; }//Init to false
        public bool IsSearchOnly {get;set;}

        public ZenrilinSession(string sessionID, DateTime created, int processID, string hardwareID, string userID)
        {
            SessionID = sessionID;
            Created = created;
            ProcessID = processID;
            HardwareID = hardwareID;
            UserID = userID;
        }
    }
}
