// STUB klase za PIN Autentikaciju. 
#pragma warning disable 1591

namespace Valronor.Zenrilin.ZenrilinAuthServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ZenrilinAuthReturnCodes", Namespace="http://schemas.datacontract.org/2004/07/Valronor.Zenrilin.Auth")]
    public enum ZenrilinAuthReturnCodes : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OK = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        USER_NOT_FOUND = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        USER_ALLOWED = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        USER_NOT_ALLOWED = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_PASSWORD = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NO_ADMIN_SET = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ADMIN_IS_SET = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INTERNAL_ERROR = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VALID_SESSION = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_SESSION = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EXPIRED_SESSION = 10,
    }
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ZenrilinPermissions", Namespace="http://schemas.datacontract.org/2004/07/Valronor.Zenrilin.Auth")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ZenrilinPermissions : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enroll = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Delete = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Admin = 3,
    }
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ZenrilinRoles", Namespace="http://schemas.datacontract.org/2004/07/Valronor.Zenrilin.Auth")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ZenrilinRoles : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Administrator = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Manager = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Suspended = 3,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ZenrilinAuthServiceReference.IZenrilinAuthAPI")]
    public interface IZenrilinAuthAPI
    {
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZenrilinAuthAPI/UserHasPermission", ReplyAction = "http://tempuri.org/IZenrilinAuthAPI/UserHasPermissionResponse")]
        ZenrilinAuthReturnCodes UserHasPermission(Valronor.Zenrilin.ZenrilinAuthServiceReference.ZenrilinAuthUser zenrilinUser, Valronor.Zenrilin.ZenrilinAuthServiceReference.ZenrilinPermissions permission);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZenrilinAuthAPI/CreateUser", ReplyAction = "http://tempuri.org/IZenrilinAuthAPI/CreateUserResponse")]
        ZenrilinAuthReturnCodes CreateUser(string sessionKey, Valronor.Zenrilin.ZenrilinAuthServiceReference.ZenrilinAuthUser zenrilinUser, Valronor.Zenrilin.ZenrilinAuthServiceReference.ZenrilinRoles[] roles);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZenrilinAuthAPI/ChangeUserRole", ReplyAction = "http://tempuri.org/IZenrilinAuthAPI/ChangeUserRoleResponse")]
        ZenrilinAuthReturnCodes ChangeUserRole(string sessionKey, Valronor.Zenrilin.ZenrilinAuthServiceReference.ZenrilinAuthUser userToChange, Valronor.Zenrilin.ZenrilinAuthServiceReference.ZenrilinRoles[] newRoles);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZenrilinAuthAPI/ChangeUserPIN", ReplyAction = "http://tempuri.org/IZenrilinAuthAPI/ChangeUserPINResponse")]
        ZenrilinAuthReturnCodes ChangeUserPIN(string sessionKey, Valronor.Zenrilin.ZenrilinAuthServiceReference.ZenrilinAuthUser zenrilinUser);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZenrilinAuthAPI/DeleteUser", ReplyAction = "http://tempuri.org/IZenrilinAuthAPI/DeleteUserResponse")]
        ZenrilinAuthReturnCodes DeleteUser(string sessionKey, Valronor.Zenrilin.ZenrilinAuthServiceReference.ZenrilinAuthUser userToDelete);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZenrilinAuthAPI/AuthenticateUser", ReplyAction = "http://tempuri.org/IZenrilinAuthAPI/AuthenticateUserResponse")]
        ZenrilinAuthReturnCodes AuthenticateUser(Valronor.Zenrilin.ZenrilinAuthServiceReference.ZenrilinAuthUser zenrilinUser);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZenrilinAuthAPI/IsAdminSet", ReplyAction = "http://tempuri.org/IZenrilinAuthAPI/IsAdminSetResponse")]
        ZenrilinAuthReturnCodes IsAdminSet();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZenrilinAuthAPI/IsUserActive", ReplyAction = "http://tempuri.org/IZenrilinAuthAPI/IsUserActiveResponse")]
        ZenrilinAuthReturnCodes IsUserActive(string personID);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZenrilinAuthAPI/UserExists", ReplyAction = "http://tempuri.org/IZenrilinAuthAPI/UserExistsResponse")]
        ZenrilinAuthReturnCodes UserExists(string personID);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZenrilinAuthAPI/GetAllUsers", ReplyAction = "http://tempuri.org/IZenrilinAuthAPI/GetAllUsersResponse")]
        System.Collections.Generic.Dictionary<string, Valronor.Zenrilin.ZenrilinAuthServiceReference.ZenrilinRoles[]> GetAllUsers();
    }
}
#pragma warning restore 1591
