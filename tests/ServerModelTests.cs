/*
 * Checks the server model in-process. Database tests rebuild the database with
 * TestEnvironment.CreateDatabase, act through the model classes and read the tables back with
 * Query, which the other test classes also use. The crypto, matching and tngo tests need no
 * database and use seeded Random generators, so their inputs repeat from run to run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using ServerModel;
using Valronor.tngo;
using Xunit;

namespace Security.Tests
{
    public class ServerModelTests
    {
        /// <summary>
        /// Opens a new connection per call, with %ProgramData% replaced by the common application
        /// data folder. Every row is copied into an object array, so callers can still index
        /// columns by position after the connection closes. Values keep SQLite's own types, which
        /// is why callers compare integers as long.
        /// </summary>
        public static List<object[]> Query(string sql)
        {
            string connection = ConfigurationManager.ConnectionStrings["SQLiteConnstring"].ConnectionString
                .Replace("%ProgramData%", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
            using (var con = new SQLiteConnection(connection))
            {
                con.Open();
                using (var cmd = new SQLiteCommand(sql, con))
                using (var reader = cmd.ExecuteReader())
                {
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                    return rows;
                }
            }
        }

        public static ActionType[] AuditedActions()
        {
            // Rows come back in insertion order. Convert.ToInt32 is needed because SQLite returns
            // integers as long, and a boxed long cannot be cast straight to the enum.
            return Query("SELECT ActionType FROM audit_log ORDER BY idaudit_log").Select(r => (ActionType)Convert.ToInt32(r[0])).ToArray();
        }

        [Fact]
        public void CallaRexCreatesEveryTableAndStartsAfreshOnASecondRun()
        {
            Assert.Contains("DB configuration finished...", TestEnvironment.CreateDatabase());
            // This row checks that the second run starts over rather than adding to the old data.
            Query("INSERT INTO person (PersonID) VALUES ('left-over')");

            TestEnvironment.CreateDatabase();

            var tables = Query("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'").Select(r => (string)r[0]);
            // The names are sorted so the order of sqlite_master does not matter. The NOT LIKE
            // filter drops SQLite's internal tables.
            Assert.Equal(new[] { "audit_log", "client_machines", "configuration", "fingers", "fpimages", "person", "sessions", "user_role", "users", "zenrilin_configuration" }, tables.OrderBy(t => t));
            Assert.Empty(Query("SELECT * FROM person"));
            // The 480-minute default is what makes the 481-minute-old sessions in these tests
            // count as just expired.
            Assert.Equal(480L, Query("SELECT sessionDurationInMinutes FROM zenrilin_configuration WHERE idzeus_configuration = 0")[0][0]);
        }

        [Fact]
        public void SessionsAreCreatedLookedUpExpiredAndEnded()
        {
            TestEnvironment.CreateDatabase();
            var api = new ZenrilinSessionAPI();
            string key = Guid.NewGuid().ToString();
            Assert.True(api.CreateSession(new ZenrilinSession(key, DateTime.UtcNow, 1, "hw", "admin")));

            ZenrilinSession session = api.GetSessionInformation(key);
            Assert.Equal("admin", session.UserID);
            Assert.False(session.HasExpired);
            Assert.False(session.IsSearchOnly);

            string old = Guid.NewGuid().ToString();
            // This session is backdated 481 minutes, one past the default, and has a null user.
            Assert.True(api.CreateSession(new ZenrilinSession(old, DateTime.UtcNow.AddMinutes(-481), 1, "hw", null)));
            Assert.True(api.CheckIfSessionHasExpired(old));
            Assert.False(api.CheckIfSessionHasExpired(key));

            api.EndSession(key);
            Assert.Null(api.GetSessionInformation(key));
        }

        [Fact]
        public void RoleAndPasswordChangesLandInTheAuditLogWithTheirActionTypes()
        {
            TestEnvironment.CreateDatabase();
            // The asserts below expect an empty old-role list to be stored as NULL and the new
            // roles to be joined with semicolons.
            AuditLogWritter.LogRoleChange("admin", "user", new List<string>(), new List<string> { "Manager", "Suspended" }, "now");
            AuditLogWritter.LogPasswordChange("admin", "user", "now");

            var rows = Query("SELECT ActionType, OldValue, NewValue FROM audit_log ORDER BY idaudit_log");
            Assert.Equal(2, rows.Count);
            Assert.Equal((long)ActionType.CHANGED_ROLE, rows[0][0]);
            Assert.Equal(DBNull.Value, rows[0][1]);
            Assert.Equal("Manager;Suspended", rows[0][2]);
            Assert.Equal((long)ActionType.CHANGED_PASSWORD, rows[1][0]);
        }

        [Fact]
        public void AesAndRsaRoundTrips()
        {
            var random = new Random(1);
            byte[] key = new byte[32], iv = new byte[16], data = new byte[48], odd = { 1, 2, 3 };
            random.NextBytes(key);
            random.NextBytes(iv);
            random.NextBytes(data);
            byte[] encrypted = AESDataEncryptor.Encrypt(data, key, iv);
            // The copy lets the assert below check that Decrypt does not alter its input array.
            byte[] kept = (byte[])encrypted.Clone();
            Assert.NotEqual(data, encrypted);
            Assert.Equal(data, AESDataEncryptor.Decrypt(encrypted, key, iv));
            Assert.Equal(kept, encrypted);
            // Zero padding: a length that is not a multiple of 16 comes back padded.
            Assert.Equal(new byte[] { 1, 2, 3 }.Concat(new byte[13]), AESDataEncryptor.Decrypt(AESDataEncryptor.Encrypt(odd, key, iv), key, iv));

            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                byte[] secret = RSADataEncryptor.Encrypt(data, rsa.ToXmlString(false));
                Assert.Equal(data, RSADataEncryptor.Decrypt(secret, rsa.ToXmlString(true)));
            }
        }

        static KeyValuePair<IntPtr, int> Unmanaged(byte[] template)
        {
            IntPtr pointer = Marshal.AllocHGlobal(template.Length);
            Marshal.Copy(template, 0, pointer, template.Length);
            return new KeyValuePair<IntPtr, int>(pointer, template.Length);
        }

        [Fact]
        public void ServerMatchingFindsTheEnrolledKeyAndNullForAStranger()
        {
            var random = new Random(2);
            var database = new ConcurrentDictionary<string, Dictionary<IntPtr, int>>();
            var templates = new Dictionary<string, byte[]>();
            foreach (string key in new[] { "ann", "bob", "cid" })
            {
                templates[key] = new byte[256];
                random.NextBytes(templates[key]);
                var entry = Unmanaged(templates[key]);
                database[key] = new Dictionary<IntPtr, int> { { entry.Key, entry.Value } };
            }
            // This is bob's template with every byte raised by 3 and capped at 255, so 100 becomes
            // 103 and 254 becomes 255. The result is close to bob's template but not equal to it.
            byte[] probe = templates["bob"].Select(b => (byte)Math.Min(255, b + 3)).ToArray();
            byte[] stranger = new byte[256];
            random.NextBytes(stranger);

            var server = new GrSDKServer();
            Assert.True(server.InitSDK(2));
            // A stranger first and bob's near copy second still gives bob, so one matching probe
            // in the list is enough.
            Assert.Equal("bob", server.Match(new List<byte[]> { stranger, probe }, database));
            Assert.Null(server.Match(new List<byte[]> { stranger }, database));
            // A null probe must give null, not an exception.
            Assert.Null(server.Match(new List<byte[]> { stranger, null }, database));
        }

        [Fact]
        public void TngoCompressesLosslesslyAndRefusesTheLicence()
        {
            // The image is 64 by 48. The first 20 columns of each row are 255 and the rest hold
            // the row index times 5, so row 47 reaches 235. These long runs are what the
            // compression assert relies on.
            byte[] image = Enumerable.Range(0, 64 * 48).Select(i => (byte)(i % 64 < 20 ? 255 : (i / 64) * 5)).ToArray();
            byte[] compressed = Tngo.RawToWSQ(image, 64, 48);
            Assert.True(compressed.Length < image.Length);
            Assert.Equal(image, Tngo.WSQToRaw(compressed, 64, 48));

            uint clients = 0, records = 0;
            // Any licence text is expected to fail parsing. The two counters are ref outputs that
            // start at zero.
            Assert.Equal(ReturnCodes.LICENSE_PARSER_ERROR, Tngo.CL("any licence text", ref clients, ref records));
        }
    }
}
