using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Linq;

namespace Valronor.Zenrilin.Auth
{
    /// <summary>
    /// Implements Zenrilin Auth API.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall,
                 ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ZenrilinAuthAPI: IZenrilinAuthAPI
    {
        /// <summary>
        /// Validates session.
        /// </summary>
        /// <param name="session">User session.</param>
        /// <param name="permission">Permission to check.</param>
        /// <param name="userID">Requesting user ID.</param>
        /// <returns>ZenrilinAuthReturnCodes.USER_ALLOWED (session is valid and user has the permission), ZenrilinAuthReturnCodes.INVALID_SESSION (session is missing, expired or search-only), ZenrilinAuthReturnCodes.USER_NOT_ALLOWED (user lacks the permission), ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        private ZenrilinAuthReturnCodes ValidateSessionAndPermissions(ServerModel.ZenrilinSession session, ZenrilinPermissions permission, ref string userID)
        {
            if (session == null)
                return ZenrilinAuthReturnCodes.INVALID_SESSION;

            if (session.HasExpired)
            {
                new ServerModel.ZenrilinSessionAPI().EndSession(session.SessionID);
                return ZenrilinAuthReturnCodes.INVALID_SESSION;
            }

            if (session.IsSearchOnly)
                return ZenrilinAuthReturnCodes.INVALID_SESSION;

            userID = session.UserID;
            IZenrilinUserRepository userRepository = global::Zenrilin.Auth.DbFactory.GetZenrilinUserRepositoryInstance();
            return userRepository.UserHasPermission(session.UserID, permission);
        }

        private ZenrilinAuthReturnCodes ValidateSessionAndPermissions(string sessionKey, ZenrilinPermissions permission, ref string userID)
        {
            var session = GetSession(sessionKey);
            return ValidateSessionAndPermissions(session, permission, ref userID);
        }


        private ServerModel.ZenrilinSession GetSession(string sessionKey)
        {
            return new ServerModel.ZenrilinSessionAPI().GetSessionInformation(sessionKey);
        }
        /// <summary>
        /// Checks if user is allowed to service permission.
        /// </summary>
        /// <param name="zenrilinUser">User data.</param>
        /// <param name="permission">Permission to check.</param>
        /// <returns>ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.USER_NOT_ALLOWED (user is not allowed to perform this desired operation), ZenrilinAuthReturnCodes.USER_ALLOWED (user allowed), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        public ZenrilinAuthReturnCodes UserHasPermission(ZenrilinAuthUser zenrilinUser, ZenrilinPermissions permission)
        {
            IZenrilinUserRepository userRepository = global::Zenrilin.Auth.DbFactory.GetZenrilinUserRepositoryInstance();
            return userRepository.UserHasPermission(zenrilinUser.PersonID, permission);            
        }

        /// <summary>
        /// Creates user in database.
        /// </summary>
        /// <param name="sessionKey">Session key.</param>
        /// <param name="zenrilinUser">User data.</param>
        /// <param name="roles">Users roles.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (user added), ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error), ZenrilinAuthReturnCodes.INVALID_SESSION.</returns>
        public ZenrilinAuthReturnCodes CreateUser(string sessionKey, ZenrilinAuthUser zenrilinUser, List<ZenrilinRoles> roles)
        {                        
            IZenrilinUserRepository userRepository = global::Zenrilin.Auth.DbFactory.GetZenrilinUserRepositoryInstance();

            //check if this is create first admin request:
            ZenrilinAuthReturnCodes retVal;
            if (userRepository.IsAdminSet() == ZenrilinAuthReturnCodes.NO_ADMIN_SET)
            {
                //first admin creation
                return userRepository.AddUser(zenrilinUser, roles, true);                
            }
            string requestingUser = null;
            retVal = ValidateSessionAndPermissions(sessionKey, ZenrilinPermissions.Admin, ref requestingUser);
            if (retVal == ZenrilinAuthReturnCodes.USER_ALLOWED)
                        return userRepository.AddUser(zenrilinUser, roles, false);                    
            return retVal;
        }

        /// <summary>
        /// Modifies user roles.
        /// </summary>
        /// <param name="sessionKey">Session key.</param>
        /// <param name="userToChange">User to update roles for.</param>
        /// <param name="newRoles">New roles.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK, ZenrilinAuthReturnCodes.INVALID_SESSION, ZenrilinAuthReturnCodes.USER_NOT_FOUND, ZenrilinAuthReturnCodes.INTERNAL_ERROR.</returns>
        public ZenrilinAuthReturnCodes ChangeUserRole(string sessionKey, ZenrilinAuthUser userToChange, List<ZenrilinRoles> newRoles)
        {
            IZenrilinUserRepository userRepository = global::Zenrilin.Auth.DbFactory.GetZenrilinUserRepositoryInstance();
            var oldRoles = userRepository.GetUserRoles(userToChange.PersonID);
            if (oldRoles == null) oldRoles = new List<ZenrilinRoles>();

            //check for bootstrapping first admin role assignment            
            ZenrilinAuthReturnCodes retVal;
            string requestingUser = null;            
            if (userRepository.IsAdminSet() == ZenrilinAuthReturnCodes.NO_ADMIN_SET)
            {
                retVal = userRepository.UpdateUserRoles(userToChange, newRoles);
            }
            else
            {
                retVal = ValidateSessionAndPermissions(sessionKey, ZenrilinPermissions.Admin, ref requestingUser);
                if (retVal == ZenrilinAuthReturnCodes.USER_ALLOWED)
                {                    
                    retVal = userRepository.UpdateUserRoles(userToChange, newRoles);                    
                }
            }
            
            if (retVal == ZenrilinAuthReturnCodes.OK)
            {
                var newRolesStr = newRoles.Select(x => x.ToString()).ToList();
                var oldRolesStr = oldRoles.Select(x => x.ToString()).ToList();
                ServerModel.AuditLogWritter.LogRoleChange(requestingUser, userToChange.PersonID, oldRolesStr, newRolesStr, DateTime.UtcNow.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// Modifies user PIN (password).
        /// </summary>
        /// <param name="sessionKey">Session key.</param>
        /// <param name="zenrilinUser">New user data.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK, ZenrilinAuthReturnCodes.USER_ALLOWED (changed by admin), ZenrilinAuthReturnCodes.INVALID_SESSION, ZenrilinAuthReturnCodes.USER_NOT_FOUND, ZenrilinAuthReturnCodes.INTERNAL_ERROR.</returns>
        public ZenrilinAuthReturnCodes ChangeUserPIN(string sessionKey, ZenrilinAuthUser zenrilinUser)
        {
            IZenrilinUserRepository userRepository = global::Zenrilin.Auth.DbFactory.GetZenrilinUserRepositoryInstance();

            var session = GetSession(sessionKey);            
            if (session == null || session.HasExpired || session.IsSearchOnly)
                return ZenrilinAuthReturnCodes.INVALID_SESSION;

            string requestingUser = null;
            ZenrilinAuthReturnCodes retVal;
            if (session.UserID != zenrilinUser.PersonID)
            {
                //we deal with admin statement             
                ZenrilinAuthReturnCodes adminStatement = ValidateSessionAndPermissions(session, ZenrilinPermissions.Admin, ref requestingUser);
                if (adminStatement == ZenrilinAuthReturnCodes.USER_ALLOWED)
                {                    
                    retVal = userRepository.UpdatePassword(zenrilinUser.PersonID, zenrilinUser.Password);
                    if (retVal != ZenrilinAuthReturnCodes.OK)
                        return retVal;
                    ServerModel.AuditLogWritter.LogPasswordChange(requestingUser, zenrilinUser.PersonID, DateTime.UtcNow.ToString());
                }
                return adminStatement;                
            }
            //this is password update for current logged user,
            requestingUser = session.UserID;
            retVal = userRepository.UpdatePassword(zenrilinUser.PersonID, zenrilinUser.Password);
            if(retVal == ZenrilinAuthReturnCodes.OK)
                ServerModel.AuditLogWritter.LogPasswordChange(requestingUser, zenrilinUser.PersonID, DateTime.UtcNow.ToString());
            return retVal;                    
        }

        /// <summary>
        /// Deletes user.
        /// </summary>
        /// <param name="sessionKey">Session key.</param>
        /// <param name="userToDelete">User to delete.</param>
        /// <returns>ZenrilinAuthReturnCodes.OK (deleted), ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error), ZenrilinAuthReturnCodes.INVALID_SESSION.</returns>
        public ZenrilinAuthReturnCodes DeleteUser(string sessionKey, ZenrilinAuthUser userToDelete)
        {
            IZenrilinUserRepository userRepository = global::Zenrilin.Auth.DbFactory.GetZenrilinUserRepositoryInstance();

            string requestingUser = null;
            ZenrilinAuthReturnCodes retVal = ValidateSessionAndPermissions(sessionKey, ZenrilinPermissions.Admin, ref requestingUser);
            if (retVal == ZenrilinAuthReturnCodes.USER_ALLOWED)
            {                
                return userRepository.DeleteUser(userToDelete.PersonID);
            }
            return retVal;
        }

        /// <summary>
        /// Authenticates user. Call before begin_session begins.
        /// </summary>
        /// <param name="zenrilinUser">User to authenticate.</param>
        /// <returns>ZenrilinAuthReturnCodes.USER_NOT_FOUND (user not found), ZenrilinAuthReturnCodes.INVALID_PASSWORD (pair is not valid), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error), ZenrilinAuthReturnCodes.OK (Pair is valid).</returns>      
        public ZenrilinAuthReturnCodes AuthenticateUser(ZenrilinAuthUser zenrilinUser)
        {
            IZenrilinUserRepository userRepository = global::Zenrilin.Auth.DbFactory.GetZenrilinUserRepositoryInstance();            
            return userRepository.ValidatePersonIDPassword(zenrilinUser.PersonID, zenrilinUser.Password);                            
        }

        /// <summary>
        /// Checks if admin is set.
        /// </summary>
        /// <returns>ZenrilinAuthReturnCodes.ADMIN_IS_SET (admin is set), ZenrilinAuthReturnCodes.NO_ADMIN_SET (admin is not set), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        public ZenrilinAuthReturnCodes IsAdminSet()
        {
            IZenrilinUserRepository userRepository = global::Zenrilin.Auth.DbFactory.GetZenrilinUserRepositoryInstance();            
            return userRepository.IsAdminSet();                        
        }

        /// <summary>
        /// Gets all users and associated roles.
        /// </summary>        
        /// <returns>List of user roles (null if error has occured).</returns>
        public Dictionary<string, List<ZenrilinRoles>> GetAllUsers()
        {
            IZenrilinUserRepository userRepository = global::Zenrilin.Auth.DbFactory.GetZenrilinUserRepositoryInstance();
            return userRepository.GetAllUsers();
        }

        /// <summary>
        /// Checks if user is suspended.
        /// </summary>
        /// <param name="personID">Person ID.</param>
        /// <returns>ZenrilinAuthReturnCodes.USER_ALLOWED (user is not suspended), ZenrilinAuthReturnCodes.USER_NOT_ALLOWED (user is suspended), ZenrilinAuthReturnCodes.USER_NOT_FOUND (user is not found), ZenrilinAuthReturnCodes.INTERNAL_ERROR (internal error).</returns>
        public ZenrilinAuthReturnCodes IsUserActive(string personID)
        {
            IZenrilinUserRepository userRepository = global::Zenrilin.Auth.DbFactory.GetZenrilinUserRepositoryInstance();
            ZenrilinAuthReturnCodes ret = userRepository.CheckIfUserExistsOnZenrilinAuth(personID);
            if (ret != ZenrilinAuthReturnCodes.OK)            
                return ret;
            var roles = userRepository.GetUserRoles(personID);
            if (roles == null)
                return ZenrilinAuthReturnCodes.INTERNAL_ERROR;

            if (!roles.Contains(ZenrilinRoles.Suspended))
                return ZenrilinAuthReturnCodes.USER_ALLOWED;

            return ZenrilinAuthReturnCodes.USER_NOT_ALLOWED;                
        }

        public ZenrilinAuthReturnCodes UserExists(string personID)
        {
            IZenrilinUserRepository userRepository = global::Zenrilin.Auth.DbFactory.GetZenrilinUserRepositoryInstance();
            return userRepository.CheckIfUserExistsOnZenrilinAuth(personID);
        }
    }
}
