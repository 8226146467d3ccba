/*
 * Persists server-side operating data in SQLite: registered client machines, the client capture
 * configuration (mandatory fingers, authentication type, quality attempts) and the server session
 * settings, plus a count of person rows. The connection string comes from configuration, with
 * %ProgramData% expanded to the common application data folder. Each public method opens the
 * instance's single connection, which also turns on foreign-key enforcement, runs its command and
 * closes the connection in a finally block. AddClientMachine relies on this by running its
 * existence check to completion before opening the connection again. Failures are caught and
 * reported as false, -1 or null, and some methods also write the exception to the Zenrilin log.
 */
using Valronor.Zenrilin.DAL;
namespace Valronor.Zenrilin.DAL.Implementation
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Globalization;
    using System.Collections.Generic;
    using System.Data.SQLite;

    using AlmeRa;

    using Valronor.Zenrilin.DAL.Abstract;

    /// <summary>
    /// Implements IZenrilinOperationInfoRepository over the SQLite database named by the
    /// SQLiteConnstring connection string.
    /// </summary>
    public class SQLiteZenrilinOperationInfoRepository : IZenrilinOperationInfoRepository
    {
        // Initialize SQLite Connect to accessing server.
        private SQLiteConnection con;
        /// <summary>
        /// Holds the expanded connection string; only the constructor reads it.
        /// </summary>
        private string conString;
        /// <summary>
        /// Only resolves the path and creates the connection object; nothing is opened until a
        /// method calls OpenConnection.
        /// </summary>
        public SQLiteZenrilinOperationInfoRepository()
        {
            try
            {
                
                string tempString = ConfigurationManager.ConnectionStrings["SQLiteConnstring"].ConnectionString;

                // Example: a configured path under %ProgramData% becomes the same path under the
                // machine's common application data folder; a string without the token is used
                // unchanged.
                this.conString = tempString.Replace("%ProgramData%", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                this.con = new SQLiteConnection(this.conString);
            }
            catch (SQLiteException)
            {
            }
        }

        // Open connection to Database Server.
        private bool OpenConnection()
        {
            try
            {
                if (this.con.State == ConnectionState.Closed)
                {
                    this.con.Open();

                    // SQLite keeps foreign-key enforcement off per connection by default, so it
                    // has to be switched on after every Open for constraints between tables to be
                    // checked.
                    using (SQLiteCommand cmd = new SQLiteCommand("PRAGMA foreign_keys = true;", this.con))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Open failures are logged and reported as false, and every public method then
                // returns its failure value without touching the database.
                LogEventViewer.WriteToZenrilinLog(ex.ToString());
                return false;
            }
        }

        // Close connection from Database Server.
        private bool CloseConnection()
        {
            try
            {
                // Errors while closing are swallowed, so the finally blocks that call this cannot
                // throw from here.
                if (this.con.State == ConnectionState.Open)
                {
                    this.con.Close();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Counts rows in the person table. A result of -1 means the connection could not be opened
        /// or the query failed, so 0 always means an empty table.
        /// </summary>
        public int GetTotalNumberOfRecords()
        {   
            int Result = -1;
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT COUNT(*) from " + @"person";
                        Result = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                }
                catch (Exception)
                {
                    return -1;
                }
                finally
                {
                    this.CloseConnection();
                }
            }

            return Result;
        }

        /// <summary>
        /// Same contract as GetTotalNumberOfRecords, applied to client_machines: a count, or -1 on
        /// any failure.
        /// </summary>
        public int GetTotalNumberOfClientMachines()
        {
            int Result = -1;
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT COUNT(*) from " + @"client_machines";
                        Result = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                }
                catch (Exception)
                {
                    return -1;
                }
                finally
                {
                    this.CloseConnection();
                }
            }

            return Result;
        }

        /// <summary>
        /// EXISTS returns exactly 1 or 0. Errors are logged and, like an unopenable connection,
        /// reported as false.
        /// </summary>
        public bool CheckIfHardwareIDExists(string hardwareID)
        {
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT EXISTS(SELECT 1 FROM client_machines WHERE HardwareID=@hardwareID LIMIT 1)";
                        cmd.Parameters.AddWithValue("@hardwareID", hardwareID);
                        int res = Convert.ToInt32(cmd.ExecuteScalar());

                        return res == 1;
                    }
                }
                catch (Exception ex)
                {
                    LogEventViewer.WriteToZenrilinLog(ex.ToString());
                    return false;    // Assume the machine does not exist, and hence return False.                    
                }
                finally
                {
                    this.CloseConnection();
                }
            }

            return false;    // Assume the machine does not exist, and hence return False.
        }

        public bool AddClientMachine(ClientMachine machine)
        {
            // The check runs before OpenConnection because it opens and closes the shared
            // connection itself. Calling it inside the open block would leave the later command on
            // a closed connection.
            bool exists = this.CheckIfHardwareIDExists(machine.HardwareID);
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        // Upsert by HardwareID: a known machine gets its LastAccess and
                        // descriptive fields refreshed, and an unknown one is inserted as a new
                        // row.
                        if (exists)
                        {
                            cmd.CommandText = "UPDATE " + @"client_machines" +
                                              " SET LastAccess = @LastAccess, ComputerName = @ComputerName, OperatingSystem = @OperatingSystem, ProcessorBits = @ProcessorBits WHERE HardwareID=@HardwareID";
                        }
                        else
                        {
                            cmd.CommandText = "INSERT into " + @"client_machines" +
                                              " (HardwareID, LastAccess,ComputerName,OperatingSystem,ProcessorBits) values(@HardwareID, @LastAccess,@ComputerName,@OperatingSystem,@ProcessorBits)";
                        }

                        // One parameter set serves both statements, so a column added to either
                        // text must be added to the other and bound here.
                        cmd.Parameters.AddWithValue("@HardwareID", machine.HardwareID);
                        cmd.Parameters.AddWithValue("@LastAccess", machine.LastAccess);
                        cmd.Parameters.AddWithValue("@ComputerName", machine.ComputerName);
                        cmd.Parameters.AddWithValue("@OperatingSystem", machine.OperatingSystem);
                        cmd.Parameters.AddWithValue("@ProcessorBits", machine.ProcessorBits);
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // The ADD prefix tells this failure apart from the DELETE entries written to
                    // the same log.
                    LogEventViewer.WriteToZenrilinLog("ADD: " + ex.ToString());
                    return false;    // Failed to save the machine, and hence return False.                    
                }
                finally
                {
                    this.CloseConnection();
                }
            }

            return false;    // Failed to open the connection, and hence return False.
        }

        /// <summary>
        /// Writes the client configuration into the configuration row whose idconfiguration is 0.
        /// If that row is absent, the UPDATE changes nothing and the method still returns true.
        /// </summary>
        public bool SetConfiguration(ClientConfiguration config)
        {
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {

                        cmd.CommandText = "UPDATE " + @"configuration" +
                                              " SET f1 = @f1, f2 = @f2, f3 = @f3,f4 = @f4,f5 = @f5,f6 = @f6,f7 = @f7,f8 = @f8, f9 = @f9,f10 = @f10," +
                                              " authentication_type = @authentication_type, maxNumberOfAttemptsToReachQuality = @max  WHERE idconfiguration = 0";

                        // Columns f1 to f10 each hold 1 or 0 for one finger: f1–f5 are the left
                        // index, middle, ring, little and thumb, and f6–f10 are the right hand in
                        // the same order. Example: MandatoryFingers {LEFT_THUMB, RIGHT_INDEX} sets
                        // f5 = 1, f6 = 1 and the other eight to 0. LoadConfiguration reads the
                        // columns back with the same mapping, so both must change together.
                        cmd.Parameters.AddWithValue("@f1", (config.MandatoryFingers.Contains(FINGERID.LEFT_INDEX)) ? 1 : 0);
                        cmd.Parameters.AddWithValue("@f2", (config.MandatoryFingers.Contains(FINGERID.LEFT_MIDDLE)) ? 1 : 0);
                        cmd.Parameters.AddWithValue("@f3", (config.MandatoryFingers.Contains(FINGERID.LEFT_RING)) ? 1 : 0);
                        cmd.Parameters.AddWithValue("@f4", (config.MandatoryFingers.Contains(FINGERID.LEFT_LITTLE)) ? 1 : 0);
                        cmd.Parameters.AddWithValue("@f5", (config.MandatoryFingers.Contains(FINGERID.LEFT_THUMB)) ? 1 : 0);
                        cmd.Parameters.AddWithValue("@f6", (config.MandatoryFingers.Contains(FINGERID.RIGHT_INDEX)) ? 1 : 0);
                        cmd.Parameters.AddWithValue("@f7", (config.MandatoryFingers.Contains(FINGERID.RIGHT_MIDDLE)) ? 1 : 0);
                        cmd.Parameters.AddWithValue("@f8", (config.MandatoryFingers.Contains(FINGERID.RIGHT_RING)) ? 1 : 0);
                        cmd.Parameters.AddWithValue("@f9", (config.MandatoryFingers.Contains(FINGERID.RIGHT_LITTLE)) ? 1 : 0);
                        cmd.Parameters.AddWithValue("@f10", (config.MandatoryFingers.Contains(FINGERID.RIGHT_THUMB)) ? 1 : 0);
                        // The enum is stored as its integer value and cast back in
                        // LoadConfiguration.
                        cmd.Parameters.AddWithValue("@authentication_type", (int)config.AuthenticationType);
                        cmd.Parameters.AddWithValue("@max", config.NumberOfAttemptsToReachQuality);
                        cmd.ExecuteNonQuery();

                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;    // Failed to save the configuration, and hence return False.
                }
                finally
                {
                    this.CloseConnection();
                }
            }

            return false;    // Failed to open the connection, and hence return False.
        }

        /// <summary>
        /// Builds a ClientConfiguration from the first row of the configuration table, whatever its
        /// idconfiguration. Returns null when the table is empty, the connection fails or a column
        /// cannot be converted.
        /// </summary>
        public ClientConfiguration LoadConfiguration()
        {
            List<FINGERID> mandatoryFingersList = new List<FINGERID>();
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM " + @"configuration";
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            // Returns from inside the loop, so only the first row is read. A
                            // finger is mandatory only when its column holds exactly 1, and the
                            // list is filled in f1 to f10 order; for example, f3 = 1 and f7 = 1
                            // give [LEFT_RING, RIGHT_MIDDLE].
                            while (reader.Read())
                            {
                                // Load authentication type
                                AuthenticationType authenticationType = (AuthenticationType)Convert.ToInt32(reader["authentication_type"]);

                                // Load Mandatory fingers issue
                                if (Convert.ToInt32(reader["f1"]) == 1)
                                {
                                    mandatoryFingersList.Add(FINGERID.LEFT_INDEX);
                                }

                                if (Convert.ToInt32(reader["f2"]) == 1)
                                {
                                    mandatoryFingersList.Add(FINGERID.LEFT_MIDDLE);
                                }

                                if (Convert.ToInt32(reader["f3"]) == 1)
                                {
                                    mandatoryFingersList.Add(FINGERID.LEFT_RING);
                                }

                                if (Convert.ToInt32(reader["f4"]) == 1)
                                {
                                    mandatoryFingersList.Add(FINGERID.LEFT_LITTLE);
                                }

                                if (Convert.ToInt32(reader["f5"]) == 1)
                                {
                                    mandatoryFingersList.Add(FINGERID.LEFT_THUMB);
                                }

                                if (Convert.ToInt32(reader["f6"]) == 1)
                                {
                                    mandatoryFingersList.Add(FINGERID.RIGHT_INDEX);
                                }

                                if (Convert.ToInt32(reader["f7"]) == 1)
                                {
                                    mandatoryFingersList.Add(FINGERID.RIGHT_MIDDLE);
                                }

                                if (Convert.ToInt32(reader["f8"]) == 1)
                                {
                                    mandatoryFingersList.Add(FINGERID.RIGHT_RING);
                                }

                                if (Convert.ToInt32(reader["f9"]) == 1)
                                {
                                    mandatoryFingersList.Add(FINGERID.RIGHT_LITTLE);
                                }

                                if (Convert.ToInt32(reader["f10"]) == 1)
                                {
                                    mandatoryFingersList.Add(FINGERID.RIGHT_THUMB);
                                }

                                // A NULL in any column read here makes Convert.ToInt32 throw, and
                                // the catch logs the exception before returning null.
                                int maxNumberOfAttemptsToReachQuality = Convert.ToInt32(reader["maxNumberOfAttemptsToReachQuality"]);

                                return new ClientConfiguration()
                                {
                                    AuthenticationType = authenticationType,
                                    MandatoryFingers = mandatoryFingersList,
                                    NumberOfAttemptsToReachQuality = maxNumberOfAttemptsToReachQuality
                                };
                            }
                        }
                    }

                    return null;  // failed to load new configuration. return null

                }
                catch (Exception ex)
                {
                    LogEventViewer.WriteToZenrilinLog(ex.ToString());
                    return null;    // failed to load new configuration. return null
                }
                finally
                {
                    this.CloseConnection();
                }
            }

            return null;    // failed to open the connection. return null
        }

        /// <summary>
        /// Reads every client machine, in table order, into a new ClientMachine. A single row whose
        /// LastAccess cannot be parsed makes the whole call return null instead of the other rows,
        /// and failures here are not logged.
        /// </summary>
        public List<ClientMachine> GetAllClientMachines()
        {
            List<ClientMachine> toReturn = new List<ClientMachine>();
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        // return all machines with their timestamps:
                        cmd.CommandText = "SELECT * FROM " + @"client_machines";
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The ClientMachine timestamp comes from the LastAccess column,
                                // parsed with en-US culture so the result does not depend on the
                                // server's locale.
                                toReturn.Add(new ClientMachine(
                                    reader["HardwareID"].ToString(),
                                    reader["ComputerName"].ToString(),
                                    reader["OperatingSystem"].ToString(),
                                    reader["ProcessorBits"].ToString(),                                    
                                    Convert.ToDateTime(reader[@"LastAccess"].ToString(), new CultureInfo("en-US", true))));
                            }

                            return toReturn;
                        }                       
                    }    
                }
                catch (Exception)
                {
                    return null;    // failed, return null 
                }
                finally
                {
                    this.CloseConnection();
                }
            }            

            return null;    // failed to open the connection, return null 
        }

        /// <summary>
        /// Returns true whenever the DELETE runs, including when no row has that HardwareID.
        /// Returns false only for an open failure or a failed command; the failed command is logged
        /// with a DELETE prefix.
        /// </summary>
        public bool DeleteMachine(string hardwareID)
        {
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {                        
                        cmd.CommandText = "DELETE FROM " + @"client_machines" + " WHERE HardwareID=@HardwareID";
                        cmd.Parameters.AddWithValue("@HardwareID", hardwareID);
                        cmd.ExecuteNonQuery();   
                    }                    
                }
                catch (Exception ex)
                {                    
                    LogEventViewer.WriteToZenrilinLog("DELETE: "+ex.ToString());
                    return false;
                }
                finally
                {
                    this.CloseConnection();
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Empties client_machines and returns true even when the table was already empty; errors
        /// are not logged here.
        /// </summary>
        public bool DeleteAllMachines()
        {
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        cmd.CommandText = "DELETE FROM " + @"client_machines";
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    this.CloseConnection();
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the zenrilin_configuration row whose idzeus_configuration is 0. As in
        /// SetConfiguration, a missing row is not detected and the method still returns true.
        /// </summary>
        public bool SetZenrilinConfiguration(ServerConfiguration config)
        {
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        cmd.CommandText = "UPDATE " + @"zenrilin_configuration" +
                                          " SET sessionDurationInMinutes = @duration, saveFailedAuth = @saveFailedAuth WHERE idzeus_configuration = 0";

                        cmd.Parameters.AddWithValue("@duration", config.SessionDurationInMinutes);
                        // The flag is stored as 1 or 0, and LoadZenrilinConfiguration treats only
                        // 1 as true.
                        cmd.Parameters.AddWithValue("@saveFailedAuth", config.SaveFailedAuthAttemptsImages ? 1 : 0);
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
                    this.CloseConnection();
                }
            }

            return false;    
        }

        /// <summary>
        /// Returns the session duration and the failed-attempt image flag, or null on an empty
        /// table, a failed open or a conversion error; none of these failures are logged.
        /// </summary>
        public ServerConfiguration LoadZenrilinConfiguration()
        {
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM " + @"zenrilin_configuration";
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            // Only the first row of zenrilin_configuration is used; an empty table
                            // returns null.
                            while (reader.Read())
                            {
                                // Example: a row with sessionDurationInMinutes 30 and
                                // saveFailedAuth 1 gives SessionDurationInMinutes 30 and
                                // SaveFailedAuthAttemptsImages true; a saveFailedAuth of 2 would
                                // read as false.
                                int sessionDuration = Convert.ToInt32(reader["sessionDurationInMinutes"]);
                                bool saveFailedAuth = Convert.ToInt32(reader["saveFailedAuth"]) == 1;
                                
                                return new ServerConfiguration(){ SessionDurationInMinutes = sessionDuration, SaveFailedAuthAttemptsImages = saveFailedAuth };
                            }
                        }
                    }

                    return null;  // failed to get new configuration, return null   
                }
                catch (Exception)
                {
                    return null;    // failed to load new configuration. return null
                }
                finally
                {
                    this.CloseConnection();
                }
            }

            return null;    // failed to load new configuration. return null
        }
    }
}
