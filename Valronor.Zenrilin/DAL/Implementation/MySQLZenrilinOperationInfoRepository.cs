/*
 * Stores and reads client machine records, the client configuration row and the server
 * configuration row in a MySQL database, using one connection built from the "connstring"
 * connection string. Most public methods open that shared connection, run one SQL command, and
 * close it again in a finally block, so each expects the connection to be closed when it starts.
 * CheckIfHardwareIDExists is the exception: it never opens the connection itself, and
 * AddClientMachine calls it while its own connection is open to choose between UPDATE and INSERT.
 * Errors are caught inside the methods and come back as -1, false or null instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Globalization;
using Valronor.Zenrilin.DAL.Abstract;
using MySql.Data.MySqlClient;
using AlmeRa;

namespace Valronor.Zenrilin.DAL.Implementation 
{
    public class MySQLZenrilinOperationInfoRepository : IZenrilinOperationInfoRepository
    {
		/// <summary>
		/// Created once in the constructor and reused by every method; it is not opened here, only
		/// by OpenConnection.
		/// </summary>
		private MySqlConnection con;

        public MySQLZenrilinOperationInfoRepository()
		{
			try 
			{
				// The entry must exist in the application configuration; only MySqlException is
				// caught here, so other errors from this lookup reach the caller of the
				// constructor.
				string connection = ConfigurationManager.ConnectionStrings["connstring"].ConnectionString;
				con = new MySqlConnection(connection);
			}
			catch (MySqlException ) 
			{
			}
		}

        #region Connection
		/// <summary>
		/// Returns false instead of throwing, so callers treat false as "do nothing and report
		/// failure". Opening a connection that is already open throws inside the library, so this
		/// also returns false in that case.
		/// </summary>
		private bool OpenConnection()
		{
			try 
			{
				con.Open();
				return true;
			} 
			catch (Exception ) 
			{
				return false;
			}
		}

		/// <summary>
		/// Closing errors are swallowed so the finally blocks that call this cannot replace a
		/// method's return value with an exception.
		/// </summary>
		private bool CloseConnection ()
		{
			try 
			{
				con.Close();
				return true;
			}
			catch (Exception) 
			{
				return false;
			}
		}
        #endregion

        #region SELECT
        /// <summary>
        /// Counts the rows of the person table. Returns -1 both when the connection cannot be
        /// opened and when the query fails, so -1 never means an empty table; an empty table gives
        /// 0.
        /// </summary>
        public int GetTotalNumberOfRecords()
        {
            int totalNumberOfRecords = -1;

            if (OpenConnection() == true)
            {
                try
                {
                    MySqlCommand command = con.CreateCommand();
                    command.CommandText = "SELECT COUNT(*) from person";
                    // COUNT(*) comes back as a 64-bit value; Convert.ToInt32 narrows it and throws
                    // on overflow, which the catch turns into -1.
                    totalNumberOfRecords = Convert.ToInt32(command.ExecuteScalar());
                }
                catch (Exception )
                {
                    return -1;
                }
                finally
                {
                    //close the connections
                    this.CloseConnection();
                }
            }
            return totalNumberOfRecords;
        }

        /// <summary>
        /// Same pattern as GetTotalNumberOfRecords but over client_machines: 0 for an empty table,
        /// -1 for any failure.
        /// </summary>
        public int GetTotalNumberOfClientMachines()
        {
            int totalNumberOfClientMachines = -1;

            if (OpenConnection() == true)
            {
                try
                {
                    MySqlCommand command = con.CreateCommand();
                    command.CommandText = "SELECT COUNT(*) from client_machines";
                    totalNumberOfClientMachines = Convert.ToInt32(command.ExecuteScalar());
                }
                catch (Exception )
                {
                    return -1;
                }
                finally
                {
                    //close the connections
                    this.CloseConnection();
                }
            }
            return totalNumberOfClientMachines;
        }

        /// <summary>
        /// Runs on the shared connection without opening it, so it only works while a caller such
        /// as AddClientMachine holds the connection open. If the connection is closed, the command
        /// throws and the result is false, which is the same answer as "not found".
        /// </summary>
        public bool CheckIfHardwareIDExists(string hardwareID)
        {
            try
            {
                MySqlCommand command = con.CreateCommand();
                command.CommandText = "SELECT EXISTS(SELECT 1 FROM client_machines WHERE HardwareID=@hardwareID LIMIT 1)";
                command.Parameters.AddWithValue("@hardwareID", hardwareID);
                // EXISTS yields 1 or 0, so comparing with 1 gives the boolean answer.
                int result = Convert.ToInt32(command.ExecuteScalar());
                return (result == 1);
            }
            catch (Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Returns an empty list when the table has no rows, but null when the connection cannot be
        /// opened or any row fails to convert. Callers must therefore check for null separately
        /// from emptiness.
        /// </summary>
        public List<ClientMachine> GetAllClientMachines()
        {
            List<ClientMachine> machineList = new List<ClientMachine>();
            if (OpenConnection() == true)
            {
                try
                {
                    MySqlCommand command = con.CreateCommand();
                    command.CommandText = "SELECT * FROM client_machines";
                    MySqlDataReader dataReader = command.ExecuteReader();
                    while (dataReader.Read())
                    {
                        // LastAccess is turned into a string and parsed back with the en-US
                        // culture, so the text must follow that culture's month-first order; a
                        // string that does not parse throws and the whole call returns null.
                        machineList.Add(new ClientMachine(dataReader["HardwareID"].ToString(), dataReader["ComputerName"].ToString(), dataReader["OperatingSystem"].ToString(), dataReader["ProcessorBits"].ToString(), Convert.ToDateTime(dataReader["LastAccess"].ToString(), new CultureInfo("en-US", true))));
                    }
                    return machineList;
                }
                catch (Exception )
                {
                    return null;
                }
                finally
                {
                    this.CloseConnection();
                }
            }
            return null;
        }
        #endregion

        #region INSERT
        /// <summary>
        /// Works as an upsert keyed on HardwareID. An existing row has its other four columns
        /// overwritten; otherwise a new row is inserted.
        /// </summary>
        public bool AddClientMachine(ClientMachine machine)
        {
            if (this.OpenConnection() == true)
            {
                try
                {
                    MySqlCommand command = con.CreateCommand();
                    // This check must come after OpenConnection, because CheckIfHardwareIDExists
                    // relies on the connection already being open.
                    if (CheckIfHardwareIDExists(machine.HardwareID))
                    {
                        command.CommandText = "UPDATE client_machines SET LastAccess = @LastAccess, ComputerName = @ComputerName, OperatingSystem = @OperatingSystem, ProcessorBits = @ProcessorBits WHERE HardwareID=@HardwareID";
                    }
                    else
                    {
                        command.CommandText = "INSERT into client_machines (HardwareID, LastAccess,ComputerName,OperatingSystem,ProcessorBits) values(@HardwareID, @LastAccess,@ComputerName,@OperatingSystem,@ProcessorBits)";
                    }
                    // Both statements use the same five named parameters, so one set of bindings
                    // serves whichever text was chosen above.
                    command.Parameters.AddWithValue("@HardwareID", machine.HardwareID);
                    command.Parameters.AddWithValue("@LastAccess", machine.LastAccess);
                    command.Parameters.AddWithValue("@ComputerName", machine.ComputerName);
                    command.Parameters.AddWithValue("@OperatingSystem", machine.OperatingSystem);
                    command.Parameters.AddWithValue("@ProcessorBits", machine.ProcessorBits);

                    command.ExecuteNonQuery();
                    return true;
                }
                catch (Exception )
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
        #endregion

		#region UPDATE
        /// <summary>
        /// Writes to the single configuration row with idconfiguration 0. If no such row exists,
        /// the UPDATE changes nothing and the method still returns true.
        /// </summary>
        public bool SetConfiguration(ClientConfiguration config)
        {
            if (this.OpenConnection() == true)
            {
                try
                {
                    MySqlCommand command = con.CreateCommand();
                    
                    command.CommandText = "UPDATE configuration SET f1 = @f1, f2 = @f2, f3 = @f3,f4 = @f4,f5 = @f5,f6 = @f6,f7 = @f7,f8 = @f8, f9 = @f9,f10 = @f10, authentication_type = @authentication_type, maxNumberOfAttemptsToReachQuality = @max" +
                        "  WHERE idconfiguration = 0";

                    // Columns f1 to f10 hold one flag per finger: right thumb through right little
                    // finger, then left thumb through left little finger. For example,
                    // MandatoryFingers containing RIGHT_INDEX and LEFT_THUMB stores f2=1 and f6=1,
                    // and every other flag as 0.
                    command.Parameters.AddWithValue("@f1", (config.MandatoryFingers.Contains(FINGERID.RIGHT_THUMB)?1:0));
                    command.Parameters.AddWithValue("@f2", (config.MandatoryFingers.Contains(FINGERID.RIGHT_INDEX) ? 1 : 0));
                    command.Parameters.AddWithValue("@f3", (config.MandatoryFingers.Contains(FINGERID.RIGHT_MIDDLE) ? 1 : 0));
                    command.Parameters.AddWithValue("@f4", (config.MandatoryFingers.Contains(FINGERID.RIGHT_RING) ? 1 : 0));
                    command.Parameters.AddWithValue("@f5", (config.MandatoryFingers.Contains(FINGERID.RIGHT_LITTLE) ? 1 : 0));
                    command.Parameters.AddWithValue("@f6", (config.MandatoryFingers.Contains(FINGERID.LEFT_THUMB) ? 1 : 0));
                    command.Parameters.AddWithValue("@f7", (config.MandatoryFingers.Contains(FINGERID.LEFT_INDEX) ? 1 : 0));
                    command.Parameters.AddWithValue("@f8", (config.MandatoryFingers.Contains(FINGERID.LEFT_MIDDLE) ? 1 : 0));
                    command.Parameters.AddWithValue("@f9", (config.MandatoryFingers.Contains(FINGERID.LEFT_RING) ? 1 : 0));
                    command.Parameters.AddWithValue("@f10", (config.MandatoryFingers.Contains(FINGERID.LEFT_LITTLE) ? 1 : 0));
                    // The enum is stored as its integer value; LoadConfiguration casts it back the
                    // same way.
                    command.Parameters.AddWithValue("@authentication_type", (int)config.AuthenticationType);
                    command.Parameters.AddWithValue("@max", config.NumberOfAttemptsToReachQuality);
                    
                    command.ExecuteNonQuery();
                    return true;
                }
                catch (Exception )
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
        /// Rebuilds a ClientConfiguration from the first row of the configuration table only, so
        /// with several rows the rest are ignored. No rows, a failed open, or a failed conversion
        /// all give null.
        /// </summary>
        public ClientConfiguration LoadConfiguration()
        {
            List<FINGERID> fingers = new List<FINGERID>();
            if (this.OpenConnection() == true)
            {
                try
                {
                    MySqlCommand command = con.CreateCommand();
                    command.CommandText = "SELECT * FROM configuration";

                    MySqlDataReader dataReader = command.ExecuteReader();
                    while (dataReader.Read())
                    {
                        // The integer is cast to AuthenticationType without a range check, so an
                        // unknown number becomes an undefined enum value rather than an error.
                        AuthenticationType type = (AuthenticationType)Convert.ToInt32(dataReader["authentication_type"]);
                        // The direct (bool) casts need the reader to return boxed booleans for f1
                        // to f10. Any other runtime type throws InvalidCastException, which makes
                        // the method return null. Fingers are appended in the same order that
                        // SetConfiguration maps them.
                        if ((bool)dataReader["f1"])
                        {
                            fingers.Add(FINGERID.RIGHT_THUMB);
                        }
                        if ((bool)dataReader["f2"])
                        {
                            fingers.Add(FINGERID.RIGHT_INDEX);
                        }
                        if ((bool)dataReader["f3"])
                        {
                            fingers.Add(FINGERID.RIGHT_MIDDLE);
                        }
                        if ((bool)dataReader["f4"])
                        {
                            fingers.Add(FINGERID.RIGHT_RING);
                        }
                        if ((bool)dataReader["f5"])
                        {
                            fingers.Add(FINGERID.RIGHT_LITTLE);
                        }
                        if ((bool)dataReader["f6"])
                        {
                            fingers.Add(FINGERID.LEFT_THUMB);
                        }
                        if ((bool)dataReader["f7"])
                        {
                            fingers.Add(FINGERID.LEFT_INDEX);
                        }
                        if ((bool)dataReader["f8"])
                        {
                            fingers.Add(FINGERID.LEFT_MIDDLE);
                        }
                        if ((bool)dataReader["f9"])
                        {
                            fingers.Add(FINGERID.LEFT_RING);
                        }
                        if ((bool)dataReader["f10"])
                        {
                            fingers.Add(FINGERID.LEFT_LITTLE);
                        }
                        int max = Convert.ToInt32(dataReader["maxNumberOfAttemptsToReachQuality"]);
                        // Returning inside the loop ends reading after the first row. The finally
                        // block still closes the connection.
                        return new ClientConfiguration() { AuthenticationType = type, MandatoryFingers = fingers, NumberOfAttemptsToReachQuality = max };
                    }
                }
                catch (Exception )
                {
                    return null;
                }
                finally
                {
                    this.CloseConnection();
                }
            }
            return null;
        }
        #endregion
		
		#region DELETE
	    /// <summary>
	    /// Returns true once the DELETE runs, even if no row had that HardwareID, because the
	    /// affected-row count is not checked.
	    /// </summary>
	    public bool DeleteMachine(string hardwareID)
        {
            if (this.OpenConnection() == true)
            {
                try
                {
                    MySqlCommand command = con.CreateCommand();
                    command.CommandText = "DELETE FROM client_machines WHERE HardwareID=@HardwareID";
                    command.Parameters.AddWithValue("@HardwareID", hardwareID);
                    command.ExecuteNonQuery();
                }
                catch (Exception )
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
            // Reached only when the connection opened and the command did not throw.
            return true;
        }

        /// <summary>
        /// Removes every client machine row. Like DeleteMachine, it reports true even when the
        /// table was already empty.
        /// </summary>
        public bool DeleteAllMachines()
        {
            if (this.OpenConnection() == true)
            {
                try
                {
                    MySqlCommand command = con.CreateCommand();
                    command.CommandText = "DELETE FROM client_machines";
                    command.ExecuteNonQuery();
                }
                catch (Exception )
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
        #endregion

        #region Administrative console
        public bool SetZenrilinConfiguration(ServerConfiguration config)
        {
            if (this.OpenConnection() == true)
            {
                try
                {
                    MySqlCommand command = con.CreateCommand();
                    
                    // Only the row with idzeus_configuration 0 is updated. The flag is stored as 1
                    // or 0, and LoadZenrilinConfiguration reads it back as bool.
                    command.CommandText = "UPDATE zenrilin_configuration SET sessionDurationInMinutes = @duration, saveFailedAuth = @saveFailedAuth" +
                    " WHERE idzeus_configuration = 0";

                    command.Parameters.AddWithValue("@duration", config.SessionDurationInMinutes);
                    command.Parameters.AddWithValue("@saveFailedAuth", (config.SaveFailedAuthAttemptsImages?1:0));
                    
                    command.ExecuteNonQuery();
                    return true;
                }
                catch (Exception )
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
        /// Builds the server settings from the first row of zenrilin_configuration. It gives null
        /// when there are no rows, when the open fails, or when saveFailedAuth is not returned as a
        /// boxed bool.
        /// </summary>
        public ServerConfiguration LoadZenrilinConfiguration()
        {
            if (this.OpenConnection() == true)
            {
                try
                {
                    MySqlCommand command = con.CreateCommand();
                    command.CommandText = "SELECT * FROM zenrilin_configuration";

                    MySqlDataReader dataReader = command.ExecuteReader();
                    while (dataReader.Read())
                    {
                        return new ServerConfiguration() { SessionDurationInMinutes = Convert.ToInt32(dataReader["sessionDurationInMinutes"]), SaveFailedAuthAttemptsImages = (bool)dataReader["saveFailedAuth"] };
                    }
                }
                catch (Exception )
                {
                    return null;
                }
                finally
                {
                    this.CloseConnection();
                }
            }
            return null;
        }
        #endregion
    }
}
