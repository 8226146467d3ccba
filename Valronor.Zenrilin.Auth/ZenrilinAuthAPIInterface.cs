using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Valronor.Zenrilin.Auth
{
    /// <summary>
    /// Zenrilin authorization permissions.
    /// </summary>
    public enum ZenrilinPermissions
    {
        [EnumMember] [System.ComponentModel.Description("Enroll")] Enroll = 1,
        [EnumMember] [System.ComponentModel.Description("Delete")] Delete = 2,
        [EnumMember] [System.ComponentModel.Description("Admin")] Admin = 3
    }

    /// <summary>
    /// Zenrilin authorization roles.
    /// </summary>
    [DataContract]
    public enum ZenrilinRoles
    {        
        [EnumMember] [System.ComponentModel.Description("Administrator")] Administrator = 1,
        [EnumMember] [System.ComponentModel.Description("Manager")] Manager = 2,      
        [EnumMember] [System.ComponentModel.Description("Suspended")] Suspended = 3
    }

    /// <summary>
    /// Zenrilin authorization routines return codes.
    /// </summary>
    [DataContract]
    public enum ZenrilinAuthReturnCodes
    {
        [EnumMember] OK = 0,                            //everything is ok   
        [EnumMember] USER_NOT_FOUND = 1,                //user not found
        [EnumMember] USER_ALLOWED = 2,                  //user is allowed to perform operation
        [EnumMember] USER_NOT_ALLOWED = 3,              //user is not allowed to perform operation
        [EnumMember] INVALID_PASSWORD = 4,              //invalid password
        [EnumMember] NO_ADMIN_SET = 5,                  //no admin is set
        [EnumMember] ADMIN_IS_SET = 6,                  //admin is set
        [EnumMember] INTERNAL_ERROR = 7,                //internal error       
        [EnumMember] VALID_SESSION = 8,                 //session is valid
        [EnumMember] INVALID_SESSION = 9,               //session is invalid
        [EnumMember] EXPIRED_SESSION = 10               //session expired
    }    

    /// <summary>
    /// ZenrilinAuth user.
    /// </summary>
    [DataContract]
    public class ZenrilinAuthUser
    {
        [DataMember]
        public string Password { get; set; }
        [DataMember]
        public string PersonID { get; set; }

        /// <summary>
        /// Ctor. Nulls all the fields.
        /// </summary>
        public ZenrilinAuthUser()
        {
            PersonID = null;            
            Password = null;
        }

        /// <summary>
        /// Ctor. Creates an instance of ZenrilinAuthUser class.
        /// </summary>
        /// <param name="userID">User ID.</param>
        /// <param name="password">Password.</param>
        /// <param name="personID">Person ID.</param>
        public ZenrilinAuthUser(string userID, string password, string personID)
        {            
            this.Password = password;
            this.PersonID = personID;
        }
    }

    [DataContract]
    public class ZenrilinAuthPrivilegedRequestParameters
    {
        [DataMember]
        public ZenrilinAuthUser Admin { get; set; }
        [DataMember]
        public string MachineID { get; set; }

        public ZenrilinAuthPrivilegedRequestParameters(ZenrilinAuthUser admin, string machineID)
        {
            this.Admin = admin;
            MachineID = machineID;
        }
    }

    /// <summary>
    /// This is an interface for ZenrilinAuth API.
    /// </summary>
    [ServiceContract]
    public interface IZenrilinAuthAPI
    {
        /// <summary>
        /// Checks if user has specified permission.
        /// </summary>
        /// <param name="zenrilinUser">User to check.</param>
        /// <param name="permission">Permission to check.</param>
        /// <returns>ZenrilinAuthReturnCodes.USER_ALLOWED - user has permission, ZenrilinAuthReturnCodes.USER_NOT_ALLOWED (user is not allowed), ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), 
        /// ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        [OperationContract]
        ZenrilinAuthReturnCodes UserHasPermission(ZenrilinAuthUser zenrilinUser, ZenrilinPermissions permission);

        /// <summary>
        /// Adds a user to a specified database with provided role.
        /// </summary>
        /// <param name="sessionKey">Session key.</param>
        /// <param name="zenrilinUser">User to add.</param>
        /// <param name="roles">User roles.</param>
        /// <returns>ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error),
        /// ZenrilinAuthReturnCodes.OK (user added), ZenrilinAuthReturnCodes.INVALID_SESSION (session key is not valid).</returns>
        [OperationContract]
        ZenrilinAuthReturnCodes CreateUser(string sessionKey, ZenrilinAuthUser zenrilinUser, List<ZenrilinRoles> roles);
        
        /// <summary>
        /// Changes role for a specified user.
        /// </summary>
        /// <param name="sessionKey">Session key.</param>
        /// <param name="userToChange">User to change role.</param>
        /// <param name="newRoles">New roles.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (changed), ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), 
        /// ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error), ZenrilinAuthReturnCodes.INVALID_SESSION (session key is not valid).</returns>
        [OperationContract]
        ZenrilinAuthReturnCodes ChangeUserRole(string sessionKey, ZenrilinAuthUser userToChange, List<ZenrilinRoles> newRoles);

        /// <summary>
        /// Changes user PIN (i.e. password).
        /// </summary>
        /// <param name="sessionKey">Session key.</param>        
        /// <param name="zenrilinUser">New user information (userID of user to change and new pin).</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (changed), ZenrilinAuthReturnCodes.USER_ALLOWED (changed by admin), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error), ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.INVALID_SESSION.</returns>
        [OperationContract]
        ZenrilinAuthReturnCodes ChangeUserPIN(string sessionKey, ZenrilinAuthUser zenrilinUser);
        
        /// <summary>
        /// Deletes user.
        /// </summary>
        /// <param name="sessionKey">Session key.</param>
        /// <param name="userToDelete">User to delete.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (deleted), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error), ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.INVALID_SESSION (session key is not valid).</returns>
        [OperationContract]
        ZenrilinAuthReturnCodes DeleteUser(string sessionKey, ZenrilinAuthUser userToDelete);
        
        /// <summary>
        /// Authenticates user. Call before begin_session.
        /// </summary>
        /// <param name="zenrilinUser">User to authenticate.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (PIN is valid), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error), ZenrilinAuthReturnCodes.INVALID_PASSWORD (PIN is not valid), ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found).</returns>
        [OperationContract]
        ZenrilinAuthReturnCodes AuthenticateUser(ZenrilinAuthUser zenrilinUser);

        /// <summary>
        /// Checks if admin is set. Call before CreateUser.
        /// </summary>                
        /// <returns>ZenrilinAuthReturnCodes.ADMIN_IS_SET, ZenrilinAuthReturnCodes.NO_ADMIN_SET (first admin must be added using CreateUser), ZenrilinAuthReturnCodes.INTERNAL_ERROR.</returns>
        [OperationContract]
        ZenrilinAuthReturnCodes IsAdminSet();

        /// <summary>
        /// Checks if user is active.
        /// </summary>
        /// <param name="personID">Person ID.</param>
        /// <returns>ZenrilinAuthReturnCodes.USER_ALLOWED (user is active), ZenrilinAuthReturnCodes.USER_NOT_ALLOWED (user is inactive), ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        [OperationContract]
        ZenrilinAuthReturnCodes IsUserActive(string personID);

        /// <summary>
        /// Check if user exists
        /// </summary>
        /// <param name="personID">Person ID.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (if user exists), ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        [OperationContract]
        ZenrilinAuthReturnCodes UserExists(string personID);

        /// <summary>
        /// Gets all users and associated roles.
        /// </summary>        
        /// <returns>List of user roles (null if error has occured).</returns>
        [OperationContract]
        Dictionary<string, List<ZenrilinRoles>> GetAllUsers();
    }
}
