/*
 * Tests the Uranus service: its core web service, the capture pipe and how it finds the server.
 * The fixture makes sure the shared server runs, clears the stored registry settings, rebuilds the
 * database and enrolls P1 and admin. Two tests start the service under mono-service, poll
 * UranusCore until it answers and stop it in a finally block. The capture test hosts the pipe
 * in-process. A finger is simulated by a PGM file dropped into the reader folder, and PipeCallback
 * queues the pipe's callbacks so they can be read in order.
 */
using AlmeRa;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Valronor.tngo;
using Valronor.Uranus;
using Valronor.Uranus.ZenrilinCoreServiceReference;
using Valronor.Zenrilin;
using Valronor.Zenrilin.ZenrilinAuthServiceReference;
using Xunit;
using Zenrilin.AdminTool.UranusCoreServiceReference;
using BFSGUI.BFSPIPEServiceReference;

namespace Security.Tests
{
    /// <summary>
    /// A fresh database with person P1 enrolled and user admin (password secret), and the Zenrilin
    /// server running on it.
    /// </summary>
    public class ZenrilinServerFixture
    {
        public ZenrilinServerFixture()
        {
            TestEnvironment.StartZenrilin();
            // Removing the key clears any address stored by an earlier test. The false argument
            // means a missing key is not an error.
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Valronor", false);
            // StartZenrilin rebuilds the database only on its first call, so it is rebuilt again
            // here.
            TestEnvironment.CreateDatabase();
            ServerModelTests.Query("INSERT INTO person (PersonID) VALUES ('P1')");
            var admin = new ZenrilinAuthUser { PersonID = "admin", Password = "secret" };
            // The null session is expected to be accepted because no administrator exists yet.
            Assert.Equal(ZenrilinAuthReturnCodes.OK, ZenrilinAuthChannelFactory.GetZenrilinAuthInstance().CreateUser(null, admin, new[] { ZenrilinRoles.Administrator }));
        }

        /// <summary>
        /// Runs UranusService as the README says; the stored Zenrilin address is written out
        /// first, as Uranus reads it from disk.
        /// </summary>
        public static Process StartUranus()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Valronor\Uranus"))
                key.SetValue("ZenrilinPath", "127.0.0.1");
            string output = TestEnvironment.Output("UranusWindowsServiceHost");
            // Deleting the lock file means a lock left by an earlier killed run cannot block this
            // start.
            File.Delete("/tmp/UranusTests.lock");
            // With --no-daemon the service stays a child of the test, so the returned Process can
            // be stopped later. The -d option sets its working folder.
            var info = new ProcessStartInfo("mono-service", "--no-daemon -l:/tmp/UranusTests.lock -d:" + output + " " + output + "/UranusWindowsServiceHost.exe") { WorkingDirectory = output, UseShellExecute = false };
            return Process.Start(info);
        }

        /// <summary>
        /// The core client once Uranus' core answers.
        /// </summary>
        public static UranusCoreClient UranusCore()
        {
            // This makes up to 101 attempts, 300 ms apart, which is about 30 seconds. At attempt
            // 100 the filter no longer matches, so the EndpointNotFoundException escapes and fails
            // the test.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    UranusCoreClient client = new UranusCoreClient(new BasicHttpBinding(), new EndpointAddress("http://localhost:22962/Uranus/UranusCore"));
                    client.GetRegisteredPersons(0, 1);
                    return client;
                }
                catch (EndpointNotFoundException) when (attempt < 100)
                {
                    Thread.Sleep(300);
                }
            }
        }

        public static void Stop(Process process)
        {
            // kill sends TERM by default, which lets mono-service shut the service down. After 20
            // seconds a process still running is killed outright, and the test still fails.
            Process.Start("kill", process.Id.ToString()).WaitForExit();
            bool stopped = process.WaitForExit(20000);
            if (!stopped)
                process.Kill();
            Assert.True(stopped);
        }

        /// <summary>
        /// BFSGUI's pipe client; the images called back need more than the default quotas.
        /// </summary>
        public static JALVIBEXClientPIPEClient Pipe(PipeCallback callback)
        {
            // SecurityMode.None has to match the host's binding, or the channel cannot connect.
            var binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue, ReaderQuotas = XmlDictionaryReaderQuotas.Max };
            return new JALVIBEXClientPIPEClient(new InstanceContext(callback), binding, new EndpointAddress("net.tcp://localhost:22963/BFSClientPIPE"));
        }
    }

    public class PipeCallback : BFSGUI.BFSPIPEServiceReference.IBFSClientPIPECallback
    {
        /// <summary>
        /// Callbacks arrive on service threads, and the collection passes them to the test thread
        /// in arrival order.
        /// </summary>
        readonly BlockingCollection<object> calls = new BlockingCollection<object>();

        /// <summary>
        /// Only quality and status are kept, as a tuple for Tuple.Create comparisons. The image
        /// bytes are dropped.
        /// </summary>
        public void ImageCaptured(FingerQuality quality, bool status, byte[] imageBuffer) { calls.Add(Tuple.Create(quality, status)); }
        public void DuplicatedFingersDetected(FINGERID fingerDuplicated) { calls.Add(fingerDuplicated); }
        public void UpdateStatus(ProcessStatus status) { calls.Add(status); }

        public object Next()
        {
            object call;
            // This waits up to 10 seconds and fails the test if no callback arrives.
            Assert.True(calls.TryTake(out call, 10000));
            return call;
        }
    }

    public class UranusTests : IClassFixture<ZenrilinServerFixture>
    {
        /// <summary>
        /// The side length must agree with the 128 128 in the PGM header below.
        /// </summary>
        const int Size = 128;

        /// <summary>
        /// Puts a finger on the reader of that folder once the last one is lifted: a PGM image of a
        /// gradient in runs of four pixels, which tngo's stand-in codec can shrink.
        /// </summary>
        static byte[] PlaceFinger(string reader)
        {
            // This waits up to about 10 seconds, in 100 polls of 100 ms, for the previous image to
            // be taken from the folder.
            for (int wait = 0; Directory.Exists(reader) && Directory.GetFiles(reader).Length > 0; wait++)
            {
                Assert.True(wait < 100);
                Thread.Sleep(100);
            }
            byte[] pixels = new byte[Size * Size];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = (byte)(i % Size / 4 * 4 + i / Size);
            Directory.CreateDirectory(reader);
            // The file is written as .part and then renamed, so the .pgm appears in one step and
            // is never read half-written.
            string file = Path.Combine(reader, "finger.part");
            // P5 is binary greyscale PGM: the width, height and maximum value 255 come first, then
            // the raw pixel bytes.
            byte[] header = Encoding.ASCII.GetBytes("P5\n128 128\n255\n");
            File.WriteAllBytes(file, header.Concat(pixels).ToArray());
            File.Move(file, Path.ChangeExtension(file, "pgm"));
            return pixels;
        }

        [Fact]
        public void MonoServiceRunsUranusAndBothServicesAnswer()
        {
            Process uranus = ZenrilinServerFixture.StartUranus();
            try
            {
                Assert.Equal(JALVIBEXReturnCodes.OK, ZenrilinServerFixture.UranusCore().GetRegisteredPersons(0, 10).ReturnCode);
                var pipe = ZenrilinServerFixture.Pipe(new PipeCallback());
                Assert.Equal(2, pipe.GetMandatoryFingers().Length);
                pipe.Abort();
            }
            finally
            {
                ZenrilinServerFixture.Stop(uranus);
            }
        }

        [Fact]
        public void CoreClientReachesZenrilinThroughUranus()
        {
            Process uranus = ZenrilinServerFixture.StartUranus();
            try
            {
                UranusCoreClient client = ZenrilinServerFixture.UranusCore();
                string reader = TestEnvironment.Output("UranusWindowsServiceHost") + "/FingerprintReader";
                // The fixture enrolled only P1.
                Assert.Equal(new[] { "P1" }, client.GetRegisteredPersons(0, 10).PersonIDs);
                var zenrilin = new ZenrilinCoreAPIClient(new BasicHttpBinding(), new EndpointAddress("http://localhost:22960/Zenrilin/ZenrilinCoreAPI"));
                string session = zenrilin.CreateSessionLocally("admin", "secret").SessionKey;
                Assert.Equal(JALVIBEXReturnCodes.OK, client.UnregisterPerson(session, "P1").ReturnCode);
                Assert.Empty(client.GetRegisteredPersons(0, 10).PersonIDs);
                Assert.Equal(JALVIBEXReturnCodes.OK, client.EndSession(session).ReturnCode);
                // Once the session has ended, its key must be refused.
                Assert.Equal(JALVIBEXReturnCodes.INVALID_SESSION, client.UnregisterPerson(session, "P1").ReturnCode);

                // With no finger on the reader, the search must time out.
                Assert.Equal(JALVIBEXReturnCodes.TIMEOUT, client.SearchEx("app", null, false, 1).ReturnCode);
                PlaceFinger(reader);
                // With a finger placed, the search is expected to stop at the licence check.
                Assert.Equal(JALVIBEXReturnCodes.LICENSE_ERROR, client.SearchEx("app", "P1", false, 10).ReturnCode);
                // Mono serves an HTTP endpoint one call at a time, so a CancelSearch sent there
                // waits behind the SearchEx; the core is called here as its host calls it.
                var core = new Valronor.Uranus.UranusCore();
                Task<JALVIBEXResponse> waiting = Task.Run(() => core.SearchEx("app", null, false, 0));
                // CancelSearch is retried until it returns OK, which means the waiting search has
                // registered. The task must then end CANCELLED.
                for (int attempt = 0; core.CancelSearch("app").ReturnCode != JALVIBEXReturnCodes.OK; attempt++)
                {
                    Assert.True(attempt < 100);
                    Thread.Sleep(100);
                }
                Assert.Equal(JALVIBEXReturnCodes.CANCELLED, waiting.Result.ReturnCode);

                PlaceFinger(reader);
                Assert.Equal(JALVIBEXReturnCodes.LICENSE_ERROR, client.CreateSession(new AuthRequestInfo { PersonID = "admin", Password = "secret" }).ReturnCode);
                Assert.Equal(JALVIBEXReturnCodes.LICENSE_ERROR, client.RegisterPerson(session, "P2").ReturnCode);
            }
            finally
            {
                ZenrilinServerFixture.Stop(uranus);
            }
        }

        [Fact]
        public void CapturePipeBuildsThePersonForBFSGUI()
        {
            // The pipe is hosted in this process on the same address that Pipe dials, and
            // BFSClientPIPE.Instance is the object being tested.
            var host = new ServiceHost(BFSClientPIPE.Instance);
            host.AddServiceEndpoint(typeof(Valronor.Uranus.IBFSClientPIPE), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:22963/BFSClientPIPE");
            host.Open();
            try
            {
                // In-process, the reader folder is under the test binaries, so PlaceFinger must
                // drop the images there.
                string reader = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FingerprintReader");
                var callback = new PipeCallback();
                var pipe = ZenrilinServerFixture.Pipe(callback);
                BFSClientPIPE.Instance.BeginOperation();
                Assert.Equal(new[] { FINGERID.RIGHT_INDEX, FINGERID.LEFT_INDEX }, pipe.GetMandatoryFingers().OrderBy(x => x).ToArray());

                pipe.StartCapture(FINGERID.RIGHT_INDEX);
                byte[] image = PlaceFinger(reader);
                Assert.Equal(ProcessStatus.PROCESSING_IMAGE, callback.Next());
                // The first capture must be graded VERY_GOOD and accepted.
                Assert.Equal(Tuple.Create(FingerQuality.VERY_GOOD, true), callback.Next());
                pipe.StartCapture(FINGERID.LEFT_INDEX);
                PlaceFinger(reader);
                Assert.Equal(ProcessStatus.PROCESSING_IMAGE, callback.Next());
                // The second image is identical to the first, so the pipe reports it as a
                // duplicate of the right index instead of grading it.
                Assert.Equal(FINGERID.RIGHT_INDEX, callback.Next());
                // The left index gets an exception instead. The left thumb's exception is set and
                // then deleted, so the person keeps two fingers.
                pipe.SetException(FINGERID.LEFT_INDEX, FingerException.SCAR);
                pipe.SetException(FINGERID.LEFT_THUMB, FingerException.AMPUTADED);
                pipe.DeleteFinger(FINGERID.LEFT_THUMB);
                pipe.Process();

                CorePerson person = BFSClientPIPE.Instance.WaitForProcess(Process.GetCurrentProcess());
                Assert.Equal(new[] { FINGERID.RIGHT_INDEX, FINGERID.LEFT_INDEX }, person.Fingers.Select(x => x.FingerID).ToArray());
                Finger captured = person.Fingers[0];
                Assert.Equal(FingerQuality.VERY_GOOD, captured.FingerQuality);
                // The stored template must equal the SDK's own extraction from the same image. The
                // single WSQ buffer must decompress back to that image byte for byte.
                Assert.Equal(SDKFactory.GetSDKInstance().ExtractTemplate(new BiometricImage { RawImage = image, Width = Size, Height = Size }), captured.Template);
                Assert.Equal(image, Tngo.WSQToRaw(captured.WSQBuffers.Single(), Size, Size));
                Assert.Equal(FingerException.SCAR, person.Fingers[1].FingerException);
                pipe.Abort();
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void UranusFindsZenrilinAndStoresItsAddress()
        {
            // With no stored address, GetRegisteredPersons has to find the server itself, and the
            // address it found is expected to be saved.
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Valronor\Uranus", false);
            Assert.Null(RegistryEndpointOperations.GetZenrilinAddress());
            Assert.Equal(JALVIBEXReturnCodes.OK, new Valronor.Uranus.UranusCore().GetRegisteredPersons(0, 10).ReturnCode);
            Assert.Equal("127.0.0.1", RegistryEndpointOperations.GetZenrilinAddress());
        }
    }
}
