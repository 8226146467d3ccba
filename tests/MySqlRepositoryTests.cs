/*
 * Runs the MySQL repositories for sessions, the audit log, persons, operation info and users
 * against a live database reached through the connstring connection string. Each fact keys its
 * rows by a fresh GUID and checks them through the repository, and where reading the database
 * directly is simpler, through SQL via Scalar. It then deletes what it created, so the facts can
 * run again on the same database. Persons are saved before the users and counts that depend on
 * them, and configuration is written back to the values loaded before the change.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using AlmeRa;
using MySql.Data.MySqlClient;
using ServerModel;
using Valronor.Zenrilin;
using Valronor.Zenrilin.Auth;
using Valronor.Zenrilin.DAL.Implementation;
using Xunit;

namespace Security.Tests
{
    /// <summary>The MySQL repositories against the MariaDB database zenrilin_core (see CallaRex.mysql.sql).</summary>
    public class MySqlRepositoryTests
    {
        static object Scalar(string sql, string id)
        {
            using (var con = new MySqlConnection(ConfigurationManager.ConnectionStrings["connstring"].ConnectionString))
            {
                con.Open();
                var cmd = new MySqlCommand(sql, con);
                cmd.Parameters.AddWithValue("@id", id);
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Each listed finger gets a single one-byte WSQ buffer and no exception; with no fingers
        /// listed, the person has an empty finger list.
        /// </summary>
        static CorePerson Person(string id, params FINGERID[] fingers)
        {
            var person = new CorePerson { PersonID = id };
            foreach (FINGERID finger in fingers)
                person.Fingers.Add(new Finger { FingerID = finger, FingerException = FingerException.NONE, WSQBuffers = new List<byte[]> { new byte[1] } });
            return person;
        }

        [Fact]
        public void SessionsAreInsertedReadPurgedWhenExpiredAndDeleted()
        {
            var repo = new MySQLSessionRepository();
            string fresh = Guid.NewGuid().ToString(), expired = Guid.NewGuid().ToString();
            // An hour before noon: the purge parses Created with a 12-hour clock.
            var old = new DateTime(2000, 1, 1, 1, 0, 0);
            Assert.True(repo.InsertSession(new ZenrilinSession(fresh, DateTime.UtcNow, 7, "hw", null)));
            Assert.True(repo.InsertSession(new ZenrilinSession(expired, old, 7, "hw", "admin")));
            ZenrilinSession session = repo.GetSession(expired);
            Assert.Equal(old, session.Created);
            Assert.Equal("admin", session.UserID);
            Assert.Null(repo.GetSession(fresh).UserID);
            Assert.Equal(480, repo.GetSessionDuration());

            // Only the session created in 2000 is old enough to be purged; the one created now
            // must survive until DeleteSession removes it.
            repo.RemoveExpiredSessions();
            Assert.Null(repo.GetSession(expired));
            Assert.NotNull(repo.GetSession(fresh));
            repo.DeleteSession(fresh);
            Assert.Null(repo.GetSession(fresh));
        }

        [Fact]
        public void AuditLogAddsARow()
        {
            string owner = Guid.NewGuid().ToString();
            // The row is found by its unique owner GUID; ActionType is stored as its integer
            // value, hence the int cast in the comparison.
            new MySQLAuditLogRepository().AddLog(new AuditLog(owner, ActionType.CREATED_USER, "user", null, null, DateTime.UtcNow.ToString()));
            Assert.Equal((int)ActionType.CREATED_USER, Scalar("SELECT ActionType FROM audit_log WHERE ActionOwner=@id", owner));
            // Scalar runs the DELETE only as cleanup; its null result is ignored.
            Scalar("DELETE FROM audit_log WHERE ActionOwner=@id", owner);
        }

        [Fact]
        public void PersonsAreSavedUpdatedListedAndDeletedWithTheirFingers()
        {
            var repo = new MySQLCorePersonRepository();
            string id = Guid.NewGuid().ToString(), other = Guid.NewGuid().ToString();
            // Mono's Directory.CreateDirectory keeps backslashes as they are, file access under MONO_IOMAP maps them.
            string folder = String.Format("{0}/{1}", ZenrilinConfiguration.ZenrilinCoreBasePath, id).Replace('\\', '/');
            Assert.True(repo.SavePerson(Person(id, FINGERID.RIGHT_THUMB, FINGERID.LEFT_THUMB), false));
            Assert.True(repo.SavePerson(Person(other), false));
            // Saving with true replaces the fingers: two thumbs and then only the left index leave
            // one finger row, a long because COUNT(*) comes back as a 64-bit integer.
            CorePerson updated = Person(id, FINGERID.LEFT_INDEX);
            Assert.True(repo.SavePerson(updated, true));
            Assert.True(repo.CheckIfIDExists(id));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM fingers WHERE PersonID=@id", id));

            Directory.CreateDirectory(folder);
            // The file is written at the path that GetPathsToTemplates gives, so GetAllTemplates
            // must read that same path; the folder is removed right after.
            File.WriteAllBytes(updated.GetPathsToTemplates()[FINGERID.LEFT_INDEX], new byte[] { 1, 2, 3 });
            Assert.Equal(new[] { new byte[] { 1, 2, 3 } }, repo.GetAllTemplates()[id]);
            Directory.Delete(folder, true);

            List<string> all = repo.GetAllUsersIds(0, int.MaxValue);
            Assert.Contains(other, all);
            // The arguments read as offset and then count: (1, 1) must equal the second id of the
            // full list, so both calls must return ids in the same order.
            Assert.Equal(all.Skip(1).Take(1), repo.GetAllUsersIds(1, 1));

            // Deleting a person must also remove its finger rows, as the count of 0 below checks.
            Assert.True(repo.DeletePerson(id));
            Assert.True(repo.DeletePerson(other));
            Assert.False(repo.CheckIfIDExists(id));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM fingers WHERE PersonID=@id", id));
        }

        [Fact]
        public void OperationInfoCountsMachinesAndStoresConfiguration()
        {
            var repo = new MySQLZenrilinOperationInfoRepository();
            var persons = new MySQLCorePersonRepository();
            string id = Guid.NewGuid().ToString();
            // Counts are compared as differences from these starting values, since other rows may
            // already exist in the shared database.
            int records = repo.GetTotalNumberOfRecords(), machines = repo.GetTotalNumberOfClientMachines();
            Assert.True(persons.SavePerson(Person(id), false));
            Assert.Equal(records + 1, repo.GetTotalNumberOfRecords());
            persons.DeletePerson(id);

            Assert.True(repo.AddClientMachine(new ClientMachine(id, "pc", "Linux", "64", DateTime.UtcNow)));
            // A second add with the same HardwareID updates the machine: the count grows by one
            // only and the stored name is the later one.
            Assert.True(repo.AddClientMachine(new ClientMachine(id, "renamed", "Linux", "64", DateTime.UtcNow)));
            Assert.Equal(machines + 1, repo.GetTotalNumberOfClientMachines());
            Assert.Equal("renamed", Scalar("SELECT ComputerName FROM client_machines WHERE HardwareID=@id", id));
            Assert.Equal("renamed", repo.GetAllClientMachines().Single(m => m.HardwareID == id).ComputerName);
            Assert.True(repo.DeleteMachine(id));

            // The current configurations are loaded first and written back before any assertion,
            // so a failing assertion still leaves the database as it was.
            ClientConfiguration client = repo.LoadConfiguration();
            ServerConfiguration server = repo.LoadZenrilinConfiguration();
            Assert.True(repo.SetConfiguration(new ClientConfiguration { AuthenticationType = AuthenticationType.PERSONID_PASSWORD, MandatoryFingers = new List<FINGERID> { FINGERID.RIGHT_LITTLE, FINGERID.LEFT_RING }, NumberOfAttemptsToReachQuality = 5 }));
            Assert.True(repo.SetZenrilinConfiguration(new ServerConfiguration { SessionDurationInMinutes = 60, SaveFailedAuthAttemptsImages = true }));
            ClientConfiguration storedClient = repo.LoadConfiguration();
            ServerConfiguration storedServer = repo.LoadZenrilinConfiguration();
            repo.SetConfiguration(client);
            repo.SetZenrilinConfiguration(server);

            Assert.Equal(AuthenticationType.PERSONID_PASSWORD, storedClient.AuthenticationType);
            Assert.Equal(new List<FINGERID> { FINGERID.RIGHT_LITTLE, FINGERID.LEFT_RING }, storedClient.MandatoryFingers);
            Assert.Equal(5, storedClient.NumberOfAttemptsToReachQuality);
            Assert.Equal(60, storedServer.SessionDurationInMinutes);
            Assert.True(storedServer.SaveFailedAuthAttemptsImages);
        }

        [Fact]
        public void UsersAreAddedWithRolesGivenPermissionsRepasswordedAndDeleted()
        {
            var repo = new MySQLZenrilinUserRepository();
            var persons = new MySQLCorePersonRepository();
            string id = Guid.NewGuid().ToString();
            var admin = new List<ZenrilinRoles> { ZenrilinRoles.Administrator };
            // AddUser for a PersonID with no saved person gives USER_NOT_FOUND, so the person is
            // saved before the user is added.
            Assert.Equal(ZenrilinAuthReturnCodes.USER_NOT_FOUND, repo.AddUser(new ZenrilinAuthUser { PersonID = id, Password = "old" }, admin));
            Assert.True(persons.SavePerson(Person(id), false));
            Assert.Equal(ZenrilinAuthReturnCodes.OK, repo.AddUser(new ZenrilinAuthUser { PersonID = id, Password = "old" }, admin));
            Assert.Equal(ZenrilinAuthReturnCodes.ADMIN_IS_SET, repo.IsAdminSet());
            Assert.Equal(ZenrilinAuthReturnCodes.USER_ALLOWED, repo.UserHasPermission(id, ZenrilinPermissions.Admin));

            Assert.Equal(ZenrilinAuthReturnCodes.OK, repo.UpdatePassword(id, "new"));
            Assert.Equal(ZenrilinAuthReturnCodes.INVALID_PASSWORD, repo.ValidatePersonIDPassword(id, "old"));
            Assert.Equal(ZenrilinAuthReturnCodes.OK, repo.ValidatePersonIDPassword(id, "new"));

            // Deleting the user removes its auth record and roles but not the person, which is
            // deleted separately at the end.
            Assert.Equal(ZenrilinAuthReturnCodes.OK, repo.DeleteUser(id));
            Assert.Equal(ZenrilinAuthReturnCodes.USER_NOT_FOUND, repo.CheckIfUserExistsOnZenrilinAuth(id));
            Assert.Empty(repo.GetUserRoles(id));
            persons.DeletePerson(id);
        }
    }
}
