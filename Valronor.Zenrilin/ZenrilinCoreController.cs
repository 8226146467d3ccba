/*
 * Carries out the core service's requests for configuration, sessions, authentication, enrolment,
 * search, deletion and licence status. Most public methods pass gates in a fixed order (licence
 * check, client-machine registration or session permission) and return a JALVIBEX response holding
 * the first failing code. Passwords and permissions are checked by the auth service through a
 * client that is opened and closed per call. Sessions, the repositories, each person's folder on
 * disk and the static matching cache are updated here. Each successful privileged change writes an
 * audit row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AlmeRa;
using ServerModel;
using Valronor.Zenrilin.DAL;
using Valronor.Zenrilin.DAL.Abstract;
using Valronor.Zenrilin.ZenrilinAuthServiceReference;

namespace Valronor.Zenrilin
{
    /// <summary>
    /// The core's operations behind ZenrilinCoreAPI. Users, passwords and permissions are asked of
    /// the auth service; sessions, audit rows, storage and matching are kept here.
    /// </summary>
    public class ZenrilinCoreController
    {
        /// <summary>
        /// Holds the client-facing settings, including the AuthenticationType that
        /// ProcessAuthenticateRequest reads on every request.
        /// </summary>
        public ClientConfiguration LoadConfiguration()
        {
            return DbFactory.GetZenrilinOperationInfoRepositoryInstance().LoadConfiguration();
        }

        public ServerConfiguration LoadServerConfiguration()
        {
            return DbFactory.GetZenrilinOperationInfoRepositoryInstance().LoadZenrilinConfiguration();
        }

        /// <summary>
        /// Requires an Admin session; the adminID taken from that session is the actor recorded in
        /// every audit row written below.
        /// </summary>
        public JALVIBEXResponse SetConfiguration(string sessionKey, ClientConfiguration clientConfiguration, ServerConfiguration serverConfiguration)
        {
            string adminID;
            JALVIBEXReturnCodes returnCode = CheckPermission(sessionKey, ZenrilinPermissions.Admin, out adminID);
            if (returnCode != JALVIBEXReturnCodes.OK)
                return new JALVIBEXResponse { ReturnCode = returnCode };

            IZenrilinOperationInfoRepository repo = DbFactory.GetZenrilinOperationInfoRepositoryInstance();
            // The old values are read before saving so that each changed setting can be audited
            // with its before and after values.
            ClientConfiguration oldClient = repo.LoadConfiguration();
            ServerConfiguration oldServer = repo.LoadZenrilinConfiguration();
            // Client settings are saved first, and the short-circuit means a failed client save
            // skips the server save. A failed server save returns INTERNAL_ERROR with the new
            // client settings already stored.
            if (!repo.SetConfiguration(clientConfiguration) || !repo.SetZenrilinConfiguration(serverConfiguration))
                return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.INTERNAL_ERROR };

            // One timestamp, taken in UTC and formatted with the current culture, is shared by
            // every audit row of this call.
            string date = DateTime.UtcNow.ToString();
            if (oldServer.SessionDurationInMinutes != serverConfiguration.SessionDurationInMinutes)
                AuditLogWritter.LogSessionDurationUpdated(adminID, oldServer.SessionDurationInMinutes, serverConfiguration.SessionDurationInMinutes, date);
            if (oldClient.NumberOfAttemptsToReachQuality != clientConfiguration.NumberOfAttemptsToReachQuality)
                AuditLogWritter.LogMaxNumberOfAttemptsUpdated(adminID, oldClient.NumberOfAttemptsToReachQuality, clientConfiguration.NumberOfAttemptsToReachQuality, date);
            // Fingers are compared as sorted integer lists so their order does not count: old {3,
            // 1} and new {1, 3} both become [1, 3] and nothing is logged, while {1, 3} to {1, 4}
            // is logged.
            List<int> oldFingers = oldClient.MandatoryFingers.Select(x => (int)x).OrderBy(x => x).ToList();
            List<int> newFingers = clientConfiguration.MandatoryFingers.Select(x => (int)x).OrderBy(x => x).ToList();
            if (!oldFingers.SequenceEqual(newFingers))
                AuditLogWritter.LogMandatoryFingersChange(adminID, oldFingers, newFingers, date);
            if (oldServer.SaveFailedAuthAttemptsImages != serverConfiguration.SaveFailedAuthAttemptsImages)
                AuditLogWritter.LogLogFailedAuthChange(adminID, oldServer.SaveFailedAuthAttemptsImages, serverConfiguration.SaveFailedAuthAttemptsImages, date);

            return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.OK };
        }

        /// <summary>
        /// Opens a session from a person ID and password alone, with no licence or machine check
        /// and no hardware ID. An auth failure returns its mapped code with the auth code's name as
        /// Message.
        /// </summary>
        public ZenrilinAuthResponse CreateSessionLocally(string personID, string password)
        {
            ZenrilinAuthReturnCodes authResult = AuthenticateUser(personID, password);
            if (authResult != ZenrilinAuthReturnCodes.OK)
                return new ZenrilinAuthResponse { ReturnCode = ToReturnCode(authResult), Message = authResult.ToString() };

            return CreateSession(personID, null);
        }

        public ZenrilinAuthResponse ProcessAuthenticateRequest(ZenrilinAuthRequest request)
        {
            // The gates run in order: licence, then machine registration, then either a
            // search-only session or authentication by the configured AuthenticationType.
            string licenseError = CheckLicense();
            if (licenseError != null)
                return new ZenrilinAuthResponse { ReturnCode = JALVIBEXReturnCodes.LICENSE_ERROR, Message = licenseError };
            if (!RegisterClientMachine(request.ClientMachine))
                return new ZenrilinAuthResponse { ReturnCode = JALVIBEXReturnCodes.NOT_ALLOWED, Message = "Client machine not registered" };

            // A search-only session carries no user, and CheckPermission rejects it, so it cannot
            // serve privileged requests.
            if (request.SearchOnly)
                return CreateSession(null, request.ClientMachine.HardwareID);

            string personID = request.PersonID;
            JALVIBEXReturnCodes returnCode = JALVIBEXReturnCodes.OK;
            switch (LoadConfiguration().AuthenticationType)
            {
                case AuthenticationType.FINGERPRINT_ONLY:
                    // In fingerprint-only mode the request's PersonID is discarded and replaced by
                    // the identified person, or by null when nobody matches.
                    personID = new ZenrilinMatching().Search(GetTemplates(request.CorePerson));
                    if (personID == null)
                        returnCode = JALVIBEXReturnCodes.NOT_FOUND;
                    break;
                case AuthenticationType.FINGERPRINT_PASSWORD:
                    // Both factors are needed: the password is checked only after the fingerprints
                    // verify against the claimed person.
                    if (VerifyPerson(personID, GetTemplates(request.CorePerson)) == null)
                        returnCode = JALVIBEXReturnCodes.NOT_FOUND;
                    else
                        returnCode = ToReturnCode(AuthenticateUser(personID, request.Password));
                    break;
                case AuthenticationType.PERSONID_PASSWORD:
                    returnCode = ToReturnCode(AuthenticateUser(personID, request.Password));
                    break;
                // Any other authentication type refuses the request.
                default:
                    returnCode = JALVIBEXReturnCodes.NOT_ALLOWED;
                    break;
            }

            string date = DateTime.UtcNow.ToString();
            // A failure is audited under the claimed or identified ID, which is null when
            // fingerprint-only search found nobody, and no session is created.
            if (returnCode != JALVIBEXReturnCodes.OK)
            {
                AuditLogWritter.LogFailedAuth(personID, date);
                return new ZenrilinAuthResponse { ReturnCode = returnCode };
            }

            AuditLogWritter.LogUserAuthentication(personID, date);
            // The session is tied to the authenticated person and to the requesting machine's
            // hardware ID.
            return CreateSession(personID, request.ClientMachine.HardwareID);
        }

        public JALVIBEXResponseBase DeleteSession(string sessionKey)
        {
            // Reports OK whatever EndSession does with the key.
            new ZenrilinSessionAPI().EndSession(sessionKey);
            return new JALVIBEXResponseBase { ReturnCode = JALVIBEXReturnCodes.OK };
        }

        public JALVIBEXResponse CanPerformEnroll(ZenrilinPrivilegedRequest request)
        {
            string userID;
            return CanPerformEnroll(request, out userID);
        }

        /// <summary>
        /// Serves both the public overload and ProcessEnrollRequest. userID receives the session's
        /// user so enrolment can audit who did it, and it stays null if the licence gate fails
        /// first.
        /// </summary>
        private JALVIBEXResponse CanPerformEnroll(ZenrilinPrivilegedRequest request, out string userID)
        {
            userID = null;
            string licenseError = CheckLicense();
            if (licenseError != null)
                return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.LICENSE_ERROR, Message = licenseError };

            JALVIBEXReturnCodes returnCode = CheckPermission(request.SessionKey, ZenrilinPermissions.Enroll, out userID);
            if (returnCode != JALVIBEXReturnCodes.OK)
                return new JALVIBEXResponse { ReturnCode = returnCode };

            // The limit counts every stored record. With 100 records and a limit of 100, even an
            // update of a person who is already enrolled is refused.
            if (DbFactory.GetZenrilinOperationInfoRepositoryInstance().GetTotalNumberOfRecords() >= ZenrilinLicenseChecker.Instance.MaxAllowedRecords)
                return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.NOT_ALLOWED, Message = "Maximum number of records reached" };

            return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.OK };
        }

        public JALVIBEXResponse ProcessEnrollRequest(ZenrilinPrivilegedRequest request)
        {
            string adminID;
            // Reuses the licence, permission and record-limit gates; the session's user becomes
            // the audited admin.
            JALVIBEXResponse response = CanPerformEnroll(request, out adminID);
            if (response.ReturnCode != JALVIBEXReturnCodes.OK)
                return response;

            return StorePerson(request.CorePerson, adminID);
        }

        /// <summary>
        /// Enrolment behind CanPerformEnroll's checks: the encrypted templates and the images at
        /// the person's paths, the rows, the matching cache and the audit row.
        /// </summary>
        internal JALVIBEXResponse StorePerson(CorePerson person, string adminID)
        {
            // Existence is read before anything is written; it decides both the save mode and
            // which audit row is written.
            ICorePersonRepository repo = DbFactory.GetCorePersonRepositoryInstance();
            bool isUpdate = repo.CheckIfIDExists(person.PersonID);

            // The folder must exist before the template and image files are written into it.
            Directory.CreateDirectory(PersonFolder(person.PersonID));
            Dictionary<FINGERID, string> templatePaths = person.GetPathsToTemplates();
            Dictionary<FINGERID, List<string>> imagePaths = person.GetPathsToImages();
            List<byte[]> templates = new List<byte[]>();
            foreach (Finger finger in person.Fingers)
            {
                // A finger with an empty template path gets no template file, and its template is
                // left out of the matching cache.
                if (templatePaths[finger.FingerID] != "")
                {
                    // The template is written encrypted to disk, but the plain bytes go to the
                    // cache.
                    File.WriteAllBytes(templatePaths[finger.FingerID], ZenrilinEncryptionHelper.GetEncryptedVersion(finger.Template));
                    templates.Add(finger.Template);
                }
                // Images are written by index, so each finger's image path list needs at least as
                // many entries as WSQBuffers.
                for (int i = 0; i < finger.WSQBuffers.Count; i++)
                    File.WriteAllBytes(imagePaths[finger.FingerID][i], finger.WSQBuffers[i]);
            }

            // The files are written before the rows. If the save fails, the response is
            // INTERNAL_ERROR, the files stay on disk and the cache is not touched.
            if (!repo.SavePerson(person, isUpdate))
                return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.INTERNAL_ERROR, PersonID = person.PersonID };
            // The person becomes searchable in memory only once the rows are saved.
            ZenrilinMatching.AddNewPersonToCache(person.PersonID, templates);

            if (isUpdate)
                AuditLogWritter.LogUserUpdated(adminID, person.PersonID, DateTime.UtcNow.ToString());
            else
                AuditLogWritter.LogUserCreated(adminID, person.PersonID, DateTime.UtcNow.ToString());

            return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.OK, PersonID = person.PersonID };
        }

        /// <summary>
        /// Applies the same licence and machine gates as authentication but creates no session; the
        /// response carries only the matched ID.
        /// </summary>
        public JALVIBEXResponse ProcessSearchRequest(ZenrilinSearchRequest request)
        {
            string licenseError = CheckLicense();
            if (licenseError != null)
                return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.LICENSE_ERROR, Message = licenseError };
            if (!RegisterClientMachine(request.ClientMachine))
                return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.NOT_ALLOWED, Message = "Client machine not registered" };

            string personID = FindPerson(request.CorePerson);
            if (personID == null)
                return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.NOT_FOUND };
            return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.OK, PersonID = personID };
        }

        /// <summary>
        /// Identifies the person's templates among everyone enrolled, or verifies them against the
        /// person's own when a PersonID is given: the ID found, or null.
        /// </summary>
        internal string FindPerson(CorePerson person)
        {
            // Fingers without a template are dropped before matching.
            List<byte[]> templates = GetTemplates(person);
            // A null or empty PersonID selects identification against everyone; otherwise the
            // templates are verified against that one ID.
            return String.IsNullOrEmpty(person.PersonID)
                ? new ZenrilinMatching().Search(templates)
                : VerifyPerson(person.PersonID, templates);
        }

        public JALVIBEXResponse ProcessDeleteRequest(ZenrilinPrivilegedRequest request)
        {
            string adminID;
            // Needs a session holding the Delete permission.
            JALVIBEXReturnCodes returnCode = CheckPermission(request.SessionKey, ZenrilinPermissions.Delete, out adminID);
            if (returnCode != JALVIBEXReturnCodes.OK)
                return new JALVIBEXResponse { ReturnCode = returnCode };

            string personID = request.CorePerson.PersonID;
            ICorePersonRepository repo = DbFactory.GetCorePersonRepositoryInstance();
            // Checking existence first lets an unknown ID return NOT_FOUND instead of
            // INTERNAL_ERROR from a failed delete.
            if (!repo.CheckIfIDExists(personID))
                return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.NOT_FOUND, PersonID = personID };
            // The rows are removed before the folder and the cache, so a failed delete leaves the
            // files and matching as they were.
            if (!repo.DeletePerson(personID))
                return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.INTERNAL_ERROR, PersonID = personID };

            string personPath = PersonFolder(personID);
            // The recursive delete removes the templates and images together; a missing folder is
            // skipped.
            if (Directory.Exists(personPath))
                Directory.Delete(personPath, true);
            // Takes the person out of the in-memory cache so that searches stop returning them.
            ZenrilinMatching.RemovePerson(personID);
            AuditLogWritter.LogUserDeleted(adminID, personID, DateTime.UtcNow.ToString());

            return new JALVIBEXResponse { ReturnCode = JALVIBEXReturnCodes.OK, PersonID = personID };
        }

        public JALVIBEXResponse CheckIfUserExists(string personID)
        {
            // Reads the repository only; no session or licence is needed.
            bool exists = DbFactory.GetCorePersonRepositoryInstance().CheckIfIDExists(personID);
            return new JALVIBEXResponse { ReturnCode = exists ? JALVIBEXReturnCodes.OK : JALVIBEXReturnCodes.NOT_FOUND, PersonID = personID };
        }

        public JALVIBEXInfoResponse GetAllRegisteredUsers(int startIndex, int length)
        {
            // Paging is passed straight to the repository. A null list maps to INTERNAL_ERROR,
            // while an empty list is a valid OK page.
            List<string> personIDs = DbFactory.GetCorePersonRepositoryInstance().GetAllUsersIds(startIndex, length);
            if (personIDs == null)
                return new JALVIBEXInfoResponse { ReturnCode = JALVIBEXReturnCodes.INTERNAL_ERROR };
            return new JALVIBEXInfoResponse { ReturnCode = JALVIBEXReturnCodes.OK, PersonIDs = personIDs };
        }

        public LicensingStatus GetLicensingStatus()
        {
            // Any exception from the licence checker becomes an unlicensed status carrying the
            // exception's message, so callers receive a status object.
            try
            {
                ZenrilinLicenseChecker checker = ZenrilinLicenseChecker.Instance;
                // Message stays null when the licence could be read.
                return new LicensingStatus
                {
                    IsLicensed = checker.IsLicenseChecked,
                    MaxAllowedClientMachines = checker.MaxAllowedClientMachines,
                    MaxAllowedRecords = checker.MaxAllowedRecords,
                    ExpirationDate = checker.ExpirationDate
                };
            }
            catch (Exception ex)
            {
                return new LicensingStatus { IsLicensed = false, Message = ex.Message };
            }
        }

        /// <summary>
        /// Returns null when the licence holds, else why it does not.
        /// </summary>
        private string CheckLicense()
        {
            try
            {
                // An unchecked licence and an exception from the checker both give a non-null
                // reason, which callers turn into LICENSE_ERROR.
                return ZenrilinLicenseChecker.Instance.IsLicenseChecked ? null : "License not valid";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// A known machine is updated; a new one is added only below the licensed number of machines.
        /// </summary>
        private bool RegisterClientMachine(ClientMachine machine)
        {
            IZenrilinOperationInfoRepository repo = DbFactory.GetZenrilinOperationInfoRepositoryInstance();
            // With a limit of 5 and 5 machines stored, a new hardware ID is refused, while one of
            // the 5 known machines passes and is saved again. The result of AddClientMachine is
            // the answer.
            if (!repo.CheckIfHardwareIDExists(machine.HardwareID) && repo.GetTotalNumberOfClientMachines() >= ZenrilinLicenseChecker.Instance.MaxAllowedClientMachines)
                return false;
            return repo.AddClientMachine(machine);
        }

        private JALVIBEXReturnCodes CheckPermission(string sessionKey, ZenrilinPermissions permission, out string userID)
        {
            userID = null;
            // A missing, expired or search-only session gives INVALID_SESSION, with userID left
            // null.
            ZenrilinSession session = new ZenrilinSessionAPI().GetSessionInformation(sessionKey);
            if (session == null || session.HasExpired || session.IsSearchOnly)
                return JALVIBEXReturnCodes.INVALID_SESSION;

            userID = session.UserID;
            // A fresh auth client is used for each check and closed once the answer is back.
            ZenrilinAuthAPIClient auth = ZenrilinAuthChannelFactory.GetZenrilinAuthInstance();
            ZenrilinAuthReturnCodes result = auth.UserHasPermission(new ZenrilinAuthUser { PersonID = userID }, permission);
            auth.Close();
            // Only USER_ALLOWED grants access; any other auth code, errors included, becomes
            // NOT_ALLOWED.
            return result == ZenrilinAuthReturnCodes.USER_ALLOWED ? JALVIBEXReturnCodes.OK : JALVIBEXReturnCodes.NOT_ALLOWED;
        }

        private ZenrilinAuthReturnCodes AuthenticateUser(string personID, string password)
        {
            // The auth service decides the outcome; its code is returned unmapped, and callers map
            // it with ToReturnCode.
            ZenrilinAuthAPIClient auth = ZenrilinAuthChannelFactory.GetZenrilinAuthInstance();
            ZenrilinAuthReturnCodes result = auth.AuthenticateUser(new ZenrilinAuthUser { PersonID = personID, Password = password });
            auth.Close();
            return result;
        }

        private static JALVIBEXReturnCodes ToReturnCode(ZenrilinAuthReturnCodes authResult)
        {
            // OK, USER_NOT_FOUND and INTERNAL_ERROR keep their meaning; every other auth code
            // becomes NOT_ALLOWED.
            switch (authResult)
            {
                case ZenrilinAuthReturnCodes.OK:
                    return JALVIBEXReturnCodes.OK;
                case ZenrilinAuthReturnCodes.USER_NOT_FOUND:
                    return JALVIBEXReturnCodes.NOT_FOUND;
                case ZenrilinAuthReturnCodes.INTERNAL_ERROR:
                    return JALVIBEXReturnCodes.INTERNAL_ERROR;
                default:
                    return JALVIBEXReturnCodes.NOT_ALLOWED;
            }
        }

        private ZenrilinAuthResponse CreateSession(string personID, string hardwareID)
        {
            // The key is a new GUID string. The session records the UTC start, this process's ID,
            // the machine and the person, and either of the last two may be null.
            ZenrilinSession session = new ZenrilinSession(Guid.NewGuid().ToString(), DateTime.UtcNow, Process.GetCurrentProcess().Id, hardwareID, personID);
            // If the session store refuses it, no key is returned.
            if (!new ZenrilinSessionAPI().CreateSession(session))
                return new ZenrilinAuthResponse { ReturnCode = JALVIBEXReturnCodes.INTERNAL_ERROR };
            return new ZenrilinAuthResponse { ReturnCode = JALVIBEXReturnCodes.OK, SessionKey = session.SessionID };
        }

        /// <summary>
        /// The folder of CorePerson's template and image paths, with this system's separator.
        /// </summary>
        private static string PersonFolder(string personID)
        {
            // With a base path Base and ID 42 the string is Base\42, which becomes Base/42 where
            // the separator is '/'.
            return String.Format("{0}\\{1}", ZenrilinConfiguration.ZenrilinCoreBasePath, personID).Replace('\\', Path.DirectorySeparatorChar);
        }

                private static List<byte[]> GetTemplates(CorePerson person)
        {
            // Fingers whose Template is null are skipped, so the list can be shorter than Fingers,
            // or empty.
            return person.Fingers.Where(x => x.Template != null).Select(x => x.Template).ToList();
        }

        /// <summary>
        /// Matches the templates against that person only: the person's ID, or null when they do
        /// not match or the person is not enrolled.
        /// </summary>
        private static string VerifyPerson(string personID, List<byte[]> templates)
        {
            return new ZenrilinMatching().Verify(personID, templates);
        }
    }
}
