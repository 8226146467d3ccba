using System.Collections.Generic;
using System.Data.SQLite;
using System.Security.Cryptography;

namespace Valronor.Zenrilin.Auth
{
    /// <summary>
    /// User repository.
    /// </summary>    
    public interface IZenrilinUserRepository
    {
        /// <summary>
        /// Checks if user has specified permission.
        /// </summary>
        /// <param name="personID">Person Id.</param>
        /// <param name="permission">Permission to check.</param>
        /// <returns>ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.USER_NOT_ALLOWED (user is not allowed to perform this desired operation), ZenrilinAuthReturnCodes.USER_ALLOWED (user allowed), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        ZenrilinAuthReturnCodes UserHasPermission(string personID, ZenrilinPermissions permission);

        /// <summary>
        /// Adds a user with specified roles.
        /// </summary>
        /// <param name="user">User to add.</param>
        /// <param name="roles">Users roles.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (added), ZenrilinAuthReturnCodes.INTERNAL_ERROR (transaction or another error), ZenrilinAuthReturnCodes.USER_NOT_FOUND (person not found).</returns>
        ZenrilinAuthReturnCodes AddUser(ZenrilinAuthUser user, List<ZenrilinRoles> roles, bool isFirstAdmin = false);

        /// <summary>
        /// Deletes a user.
        /// </summary>
        /// <param name="personID">User ID of the user to delete.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (deleted), ZenrilinAuthReturnCodes.USER_NOT_FOUND (not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        ZenrilinAuthReturnCodes DeleteUser(string personID);

        /// <summary>
        /// Updates user roles.
        /// </summary>
        /// <param name="user">User to modify.</param>
        /// <param name="roles">Users new roles.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (updated), ZenrilinAuthReturnCodes.USER_NOT_FOUND (not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        ZenrilinAuthReturnCodes UpdateUserRoles(ZenrilinAuthUser user, List<ZenrilinRoles> roles);

        /// <summary>
        /// Updates user password.
        /// </summary>
        /// <param name="personID">User to modify.</param>
        /// <param name="newPassword">New user password.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (updated), ZenrilinAuthReturnCodes.USER_NOT_FOUND (not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        ZenrilinAuthReturnCodes UpdatePassword(string personID, string newPassword);

        /// <summary>
        /// Checks if user exists on ZenrilinAuth and exists on database.
        /// </summary>
        /// <param name="personID">User to check.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (if user exists), ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        ZenrilinAuthReturnCodes CheckIfUserExistsOnZenrilinAuth(string personID);

        /// <summary>
        /// Validates personID-Password pair to verify’s that user is allowed to login.
        /// </summary>
        /// <param name="personID">Person ID to check.</param>
        /// <param name="password">Password to check.</param>
        /// <returns>ZenrilinAuthReturnCodes.USER_NOT_FOUND (not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error), ZenrilinAuthReturnCodes.OK (Pair is valid), ZenrilinAuthReturnCodes.INVALID_PASSWORD (Pair is not valid).</returns>
        ZenrilinAuthReturnCodes ValidatePersonIDPassword(string personID, string password);

        /// <summary>
        /// Checks if admin is set. If there is no admin user, first one must be added via createUser without session key.
        /// </summary>
        /// <returns>ZenrilinAuthReturnCodes.ADMIN_IS_SET (admin is set), ZenrilinAuthReturnCodes.NO_ADMIN_SET (If there is no admin user, first one must be added via createUser without session key), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        ZenrilinAuthReturnCodes IsAdminSet();

        /// <summary>
        /// Checks if user has active sessiion.
        /// </summary>
        /// <param name="personID">Person ID.</param>
        /// <param name="hardwareID">Hardware MAC.</param>
        /// <returns>ZenrilinAuthReturnCodes.VALID_SESSION (session is valid), ZenrilinAuthReturnCodes.INVALID_SESSION (session is not valid), ZenrilinAuthReturnCodes.INTERNAL_ERROR (error).</returns>
        ZenrilinAuthReturnCodes HasActiveSession(string personID, string hardwareID);

        /// <summary>
        /// Gets all users.
        /// </summary>        
        /// <returns>List of user roles (null if error has occured).</returns>
        Dictionary<string, List<ZenrilinRoles>> GetAllUsers();

        /// <summary>
        /// Gets user roles.
        /// </summary>
        /// <param name="personID">User to get roles for.</param>
        /// <returns>List of user roles (null if error has occured).</returns>
        List<ZenrilinRoles> GetUserRoles(string personID);
    }
}
