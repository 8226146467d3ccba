using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using MySql.Data.MySqlClient;

namespace Valronor.Zenrilin.Auth
{
    public class MySQLZenrilinUserRepository : IZenrilinUserRepository
    {        
        /// <summary>
        /// Instance of MySQL connection.
        /// </summary>
        private MySqlConnection con = null;
        /// <summary>
        /// Ctor. Creates MySQL connection.
        /// </summary>
        public MySQLZenrilinUserRepository()
        {
            try
            {
                con = new MySqlConnection(ConfigurationManager.ConnectionStrings["connstring"].ConnectionString);                
            }
            catch (MySqlException e1)
            {
                return;   
            }
        }

        /// <summary>
        /// Logs to Windows event viewer.
        /// </summary>
        /// <param name="message">Message text.</param>
        private void WriteToLog(string message)
        {
            using (EventLog myLog = new EventLog())
            {
                myLog.Source = "ZenrilinAuth";            
                myLog.WriteEntry(message, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Opens MySQL connection.
        /// </summary>
        /// <returns>True if successful, False otherwise.</returns>
        private bool OpenConnection()
        {
            try
            {
                con.Open();
                return true;
            }
            catch (Exception e)
            {
                WriteToLog("Could not open connection." + e.ToString());
                return false;                
            }
        }

        /// <summary>
        /// Closes MySQL connection.
        /// </summary>
        /// <returns>True if successful, False otherwise.</returns>
        private bool CloseConnection()
        {
            try
            {
                con.Close();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates Hash of the provided password combined with already 
        /// generated cryptographically random salt.        
        /// Salted SHA-1 Algorithm is used to hash the password.
        /// </summary>
        /// <param name="password">Password to hash.</param>
        /// <param name="salt">Salt to use.</param>
        /// <returns>Salted SHA-1 hashed password.</returns>
        private string HashPassword(string password, out string salt)
        {
            //generate salt
            byte[] saltBytes = new byte[24];            
            using (RNGCryptoServiceProvider RNGCrypto = new RNGCryptoServiceProvider())
                RNGCrypto.GetNonZeroBytes(saltBytes);
            //convert salt to string
            salt = Convert.ToBase64String(saltBytes);
            //combine salt and password and hash it
            string saltedPassword = salt + password;
            byte[] saltedPasswordBytes = Encoding.UTF8.GetBytes(saltedPassword);
            using (SHA1CryptoServiceProvider provider = new SHA1CryptoServiceProvider())
            {
                byte[] hash = provider.ComputeHash(saltedPasswordBytes);
                return Convert.ToBase64String(hash);                
            }            
        }

        /// <summary>
        /// Checks whether a salted SHA-1 password hash equals the supplied password.
        /// </summary>
        /// <param name="passwordHash">The stored password hash.</param>
        /// <param name="salt">The salt used when hashing the password.</param>
        /// <param name="suppliedPassword">The plaintext password supplied by the user.</param>
        /// <returns>True if the password matches.</returns>
        private bool ValidatePassword(string passwordHash, string salt, string suppliedPassword)
        {
            string concatenated = salt + suppliedPassword;
            byte[] byteArray = Encoding.UTF8.GetBytes(concatenated);
            using (SHA1CryptoServiceProvider provider = new SHA1CryptoServiceProvider())
            {
                byte[] byteHash = provider.ComputeHash(byteArray);
                string hashedPass = Convert.ToBase64String(byteHash);                
                return passwordHash == hashedPass;
            }            
        }

        /// <summary>
        /// Checks if user exists on Zenrilin Core.
        /// </summary>
        /// <param name="personID">Person ID to check.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (if user exists), ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        private ZenrilinAuthReturnCodes CheckIfUserExistsOnZenrilinCore(string personID)
        {                     
            if (OpenConnection())
            {
                try
                {
                    MySqlCommand cmd = con.CreateCommand();
                    cmd.CommandText = "SELECT EXISTS(SELECT 1 FROM person WHERE PersonID=@personID LIMIT 1)";
                    cmd.Parameters.AddWithValue("@personID", personID);
                    int exists = Convert.ToInt32(cmd.ExecuteScalar());

                    if (exists == 1)
                        return ZenrilinAuthReturnCodes.OK;
                    else
                        return ZenrilinAuthReturnCodes.USER_NOT_FOUND;
                }
                catch (Exception e)
                {
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    this.CloseConnection();
                }
            }
            else return ZenrilinAuthReturnCodes.INTERNAL_ERROR;             
        }

        /// <summary>
        /// Checks if user is allowed to perform certain operation taking into account Users
        /// permissions.
        /// </summary>
        /// <param name="personID">Person ID to check.</param>
        /// <param name="permission">Permission.</param>
        /// <returns>ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.USER_NOT_ALLOWED (user is not allowed to perform this desired operation), ZenrilinAuthReturnCodes.USER_ALLOWED (user allowed), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        public ZenrilinAuthReturnCodes UserHasPermission(string personID, ZenrilinPermissions permission)
        {
            ZenrilinAuthReturnCodes retVal;
            retVal = CheckIfUserExistsOnZenrilinAuth(personID);            
            if (retVal != ZenrilinAuthReturnCodes.OK)            
                return retVal;
            
            var roles = GetUserRoles(personID);
            if (roles == null)
                return ZenrilinAuthReturnCodes.INTERNAL_ERROR;

            if (roles.Contains(ZenrilinRoles.Suspended))
                return ZenrilinAuthReturnCodes.USER_NOT_ALLOWED;

            switch (permission)
            {
                case ZenrilinPermissions.Admin:
                    if (!roles.Contains(ZenrilinRoles.Administrator))
                        return ZenrilinAuthReturnCodes.USER_NOT_ALLOWED;
                    return ZenrilinAuthReturnCodes.USER_ALLOWED;
                case ZenrilinPermissions.Enroll:                
                case ZenrilinPermissions.Delete:
                    if (!roles.Contains(ZenrilinRoles.Administrator) && !roles.Contains(ZenrilinRoles.Manager))
                        return ZenrilinAuthReturnCodes.USER_NOT_ALLOWED;
                    return ZenrilinAuthReturnCodes.USER_ALLOWED;         
                default:
                    return ZenrilinAuthReturnCodes.USER_NOT_ALLOWED;                                                
            }
        }

        /// <summary>
        /// Adds a user with specified roles.
        /// </summary>
        /// <param name="user">User to add.</param>
        /// <param name="roles">Users roles.</param>
        /// <param name="isFirstAdmin">True if this is the first adding user on system.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (added), ZenrilinAuthReturnCodes.INTERNAL_ERROR (transaction or another error), ZenrilinAuthReturnCodes.USER_NOT_FOUND (person not found).</returns>
        public ZenrilinAuthReturnCodes AddUser(ZenrilinAuthUser user, List<ZenrilinRoles> roles, bool isFirstAdmin = false)
        {
            //hash password and include salt
            string salt = null;
            user.Password = this.HashPassword(user.Password, out salt);
            
            if (!isFirstAdmin)
            {
                ZenrilinAuthReturnCodes chk = CheckIfUserExistsOnZenrilinCore(user.PersonID);
                if (chk != ZenrilinAuthReturnCodes.OK)
                    return chk;
            }

            if (OpenConnection())
            {
                MySqlTransaction transaction = con.BeginTransaction();
                try
                {
                    MySqlCommand cmd = con.CreateCommand();
                    cmd.CommandText = "INSERT INTO users (PersonID, Password, Salt) VALUES(@PersonID, @Password, @Salt)";
                    cmd.Parameters.AddWithValue("@PersonID", user.PersonID);
                    cmd.Parameters.AddWithValue("@Password", user.Password);
                    cmd.Parameters.AddWithValue("@Salt", salt);
                    cmd.Transaction = transaction;
                    cmd.ExecuteNonQuery();
                    if (roles.Count == 0)
                        roles.Add(ZenrilinRoles.Suspended);
                    foreach (ZenrilinRoles role in roles)
                    {
                        cmd = con.CreateCommand();
                        cmd.CommandText = "INSERT into user_role (user_id, role_id) values(@PersonID, @RoleID)";
                        cmd.Parameters.AddWithValue("@PersonID", user.PersonID);
                        cmd.Parameters.AddWithValue("@RoleID", (int)role);
                        cmd.Transaction = transaction;
                        cmd.ExecuteNonQuery();
                    }
                    transaction.Commit();
                    return ZenrilinAuthReturnCodes.OK;                    
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    //ensure Closure of connection
                    this.CloseConnection(); 
                }
            }
            else return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
        }

        /// <summary>
        /// Deletes a user.
        /// </summary>
        /// <param name="personID">User ID of the user to delete.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (deleted), ZenrilinAuthReturnCodes.USER_NOT_FOUND (not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        public ZenrilinAuthReturnCodes DeleteUser(string personID)
        {
            //check if user exists
            ZenrilinAuthReturnCodes chk = CheckIfUserExistsOnZenrilinAuth(personID);
            if (chk != ZenrilinAuthReturnCodes.OK)
                return chk;

            if (OpenConnection())
            {
                try
                {
                    MySqlCommand cmd = con.CreateCommand();
                    cmd.CommandText = "DELETE FROM users WHERE PersonID=@PersonID";
                    cmd.Parameters.AddWithValue("@PersonID", personID);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    //ensure Closure of connection
                    this.CloseConnection();                    
                }
            }
            else return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
            return ZenrilinAuthReturnCodes.OK;
        }

        /// <summary>
        /// Updates user roles.
        /// </summary>
        /// <param name="user">User to modify.</param>
        /// <param name="roles">Users new roles.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (updated), ZenrilinAuthReturnCodes.USER_NOT_FOUND (not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        public ZenrilinAuthReturnCodes UpdateUserRoles(ZenrilinAuthUser user, List<ZenrilinRoles> roles)
        {
            //check if user exists
            ZenrilinAuthReturnCodes chk = CheckIfUserExistsOnZenrilinAuth(user.PersonID);
            if (chk != ZenrilinAuthReturnCodes.OK)
                return chk;

            if (OpenConnection())
            {
                MySqlTransaction transaction = con.BeginTransaction();
                try
                {
                    MySqlCommand cmd = con.CreateCommand();
                    cmd.CommandText = "DELETE FROM user_role WHERE user_id=@PersonID";
                    cmd.Parameters.AddWithValue("@PersonID", user.PersonID);
                    cmd.Transaction = transaction;
                    cmd.ExecuteNonQuery();
                    foreach (ZenrilinRoles role in roles)
                    {
                        cmd = con.CreateCommand();
                        cmd.CommandText = "INSERT INTO user_role (user_id, role_id) VALUES(@PersonID, @RoleID)";
                        cmd.Parameters.AddWithValue("@PersonID", user.PersonID);
                        cmd.Parameters.AddWithValue("@RoleID", (int)role);
                        cmd.Transaction = transaction;
                        cmd.ExecuteNonQuery();
                    }                    
                    transaction.Commit();
                    return ZenrilinAuthReturnCodes.OK;
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    //ensure Closure of connection
                    this.CloseConnection();
                }
            }
            else return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
        }

        /// <summary>
        /// Updates user password.
        /// </summary>
        /// <param name="personID">User to modify.</param>
        /// <param name="newPassword">New user password.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (updated), ZenrilinAuthReturnCodes.USER_NOT_FOUND (not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        public ZenrilinAuthReturnCodes UpdatePassword(string personID, string newPassword)
        {            
            //check if user exists
            ZenrilinAuthReturnCodes chk = CheckIfUserExistsOnZenrilinAuth(personID);
            if (chk != ZenrilinAuthReturnCodes.OK)
                return chk;

            //hash password and include salt
            string salt = null;
            string hashedPassword = this.HashPassword(newPassword, out salt);

            if (OpenConnection())
            {
                try
                {
                    MySqlCommand cmd = con.CreateCommand();                    
                    cmd.CommandText = "UPDATE users SET Password = @Password, Salt = @Salt WHERE PersonID=@personID";
                    cmd.Parameters.AddWithValue("@PersonID", personID);
                    cmd.Parameters.AddWithValue("@Password", hashedPassword);
                    cmd.Parameters.AddWithValue("@Salt", salt);
                    cmd.ExecuteNonQuery();
                    return ZenrilinAuthReturnCodes.OK;
                }
                catch (Exception e)
                {
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    //ensure Closure of connection
                    this.CloseConnection();     
                }
            }
            else return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
        }

        /// <summary>
        /// Checks if user exists on ZenrilinAuth and exists on database.
        /// </summary>
        /// <param name="personID">User to check.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (if user exists), ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        public ZenrilinAuthReturnCodes CheckIfUserExistsOnZenrilinAuth(string personID)
        {
            int exists;
            if (OpenConnection())
            {
                try
                {
                    MySqlCommand query = con.CreateCommand();
                    query.CommandText = "SELECT EXISTS(SELECT 1 FROM users WHERE PersonID=@personID LIMIT 1)";
                    query.Parameters.AddWithValue("@personID", personID);                    
                    exists = Convert.ToInt32(query.ExecuteScalar());
                    if (exists == 1)
                        return ZenrilinAuthReturnCodes.OK;
                    else
                        return ZenrilinAuthReturnCodes.USER_NOT_FOUND;
                                        
                }
                catch (Exception e)
                {
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    CloseConnection();
                }
            }
            else return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
        }

        /// <summary>
        /// Validates personID-Password pair to verify’s that user is allowed to login.
        /// </summary>
        /// <param name="personID">Person ID to check.</param>
        /// <param name="password">Password to check.</param>
        /// <returns>ZenrilinAuthReturnCodes.USER_NOT_FOUND (not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error), ZenrilinAuthReturnCodes.OK (Pair is valid), ZenrilinAuthReturnCodes.INVALID_PASSWORD (Pair is not valid).</returns>
        public ZenrilinAuthReturnCodes ValidatePersonIDPassword(string personID, string password)
        {            
            if (OpenConnection())
            {
                try
                {
                    MySqlCommand query = con.CreateCommand();
                    query.CommandText = "SELECT * FROM users WHERE PersonID=@PersonID";
                    query.Parameters.AddWithValue("@PersonID", personID);
                    MySqlDataReader reader = query.ExecuteReader();                    
                    while (reader.Read())
                    {
                        string password_hash = reader["Password"].ToString();
                        string salt = reader["Salt"].ToString();
                        return this.ValidatePassword(password_hash, salt, password) == true ? ZenrilinAuthReturnCodes.OK : ZenrilinAuthReturnCodes.INVALID_PASSWORD;
                    }
                    return ZenrilinAuthReturnCodes.USER_NOT_FOUND;
                }
                catch (Exception e)
                {
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    CloseConnection();
                }
            }
            else return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
        }

        /// <summary>
        /// Checks if admin is set. If there is no admin user, first one must be added via createUser without session key.
        /// </summary>
        /// <returns>ZenrilinAuthReturnCodes.ADMIN_IS_SET (admin is set), ZenrilinAuthReturnCodes.NO_ADMIN_SET (If there is no admin user, first one must be added via createUser without session key), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        public ZenrilinAuthReturnCodes IsAdminSet()
        {            
            MySqlCommand query;
            string key;
            Dictionary<string, List<ZenrilinRoles>> userRoles = new Dictionary<string, List<ZenrilinRoles>>();
            if (OpenConnection())
            {
                try
                {
                    query = con.CreateCommand();
                    query.CommandText = "SELECT * from user_role";
                    MySqlDataReader reader = query.ExecuteReader();
                    if (!reader.HasRows)
                        return ZenrilinAuthReturnCodes.NO_ADMIN_SET;
                    else
                    {
                        while (reader.Read())
                        {
                            key = reader["user_id"].ToString();
                            if (!userRoles.ContainsKey(key))
                                userRoles.Add(key, new List<ZenrilinRoles>());
                            userRoles[key].Add((ZenrilinRoles)reader["role_id"]);

                        }
                        foreach(var kvp in userRoles)
                        {
                            if (kvp.Value.Contains(ZenrilinRoles.Administrator) && !kvp.Value.Contains(ZenrilinRoles.Suspended))
                                return ZenrilinAuthReturnCodes.ADMIN_IS_SET;
                        }
                        return ZenrilinAuthReturnCodes.NO_ADMIN_SET;
                    }                
                }
                catch (Exception e)
                {
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    CloseConnection();
                }
            }
            else return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
        }

        public ZenrilinAuthReturnCodes HasActiveSession(string personID, string hardwareID)
        {
            if (OpenConnection())
            {
                try
                {
                    MySqlCommand query = con.CreateCommand();
                    query.CommandText = "SELECT * from sessions WHERE UserID = @PersonID AND HardwareID=@hardwareID";
                    query.Parameters.AddWithValue("@PersonID", personID);
                    query.Parameters.AddWithValue("@hardwareID", hardwareID);                    
                    query.ExecuteNonQuery();
                    MySqlDataReader reader = query.ExecuteReader();
                    if (!reader.HasRows)
                        return ZenrilinAuthReturnCodes.INVALID_SESSION;
                    else
                    {
                        while (reader.Read())
                        {
                            DateTime dt = Convert.ToDateTime(reader["Created"].ToString());
                            if ((DateTime.UtcNow - dt).TotalHours < 1)
                                return ZenrilinAuthReturnCodes.VALID_SESSION;
                        }
                    }
                    return ZenrilinAuthReturnCodes.INVALID_SESSION;
                }
                catch (Exception e)
                {
                    return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
                }
                finally
                {
                    this.CloseConnection();
                }                
            }
            else return ZenrilinAuthReturnCodes.INTERNAL_ERROR;
        }


        /// <summary>
        /// Gets all users.
        /// </summary>        
        /// <returns>List of user roles (null if error has occured).</returns>
        public Dictionary<string, List<ZenrilinRoles>> GetAllUsers()
        {                        
            MySqlCommand cmd;
            Dictionary<string, List<ZenrilinRoles>> res = new Dictionary<string, List<ZenrilinRoles>>();
            if (OpenConnection())
            {
                try
                {
                    cmd = con.CreateCommand();
                    cmd.CommandText = "SELECT PersonID, role_id FROM users INNER JOIN user_role ON users.PersonID = user_role.user_id;";
                    string key;
                    
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {                        
                        key = reader["PersonID"].ToString();
                        if (!res.ContainsKey(key))
                            res.Add(key, new List<ZenrilinRoles>());
                        res[key].Add((ZenrilinRoles)Convert.ToInt32(reader["role_id"]));
                        
                    }
                    return res;
                }
                catch (Exception e)
                {
                    return null;
                }
                finally
                {
                    this.CloseConnection();
                }
            }
            else return null;            
        }

        /// <summary>
        /// Gets user roles.
        /// </summary>
        /// <param name="personID">User to get roles for.</param>
        /// <returns>List of user roles (null if error has occured).</returns>
        public List<ZenrilinRoles> GetUserRoles(string personID)
        {
            List<ZenrilinRoles> roles = new List<ZenrilinRoles>();
            if (OpenConnection())
            {
                try
                {
                    MySqlCommand cmd = con.CreateCommand();
                    cmd.CommandText = "SELECT role_id FROM user_role WHERE user_id=@PersonID";
                    cmd.Parameters.AddWithValue("@PersonID", personID);
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        roles.Add((ZenrilinRoles)Convert.ToInt32(reader["role_id"]));
                    }
                    return roles;
                }
                catch (Exception e)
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
    }
}
