/*
 * Stores persons in SQLite across three tables: a person row, a fingers row per finger holding the
 * path to its template file, and an fpimages row per image path of that finger. The files are read
 * back by path whenever a person or all templates are loaded. Every public method opens the
 * instance's one connection, does its work and closes it in finally; errors become false, null or
 * a partial result, logged to the Zenrilin log in some methods and dropped in others. Deletions
 * rely on the foreign-key cascades that OpenConnection switches on.
 */
using Valronor.Zenrilin.DAL;
namespace Valronor.Zenrilin.DAL.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Data.SQLite;
    using System.IO;

    using AlmeRa;

    using Valronor.Zenrilin.DAL.Abstract;

    public class SQLiteCorePersonRepository : ICorePersonRepository
    {
        // Initialize SQLite Connect to accessing server.
        private SQLiteConnection con;
        private string conString;

        public SQLiteCorePersonRepository()
        {
            try
            {
                string tempString = ConfigurationManager.ConnectionStrings["SQLiteConnstring"].ConnectionString;
                // The %ProgramData% placeholder is replaced by the path GetFolderPath gives for
                // CommonApplicationData, so the database file sits under that folder on each
                // machine.
                this.conString = tempString.Replace("%ProgramData%", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                // Only SQLiteException is caught; if it is thrown, con stays null and every later
                // OpenConnection fails on con.State, is logged and returns false.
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

                    // Foreign keys are off for each new SQLite connection; fingers and fpimages
                    // go with their person only when they are on.
                    using (SQLiteCommand cmd = new SQLiteCommand("PRAGMA foreign_keys = true;", this.con))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Errors go to the Zenrilin log; callers see only false and return their own
                // failure value.
                LogEventViewer.WriteToZenrilinLog(ex.ToString());
                return false;
            }
        }

        // Close connection from Database Server.
        private bool CloseConnection()
        {
            try
            {
                // Closing a connection that is not open is skipped, and close failures are
                // swallowed.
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

        // The function add a person to the DB (on update, the existing person is deleted before inserting it).
        public bool SavePerson(CorePerson person, bool isUpdate)
        {
            // Nothing is written when the connection cannot open; false is returned below.
            if (this.OpenConnection())
            {
                // One transaction covers the delete and every insert, so a failed update rolls
                // back to the old person instead of losing it.
                SQLiteTransaction tran = con.BeginTransaction();
                try
                {
                    if (isUpdate)
                    {
                        using (SQLiteCommand cmd_delete = con.CreateCommand())
                        {
                            // With foreign keys on, deleting the person row takes its old fingers
                            // and fpimages rows with it through the cascades, so the inserts below
                            // start clean.
                            cmd_delete.CommandText = "DELETE FROM person WHERE PersonID=@PersonID";
                            cmd_delete.Parameters.AddWithValue("@PersonID", person.PersonID);
                            cmd_delete.Transaction = tran;
                            cmd_delete.ExecuteNonQuery();
                        }
                    }

                    using (SQLiteCommand cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "INSERT INTO person(PersonID) values(@PersonID)";
                        cmd.Parameters.AddWithValue("@PersonID", person.PersonID);
                        cmd.Transaction = tran;
                        cmd.ExecuteNonQuery();
                    }

                    // Both maps are keyed by finger position; a finger missing from either makes
                    // the indexer throw KeyNotFoundException, which rolls the whole save back.
                    Dictionary<FINGERID, string> tptFiles = person.GetPathsToTemplates();
                    Dictionary<FINGERID, List<string>> imageFiles = person.GetPathsToImages();
                    foreach (Finger currentFinger in person.Fingers)
                    {
                        long fingerID;
                        using (SQLiteCommand cmd_finger = con.CreateCommand())
                        {
                            cmd_finger.CommandText =
                                @"insert into fingers (PersonID, FingerPosition, FingerQuality, FingerException,TptPath) values(@PersonID, @FingerPosition, @FingerQuality, @FingerException,@TptPath)";
                            cmd_finger.Parameters.AddWithValue("@PersonID", person.PersonID);
                            cmd_finger.Parameters.AddWithValue("@FingerPosition", (int)currentFinger.FingerID);
                            cmd_finger.Parameters.AddWithValue("@FingerQuality", (int)currentFinger.FingerQuality);
                            cmd_finger.Parameters.AddWithValue("@FingerException", (int)currentFinger.FingerException);
                            // The template's file path is stored, not its bytes.
                            cmd_finger.Parameters.AddWithValue("@TptPath", tptFiles[currentFinger.FingerID]);
                            cmd_finger.Transaction = tran;
                            cmd_finger.ExecuteNonQuery();
                            // LastInsertRowId is the rowid of the fingers row just inserted; it
                            // must be read before the next insert and becomes the fingerID of its
                            // fpimages rows.
                            fingerID = con.LastInsertRowId;
                        }

                        // One fpimages row per image path; a finger with an empty list gets none.
                        foreach (string imagePath in imageFiles[currentFinger.FingerID])
                        {
                            using (SQLiteCommand cmd_fpimage = con.CreateCommand())
                            {
                                cmd_fpimage.CommandText =
                                    @"insert into fpimages (fingerID, FPImagePath) values(@fingerID, @FPImagePath)";
                                cmd_fpimage.Parameters.AddWithValue("@fingerID", fingerID);
                                cmd_fpimage.Parameters.AddWithValue("@FPImagePath", imagePath);
                                cmd_fpimage.Transaction = tran;
                                cmd_fpimage.ExecuteNonQuery();
                            }
                        }
                    }

                    // Committed only after every finger and image row went in.
                    tran.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    // Rollback undoes the delete of an update as well as any partial inserts.
                    tran.Rollback();
                    LogEventViewer.WriteToZenrilinLog(ex.ToString());
                    return false;
                }
                finally
                {
                    // Runs after commit or rollback, so the connection is closed on both paths.
                    this.CloseConnection();
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the person with its fingers, each with its template file and image files as
        /// stored, or null when the person does not exist or on failure.
        /// </summary>
        public CorePerson GetPersonByID(string personID)
        {
            // This check opens and closes the connection itself, so a failed check also gives
            // null.
            if (!this.CheckIfIDExists(personID))
            {
                return null;
            }

            if (this.OpenConnection())
            {
                try
                {
                    CorePerson person = new CorePerson() { PersonID = personID };
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        // Fingers come back in the order SQLite returns them.
                        cmd.CommandText = "SELECT * FROM fingers WHERE PersonID=@PersonID";
                        cmd.Parameters.AddWithValue("@PersonID", personID);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Stored integers are cast back to the enums; a template file that
                                // cannot be read leaves Template null rather than failing.
                                Finger finger = new Finger()
                                {
                                    FingerID = (FINGERID)Convert.ToInt32(reader["FingerPosition"]),
                                    FingerQuality = (FingerQuality)Convert.ToInt32(reader["FingerQuality"]),
                                    FingerException = (FingerException)Convert.ToInt32(reader["FingerException"]),
                                    Template = LoadBinaryFile(reader["TptPath"].ToString())
                                };

                                using (SQLiteCommand cmd_fpimage = this.con.CreateCommand())
                                {
                                    cmd_fpimage.CommandText = "SELECT FPImagePath FROM fpimages WHERE fingerID=@fingerID";
                                    // Images are found through the fingers row's fingerID, the key
                                    // SavePerson took from LastInsertRowId.
                                    cmd_fpimage.Parameters.AddWithValue("@fingerID", reader["fingerID"]);
                                    using (SQLiteDataReader imageReader = cmd_fpimage.ExecuteReader())
                                    {
                                        while (imageReader.Read())
                                        {
                                            // Each readable file adds one buffer; an unreadable
                                            // one adds null.
                                            finger.WSQBuffers.Add(LoadBinaryFile(imageReader["FPImagePath"].ToString()));
                                        }
                                    }
                                }

                                person.Fingers.Add(finger);
                            }
                        }
                    }

                    return person;
                }
                catch (Exception ex)
                {
                    // Any failure while reading discards the partly built person.
                    LogEventViewer.WriteToZenrilinLog(ex.ToString());
                    return null;
                }
                finally
                {
                    this.CloseConnection();
                }
            }

            return null;
        }

        public bool CheckIfIDExists(string personID)
        {
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        // EXISTS yields 0 or 1, and LIMIT 1 stops at the first matching row.
                        cmd.CommandText = "SELECT EXISTS(SELECT 1 FROM person WHERE PersonID=@PersonID LIMIT 1)";
                        cmd.Parameters.AddWithValue("@PersonID", personID);
                        // ExecuteScalar returns the integer boxed as an object, so Convert brings
                        // it to int before the comparison.
                        int res = Convert.ToInt32(cmd.ExecuteScalar());

                        return res == 1;
                    }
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
        /// Any failure, such as a missing file or an empty path, gives null, so callers store null
        /// entries instead of failing.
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

        public Dictionary<string, List<byte[]>> GetAllTemplates()
        {
            Dictionary<string, List<byte[]>> toReturn = new Dictionary<string, List<byte[]>>();
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        // Only rows whose FingerException column is 0 are taken.
                        cmd.CommandText = @"SELECT * FROM fingers where FingerException = 0";
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string currPersonID = reader[@"PersonID"].ToString();
                                // Templates are grouped per person: rows (A, t1), (B, t2), (A, t3)
                                // give A with [t1, t3] and B with [t2].
                                if (!toReturn.ContainsKey(currPersonID))
                                {
                                    toReturn.Add(currPersonID, new List<byte[]>());
                                }

                                toReturn[currPersonID].Add(LoadBinaryFile(reader[@"TptPath"].ToString()));
                            }
                        }
                    }

                    return toReturn;
                }
                catch (Exception ex)
                {
                    LogEventViewer.WriteToZenrilinLog(ex.ToString());
                    // On a failure mid-read the templates gathered so far are returned, not an
                    // empty map.
                    return toReturn;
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
        /// Fingers and fpimages go with the person through the schema's cascades.
        /// </summary>
        public bool DeletePerson(string personID)
        {
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        // The affected-row count is ignored, so a missing person also gives true;
                        // only an error gives false, and it is not logged.
                        cmd.CommandText = "DELETE FROM person WHERE PersonID=@PersonID";
                        cmd.Parameters.AddWithValue("@PersonID", personID);
                        cmd.ExecuteNonQuery();
                        return true;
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

            return false;
        }

        /// <summary>
        /// startIndex is the zero-based offset and length the maximum number of rows.
        /// </summary>
        public List<string> GetAllUsersIds(int startIndex, int length)
        {
            List<string> toReturn = new List<string>();
            if (this.OpenConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        // SQLite reads LIMIT a, b as offset a and count b: startIndex 20 and
                        // length 10 return the 21st to 30th rows. There is no ORDER BY, so pages
                        // follow SQLite's row order; a negative length lifts the limit.
                        cmd.CommandText = @"SELECT * FROM person LIMIT @startIndex, @length";
                        cmd.Parameters.AddWithValue("@startIndex", startIndex);
                        cmd.Parameters.AddWithValue("@length", length);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                toReturn.Add(reader[@"PersonID"].ToString());
                            }
                        }
                    }

                    return toReturn;
                }
                catch (Exception)
                {
                    // A failure gives null, as does a connection that cannot open, while a page
                    // with no rows gives an empty list.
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
