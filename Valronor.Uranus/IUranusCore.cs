/*
 * Public Uranus API hosted by UranusService: sessions with the Zenrilin core, enrolment and
 * removal of persons, fingerprint search, cancellation by app token, and paging of registered
 * persons.
 */
using System.ServiceModel;
using AlmeRa;

namespace Valronor.Uranus
{
    /// <summary>
    /// Name fixes the contract name clients see as UranusCore, apart from the interface name.
    /// </summary>
    [ServiceContract(Name = "UranusCore")]
    public interface IUranusCore
    {
        [OperationContract]
        JALVIBEXAuthResponse CreateSession(AuthRequestInfo authRequestInfo);

        [OperationContract]
        JALVIBEXResponseBase EndSession(string sessionKey);

        [OperationContract]
        JALVIBEXResponse RegisterPerson(string sessionKey, string personID);

        [OperationContract]
        JALVIBEXResponse UnregisterPerson(string sessionKey, string personID);

        [OperationContract]
        JALVIBEXResponse Search();

        [OperationContract]
        JALVIBEXResponse SearchEx(string appToken, string personID, bool showGUI, int timeout);

        [OperationContract]
        JALVIBEXResponse CancelSearch(string appToken);

        [OperationContract]
        JALVIBEXInfoResponse GetRegisteredPersons(int startIndex, int numberOfPersons);
    }
}
