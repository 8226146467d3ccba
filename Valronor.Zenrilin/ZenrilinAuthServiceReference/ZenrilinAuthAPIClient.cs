namespace Valronor.Zenrilin.ZenrilinAuthServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ZenrilinAuthUser", Namespace="http://schemas.datacontract.org/2004/07/Valronor.Zenrilin.Auth")]
    public class ZenrilinAuthUser
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Password { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonID { get; set; }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ZenrilinAuthAPIClient : System.ServiceModel.ClientBase<Valronor.Zenrilin.ZenrilinAuthServiceReference.IZenrilinAuthAPI>, Valronor.Zenrilin.ZenrilinAuthServiceReference.IZenrilinAuthAPI
    {
        public ZenrilinAuthAPIClient()
        {
        }

        public ZenrilinAuthAPIClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        public ZenrilinAuthReturnCodes UserHasPermission(ZenrilinAuthUser zenrilinUser, ZenrilinPermissions permission)
        {
            return base.Channel.UserHasPermission(zenrilinUser, permission);
        }

        public ZenrilinAuthReturnCodes CreateUser(string sessionKey, ZenrilinAuthUser zenrilinUser, ZenrilinRoles[] roles)
        {
            return base.Channel.CreateUser(sessionKey, zenrilinUser, roles);
        }

        public ZenrilinAuthReturnCodes ChangeUserRole(string sessionKey, ZenrilinAuthUser userToChange, ZenrilinRoles[] newRoles)
        {
            return base.Channel.ChangeUserRole(sessionKey, userToChange, newRoles);
        }

        public ZenrilinAuthReturnCodes ChangeUserPIN(string sessionKey, ZenrilinAuthUser zenrilinUser)
        {
            return base.Channel.ChangeUserPIN(sessionKey, zenrilinUser);
        }

        public ZenrilinAuthReturnCodes DeleteUser(string sessionKey, ZenrilinAuthUser userToDelete)
        {
            return base.Channel.DeleteUser(sessionKey, userToDelete);
        }

        public ZenrilinAuthReturnCodes AuthenticateUser(ZenrilinAuthUser zenrilinUser)
        {
            return base.Channel.AuthenticateUser(zenrilinUser);
        }

        public ZenrilinAuthReturnCodes IsAdminSet()
        {
            return base.Channel.IsAdminSet();
        }

        public ZenrilinAuthReturnCodes IsUserActive(string personID)
        {
            return base.Channel.IsUserActive(personID);
        }

        public ZenrilinAuthReturnCodes UserExists(string personID)
        {
            return base.Channel.UserExists(personID);
        }

        public System.Collections.Generic.Dictionary<string, ZenrilinRoles[]> GetAllUsers()
        {
            return base.Channel.GetAllUsers();
        }
    }
}
