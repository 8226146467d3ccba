/*
 * Exercises the AlmeRa fingerprint SDK wrapper, the registry settings, UDP discovery and the
 * person path and search timeout rules as xUnit facts. The SDK facts use the ReaderID from the
 * READERPLUG event as a folder and feed it binary PGM images. They then wait for the FINGERDOWN,
 * IMAGECAPTURED and FINGERUP events in that order before extracting, merging, verifying and
 * matching templates. The SDK and registry facts clear their state first, by ending any merge or
 * deleting the settings key, so a fact does not depend on what ran before it.
 */
using AlmeRa;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Security.Tests
{
    // Classes that share the SDK and its reader folder, the registry or port 22964 join these collections.
    [Collection("Reader")]
    public class FingerprintSDKTests
    {
        /// <summary>
        /// Side of the square test images in pixels; it agrees with the 256 256 written into the
        /// PGM header below.
        /// </summary>
        const int Size = 256;

        // Fine ridges over a broad pattern of the finger's own; later impressions are shifted and noisy.
        static BiometricImage Finger(int finger, int impression)
        {
            // Seeded from finger and impression, so every run draws the same noise; finger 1,
            // impression 2 uses seed 102.
            var random = new Random(finger * 100 + impression);
            byte[] pixels = new byte[Size * Size];
            for (int y = 0; y < Size; y++)
                for (int x = 0; x < Size; x++)
                {
                    // Impression n offsets the sample point by n in x and 2n in y, so impressions
                    // of one finger differ slightly but keep the same pattern.
                    double u = x + impression, v = y + 2 * impression;
                    // Ridges run at the angle given by finger in radians, with a period of 2π ×
                    // 1.5, about 9.4 pixels, across them.
                    double ridges = Math.Sin((u * Math.Cos(finger) + v * Math.Sin(finger)) / 1.5);
                    // The broad shape's divisors depend on the finger, 27 and 30 for finger 1 and
                    // 34 and 35 for finger 2, so different fingers differ in low-frequency
                    // structure.
                    double shape = Math.Sin(u / (20 + 7 * finger) + finger) * Math.Cos(v / (25 + 5 * finger) - finger);
                    // The value stays within 8 to 248 (128 ± (50 + 60 + 10)), so the byte cast
                    // never wraps; Random.Next(-10, 11) gives noise from -10 to 10 inclusive.
                    pixels[y * Size + x] = (byte)(128 + 50 * ridges + 60 * shape + random.Next(-10, 11));
                }
            return new BiometricImage { RawImage = pixels, Width = Size, Height = Size };
        }

        /// <summary>
        /// Waits at most 10 seconds for the next queued event and fails if none comes or if its
        /// type differs, so events must arrive in exactly the order the fact expects.
        /// </summary>
        static BioEventArgs Next(BlockingCollection<BioEventArgs> events, BioEventType expected)
        {
            BioEventArgs e;
            Assert.True(events.TryTake(out e, 10000), "no " + expected);
            Assert.Equal(expected, e.EventType);
            return e;
        }

        [Fact]
        public void CapturedFingerIsMergedVerifiedAndMatched()
        {
            ISDK sdk = SDKFactory.GetSDKInstance();
            var events = new BlockingCollection<BioEventArgs>();
            // Events are queued so that the test thread can wait for each one with Next, whichever
            // thread raises them.
            EventHandler<BioEventArgs> handler = (sender, e) => events.Add(e);
            sdk.OnBiometricEvent += handler;
            try
            {
                Assert.True(sdk.InitSDK());
                // The folder is emptied so that images left by an earlier run are not captured
                // ahead of this fact's images.
                string reader = Next(events, BioEventType.READERPLUG).ReaderID;
                foreach (string file in Directory.GetFiles(reader))
                    File.Delete(file);
                // Ends any leftover merge so that Merge below counts only the two impressions
                // captured here.
                sdk.TerminateMergeProcess();
                sdk.StartCapture(reader);
                for (int impression = 0; impression < 2; impression++)
                {
                    BiometricImage placed = Finger(1, impression);
                    // Written under a .part name and renamed only once complete, so the image
                    // appears under its .pgm name only when it is whole.
                    string file = Path.Combine(reader, impression + ".part");
                    using (var stream = File.Create(file))
                    {
                        // Binary PGM header: magic P5, a comment line, width and height 256 and
                        // maximum grey 255, followed by 65536 raw pixel bytes.
                        byte[] header = Encoding.ASCII.GetBytes("P5\n# finger 1\n256 256\n255\n");
                        stream.Write(header, 0, header.Length);
                        stream.Write(placed.RawImage, 0, placed.RawImage.Length);
                    }
                    File.Move(file, Path.Combine(reader, impression + ".pgm"));
                    Next(events, BioEventType.FINGERDOWN);
                    BiometricImage captured = Next(events, BioEventType.IMAGECAPTURED).Image;
                    // The captured pixels must equal the written ones byte for byte, so capture
                    // may neither crop nor rescale the image.
                    Assert.Equal(placed.RawImage, captured.RawImage);
                    Next(events, BioEventType.FINGERUP);
                    // The returned template is discarded; these two extractions are what Merge
                    // below is expected to rate GOOD.
                    sdk.ExtractTemplate(captured);
                }
                sdk.StopCapture(reader);
                // An empty folder shows that both images were taken up by the capture.
                Assert.Empty(Directory.GetFiles(reader));

                Assert.Equal(FingerQuality.GOOD, sdk.Merge());
                byte[] enrolled = sdk.GetMergedISOTemplate();
                // The merge is ended before the probes are extracted, so the extractions below do
                // not join it.
                sdk.TerminateMergeProcess();
                // Impression 2 was not part of the merge, so verification must accept an
                // impression it has not seen and reject finger 2.
                byte[] probe = sdk.ExtractTemplate(Finger(1, 2));
                Assert.True(sdk.Verify(probe, enrolled));
                Assert.False(sdk.Verify(sdk.ExtractTemplate(Finger(2, 0)), enrolled));

                var database = new ConcurrentDictionary<string, List<byte[]>>();
                database["A"] = new List<byte[]> { sdk.ExtractTemplate(Finger(2, 0)) };
                database["B"] = new List<byte[]> { sdk.ExtractTemplate(Finger(3, 0)), enrolled };
                database["C"] = new List<byte[]> { sdk.ExtractTemplate(Finger(4, 0)) };
                // Match is expected to give the key whose list fits any probe: the finger 5 probe
                // fits nobody, but probe fits enrolled in B's list; finger 5 alone gives null.
                Assert.Equal("B", sdk.Match(new List<byte[]> { sdk.ExtractTemplate(Finger(5, 0)), probe }, database));
                Assert.Null(sdk.Match(new List<byte[]> { sdk.ExtractTemplate(Finger(5, 1)) }, database));
            }
            finally
            {
                sdk.TerminateMergeProcess();
                sdk.OnBiometricEvent -= handler;
            }
        }

        [Fact]
        public void MergeQualityFollowsTheImpressionsContrast()
        {
            ISDK sdk = SDKFactory.GetSDKInstance();
            sdk.InitSDK();
            sdk.TerminateMergeProcess();
            Assert.Equal(FingerQuality.UNKNOWN, sdk.Merge());
            // Mapping each pixel p to 100 + p / 8 squeezes the 8 to 248 range into 101 to 131, an
            // eighth of the contrast, which the fact expects Merge to rate POOR.
            BiometricImage faint = Finger(1, 0);
            for (int i = 0; i < faint.RawImage.Length; i++)
                faint.RawImage[i] = (byte)(100 + faint.RawImage[i] / 8);
            sdk.ExtractTemplate(faint);
            Assert.Equal(FingerQuality.POOR, sdk.Merge());
            // Ends the merge so that the faint impression does not reach other facts that share
            // the SDK.
            sdk.TerminateMergeProcess();
        }
    }

    [Collection("Registry")]
    public class RegistryEndpointOperationsTests
    {
        static void DeleteSettings()
        {
            // With false, DeleteSubKeyTree does not throw when the key is absent, so the key can
            // be cleared whether or not an earlier run left it.
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Valronor", false);
        }

        [Fact]
        public void SettingsAreStoredAndReadBack()
        {
            DeleteSettings();
            Assert.True(RegistryEndpointOperations.SetZenrilinConnectionInformation(new ZenrilinConnectionInformation { Hostname = "core.example", IsSSL = true }));
            Assert.True(RegistryEndpointOperations.SetZenrilinAddress("127.0.0.1"));
            Assert.True(RegistryEndpointOperations.SetUranusRestAcceptedDomains("a.example;b.example"));
            Assert.True(RegistryEndpointOperations.SetLicenseHash("ABCD"));
            // The stored value is expected to read back as Environment.ProcessorCount.
            RegistryEndpointOperations.InitializePerformanceParametersInfo();
            Assert.True(RegistryEndpointOperations.SetCertificateInformation(new CertificateInformation { StoreLocation = StoreLocation.CurrentUser, StoreName = StoreName.My, ThumbPrint = "01AB" }));

            ZenrilinConnectionInformation connection = RegistryEndpointOperations.GetZenrilinConnectionInformation();
            Assert.Equal("core.example", connection.Hostname);
            Assert.True(connection.IsSSL);
            Assert.Equal("127.0.0.1", RegistryEndpointOperations.GetZenrilinAddress());
            Assert.Equal("a.example;b.example", RegistryEndpointOperations.GetUranusRestAcceptedDomains());
            Assert.Equal("ABCD", RegistryEndpointOperations.GetLicenseHash());
            Assert.Equal(Environment.ProcessorCount, RegistryEndpointOperations.GetPerformanceParametersInfo());
            CertificateInformation certificate = RegistryEndpointOperations.GetCertificateInformation();
            Assert.Equal(StoreLocation.CurrentUser, certificate.StoreLocation);
            Assert.Equal(StoreName.My, certificate.StoreName);
            Assert.Equal("01AB", certificate.ThumbPrint);
        }

        [Fact]
        public void MissingSettingsGiveTheDefaults()
        {
            DeleteSettings();
            // With the key deleted, each single-value getter is expected to give null rather than
            // throw.
            Assert.Null(RegistryEndpointOperations.GetZenrilinAddress());
            Assert.Null(RegistryEndpointOperations.GetUranusRestAcceptedDomains());
            Assert.Null(RegistryEndpointOperations.GetLicenseHash());
            Assert.Null(RegistryEndpointOperations.GetCertificateInformation());
            // The same defaults are expected without the key and with it; the SetZenrilinAddress
            // call at the end of the first pass is what creates the key for the second.
            for (int pass = 0; pass < 2; pass++)
            {
                // The second pass has the base key without the values.
                ZenrilinConnectionInformation connection = RegistryEndpointOperations.GetZenrilinConnectionInformation();
                Assert.Equal("localhost", connection.Hostname);
                Assert.False(connection.IsSSL);
                Assert.Equal(4, RegistryEndpointOperations.GetPerformanceParametersInfo());
                RegistryEndpointOperations.SetZenrilinAddress("127.0.0.1");
            }
        }
    }

    [Collection("Discovery")]
    public class DiscoveryTests
    {
        static string ReceiveWhileSending(string message)
        {
            // Receive runs on its own task, and the message goes to port 22964 every 100 ms until
            // the task ends, because a UDP datagram sent before the receiver listens is lost.
            Task<string> received = Task.Run(() => UDPReceiver.Receive());
            while (!received.Wait(100))
                UPDSender.Send(22964, message);
            return received.Result;
        }

        [Fact]
        public void ReceiverAnswersTheSenderOfTheDiscoveryMessageOnly()
        {
            Assert.Equal("127.0.0.1", ReceiveWhileSending("6D3CB68B-EF80-4C65-A17C-AC66FFC34913"));
            Assert.Null(ReceiveWhileSending("another message"));
        }
    }

    public class AlmeRaRulesTests
    {
        [Fact]
        public void PersonPathsFollowFingerAndImpression()
        {
            var person = new CorePerson { PersonID = "P" };
            person.Fingers.Add(new Finger { FingerID = FINGERID.RIGHT_MIDDLE, FingerException = FingerException.NONE, WSQBuffers = new List<byte[]> { new byte[1], new byte[1] } });
            // An amputated finger is expected to get an empty template path and no image paths.
            person.Fingers.Add(new Finger { FingerID = FINGERID.LEFT_THUMB, FingerException = FingerException.AMPUTADED, WSQBuffers = new List<byte[]>() });
            string basePath = ZenrilinConfiguration.ZenrilinCoreBasePath;

            // Paths sit under ZenrilinCoreBasePath in a folder per PersonID, joined with
            // backslashes; the finger's two WSQ buffers give image files numbered from 1, 3_1 and
            // 3_2.
            Dictionary<FINGERID, string> templates = person.GetPathsToTemplates();
            Assert.Equal(basePath + @"\P\3.tpt", templates[FINGERID.RIGHT_MIDDLE]);
            Assert.Equal("", templates[FINGERID.LEFT_THUMB]);
            Dictionary<FINGERID, List<string>> images = person.GetPathsToImages();
            Assert.Equal(new[] { basePath + @"\P\3_1.wsq", basePath + @"\P\3_2.wsq" }, images[FINGERID.RIGHT_MIDDLE]);
            Assert.Empty(images[FINGERID.LEFT_THUMB]);
        }

        [Fact]
        public void SearchTimeoutAboveThreeDigitsMeansNone()
        {
            // The default timeout is 30; 999 is kept, while 1000, the first four-digit value,
            // gives 0.
            Assert.Equal(30, new SearchConfiguration().Timeout);
            Assert.Equal(999, new SearchConfiguration(true, 999).Timeout);
            Assert.Equal(0, new SearchConfiguration(false, 1000).Timeout);
        }
    }
}
