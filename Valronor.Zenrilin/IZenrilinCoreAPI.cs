/*
 * WCF service contract for clients, grouped into configuration, session and biometric operations.
 * Configuration is read with no session argument, but changing it takes a session key. Sessions
 * are opened either locally from an ID and password or through an authentication request, and
 * closed by key. Enrolling and deleting take a privileged request type, while search, existence
 * checks, licensing status, paged user listing and the liveness probe take plain or
 * search-specific arguments.
 */
using System.ServiceModel;
using AlmeRa;

namespace Valronor.Zenrilin
{
    [ServiceContract]
    public interface IZenrilinCoreAPI
    {
        #region Configuration Methods

        [OperationContract]
        ClientConfiguration LoadConfiguration();

        [OperationContract]
        ServerConfiguration LoadServerConfiguration();

        [OperationContract]
        JALVIBEXResponse SetConfiguration(string sessionKey, ClientConfiguration clientConfiguration, ServerConfiguration serverConfiguration);
        #endregion

        #region Zenrilin Auth Methods

        [OperationContract]
        ZenrilinAuthResponse CreateSessionLocally(string personID, string password);

        [OperationContract]
        ZenrilinAuthResponse Authenticate(ZenrilinAuthRequest zenrilinRequest);

        [OperationContract]
        JALVIBEXResponseBase EndSession(string sessionKey);

        #endregion

        #region Biometrics Methods

        [OperationContract]
        JALVIBEXResponse CanPerformEnroll(ZenrilinPrivilegedRequest zenrilinRequest);

        [OperationContract]
        JALVIBEXResponse EnrollPerson(ZenrilinPrivilegedRequest zenrilinRequest);


        [OperationContract]
        JALVIBEXResponse Search(ZenrilinSearchRequest zenrilinRequest);

        [OperationContract]
        JALVIBEXResponse DeletePerson(ZenrilinPrivilegedRequest zenrilinRequest);

        [OperationContract]
        JALVIBEXResponse UserExists(string personID);

        [OperationContract]
        LicensingStatus GetLicensingStatus();

        [OperationContract]
        JALVIBEXInfoResponse GetAllRegisteredUsers(int startIndex, int length);

        [OperationContract]
        bool IsAlive();
        #endregion
    }
}
