/*
 * Stores AuditLog rows in the SQLite audit_log table. The connection string comes from the
 * SQLiteConnstring entry, with the %ProgramData% placeholder replaced by the machine's common
 * application data folder. AddLog opens, inserts and closes, and logs any failure instead of
 * throwing, so audit writing never interrupts the caller.
 */
using System;
using System.Data.SQLite;
using System.Configuration;
using System.Data;
using System.Diagnostics;

namespace ServerModel
{
    /// <summary>
    /// Each instance owns one connection that is opened and closed around each AddLog call.
    /// Failures go to the event log under the "ZenrilinSession" source.
    /// </summary>
    public class SQLiteAuditLogRepository : IAuditLogRepository
    {
        SQLiteConnection con;
        string conString;

        /// <summary>
        /// Opens only a closed connection, so a call on an already open one succeeds without
        /// reopening.
        /// </summary>
        private bool OpenConnection()
        {
            try
            {
                if (con.State == System.Data.ConnectionState.Closed)
                {
                    con.Open();
                }
                return true;
            }
            catch (Exception e)
            {
                WriteToLog(e.ToString());
                return false;
            }
        }

        private bool CloseConnection()
        {
            try
            {
                if (con.State == System.Data.ConnectionState.Open)
                {
                    con.Close();

                }
                return true;
            }
            catch (Exception e)
            {
                WriteToLog(e.ToString());
                return false;
            }
        }

        public SQLiteAuditLogRepository()
        {
            try
            {
                string connStringXML = ConfigurationManager.ConnectionStrings["SQLiteConnstring"].ConnectionString;
                // Every occurrence of %ProgramData% is replaced, so the same configuration entry
                // works on any machine.
                conString = connStringXML.Replace("%ProgramData%", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                con = new SQLiteConnection(conString);
            }
            catch (SQLiteException sqle)
            {
                WriteToLog(sqle.ToString());
            }
        }

        /// <summary>
        /// Each message is written as an Error entry; exceptions thrown by the event log itself are
        /// not caught here and reach the caller.
        /// </summary>
        private void WriteToLog(string message)
        {
            EventLog eventLog = new EventLog();

            eventLog.Source = "ZenrilinSession";
            eventLog.WriteEntry(message, EventLogEntryType.Error);
        }

        public void AddLog(AuditLog al)
        {
            if (OpenConnection())
            {
                try
                {
                    // The using disposes the command, while the connection stays owned by this
                    // instance.
                    using (SQLiteCommand cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "INSERT into audit_log (ActionOwner, ActionType, AffectedUser, OldValue, NewValue, Date) values(@ActionOwner, @ActionType, @AffectedUser, @OldValue, @NewValue, @Date)";
                        cmd.Parameters.AddWithValue("@ActionOwner", al.ActionOwner);
                        // ActionType goes in as its integer value, the same as in the MySQL
                        // repository.
                        cmd.Parameters.AddWithValue("@ActionType", (int)al.ActionType);
                        cmd.Parameters.AddWithValue("@AffectedUser", al.AffectedUser);
                        cmd.Parameters.AddWithValue("@OldValue", al.OldValue);
                        cmd.Parameters.AddWithValue("@NewValue", al.NewValue);
                        cmd.Parameters.AddWithValue("@Date", al.Date);

                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception e)
                {
                    WriteToLog(e.ToString());
                }
                finally
                {
                    // Runs after both success and failure, so the connection is closed before
                    // AddLog returns.
                    CloseConnection();
                }
            }
        }
    }
}
