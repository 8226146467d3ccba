/*
 * Stores auth users, salted password hashes, role assignments and sessions in an SQLite database,
 * and answers permission, login, admin and session questions from it. Every public operation
 * reports its outcome as a ZenrilinAuthReturnCodes value (or a null collection) instead of
 * throwing. All methods share one connection: each query opens it, runs, and closes it in a
 * finally block, so a method that first calls an existence check gets the connection back closed
 * and must reopen it. Writes that touch both the users and user_role tables, or that replace a
 * user's roles, run inside one transaction. Passwords are salted with random bytes and hashed with
 * SHA-1 before storage, and checked by recomputing the same hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Configuration;
using System.Data.SQLite;
using System.Diagnostics;
using System.Security.Cryptography;

namespace Valronor.Zenrilin.Auth
{



    /// <summary>
    /// Holds a single SQLiteConnection per instance; OpenConnection and CloseConnection switch that
    /// same object between open and closed instead of creating new connections, so operations on
    /// one instance run one after another on it.
    /// </summary>
    public class SQLiteZenrilinUserRepository : IZenrilinUserRepository
    {
        /// <summary>
        /// Built once in the constructor and reused by every query.
        /// </summary>
        SQLiteConnection con;
        string conString;

        

        public SQLiteZenrilinUserRepository()
        {

            try
            {
                var cs = ConfigurationManager.ConnectionStrings["SQLiteConnstring"].ConnectionString;
                // The configured string may contain the literal token %ProgramData%, which is
                // replaced with the machine's common application data folder, so the database file
                // lives in a shared location rather than a per-user one.
                this.conString = cs.Replace("%ProgramData%", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                this.con = new SQLiteConnection(conString);
            }
            catch (SQLiteException ex)
            {

            }

        }

        /// <summary>
        /// Writes an Error entry to the Windows Event Log under the source "ZenrilinAuth";
        /// OpenConnection, AddUser, IsAdminSet and GetUserRoles send exception text here, while the
        /// other methods only return a status code.
        /// </summary>
        private void WriteToLog(string message)
        {
            using (EventLog logger = new EventLog())
            {
                logger.Source = "ZenrilinAuth";

                logger.WriteEntry(message, EventLogEntryType.Error);
            }
        }

        private bool OpenConnection()
        {

            try
            {

                if (this.con.State == System.Data.ConnectionState.Closed)
                {
                    this.con.Open();

                    // SQLite keeps foreign-key enforcement per connection and off by default, so
                    // it has to be switched on after every Open, not just once.
                    using ( var cmd = new SQLiteCommand("PRAGMA foreign_keys = true;", con))
                    {
                        cmd.ExecuteNonQuery();
                    }

                }
                return true;
            }
            catch (Exception ex)
            {
                this.WriteToLog(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Closes only an open connection and reports false on failure; every caller ignores the
        /// result and runs it from a finally block.
        /// </summary>
        private bool CloseConnection()
        {

            try
            {
                if (this.con.State == System.Data.ConnectionState.Open)
                {
                    this.con.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        /// <summary>
        /// Makes a fresh salt per call and returns it through the out parameter; the caller must
        /// store salt and hash together because ValidatePassword needs both. Sizes: 24 salt bytes
        /// encode to a 32-character Base64 salt, and the 20-byte SHA-1 digest encodes to a
        /// 28-character hash.
        /// </summary>
        private string HashPassword(string password, out string salt)
        {

            var saltBytes = new byte[24];

            using (var provider = new RNGCryptoServiceProvider())
            {
                // GetNonZeroBytes fills the buffer with random bytes that exclude zero.
                provider.GetNonZeroBytes(saltBytes);
            }

            salt = Convert.ToBase64String(saltBytes);


            // The salt is prepended as its Base64 text, not as raw bytes; ValidatePassword
            // concatenates in exactly this order, so changing either side breaks every stored
            // password.
            string saltAndPassword = salt + password;
            byte[] buffer = Encoding.UTF8.GetBytes(saltAndPassword);

            using (SHA1CryptoServiceProvider cryptoTransformSHA1 = new SHA1CryptoServiceProvider())
            {

                byte[] hashedBytes = cryptoTransformSHA1.ComputeHash(buffer);

                return Convert.ToBase64String(hashedBytes);
            }

        }

        /// <summary>
        /// Recomputes SHA-1 over stored salt text plus the supplied password and compares the
        /// Base64 strings for exact equality.
        /// </summary>
        private bool ValidatePassword(string passwordHash, string salt, string suppliedPassword)
        {

            string saltAndpassword = salt + suppliedPassword;


            byte[] buffer = Encoding.UTF8.GetBytes(saltAndpassword);

            using (SHA1CryptoServiceProvider cryptoTransformSHA1 = new SHA1CryptoServiceProvider())
            {
                byte[] hash = cryptoTransformSHA1.ComputeHash(buffer);

                string hashedPassword = Convert.ToBase64String(hash);


                return passwordHash == hashedPassword;
            }
        }

        /// <summary>
        /// Checks the person table, not the users table, so it answers whether the person is known
        /// outside this auth store; AddUser uses it to refuse accounts for unknown people. OK when
        /// found, USER_NOT_FOUND when not, INTERNAL_ERROR if the connection cannot open or the
        /// query throws.
        /// </summary>
        private ZenrilinAuthReturnCodes CheckIfUserExistsOnZenrilinCore(string personID)
        {


            if (OpenConnection() == true)
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        // EXISTS yields 0 or 1, so the scalar converts directly to the
                        // found/not-found choice.
                        cmd.CommandText = "SELECT EXISTS(SELECT 1 FROM person WHERE PersonID=@personID LIMIT 1)";
                        cmd.Parameters.AddWithValue("@personID", personID);

                        int userExists = Convert.ToInt32(cmd.ExecuteScalar());

                        return userExists == 1 ? ZenrilinAuthReturnCodes.OK : ZenrilinAuthReturnCodes.USER_NOT_FOUND;
                    }

                }
                catch (Exception ex)
                {
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    CloseConnection();
                }
            }
            return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
        }

        /// <summary>
        /// Gates run in order: account must exist in users, roles must load, and Suspended vetoes
        /// every permission before the switch is reached. A successful check returns USER_ALLOWED,
        /// not OK, while the gates pass their own codes through. An empty role list is not an
        /// error: it falls through to the switch and is denied.
        /// </summary>
        public ZenrilinAuthReturnCodes UserHasPermission(string personID, ZenrilinPermissions permission)
        {

            var userExists = this.CheckIfUserExistsOnZenrilinAuth(personID);

            if (userExists != ZenrilinAuthReturnCodes.OK)
            {
                return userExists;

            }

            var userRoles = this.GetUserRoles(personID);

            // GetUserRoles returns null only on a database failure; an unknown or role-less user
            // gives an empty list instead.
            if (userRoles == null)
            {
                return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
            }

            // Suspended wins over any other role, e.g. roles {Administrator, Suspended} asking for
            // Admin gives USER_NOT_ALLOWED.
            if (userRoles.Contains(ZenrilinRoles.Suspended))
            {
                return ZenrilinAuthReturnCodes.USER_NOT_ALLOWED;
            }

            switch (permission)
            {

                case (ZenrilinPermissions.Admin):

                    if (userRoles.Contains(ZenrilinRoles.Administrator) == false)
                    {
                        return ZenrilinAuthReturnCodes.USER_NOT_ALLOWED;
                    }

                    return ZenrilinAuthReturnCodes.USER_ALLOWED;

                // Enroll and Delete share the same rule: Administrator or Manager suffices.
                case (ZenrilinPermissions.Enroll):

                    if (userRoles.Contains(ZenrilinRoles.Administrator) == false && userRoles.Contains(ZenrilinRoles.Manager) == false)
                    {
                        return ZenrilinAuthReturnCodes.USER_NOT_ALLOWED;
                    }

                    return ZenrilinAuthReturnCodes.USER_ALLOWED;

                case (ZenrilinPermissions.Delete):

                    if (userRoles.Contains(ZenrilinRoles.Administrator) == false && userRoles.Contains(ZenrilinRoles.Manager) == false)
                    {
                        return ZenrilinAuthReturnCodes.USER_NOT_ALLOWED;
                    }

                    return ZenrilinAuthReturnCodes.USER_ALLOWED;

                // Any permission value not listed is denied.
                default:

                    return ZenrilinAuthReturnCodes.USER_NOT_ALLOWED;

            }
          



        }
        /// <summary>
        /// Hashes the password first and writes the hash back into user.Password, so the caller's
        /// object holds the hash even when the method later fails. Unless isFirstAdmin is set, the
        /// person must already exist in the person table. The users row and all user_role rows are
        /// inserted in one transaction.
        /// </summary>
        public ZenrilinAuthReturnCodes AddUser(ZenrilinAuthUser user, List<ZenrilinRoles> roles, bool isFirstAdmin=false)
        {


            string salt=null;
            user.Password = this.HashPassword(user.Password, out salt);

            // isFirstAdmin skips the person-table check, letting an account be created when no
            // matching person record exists.
            if (!isFirstAdmin)
            {
                var exists = this.CheckIfUserExistsOnZenrilinCore(user.PersonID);

                if (exists != ZenrilinAuthReturnCodes.OK)
                {
                    return exists;
                }
            }

            

            // The existence check above closed the shared connection in its finally block, so it
            // is reopened here before the transaction starts.
            if (OpenConnection() == true)
            {

                // Keeping both inserts in one transaction means a failing role insert rolls back
                // the users row too, so no account is left without roles.
                using (var trans = this.con.BeginTransaction())
                {
                    try
                    {
                        using (SQLiteCommand cmd = this.con.CreateCommand())
                        {
                            cmd.CommandText = "INSERT INTO users (PersonID, Password, Salt) VALUES(@PersonID, @Password, @Salt)";
                            cmd.Parameters.AddWithValue("@PersonID", user.PersonID);
                            cmd.Parameters.AddWithValue("@Password", user.Password);
                            cmd.Parameters.AddWithValue("@Salt", salt);
                            cmd.Transaction = trans;
                            cmd.ExecuteNonQuery();
                        }

                        // A user given no roles is stored as Suspended, so every account has at
                        // least one user_role row; this adds to the caller's list object.
                        if (roles.Count == 0)
                        {
                            roles.Add(ZenrilinRoles.Suspended);
                        }

                        foreach (var role in roles)
                        {

                            using (SQLiteCommand addRoles = con.CreateCommand())
                            {
                                addRoles.CommandText = "INSERT into user_role (user_id, role_id) values(@PersonID, @RoleID)";
                                addRoles.Parameters.AddWithValue("@PersonID", user.PersonID);
                                // Roles are stored as the enum's integer value and read back with
                                // the matching cast in the role readers.
                                addRoles.Parameters.AddWithValue("@RoleID", (int)role);
                                addRoles.Transaction = trans;
                                addRoles.ExecuteNonQuery();
                            }
                        }

                        trans.Commit();

                        return ZenrilinAuthReturnCodes.OK;
                    }
                    catch (Exception ex)
                    {

                        this.WriteToLog(ex.ToString());

                        trans.Rollback();

                        return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                    }
                    finally
                    {
                        this.CloseConnection();
                    }
                    
                }
                
                
            }
            else
            {
                return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
            }




        }
        /// <summary>
        /// Requires the account to exist in users, then deletes its users row. Returns OK only when
        /// the delete ran without throwing; a failure or an unopenable connection gives
        /// INTERNAL_ERROR.
        /// </summary>
        public ZenrilinAuthReturnCodes DeleteUser(string personID)
        {
            var exists = this.CheckIfUserExistsOnZenrilinAuth(personID);

            if (exists != ZenrilinAuthReturnCodes.OK)
            {
                return exists;
            }


            

            
                if (OpenConnection() == true)
                {

                    try
                    {
                        using (SQLiteCommand cmd = this.con.CreateCommand())
                        {
                            cmd.CommandText = "DELETE FROM users WHERE PersonID=@PersonID";
                            cmd.Parameters.AddWithValue("@PersonID", personID);
                            cmd.ExecuteNonQuery();
                        }
                                           
                    }
                    catch(Exception ex)
                    {
                        return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                    }
                    finally
                    {
                        this.CloseConnection();
                    }
                   
                }
                else
                {
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }

                return ZenrilinAuthReturnCodes.OK;
       

        }
        /// <summary>
        /// Replaces the whole role set: existing user_role rows for the user are deleted and the
        /// given roles inserted, all in one transaction. Unlike AddUser, an empty list is not
        /// defaulted to Suspended, so the user ends with no roles and UserHasPermission then denies
        /// every permission.
        /// </summary>
        public ZenrilinAuthReturnCodes UpdateUserRoles(ZenrilinAuthUser user, List<ZenrilinRoles> roles)
        {

            var exists = this.CheckIfUserExistsOnZenrilinAuth(user.PersonID);

            if(exists != ZenrilinAuthReturnCodes.OK)
            {
                return exists;
            }


            if (OpenConnection() == true)
            {

                // If any insert fails the delete is rolled back as well, so the user keeps the
                // previous roles.
                using (var trans = this.con.BeginTransaction())
                {
                    try
                    {
                        using (SQLiteCommand deleteUserRoles = con.CreateCommand())
                        {
                            deleteUserRoles.CommandText = "DELETE FROM user_role WHERE user_id=@PersonID";
                            deleteUserRoles.Parameters.AddWithValue("@PersonID", user.PersonID);
                            deleteUserRoles.Transaction = trans;
                            deleteUserRoles.ExecuteNonQuery();
                        }

                        foreach (var role in roles)
                        {

                            using (SQLiteCommand addRoles = con.CreateCommand())
                            {
                                addRoles.CommandText = "INSERT INTO user_role (user_id, role_id) VALUES(@PersonID, @RoleID)";
                                addRoles.Parameters.AddWithValue("@PersonID", user.PersonID);
                                addRoles.Parameters.AddWithValue("@RoleID", (int)role);
                                addRoles.Transaction = trans;
                                addRoles.ExecuteNonQuery();
                            }
                        }

                        trans.Commit();

                        return ZenrilinAuthReturnCodes.OK;
                    }
                    catch (Exception ex)
                    {
                        trans.Rollback();

                        return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                    }
                    finally
                    {
                        this.CloseConnection();
                    }
                }
                
            }
            else
            {
                return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
            }
        }
        /// <summary>
        /// Generates a new salt along with the new hash and updates both columns in one statement,
        /// so hash and salt never get out of step. Requires the account to exist first.
        /// </summary>
        public ZenrilinAuthReturnCodes UpdatePassword(string personID, string newPassword)
        {
            var exists = this.CheckIfUserExistsOnZenrilinAuth(personID);

            if(exists != ZenrilinAuthReturnCodes.OK)
            {
                return exists;
            }

            string salt = null;
            // Hashing happens before the connection is opened, so the connection is not held open
            // during it.
            var hashedPassword = this.HashPassword(newPassword, out salt);


            if (OpenConnection() == true)
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        cmd.CommandText = "UPDATE users SET Password = @Password, Salt = @Salt WHERE PersonID=@personID";
                        cmd.Parameters.AddWithValue("@personID", personID);
                        cmd.Parameters.AddWithValue("@Password", hashedPassword);
                        cmd.Parameters.AddWithValue("@Salt", salt);
                        cmd.ExecuteNonQuery();

                        return ZenrilinAuthReturnCodes.OK;
                    }

                }
                catch(Exception ex)
                {
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    this.CloseConnection();
                }
               
            }
            return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
        }

        /// <summary>
        /// Checks the users table, the auth store's own accounts; the public operations that act on
        /// an existing account call this first and return its code unchanged when it is not OK.
        /// </summary>
        public ZenrilinAuthReturnCodes CheckIfUserExistsOnZenrilinAuth(string personID)
        {


            if (OpenConnection() == true)
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT EXISTS(SELECT 1 FROM users WHERE PersonID=@personID LIMIT 1)";
                        cmd.Parameters.AddWithValue("@personID", personID);

                        int userExists = Convert.ToInt32(cmd.ExecuteScalar());

                        return userExists == 1 ? ZenrilinAuthReturnCodes.OK : ZenrilinAuthReturnCodes.USER_NOT_FOUND;
                    }

                }
                catch (Exception ex)
                {
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    CloseConnection();
                }
            }
            return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
        }

        /// <summary>
        /// Returns OK for a matching password, INVALID_PASSWORD for a wrong one, USER_NOT_FOUND
        /// when no users row has the PersonID, and INTERNAL_ERROR on connection or query failure.
        /// </summary>
        public ZenrilinAuthReturnCodes ValidatePersonIDPassword(string personID, string password)
        {


            if (OpenConnection() == true)
            {
                try
                {
                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM users WHERE PersonID =@PersonID";
                        cmd.Parameters.AddWithValue("@PersonID", personID);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            // The loop body returns on its first pass, so only the first matching
                            // row is checked.
                            while (reader.Read())
                            {

                                var passwordHash = reader["Password"].ToString();
                                var salt = reader["Salt"].ToString();

                                return ValidatePassword(passwordHash, salt, password) ? ZenrilinAuthReturnCodes.OK : ZenrilinAuthReturnCodes.INVALID_PASSWORD;

                            }

                            return ZenrilinAuthReturnCodes.USER_NOT_FOUND;
                        }
                    }
                }
                catch(Exception ex)
                {
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    CloseConnection();
                }
                
            }
            return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
        }

        /// <summary>
        /// Groups every user_role row by user and reports ADMIN_IS_SET as soon as one user holds
        /// Administrator without Suspended. Example: user A {Administrator, Suspended} and user B
        /// {Manager} give NO_ADMIN_SET; an empty table gives NO_ADMIN_SET too.
        /// </summary>
        public ZenrilinAuthReturnCodes IsAdminSet()
        {


            Dictionary<string, List<ZenrilinRoles>> userRoles = new Dictionary<string, List<ZenrilinRoles>>();
            string userID;

            if (OpenConnection() == true)
            {
                try
                {
                    using(var cmd = this.con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * from user_role";

                        using (var reader = cmd.ExecuteReader())
                        {

                            if (!reader.HasRows)
                            {
                                return ZenrilinAuthReturnCodes.NO_ADMIN_SET;
                            }

                            while (reader.Read())
                            {
                                userID = reader["user_id"].ToString();

                                if (!userRoles.ContainsKey(userID))
                                {
                                    userRoles.Add(userID, new List<ZenrilinRoles>());
                                }

                                // role_id is converted from the stored integer back to the enum.
                                userRoles[userID].Add((ZenrilinRoles)Convert.ToInt32(reader["role_id"]));

                            }

                            foreach (var kvp in userRoles)
                            {
                                if (kvp.Value.Contains(ZenrilinRoles.Administrator) && !kvp.Value.Contains(ZenrilinRoles.Suspended))
                                {
                                    return ZenrilinAuthReturnCodes.ADMIN_IS_SET;
                                }
                            }



                            return ZenrilinAuthReturnCodes.NO_ADMIN_SET;


                        }
                    }
                   
                }
                catch (Exception ex)
                {
                    this.WriteToLog(ex.ToString());
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    CloseConnection();
                }

            }

            return ZenrilinAuthReturnCodes.INTERNAL_ERROR;

        }

        /// <summary>
        /// Reports VALID_SESSION if any session row for this person and hardware was created less
        /// than one hour ago, otherwise INVALID_SESSION; no rows at all also gives INVALID_SESSION.
        /// </summary>
        public ZenrilinAuthReturnCodes HasActiveSession(string personID, string hardwareID)
        {
            if (OpenConnection() == true)
            {
                try
                {
                    using (var cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * from sessions WHERE UserID = @PersonID AND HardwareID=@hardwareID";
                        cmd.Parameters.AddWithValue("@PersonID", personID);
                        cmd.Parameters.AddWithValue("@hardwareID", hardwareID);

                        cmd.ExecuteNonQuery();

                        using (var reader = cmd.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                return ZenrilinAuthReturnCodes.INVALID_SESSION;
                            }

                            while (reader.Read())
                            {
                                // Created is parsed from its text form with the current culture's
                                // rules, and the result is compared against UtcNow, so the
                                // one-hour window holds only if the stored time is UTC.
                                DateTime created = Convert.ToDateTime(reader["Created"].ToString());

                                // Example: created 10:15 and now 11:00 gives 0.75 hours, valid;
                                // now 11:20 gives about 1.08 hours, so this row fails and the next
                                // row is tried.
                                if ((DateTime.UtcNow - created).TotalHours < 1)
                                {
                                    return ZenrilinAuthReturnCodes.VALID_SESSION;
                                }

                            }

                            return ZenrilinAuthReturnCodes.INVALID_SESSION;

                        }

                    }
                    
                }
                catch (Exception ex)
                {
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    CloseConnection();
                }
            }

            return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
        }

        /// <summary>
        /// Maps each PersonID to its roles. The inner join drops users with no user_role rows, and
        /// users with no users row are not listed. Returns an empty dictionary when nothing matches
        /// and null when the connection cannot open or the query throws.
        /// </summary>
        public Dictionary<string, List<ZenrilinRoles>> GetAllUsers()
        {

            Dictionary<string, List<ZenrilinRoles>> userRoles = new Dictionary<string, List<ZenrilinRoles>>();


            if (OpenConnection() == true)
            {
                try
                {

                    using (SQLiteCommand cmd = this.con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT PersonID, role_id FROM users INNER JOIN user_role ON users.PersonID = user_role.user_id;";

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {

                                var personID = reader["PersonID"].ToString();

                                if (!userRoles.ContainsKey(personID))
                                {
                                    userRoles.Add(personID, new List<ZenrilinRoles>());
                                }

                                userRoles[personID].Add((ZenrilinRoles)Convert.ToInt32(reader["role_id"]));

                            }

                            return userRoles;
                        }
                    }

                }
                catch (Exception ex)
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
        /// Returns the user's roles, an empty list when the user has none or does not exist, and
        /// null (after logging) on connection or query failure; UserHasPermission relies on null
        /// meaning a failure.
        /// </summary>
        public List<ZenrilinRoles> GetUserRoles(string personID)
        {
            var roles = new List<ZenrilinRoles>();

            if (OpenConnection() == true)
            {
                try
                {
                    using (var cmd = this.con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT role_id FROM user_role WHERE user_id=@PersonID";
                        cmd.Parameters.AddWithValue("@PersonID", personID);

                        using (var reader = cmd.ExecuteReader())
                        {


                            while (reader.Read())
                            {
                                roles.Add((ZenrilinRoles)Convert.ToInt32(reader["role_id"]));
                            }

                            return roles;


                        }
                    }                   

                }
                catch (Exception ex)
                {
                    this.WriteToLog(ex.ToString());
                    return null;
                }
                finally
                {
                    CloseConnection();
                }
            }

            
            return null;
        }
    }

    





}
