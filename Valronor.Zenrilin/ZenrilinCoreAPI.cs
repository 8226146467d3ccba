/*
 * Exposes the core service operations over WCF by handing each call to a new
 * ZenrilinCoreController and returning its result unchanged. Every operation except IsAlive builds
 * its own controller, so no controller state is shared between calls. This class adds no checks,
 * logging or error handling of its own. Session keys, requests and paging values pass straight
 * through without being examined here.
 */
using System.ServiceModel;
using System.ServiceModel.Description;
using AlmeRa;

using Valronor.Zenrilin.ZenrilinAuthServiceReference;

namespace Valronor.Zenrilin
{
    /// <summary>
    /// PerCall gives every request its own ZenrilinCoreAPI instance, so ConcurrencyMode.Multiple
    /// never lets calls share instance fields, and any field added here would not carry state from
    /// one request to the next.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ZenrilinCoreAPI : IZenrilinCoreAPI
    {
        //these methods need to delegate to ZenrilinCorecController
        #region IZenrilinCoreAPI Members
        public AlmeRa.ClientConfiguration LoadConfiguration()
        {
            ZenrilinCoreController controller = new ZenrilinCoreController();
            return controller.LoadConfiguration();
            
        }

        public ServerConfiguration LoadServerConfiguration()
        {
            ZenrilinCoreController controller = new ZenrilinCoreController();
            return controller.LoadServerConfiguration();
        }

        /// <summary>
        /// Neither the session key nor either configuration is checked here, and the controller
        /// receives all three exactly as the caller sent them.
        /// </summary>
        public AlmeRa.JALVIBEXResponse SetConfiguration(string sessionKey, ClientConfiguration clientConfiguration, ServerConfiguration serverConfiguration)
        {
            ZenrilinCoreController controller = new ZenrilinCoreController();
            return controller.SetConfiguration(sessionKey, clientConfiguration, serverConfiguration);
        }
        
        /// <summary>
        /// Takes a plain personID and password rather than a request object, yet returns the same
        /// response type as Authenticate.
        /// </summary>
        public AlmeRa.ZenrilinAuthResponse CreateSessionLocally(string personID, string password)
        {
            ZenrilinCoreController controller = new ZenrilinCoreController();
            return controller.CreateSessionLocally(personID, password);
        }

        public AlmeRa.ZenrilinAuthResponse Authenticate(AlmeRa.ZenrilinAuthRequest request)
        {
            ZenrilinCoreController controller = new ZenrilinCoreController();
            return controller.ProcessAuthenticateRequest(request);
        }

        /// <summary>
        /// Returns the base response type, unlike the other operations that take a session key or
        /// request, and maps to the controller's DeleteSession.
        /// </summary>
        public AlmeRa.JALVIBEXResponseBase EndSession(string sessionKey)
        {
            ZenrilinCoreController controller = new ZenrilinCoreController();
            return controller.DeleteSession(sessionKey);
        }

        public AlmeRa.JALVIBEXResponse CanPerformEnroll(AlmeRa.ZenrilinPrivilegedRequest request)
        {
            ZenrilinCoreController controller = new ZenrilinCoreController();
            return controller.CanPerformEnroll(request);
        }

        public AlmeRa.JALVIBEXResponse EnrollPerson(AlmeRa.ZenrilinPrivilegedRequest request)
        {
            ZenrilinCoreController controller = new ZenrilinCoreController();
            return controller.ProcessEnrollRequest(request);
        }

        public AlmeRa.JALVIBEXResponse Search(AlmeRa.ZenrilinSearchRequest request)
        {
            ZenrilinCoreController controller = new ZenrilinCoreController();
            return controller.ProcessSearchRequest(request);
        }

        public AlmeRa.JALVIBEXResponse DeletePerson(AlmeRa.ZenrilinPrivilegedRequest request)
        {
            ZenrilinCoreController controller = new ZenrilinCoreController();
            return controller.ProcessDeleteRequest(request);
        }

        public AlmeRa.JALVIBEXResponse UserExists(string personID)
        {
            ZenrilinCoreController controller = new ZenrilinCoreController();
            return controller.CheckIfUserExists(personID);
        }

        public LicensingStatus GetLicensingStatus()
        {
            ZenrilinCoreController controller = new ZenrilinCoreController();
            return controller.GetLicensingStatus();
        }

        /// <summary>
        /// Both paging values are forwarded as given with no range check here, so zero or negative
        /// values reach the controller unchanged.
        /// </summary>
        public AlmeRa.JALVIBEXInfoResponse GetAllRegisteredUsers(int startIndex, int length)
        {
            ZenrilinCoreController controller = new ZenrilinCoreController();
            return controller.GetAllRegisteredUsers(startIndex, length);
        }

        /// <summary>
        /// Answers without creating a controller, so a true result shows only that the service
        /// endpoint responds, not that the controller behind it works.
        /// </summary>
        public bool IsAlive()
        {
            return true;
        }

        #endregion
    }
}
