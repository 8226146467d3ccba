/*
 * Writes AuditLog rows to a MySQL audit_log table, using the connection string named connstring in
 * the application configuration. The connection is opened and closed around each AddLog call.
 * Every failure is swallowed, so callers never learn whether a log was stored.
 */
using System;
using MySql.Data.MySqlClient;
using System.Configuration;

namespace ServerModel
{
    public class MySQLAuditLogRepository: IAuditLogRepository
    {
        MySqlConnection con;

        public MySQLAuditLogRepository()
        {
            try
            {
                con = new MySqlConnection(ConfigurationManager.ConnectionStrings["connstring"].ConnectionString);
            }
            catch (MySqlException)
            {
                //nothing to do, cannot write logs
            }
        }

        /// <summary>
        /// Returns false rather than throwing, so AddLog skips the insert when the server cannot be
        /// reached.
        /// </summary>
        private bool OpenConnection()
        {
            try
            {
                con.Open();
                return true;
            }
            catch (Exception)
            {
                //cannot write logs
                return false;
            }
        }

        private bool CloseConnection()
        {
            try
            {
                con.Close();
                return true;
            }
            catch (Exception)
            {
                //cannot write logs
                return false;
            }
        }

      

        public void AddLog(AuditLog al)
        {
            if (OpenConnection())
            {
                try
                {
                    MySqlCommand cmd = con.CreateCommand();
                    // Values go in as parameters, so free text in OldValue or NewValue is not
                    // parsed as SQL.
                    cmd.CommandText = "INSERT into audit_log (ActionOwner, ActionType, AffectedUser, OldValue, NewValue, Date) values(@ActionOwner, @ActionType, @AffectedUser, @OldValue, @NewValue, @Date)";
                    cmd.Parameters.AddWithValue("@ActionOwner", al.ActionOwner);
                    // ActionType is stored as its integer value, so reordering the enum changes
                    // the meaning of stored rows.
                    cmd.Parameters.AddWithValue("@ActionType", (int)al.ActionType);
                    cmd.Parameters.AddWithValue("@AffectedUser", al.AffectedUser);
                    cmd.Parameters.AddWithValue("@OldValue", al.OldValue);
                    cmd.Parameters.AddWithValue("@NewValue", al.NewValue);
                    cmd.Parameters.AddWithValue("@Date", al.Date);

                    cmd.ExecuteNonQuery();

                }
                catch (Exception)
                {
                    //nothing is exceptional here. we don't care if any log failed to be added
                }
                finally
                {
                    // Closing in finally keeps the connection from staying open after a failed
                    // insert.
                    CloseConnection();
                }
            }
        }
    }
}
