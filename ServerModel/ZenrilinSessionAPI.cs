/*
 * Wraps session storage for callers, fetching a repository from DbFactory on each call and
 * delegating storage to it. Lookups and session creation first purge expired rows. After a lookup,
 * it fills in the HasExpired and IsSearchOnly flags that the stored record lacks. Expiry compares
 * the minutes elapsed since Created, measured against the current UTC time, with the configured
 * duration.
 */
using System;
using ServerModel;

namespace ServerModel
{
   public class ZenrilinSessionAPI
   {
       public static bool IsSpecialKey(string sessionKey)
       {
           // Plain string equality against a fixed literal; a null key returns false.
           return sessionKey == "SPECIAL_SESSION_KEY_PLACEHOLDER"; 
       }

       private void RemoveExpiredSessions()
       {
           ISessionRepository repo = DbFactory.GetSessionRepositoryInstance();            
           repo.RemoveExpiredSessions();
       }

       public ZenrilinSession GetSessionInformation(string sessionKey)
       {
           this.RemoveExpiredSessions();

           ISessionRepository repo = DbFactory.GetSessionRepositoryInstance();                       
           ZenrilinSession session = repo.GetSession(sessionKey);
           
           if(session != null)
           {
               session.HasExpired = this.CheckIfSessionHasExpired(session);
               // A session whose UserID is null has no user attached and is marked search-only.
               session.IsSearchOnly = session.UserID == null;
           }
           
           return session;
           
       }

       public bool CreateSession(ZenrilinSession session)
       {
           this.RemoveExpiredSessions();

           ISessionRepository repo = DbFactory.GetSessionRepositoryInstance();                       
           return repo.InsertSession(session);
       }

       public bool CheckIfSessionHasExpired(ZenrilinSession session)
       {
           ISessionRepository repo = DbFactory.GetSessionRepositoryInstance();

           var sessionDuration = repo.GetSessionDuration();
           if (session != null)
           {
               // Created must hold a UTC time to line up with UtcNow. With a 480-minute duration,
               // a session 480.5 minutes old counts as expired, while one exactly 480 minutes old
               // does not, because the test is strictly greater.
               var duration = ((DateTime.UtcNow - session.Created).TotalMinutes);
               return duration > sessionDuration ? true : false; 
           }
           return false;
       }

       /// <summary>
       /// Runs the same test as the overload above but loads the record by key first. An unknown
       /// key reports not expired rather than missing.
       /// </summary>
       public bool CheckIfSessionHasExpired(string sessionKey)
       {
           ISessionRepository repo = DbFactory.GetSessionRepositoryInstance();

           ZenrilinSession session = repo.GetSession(sessionKey);
           var sessionDuration = repo.GetSessionDuration();
           if(session != null)
           {
               var duration = ((DateTime.UtcNow - session.Created ).TotalMinutes);
               return duration > sessionDuration ? true : false;
           }
           return false;
       }

       public void EndSession(string sessionKey)
       {
          ISessionRepository repo = DbFactory.GetSessionRepositoryInstance();

          repo.DeleteSession(sessionKey);

       }
   }
}
