/*
 * Stores and queries person records in MySQL. A save writes a person row, one fingers row per
 * finger with its template path, and one fpimages row per WSQ image, all inside one transaction.
 * Each public method opens the single connection held by the instance, runs its commands and
 * closes the connection again in a finally block, so calls must not overlap on one instance.
 * Errors inside the queries are caught and show up as false, a possibly partial dictionary or
 * null, depending on the method. Template bytes are read from the file paths stored in the fingers
 * table, not from the database.
 */
using Valronor.Zenrilin.DAL;
namespace Valronor.Zenrilin.DAL.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.IO;

    using AlmeRa;

    using MySql.Data.MySqlClient;

    using Valronor.Zenrilin.DAL.Abstract;

    /// <summary>
    /// Implements ICorePersonRepository against the MySQL server named by the connstring connection
    /// string in the application configuration.
    /// </summary>
    public class MySQLCorePersonRepository : ICorePersonRepository
    {
        // Initialize MySQL Connect to accessing server.
        private MySqlConnection con;

        /// <summary>
        /// Only builds the connection object; nothing is opened until a method calls
        /// OpenConnection.
        /// </summary>
        public MySQLCorePersonRepository()
        {
            try
            {
                this.con = new MySqlConnection(
                                ConfigurationManager.ConnectionStrings["connstring"].ConnectionString);
            }
            catch (MySqlException)
            {
            }
        }

        // Open connection to Database Server.
        private bool OpenConnection()
        {
            try
            {
                // Opens only from the Closed state, so a call on an already open connection
                // returns true without reopening it; any exception becomes false instead of
                // propagating.
                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        // Close connection from Database Server.
        private bool CloseConnection()
        {
            try
            {
                // Closing is skipped unless the state is Open, and errors are swallowed so the
                // finally blocks that call this cannot throw from here.
                if (con.State == ConnectionState.Open)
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

        // The function add a person to the DB (on update, the existing person is deleted before inserting it).
        public bool SavePerson(CorePerson person, bool isUpdate)
        {
            MySqlCommand cmd;
            MySqlCommand cmd_finger;
            MySqlCommand cmd_fpimage;
            MySqlCommand cmd_delete;
            MySqlTransaction tran;
            long fingerID;
            int currentImageIndex;
            Dictionary<FINGERID, string> tptFiles;
            Dictionary<FINGERID, List<string>> imageFiles;

            if (this.OpenConnection())
            {
                // Start a transaction.                
                tran = con.BeginTransaction();
                try
                {
                    // On update, the old person row is deleted inside the same transaction, so a
                    // later failure rolls the delete back and the original row remains.
                    if (isUpdate)
                    {
                        cmd_delete = con.CreateCommand();
                        cmd_delete.CommandText = "DELETE FROM person WHERE PersonID=@PersonID";
                        cmd_delete.Parameters.AddWithValue("@PersonID", person.PersonID);
                        cmd_delete.Transaction = tran;
                        cmd_delete.ExecuteNonQuery();
                    }
                    
                    cmd = con.CreateCommand();
                    cmd.CommandText = ("INSERT INTO person(PersonID) values(@PersonID)");
                    cmd.Parameters.AddWithValue("@PersonID", person.PersonID);
                    cmd.Transaction = tran;                    
                    cmd.ExecuteNonQuery();
                    // Both lookups are keyed by finger position. A finger with no entry in
                    // tptFiles throws KeyNotFoundException, which reaches the catch and rolls back
                    // the whole save.
                    tptFiles = person.GetPathsToTemplates();
                    imageFiles = person.GetPathsToImages();
                    foreach (Finger currentFinger in person.Fingers)
                    {
                        cmd_finger = con.CreateCommand();
                        cmd_finger.CommandText =
                            @"insert into fingers (PersonID, FingerPosition, FingerQuality, FingerException,TptPath) values(@PersonID, @FingerPosition, @FingerQuality, @FingerException,@TptPath)";
                        cmd_finger.Parameters.AddWithValue("@PersonID", person.PersonID);
                        cmd_finger.Parameters.AddWithValue("@FingerPosition", (int)currentFinger.FingerID);
                        cmd_finger.Parameters.AddWithValue("@FingerQuality", (int)currentFinger.FingerQuality);
                        cmd_finger.Parameters.AddWithValue("@FingerException", (int)currentFinger.FingerException);
                        cmd_finger.Parameters.AddWithValue("@TptPath", tptFiles[currentFinger.FingerID]);
                        cmd_finger.Transaction = tran;
                        cmd_finger.ExecuteNonQuery();
                        // The auto-increment key of the fingers row just inserted becomes the
                        // fingerID of each of that finger's fpimages rows.
                        fingerID = cmd_finger.LastInsertedId;
                        currentImageIndex = 0;
                        // Images are matched to paths by position: the n-th WSQ buffer is recorded
                        // with the n-th path listed for that finger, and the buffer bytes
                        // themselves are not written here. Example: three buffers use indexes 0, 1
                        // and 2; a list of only two paths throws on the third, and the save is
                        // rolled back.
                        foreach (byte[] image in currentFinger.WSQBuffers)
                        {
                            cmd_fpimage = con.CreateCommand();
                            cmd_fpimage.CommandText =
                                @"insert into fpimages (fingerID, FPImagePath) values(@fingerID, @FPImagePath)";
                            cmd_fpimage.Parameters.AddWithValue("@fingerID", fingerID);
                            cmd_fpimage.Parameters.AddWithValue("@FPImagePath", imageFiles[currentFinger.FingerID][currentImageIndex]);
                            cmd_fpimage.Transaction = tran;
                            cmd_fpimage.ExecuteNonQuery();
                            currentImageIndex++;
                        }
                    }

                    // Commit the changes.                    
                    tran.Commit();
                    return true;
                }
                catch (Exception)
                {
                    // Roll back the transaction.                    
                    tran.Rollback();
                    return false;
                }
                finally
                {
                    // Runs after both commit and rollback, closing the connection whatever the
                    // outcome.
                    this.CloseConnection();
                }
            }

            return false;
        }

        public CorePerson GetPersonByID(string personID)
        {
            return null;
        }

        /// <summary>
        /// EXISTS yields 1 or 0, so the result is true only for 1. Query errors and an unopenable
        /// connection also report false, so callers cannot tell them apart from an absent ID.
        /// </summary>
        public bool CheckIfIDExists(string personID)
        {
            if (this.OpenConnection())
            {                
                try
                {                    
                    var cmd = con.CreateCommand();
                    cmd.CommandText = "SELECT EXISTS(SELECT 1 FROM person WHERE PersonID=@PersonID LIMIT 1)";
                    cmd.Parameters.AddWithValue("@PersonID", personID);
                    int res = Convert.ToInt32(cmd.ExecuteScalar());

                    return res == 1;
                    
                }
                catch (Exception)
                {
                    return false;    // Assume the person does not exist, and hence return False.                    
                }
                finally
                {
                    this.CloseConnection();
                }
            }

            // assume person does not exist, and hence return False.
            return false;
        }

        /// <summary>
        /// Returns null instead of throwing when the file cannot be read; GetAllTemplates adds that
        /// null to the person's list as it is.
        /// </summary>
        private byte[] LoadBinaryFile(string path)
        {
            try
            {
                return File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Groups template bytes by person ID: one entry per fingers row whose FingerException is
        /// 0, in the order the rows are read. Example: rows (P1, a.tpt), (P2, b.tpt), (P1, c.tpt)
        /// give P1 → [a, c] and P2 → [b].
        /// </summary>
        public Dictionary<string, List<byte[]>> GetAllTemplates()
        {
            Dictionary<string, List<byte[]>> toReturn = new Dictionary<string, List<byte[]>>();
            if (this.OpenConnection())
            {
                try
                {
                    string currPersonID;

                    var cmd = con.CreateCommand();
                    cmd.CommandText = @"SELECT * FROM fingers where FingerException = 0";
                    var reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        currPersonID = reader[@"PersonID"].ToString();
                        if (!toReturn.ContainsKey(currPersonID))
                        {
                            toReturn.Add(currPersonID, new List<byte[]>());
                        }
                        toReturn[currPersonID].Add(LoadBinaryFile(reader[@"TptPath"].ToString()));
                    }

                    return toReturn;
                }
                catch (Exception)
                {
                    // Rows read before the error stay in toReturn, so this can be a partial result
                    // rather than an empty one.
                    return toReturn;    // Assume there are no templates to return, and hence return the empty list.                    
                }
                finally
                {
                    this.CloseConnection();
                }
            }

            // assume there are no templates to return, and hence return the empty list.
            return toReturn;
        }

        /// <summary>
        /// Returns false when the connection cannot be opened or the delete fails; true also when no
        /// row matched.
        /// </summary>
        public bool DeletePerson(string personID)
        {
            if (this.OpenConnection())
            {
                try
                {
                    MySqlCommand cmd = con.CreateCommand();
                    cmd.CommandText = "DELETE FROM person WHERE PersonID=@PersonID";
                    cmd.Parameters.AddWithValue("@PersonID", personID);
                    cmd.ExecuteNonQuery();
                    return true;
                }
                catch(Exception)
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
        /// Pages through person rows with MySQL's LIMIT offset, count. Example: startIndex 20 and
        /// length 10 return at most the 21st to 30th rows; with no ORDER BY, their order is
        /// whatever the server returns. Unlike GetAllTemplates, any failure returns null, not an
        /// empty list.
        /// </summary>
        public List<string> GetAllUsersIds(int startIndex, int length)
        {
            List<string> toReturn = new List<string>();
            if (this.OpenConnection())
            {
                try
                {
                    var cmd = con.CreateCommand();
                    cmd.CommandText = @"SELECT * FROM person LIMIT @startIndex, @length";
                    cmd.Parameters.AddWithValue("@startIndex", startIndex);
                    cmd.Parameters.AddWithValue("@length", length);
                    var reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        toReturn.Add(reader[@"PersonID"].ToString());
                    }

                    return toReturn;
                }
                catch (Exception)
                {
                    return null;    // Assume there are no users to return                    
                }
                finally
                {
                    this.CloseConnection();
                }
            }

            // Assume there are no users to return
            return null;
        }
    }
}
