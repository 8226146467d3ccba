/*
 * Stores sessions in a MySQL sessions table and reads the session lifetime from a configuration
 * table. One connection object is built from the connstring entry when the repository is created.
 * Each public method opens that connection, runs one parameterized command and closes it in a
 * finally block. Failures never surface as exceptions from these methods: they become false, null,
 * a 480-minute default or nothing at all. RemoveExpiredSessions calls GetSessionDuration before
 * its own open, so the two uses of the shared connection never overlap.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using MySql.Data.MySqlClient;

namespace ServerModel
{
    public class MySQLSessionRepository : ISessionRepository
    {
        /// <summary>
        /// Single connection shared by all methods; each method opens it on entry and closes it
        /// before returning.
        /// </summary>
        private MySqlConnection con;
        public MySQLSessionRepository()
        {
            try
            {
                //instantiate a connection object
                con = new MySqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connstring"].ConnectionString);
            }
            catch (MySqlException)
            {
            }
        }

        //open connection
        private bool OpenConnection()
        {
            // Any exception during open becomes false, and every caller then skips its query and
            // returns its fallback value.
            try
            {
                con.Open();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        //Close connection
        private bool CloseConnection()
        {
            try
            {
                con.Close();
                return true;
            }
            catch (Exception e)
            {
                //I don't really do anything with this since it's in a finally block
                return false;
            }
        }

        /// <summary>
        /// Writes to the Windows event log under source "ZenrilinSession", always as an Error entry.
        /// </summary>
        private void WriteToLog(string message)
        {
            EventLog log = new EventLog { Source = "ZenrilinSession" };
            log.WriteEntry(message, EventLogEntryType.Error);
        }

        //Insert session information
        public bool InsertSession(ZenrilinSession session)
        {
            //open connection
            if (this.OpenConnection() == true)
            {
                try
                {
                    //create command and assign the query and connection
                    MySqlCommand cmd = con.CreateCommand();
                    // Created is sent as the text produced by DateTime.ToString(), whose layout
                    // follows the current culture. RemoveExpiredSessions later parses that text
                    // back into a date with a fixed pattern, so the two layouts must agree for
                    // expiry to work.
                    cmd.CommandText = "INSERT into sessions (SessionID, Created, ProcessID, HardwareID, UserID) values(@SessionID, @Created, @ProcessID, @HardwareID, @UserID)";
                    cmd.Parameters.AddWithValue("@SessionID", session.SessionID);
                    cmd.Parameters.AddWithValue("@Created", session.Created.ToString());
                    cmd.Parameters.AddWithValue("@ProcessID", session.ProcessID);
                    cmd.Parameters.AddWithValue("@HardwareID", session.HardwareID);
                    cmd.Parameters.AddWithValue("@UserID", session.UserID);
                    cmd.ExecuteNonQuery();
                    return true;
                }
                catch (Exception e)
                {
                    // Any insert failure is reported as false, and the finally block still closes
                    // the connection.
                    return false;
                }
                finally
                {
                    //close connection
                    this.CloseConnection();
                }
            }
            else
            {
                return false;
            }
        }

        //Get session data
        public ZenrilinSession GetSession(string sessionKey)
        {
            //open connection
            if (this.OpenConnection() == true)
            {
                try
                {
                    //create command
                    MySqlCommand cmd = con.CreateCommand();
                    cmd.CommandText = "SELECT * FROM sessions WHERE SessionID = @SessionID";
                    cmd.Parameters.AddWithValue("@SessionID", sessionKey);
                    MySqlDataReader dataReader = cmd.ExecuteReader();
                    // Only the first matching row is used, because the loop returns on its first
                    // pass. When no row matches, control falls through to the null return below.
                    while (dataReader.Read())
                    {
                        // A database NULL in UserID becomes a null UserID, which
                        // ZenrilinSessionAPI treats as a search-only session. Created is parsed
                        // back from its stored text using the current culture.
                        return new ZenrilinSession(
                            sessionKey,
                            Convert.ToDateTime(dataReader["Created"].ToString()),
                            Convert.ToInt32(dataReader["ProcessID"]),
                            dataReader["HardwareID"].ToString(),
                            Convert.IsDBNull(dataReader["UserID"]) ? null : dataReader.GetString("UserID")
                        );
                    }
                    return null;
                }
                catch (Exception e)
                {
                    return null;
                }
                finally
                {
                    //close connection
                    this.CloseConnection();
                }
            }
            else
            {
                return null;
            }
        }

        public void DeleteSession(string sessionKey)
        {
            //open connection
            if (this.OpenConnection() == true)
            {
                try
                {
                    //create command
                    MySqlCommand cmd = con.CreateCommand();
                    cmd.CommandText = "DELETE FROM sessions WHERE SessionID = @SessionID";
                    cmd.Parameters.AddWithValue("@SessionID", sessionKey);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                }
                finally
                {
                    //close connection
                    this.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Reads the first row of zenrilin_configuration. An empty table falls through to the
        /// 480-minute default after the finally block has run.
        /// </summary>
        public int GetSessionDuration()
        {
            if (this.OpenConnection() == true)
            {
                try
                {
                    //create command
                    MySqlCommand cmd = con.CreateCommand();
                    cmd.CommandText = "SELECT * FROM zenrilin_configuration";
                    MySqlDataReader dataReader = cmd.ExecuteReader();
                    while (dataReader.Read())
                    {
                        // A DBNull value here makes Convert.ToInt32 throw, and the catch turns
                        // that into the 480 default.
                        return Convert.ToInt32(dataReader["sessionDurationInMinutes"]);
                    }
                }
                catch (Exception e)
                {
                    return 480; //Default to 8 hours if an error occurs.
                }
                finally
                {
                    //close connection
                    this.CloseConnection();
                }
            }
            return 480;//Default to 8 hours if an error occurs
        }

        public void RemoveExpiredSessions()
        {
            // The duration is read before this method opens the connection. GetSessionDuration
            // opens and closes the same connection itself and would fail to open it if it were
            // already open.
            int sessionDurationInMinutes = this.GetSessionDuration();

            if (this.OpenConnection() == true)
            {
                try
                {
                    //create command
                    MySqlCommand cmd = con.CreateCommand();
                    // Deletes rows whose Created text, parsed with STR_TO_DATE, is earlier than
                    // the current UTC time minus the duration. For example, with 480, a session
                    // created 481 minutes ago is removed and one created 479 minutes ago stays.
                    // The duration is formatted into the SQL text as an int.
                    cmd.CommandText = string.Format("DELETE FROM zenrilin_core.sessions WHERE STR_TO_DATE(Created, '%m/%d/%Y %r:%i:%s') < ADDDATE(UTC_TIMESTAMP(), INTERVAL -{0} MINUTE)", sessionDurationInMinutes);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    //nothing really to do here.  Just try again later.
                }
                finally
                {
                    //close connection
                    this.CloseConnection();
                }
            }
        }
    }
}
