/*
 * Serves the Uranus API by pairing local capture through BFSClientPIPE.Instance with calls to the
 * Zenrilin core. Enrolment resets the pipe, starts BFSGUI and blocks until BFSGUI calls Process or
 * exits, then sends the captured person for enrolment; search and fingerprint login capture one
 * template, with BFSGUI only as a screen, and send it along. Each call builds a new Zenrilin
 * client from the registry address, found over UDP the first time. The static searchToken ties a
 * running capture to CancelSearch across the per-call instances.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.Xml;
using AlmeRa;
using Valronor.Uranus.ZenrilinCoreServiceReference;

namespace Valronor.Uranus
{
    /// <summary>
    /// The Uranus core API: captures through BFSClientPIPE.Instance and asks the Zenrilin core.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class UranusCore : IUranusCore
    {
        /// <summary>
        /// Static because each call gets its own instance; CaptureFinger sets it to the caller's
        /// token for the length of the capture and clears it after.
        /// </summary>
        private static string searchToken;

        #region IUranusCore Members

        public JALVIBEXAuthResponse CreateSession(AuthRequestInfo authRequestInfo)
        {
            ZenrilinCoreAPIClient zenrilin = GetZenrilinCoreInstance();
            CorePerson person = new CorePerson();
            AuthenticationType authenticationType = zenrilin.LoadConfiguration().AuthenticationType;
            // Only the two fingerprint types capture a finger first; with any other type
            // Authenticate gets a person with no fingers.
            if (authenticationType == AuthenticationType.FINGERPRINT_ONLY || authenticationType == AuthenticationType.FINGERPRINT_PASSWORD)
            {
                JALVIBEXReturnCodes returnCode = CaptureFinger(new SearchConfiguration(), person, null);
                if (returnCode != JALVIBEXReturnCodes.OK)
                    return new JALVIBEXAuthResponse { ReturnCode = returnCode };
            }

            ZenrilinAuthResponse response = zenrilin.Authenticate(new ZenrilinAuthRequest(GetClientMachine(), authRequestInfo.PersonID, authRequestInfo.Password, person));
            return new JALVIBEXAuthResponse { ReturnCode = response.ReturnCode, Message = response.Message, SessionKey = response.SessionKey };
        }

        public JALVIBEXResponseBase EndSession(string sessionKey)
        {
            return GetZenrilinCoreInstance().EndSession(sessionKey);
        }

        public JALVIBEXResponse RegisterPerson(string sessionKey, string personID)
        {
            ZenrilinCoreAPIClient zenrilin = GetZenrilinCoreInstance();
            // The permission check runs before any capture, so a refused session never opens
            // BFSGUI.
            JALVIBEXResponse response = zenrilin.CanPerformEnroll(new ZenrilinPrivilegedRequest(sessionKey, new CorePerson { PersonID = personID }));
            if (response.ReturnCode != JALVIBEXReturnCodes.OK)
                return response;

            // BeginOperation must come before BFSGUI starts: it gives the pipe a new empty person
            // and resets its events, so BFSGUI's calls land in this enrolment.
            BFSClientPIPE.Instance.BeginOperation();
            CorePerson person = BFSClientPIPE.Instance.WaitForProcess(StartBFSGUI(false, 0, zenrilin.LoadConfiguration().NumberOfAttemptsToReachQuality));
            // Null covers a cancel, BFSGUI failing to start, and BFSGUI exiting without Process.
            if (person == null)
                return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.CANCELLED, PersonID = personID };

            person.PersonID = personID;
            return zenrilin.EnrollPerson(new ZenrilinPrivilegedRequest(sessionKey, person));
        }

        public JALVIBEXResponse UnregisterPerson(string sessionKey, string personID)
        {
            return GetZenrilinCoreInstance().DeletePerson(new ZenrilinPrivilegedRequest(sessionKey, new CorePerson { PersonID = personID }));
        }

        public JALVIBEXResponse Search()
        {
            SearchConfiguration configuration = new SearchConfiguration();
            return SearchEx(null, null, configuration.ShowGUI, configuration.Timeout);
        }

        /// <summary>
        /// With a personID, verifies that person only.
        /// </summary>
        public JALVIBEXResponse SearchEx(string appToken, string personID, bool showGUI, int timeout)
        {
            CorePerson person = new CorePerson { PersonID = personID };
            JALVIBEXReturnCodes returnCode = CaptureFinger(new SearchConfiguration(showGUI, timeout), person, appToken);
            if (returnCode != JALVIBEXReturnCodes.OK)
                return new JALVIBEXResponse { ReturnCode = returnCode };

            return GetZenrilinCoreInstance().Search(new ZenrilinSearchRequest(GetClientMachine(), person));
        }

        /// <summary>
        /// NOT_FOUND unless a capture of that token is under way.
        /// </summary>
        public JALVIBEXResponse CancelSearch(string appToken)
        {
            if (appToken != searchToken)
                return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.NOT_FOUND };

            // CancelOperation sets the pipe's ended event, so the WaitAny in CaptureTemplate
            // returns index 1 and the capture ends as CANCELLED.
            BFSClientPIPE.Instance.CancelOperation();
            return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.OK };
        }

        public JALVIBEXInfoResponse GetRegisteredPersons(int startIndex, int numberOfPersons)
        {
            return GetZenrilinCoreInstance().GetAllRegisteredUsers(startIndex, numberOfPersons);
        }

        #endregion

        /// <summary>
        /// The Zenrilin core at the stored address; when none is stored, at the address of the
        /// server that announces itself over UDP, which is then stored.
        /// </summary>
        internal static ZenrilinCoreAPIClient GetZenrilinCoreInstance()
        {
            string address = RegistryEndpointOperations.GetZenrilinAddress();
            if (address == null)
            {
                address = UDPReceiver.Receive();
                RegistryEndpointOperations.SetZenrilinAddress(address);
            }

            // The raised size and reader limits let large replies, such as persons with templates
            // and images, through the binding.
            BasicHttpBinding binding = new BasicHttpBinding() { MaxReceivedMessageSize = int.MaxValue, ReaderQuotas = XmlDictionaryReaderQuotas.Max };
            // The core is always reached on port 22960 at path Zenrilin/ZenrilinCoreAPI of that
            // host.
            return new ZenrilinCoreAPIClient(binding, new EndpointAddress(String.Format("http://{0}:22960/Zenrilin/ZenrilinCoreAPI", address)));
        }

        private static ClientMachine GetClientMachine()
        {
            // First throws when no adapter other than loopback exists; the hardware ID is the
            // physical address of the first such adapter.
            NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces().First(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            return new ClientMachine(adapter.GetPhysicalAddress().ToString(), Environment.MachineName, Environment.OSVersion.ToString(), Environment.Is64BitOperatingSystem ? "64" : "32", DateTime.Now);
        }

        /// <summary>
        /// Captures one finger into the person, with BFSGUI's search screen when the configuration
        /// shows it; the capture does not wait for BFSGUI.
        /// </summary>
        private static JALVIBEXReturnCodes CaptureFinger(SearchConfiguration configuration, CorePerson person, string appToken)
        {
            BFSClientPIPE.Instance.BeginOperation();
            searchToken = appToken;
            // BFSGUI gets isSearch true, the capture timeout and zero attempts; null when the
            // screen is off or failed to start.
            Process gui = configuration.ShowGUI ? StartBFSGUI(true, configuration.Timeout, 0) : null;
            byte[] template;
            // Blocks until an image arrives, the timeout passes (0 waits without limit) or the
            // operation is cancelled.
            JALVIBEXReturnCodes returnCode = BFSClientPIPE.Instance.CaptureTemplate(configuration.Timeout, out template);
            searchToken = null;
            // The capture never waits for the screen, which is killed if still open once the
            // capture has ended.
            if (gui != null && !gui.HasExited)
                gui.Kill();

            // The finger is added whatever the outcome; its template is null unless the code is
            // OK.
            person.Fingers.Add(new Finger { Template = template });
            return returnCode;
        }

        /// <summary>
        /// BFSGUI.exe from Uranus' folder, or null when it cannot be started.
        /// </summary>
        private static Process StartBFSGUI(bool isSearch, int timeout, int numberOfAttempts)
        {
            try
            {
                // Arguments are formatted for App.Application_Startup: isSearch true, timeout 30,
                // attempts 0 give "True 30 0", which bool.Parse and int.Parse read back.
                return Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BFSGUI.exe"), String.Format("{0} {1} {2}", isSearch, timeout, numberOfAttempts));
            }
            catch (Exception e)
            {
                // A start failure is logged and turns into null; WaitForProcess then returns the
                // person only if the operation had already ended.
                LogEventViewer.WriteToUranusLog("Could not start BFSGUI. Reason: " + e.ToString(), false);
                return null;
            }
        }
    }
}
