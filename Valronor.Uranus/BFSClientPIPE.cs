using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using AlmeRa;
using Valronor.tngo;

namespace Valronor.Uranus
{
    /// <summary>
    /// One instance serves BFSGUI and the Uranus core alike: BeginOperation starts an enrolment or
    /// a search on the reader, CancelOperation or Process ends it.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class BFSClientPIPE : IBFSClientPIPE
    {
        public static readonly BFSClientPIPE Instance = new BFSClientPIPE();

        private ISDK sdk = SDKFactory.GetSDKInstance();
        private ManualResetEvent ended = new ManualResetEvent(false);
        private AutoResetEvent imageCaptured = new AutoResetEvent(false);
        private IBFSClientPIPECallback callback;
        private ClientConfiguration configuration;
        private CorePerson person;
        private Finger finger;
        private BiometricImage searchImage;
        private bool searching;
        private string readerID;

        private BFSClientPIPE()
        {
            sdk.OnBiometricEvent += OnBiometricEvent;
            sdk.InitSDK();
        }

        public void BeginOperation()
        {
            person = new CorePerson();
            callback = null;
            sdk.TerminateMergeProcess();
            imageCaptured.Reset();
            ended.Reset();
        }

        /// <summary>
        /// Waits for Process while BFSGUI runs: the fingers captured, or null when the operation was
        /// cancelled or BFSGUI is missing or ended without Process.
        /// </summary>
        public CorePerson WaitForProcess(System.Diagnostics.Process gui)
        {
            while (gui != null && !gui.HasExited)
                if (ended.WaitOne(500))
                    return person;
            return ended.WaitOne(0) ? person : null;
        }

        /// <summary>
        /// Captures one finger: OK with its template, TIMEOUT after timeout seconds (0: none), or
        /// CANCELLED when the operation is cancelled first.
        /// </summary>
        public JALVIBEXReturnCodes CaptureTemplate(int timeout, out byte[] template)
        {
            template = null;
            searching = true;
            sdk.StartCapture(readerID);
            int signalled = WaitHandle.WaitAny(new WaitHandle[] { imageCaptured, ended }, timeout == 0 ? Timeout.Infinite : timeout * 1000);
            sdk.StopCapture(readerID);
            searching = false;
            if (signalled == WaitHandle.WaitTimeout)
                return JALVIBEXReturnCodes.TIMEOUT;
            if (signalled == 1)
                return JALVIBEXReturnCodes.CANCELLED;
            template = sdk.ExtractTemplate(searchImage);
            return JALVIBEXReturnCodes.OK;
        }

        #region IBFSClientPIPE Members

        public int StartCapture(FINGERID fingerID)
        {
            callback = OperationContext.Current.GetCallbackChannel<IBFSClientPIPECallback>();
            finger = new Finger { FingerID = fingerID };
            sdk.TerminateMergeProcess();
            sdk.StartCapture(readerID);
            return 0;
        }

        public int StopCapture()
        {
            finger = null;
            sdk.StopCapture(readerID);
            return 0;
        }

        public void SetException(FINGERID fingerID, FingerException fingerException)
        {
            DeleteFinger(fingerID);
            person.Fingers.Add(new Finger { FingerID = fingerID, FingerException = fingerException });
        }

        public void DeleteFinger(FINGERID fingerID)
        {
            person.Fingers.RemoveAll(x => x.FingerID == fingerID);
        }

        public void CancelOperation()
        {
            StopCapture();
            person = null;
            ended.Set();
        }

        public void Process()
        {
            ended.Set();
        }

        public FINGERID[] GetMandatoryFingers()
        {
            configuration = UranusCore.GetZenrilinCoreInstance().LoadConfiguration();
            return configuration.MandatoryFingers.ToArray();
        }

        #endregion

        private void OnBiometricEvent(object sender, BioEventArgs e)
        {
            if (e.EventType == BioEventType.READERPLUG)
                readerID = e.ReaderID;
            // Images come to this instance only while it captures; the SDK is shared.
            if (e.EventType != BioEventType.IMAGECAPTURED || (!searching && finger == null))
                return;

            if (callback != null)
                callback.UpdateStatus(ProcessStatus.PROCESSING_IMAGE);
            if (searching)
            {
                searchImage = e.Image;
                imageCaptured.Set();
            }
            else
                AddImpression(e.Image);
        }

        /// <summary>
        /// Merges one impression of the finger being captured; the finger is finished once its
        /// quality is enough for enrolment or the attempts are used up.
        /// </summary>
        private void AddImpression(BiometricImage image)
        {
            Finger captured = finger;
            byte[] template = sdk.ExtractTemplate(image);
            Finger duplicated = person.Fingers.FirstOrDefault(x => x.FingerID != captured.FingerID && x.Template != null && sdk.Verify(template, x.Template));
            if (duplicated != null)
            {
                StopCapture();
                callback.DuplicatedFingersDetected(duplicated.FingerID);
                return;
            }

            captured.WSQBuffers.Add(Tngo.RawToWSQ(image.RawImage, image.Width, image.Height));
            captured.FingerQuality = sdk.Merge();
            bool finished = captured.FingerQuality <= FingerQuality.SUFFICIENT || captured.WSQBuffers.Count >= configuration.NumberOfAttemptsToReachQuality;
            if (finished)
            {
                StopCapture();
                captured.Template = sdk.GetMergedISOTemplate();
                DeleteFinger(captured.FingerID);
                person.Fingers.Add(captured);
            }
            callback.ImageCaptured(captured.FingerQuality, finished, ToBitmap(image));
        }

        /// <summary>
        /// The raw image as an 8-bit grayscale BMP, which BFSGUI can show.
        /// </summary>
        private static byte[] ToBitmap(BiometricImage image)
        {
            int stride = (image.Width + 3) / 4 * 4;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((short)0x4D42);
            writer.Write(1078 + stride * image.Height);
            writer.Write(0);
            writer.Write(1078);
            writer.Write(40);
            writer.Write(image.Width);
            writer.Write(image.Height);
            writer.Write((short)1);
            writer.Write((short)8);
            writer.Write(new byte[24]);
            for (int i = 0; i < 256; i++)
                writer.Write(i * 0x10101);
            // Rows go bottom-up, each padded to four bytes.
            for (int y = image.Height - 1; y >= 0; y--)
            {
                writer.Write(image.RawImage, y * image.Width, image.Width);
                writer.Write(new byte[stride - image.Width]);
            }
            return stream.ToArray();
        }
    }
}
