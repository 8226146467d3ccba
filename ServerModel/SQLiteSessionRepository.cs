/*
 * Keeps login sessions in SQLite: it inserts, looks up and deletes rows of the sessions table by
 * SessionID, reads the configured session length and purges old sessions. It uses the same
 * SQLiteConnstring setup and %ProgramData% substitution as the audit repository. Every public
 * method opens the connection itself and closes it in finally, so calls must not nest;
 * RemoveExpiredSessions therefore reads the duration before opening its own connection. Failures
 * become false, null, the default duration or nothing, never an exception.
 */
using System;
using System.Data.SQLite;
using System.Configuration;
using System.Data;
using System.Diagnostics;

namespace ServerModel
{
    public class SQLiteSessionRepository : ISessionRepository
    {
        SQLiteConnection con;
        string conString;

        private bool OpenConnection()
        {
            try
            {
                if (con.State == System.Data.ConnectionState.Closed)
                {
                    con.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand("PRAGMA foreign_keys = true;", con))
                    {
                        cmd.ExecuteNonQuery();
                    }

                }
                return true;
            }
            catch (Exception)
            {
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
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// If building the connection throws a SQLiteException, con stays null, and each later
        /// OpenConnection catches the resulting exception and returns false.
        /// </summary>
        public SQLiteSessionRepository()
        {
            try
            {
                string connStringXML = System.Configuration.ConfigurationManager.ConnectionStrings["SQLiteConnstring"].ConnectionString;
                conString = connStringXML.Replace("%ProgramData%",Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                con = new SQLiteConnection(conString);
            }
            catch (SQLiteException)
            {
            }
        }

        private void WriteToLog(string message)
        {
            EventLog eventLog = new EventLog();

            eventLog.Source = "ZenrilinSession";
            eventLog.WriteEntry(message, EventLogEntryType.Error);
        }

        /// <summary>
        /// Created is stored through DateTime.ToString, so its text depends on the current culture,
        /// and GetSession parses it back with Convert.ToDateTime under the same culture rules.
        /// Returns true only when the insert ran without an exception; a constraint violation, for
        /// example, gives false.
        /// </summary>
        public bool InsertSession(ZenrilinSession session)
        {

            if (OpenConnection())
            {
                try
                {

                    using (SQLiteCommand cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "INSERT into sessions (SessionID, Created, ProcessID, HardwareID, UserID) values(@SessionID, @Created, @ProcessID, @HardwareID, @UserID)";
                        cmd.Parameters.AddWithValue("@SessionID", session.SessionID);
                        cmd.Parameters.AddWithValue("@Created", session.Created.ToString());
                        cmd.Parameters.AddWithValue("@ProcessID", session.ProcessID);
                        cmd.Parameters.AddWithValue("@HardwareID", session.HardwareID);
                        cmd.Parameters.AddWithValue("@UserID", session.UserID);

                        cmd.ExecuteNonQuery();
                    }

                    return true;

                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    CloseConnection();
                }
            }

            // Reached only when the connection could not be opened.
            return false;
        }

        /// <summary>
        /// Returns the first matching row, or null when none matches or anything fails. A DBNull
        /// UserID becomes null, while the other columns are expected to be set.
        /// </summary>
        public ZenrilinSession GetSession(string sessionKey)
        {
            if (OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM sessions WHERE SessionID = @SessionID";
                        cmd.Parameters.AddWithValue("@SessionID", sessionKey);
                        using (SQLiteDataReader sqldr = cmd.ExecuteReader())
                        {
                            while (sqldr.Read())
                            {
                                // The session is built with the requested key instead of the
                                // stored SessionID column.
                                return new ZenrilinSession(sessionKey, Convert.ToDateTime(sqldr["Created"].ToString()), Convert.ToInt32(sqldr["ProcessID"]),
                                     sqldr["HardwareID"].ToString(), Convert.IsDBNull(sqldr["UserID"]) ? null : sqldr["UserID"].ToString());
                            }

                            return null;
                        }
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                    CloseConnection();
                }
            }
            return null;
        }

        /// <summary>
        /// Deleting a missing key is not an error; failures are dropped and the caller is not told.
        /// </summary>
        public void DeleteSession(string sessionKey)
        {
            if (OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "DELETE FROM sessions WHERE SessionID = @SessionID";
                        cmd.Parameters.AddWithValue("@SessionID", sessionKey);

                        cmd.ExecuteNonQuery();
                    }

                }
                catch (Exception)
                {
                }
                finally
                {
                    CloseConnection();
                }
            }
        }

        /// <summary>
        /// Reads only the first row of zenrilin_configuration. It falls back to 480 minutes (8 * 60)
        /// when the connection fails or the query throws.
        /// </summary>
        public int GetSessionDuration()
        {
            if (OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM zenrilin_configuration";
                        using (SQLiteDataReader sqldr = cmd.ExecuteReader())
                        {
                            while (sqldr.Read())
                            {
                                // A null value in this column throws on conversion and therefore
                                // also yields 480.
                                return Convert.ToInt32(sqldr["sessionDurationInMinutes"]);
                            }
                        }

                    }
                }
                catch (Exception)
                {
                    return 8 * 60;
                }
                finally
                {
                    CloseConnection();
                }
            }

            // Also reached when the table has no rows: the loop never runs, so an empty
            // zenrilin_configuration yields 480 as well.
            return 8 * 60;
        }

        public void RemoveExpiredSessions()
        {

            // Read before opening: GetSessionDuration closes the shared connection in its finally,
            // which would cut off the delete if it ran later.
            int sessionDuration = GetSessionDuration();

            if (OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = con.CreateCommand())
                    {
                        // The duration is formatted in as an integer, so 480 produces INTERVAL
                        // -480 MINUTE; rows whose Created falls before that cutoff are deleted.
                        cmd.CommandText = string.Format("DELETE FROM zenrilin_core.sessions WHERE STR_TO_DATE(Created, '%m/%d/%Y %r:%i:%s') < ADDDATE(UTC_TIMESTAMP(), INTERVAL -{0} MINUTE)", sessionDuration);

                        cmd.ExecuteNonQuery();
                    }

                }
                catch (Exception)
                {
                    //nothing is exceptional here. we don't care if any expired session failed to be removed
                }
                finally
                {
                    CloseConnection();
                }
            }
        }
    }
}
