/*
 * Drives the Zenrilin server in two ways: over its core and auth web services, and in-process
 * through its controller, repositories and session API. Both paths use the same database. xUnit
 * creates a new instance for each test, so the constructor gives every test a rebuilt database
 * while the one server keeps running. Template makes a seeded random 256-byte template and
 * Impression makes a near copy of it, so each match can be checked against a known owner.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using AlmeRa;
using ServerModel;
using Valronor.Zenrilin;
using Valronor.Zenrilin.ZenrilinAuthServiceReference;
using Xunit;
using static Valronor.Zenrilin.ZenrilinAuthServiceReference.ZenrilinAuthReturnCodes;

namespace Security.Tests
{
    public class ZenrilinTests
    {
        public ZenrilinTests()
        {
            // Only the first test starts the server; the rebuild clears what earlier tests stored.
            TestEnvironment.StartZenrilin();
            TestEnvironment.CreateDatabase();
        }

        static IZenrilinCoreAPI Core()
        {
            // A new channel is made per call. The raised message size allows large responses.
            return new ChannelFactory<IZenrilinCoreAPI>(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, "http://localhost:22960/Zenrilin/ZenrilinCoreAPI").CreateChannel();
        }

        static ZenrilinAuthUser User(string personID, string password = null)
        {
            return new ZenrilinAuthUser { PersonID = personID, Password = password };
        }

        /// <summary>Creates the first administrator and returns a session of theirs.</summary>
        static string AdminSession()
        {
            // No session is passed because the rebuilt database has no administrator yet.
            Assert.Equal(OK, ZenrilinAuthChannelFactory.GetZenrilinAuthInstance().CreateUser(null, User("admin", "secret"), new[] { ZenrilinRoles.Administrator }));
            return Core().CreateSessionLocally("admin", "secret").SessionKey;
        }

        static CorePerson Person(string personID, params byte[][] templates)
        {
            var person = new CorePerson { PersonID = personID };
            // Fingers are numbered from 1 in template order, and the test below reads the first
            // one back as RIGHT_THUMB. Every finger gets the same two WSQ buffers, {1,2,3} and
            // {4}.
            for (int i = 0; i < templates.Length; i++)
                person.Fingers.Add(new Finger { FingerID = (FINGERID)(i + 1), FingerQuality = FingerQuality.GOOD, Template = templates[i], WSQBuffers = { new byte[] { 1, 2, 3 }, new byte[] { 4 } } });
            return person;
        }

        static byte[] Template(int seed)
        {
            var template = new byte[256];
            new Random(seed).NextBytes(template);
            return template;
        }

        static byte[] Impression(byte[] template)
        {
            // The lowest bit of every byte is flipped, so 0x10 becomes 0x11. Each byte differs
            // from the template, but only slightly.
            return template.Select(b => (byte)(b ^ 1)).ToArray();
        }

        [Fact]
        public void TheStartedServerIsAlive()
        {
            Assert.True(Core().IsAlive());
        }

        [Fact]
        public void AuthManagesUsersWithAnAdministratorsSession()
        {
            var auth = ZenrilinAuthChannelFactory.GetZenrilinAuthInstance();
            Assert.Equal(NO_ADMIN_SET, auth.IsAdminSet());
            string admin = AdminSession();
            Assert.Equal(ADMIN_IS_SET, auth.IsAdminSet());

            // Creating a user fails with USER_NOT_FOUND until a person with that ID has been
            // saved.
            Assert.Equal(USER_NOT_FOUND, auth.CreateUser(admin, User("clerk", "pin1"), new[] { ZenrilinRoles.Manager }));
            Assert.True(new Valronor.Zenrilin.DAL.Implementation.SQLiteCorePersonRepository().SavePerson(new CorePerson { PersonID = "clerk" }, false));
            Assert.Equal(OK, auth.CreateUser(admin, User("clerk", "pin1"), new[] { ZenrilinRoles.Manager }));
            Assert.Equal(OK, auth.UserExists("clerk"));
            Assert.Equal(USER_ALLOWED, auth.IsUserActive("clerk"));

            string clerk = Core().CreateSessionLocally("clerk", "pin1").SessionKey;
            // A Manager session may not create an administrator.
            Assert.Equal(USER_NOT_ALLOWED, auth.CreateUser(clerk, User("admin", "x"), new[] { ZenrilinRoles.Administrator }));
            Assert.Equal(OK, auth.ChangeUserPIN(clerk, User("clerk", "pin2")));
            Assert.Equal(OK, auth.AuthenticateUser(User("clerk", "pin2")));
            Assert.Equal(INVALID_PASSWORD, auth.AuthenticateUser(User("clerk", "pin1")));
            // When the admin changes another user's PIN, the call returns USER_ALLOWED rather than
            // OK, yet the new PIN still takes effect.
            Assert.Equal(USER_ALLOWED, auth.ChangeUserPIN(admin, User("clerk", "pin3")));
            Assert.Equal(OK, auth.AuthenticateUser(User("clerk", "pin3")));
            Assert.Equal(USER_NOT_FOUND, auth.ChangeUserPIN(admin, User("nobody", "pin")));
            // Both successful PIN changes are audited, in order, under their owners. The failed
            // change for nobody adds no row.
            Assert.Equal(new[] { "clerk", "admin" }, ServerModelTests.Query("SELECT ActionOwner FROM audit_log WHERE ActionType = " + (int)ActionType.CHANGED_PASSWORD).Select(r => (string)r[0]));
            string expired = Guid.NewGuid().ToString();
            // Backdated 481 minutes against the 480-minute default, so this session exists but has
            // expired.
            Assert.True(new ZenrilinSessionAPI().CreateSession(new ZenrilinSession(expired, DateTime.UtcNow.AddMinutes(-481), 1, "hw", "clerk")));
            Assert.Equal(INVALID_SESSION, auth.ChangeUserPIN(expired, User("clerk", "pin4")));

            Assert.Equal(OK, auth.ChangeUserRole(admin, User("clerk"), new[] { ZenrilinRoles.Suspended }));
            Assert.Equal(USER_NOT_ALLOWED, auth.IsUserActive("clerk"));
            // The role change replaced Manager rather than adding Suspended to it.
            Assert.Equal(new[] { ZenrilinRoles.Suspended }, auth.GetAllUsers()["clerk"]);
            Assert.Equal(USER_NOT_ALLOWED, auth.DeleteUser(clerk, User("admin")));
            Assert.Equal(OK, auth.DeleteUser(admin, User("clerk")));
            Assert.Equal(USER_NOT_FOUND, auth.UserExists("clerk"));
        }

        [Fact]
        public void SessionsAreCreatedLocallyForTheRightPasswordAndEnded()
        {
            string session = AdminSession();
            Assert.NotNull(new ZenrilinSessionAPI().GetSessionInformation(session));
            // A wrong password and an unknown user give different codes.
            Assert.Equal(JALVIBEXReturnCodes.NOT_ALLOWED, Core().CreateSessionLocally("admin", "wrong").ReturnCode);
            Assert.Equal(JALVIBEXReturnCodes.NOT_FOUND, Core().CreateSessionLocally("nobody", "secret").ReturnCode);

            Assert.Equal(JALVIBEXReturnCodes.OK, Core().EndSession(session).ReturnCode);
            Assert.Null(new ZenrilinSessionAPI().GetSessionInformation(session));
        }

        [Fact]
        public void ConfigurationIsLoadedAndSetOnlyByAnAdministratorWithAudit()
        {
            ClientConfiguration client = Core().LoadConfiguration();
            ServerConfiguration server = Core().LoadServerConfiguration();
            // These are the defaults of a rebuilt database.
            Assert.Equal(new List<FINGERID> { FINGERID.LEFT_INDEX, FINGERID.RIGHT_INDEX }, client.MandatoryFingers);
            Assert.Equal(480, server.SessionDurationInMinutes);

            client.MandatoryFingers = new List<FINGERID> { FINGERID.RIGHT_THUMB };
            client.NumberOfAttemptsToReachQuality = 5;
            server.SessionDurationInMinutes = 60;
            server.SaveFailedAuthAttemptsImages = true;
            // An unknown session is refused, and the asserts below show nothing was stored.
            Assert.Equal(JALVIBEXReturnCodes.INVALID_SESSION, Core().SetConfiguration("no session", client, server).ReturnCode);
            Assert.Equal(JALVIBEXReturnCodes.OK, Core().SetConfiguration(AdminSession(), client, server).ReturnCode);

            Assert.Equal(new List<FINGERID> { FINGERID.RIGHT_THUMB }, Core().LoadConfiguration().MandatoryFingers);
            Assert.Equal(60, Core().LoadServerConfiguration().SessionDurationInMinutes);
            // There is one audit row per changed setting, in this order. The admin user created by
            // AdminSession adds no row, so these four are the whole log.
            Assert.Equal(new[] { ActionType.CHANGED_SESSION_DURATION, ActionType.CHANGED_MAX_NUMBER_ATTEMPTS, ActionType.CHANGED_MANDATORY_FINGERS, ActionType.CHANGED_LOG_FAILED_AUTH }, ServerModelTests.AuditedActions());
        }

        [Fact]
        public void TheRefusedLicenceIsReportedAndGuardsEveryLicensedOperation()
        {
            LicensingStatus status = Core().GetLicensingStatus();
            Assert.False(status.IsLicensed);
            Assert.False(string.IsNullOrEmpty(status.Message));

            string session = AdminSession();
            var machine = new ClientMachine("00:11:22:33:44:55", "ws1", "Linux", "64", DateTime.UtcNow);
            CorePerson person = Person("ann", Template(1));
            Assert.Equal(JALVIBEXReturnCodes.LICENSE_ERROR, Core().Authenticate(new ZenrilinAuthRequest(machine, "admin", "secret", person)).ReturnCode);
            Assert.Equal(JALVIBEXReturnCodes.LICENSE_ERROR, Core().CanPerformEnroll(new ZenrilinPrivilegedRequest(session, person)).ReturnCode);
            Assert.Equal(JALVIBEXReturnCodes.LICENSE_ERROR, Core().EnrollPerson(new ZenrilinPrivilegedRequest(session, person)).ReturnCode);
            Assert.Equal(JALVIBEXReturnCodes.LICENSE_ERROR, Core().Search(new ZenrilinSearchRequest(machine, person)).ReturnCode);
            // UserExists still answers despite the licence error, with NOT_FOUND because ann was
            // never enrolled.
            Assert.Equal(JALVIBEXReturnCodes.NOT_FOUND, Core().UserExists("ann").ReturnCode);
        }

        [Fact]
        public void ClientMachinesAreListedWithTheirLastAccess()
        {
            var repo = new Valronor.Zenrilin.DAL.Implementation.SQLiteZenrilinOperationInfoRepository();
            // A fixed time lets the listed LastAccess be compared exactly.
            var lastAccess = new DateTime(2026, 12, 1, 15, 30, 0);
            Assert.True(repo.AddClientMachine(new ClientMachine("00:11:22:33:44:55", "ws1", "Linux", "64", lastAccess)));
            ClientMachine listed = Assert.Single(repo.GetAllClientMachines());
            Assert.Equal("ws1", listed.ComputerName);
            Assert.Equal(lastAccess, listed.LastAccess);
        }

        [Fact]
        public void EnrolledPeopleAreStoredIdentifiedVerifiedListedAndDeleted()
        {
            var controller = new ZenrilinCoreController();
            byte[] annTemplate = Template(1);
            CorePerson ann = Person("ann", annTemplate);
            // An amputated finger carries no template, and storing the person must still succeed.
            ann.Fingers.Add(new Finger { FingerID = FINGERID.LEFT_THUMB, FingerException = FingerException.AMPUTADED });
            Assert.Equal(JALVIBEXReturnCodes.OK, controller.StorePerson(ann, "admin").ReturnCode);
            Assert.Equal(JALVIBEXReturnCodes.OK, controller.StorePerson(Person("bob", Template(2), Template(3)), "admin").ReturnCode);

            string templatePath = ann.GetPathsToTemplates()[FINGERID.RIGHT_THUMB];
            // The file differs from the template but decrypts back to it, so templates are stored
            // encrypted.
            Assert.NotEqual(annTemplate, File.ReadAllBytes(templatePath));
            Assert.Equal(annTemplate, ZenrilinEncryptionHelper.GetDecryptedVersion(File.ReadAllBytes(templatePath)));
            // Index 1 is the finger's second WSQ buffer, {4}.
            Assert.Equal(new byte[] { 4 }, File.ReadAllBytes(ann.GetPathsToImages()[FINGERID.RIGHT_THUMB][1]));
            // Ann's two image rows both come from her one captured finger. The amputated finger
            // adds none.
            Assert.Equal(2L, ServerModelTests.Query("SELECT COUNT(*) FROM fpimages JOIN fingers USING (fingerID) WHERE PersonID = 'ann'")[0][0]);

            Assert.Equal(new[] { "ann", "bob" }, controller.GetAllRegisteredUsers(0, 10).PersonIDs);
            // Offset 1 with count 1 skips ann and returns bob.
            Assert.Equal(new[] { "bob" }, controller.GetAllRegisteredUsers(1, 1).PersonIDs);

            CorePerson probe = Person(null, Template(9), Impression(annTemplate));
            // With no ID set, the probe is searched against everyone. Ann is found through her
            // second finger even though the first template matches no one.
            Assert.Equal("ann", controller.FindPerson(probe));
            probe.PersonID = "bob";
            // Once an ID is set, the probe is checked only against that person, so ann's
            // impression claimed as bob gives null.
            Assert.Null(controller.FindPerson(probe));
            Assert.Equal("bob", controller.FindPerson(Person("bob", Impression(Template(3)))));
            Assert.Null(controller.FindPerson(Person(null, Template(9))));
            Assert.Null(new ZenrilinMatching().Verify("nobody", new List<byte[]> { annTemplate }));

            Assert.Equal(JALVIBEXReturnCodes.OK, controller.StorePerson(ann, "admin").ReturnCode);
            // Storing ann again is audited as an update, not as a second creation.
            Assert.Equal(new[] { ActionType.CREATED_USER, ActionType.CREATED_USER, ActionType.UPDATED_USER }, ServerModelTests.AuditedActions());

            string session = AdminSession();
            // A delete with an unknown session is refused. A valid one removes the template file
            // and the finger rows, after which matching no longer finds ann.
            Assert.Equal(JALVIBEXReturnCodes.INVALID_SESSION, controller.ProcessDeleteRequest(new ZenrilinPrivilegedRequest("none", ann)).ReturnCode);
            Assert.Equal(JALVIBEXReturnCodes.OK, controller.ProcessDeleteRequest(new ZenrilinPrivilegedRequest(session, ann)).ReturnCode);
            Assert.ThrowsAny<IOException>(() => File.ReadAllBytes(templatePath));
            Assert.Equal(JALVIBEXReturnCodes.NOT_FOUND, controller.CheckIfUserExists("ann").ReturnCode);
            Assert.Empty(ServerModelTests.Query("SELECT * FROM fingers WHERE PersonID = 'ann'"));
            Assert.Null(controller.FindPerson(Person(null, Impression(annTemplate))));
        }
    }
}
