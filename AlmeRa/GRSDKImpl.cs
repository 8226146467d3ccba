/*
 * Implements ISDK over FingerprintCore from GriauleFingerprintLibrary, turning its reader, finger
 * and image events into BioEventArgs raised through OnBiometricEvent. Every ExtractTemplate call
 * also records the template and its quality; Merge folds all recorded impressions into one
 * template and a quality band, GetMergedISOTemplate hands that template out, and
 * TerminateMergeProcess empties the record for the next finger. InitSDK has to run first, since it
 * creates the context Match uses. The sync lock guards the recorded lists and the merged template
 * and also serializes Match.
 */
using GriauleFingerprintLibrary;
using GriauleFingerprintLibrary.DataTypes;
using GriauleFingerprintLibrary.Events;
using GriauleFingerprintLibrary.Exceptions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace AlmeRa
{
    public class GRSDKImpl : ISDK
    {
        public event EventHandler<BioEventArgs> OnBiometricEvent;

        private FingerprintCore biometric = new FingerprintCore();
        /// <summary>
        /// Set by CreateContext in InitSDK; IdentifyPrepare and Identify in Match run against it.
        /// </summary>
        private int context;
        private object sync = new object();

        // The impressions extracted since the last TerminateMergeProcess, with their qualities.
        private List<byte[]> impressions = new List<byte[]>();
        private List<int> qualities = new List<int>();
        /// <summary>
        /// Result of the last Merge; null until a Merge with at least one impression, and null
        /// again after TerminateMergeProcess.
        /// </summary>
        private byte[] mergedTemplate;

        public GRSDKImpl()
        {
            // Every status event is reported as READERPLUG, whatever the status; BFSClientPIPE
            // takes its reader ID from it.
            biometric.onStatus += (sender, e) => Report(BioEventType.READERPLUG, e.Source, null);
            // FINGER_DOWN maps to FINGERDOWN and any other finger event to FINGERUP.
            biometric.onFinger += (sender, e) => Report(e.EventType == FingerEventType.FINGER_DOWN ? BioEventType.FINGERDOWN : BioEventType.FINGERUP, e.Source, null);
            // The raw pixels, width and height are wrapped in a BiometricImage; this is the only
            // event that carries an image.
            biometric.onImage += (sender, e) => Report(BioEventType.IMAGECAPTURED, e.Source,
                new BiometricImage { RawImage = e.RawImage.RawImage, Width = e.RawImage.Width, Height = e.RawImage.Height });
        }

        private void Report(BioEventType eventType, string readerID, BiometricImage image)
        {
            OnBiometricEvent?.Invoke(this, new BioEventArgs { EventType = eventType, ReaderID = readerID, Image = image });
        }

        /// <summary>
        /// Starts the SDK; the readers found are reported as READERPLUG before it returns.
        /// </summary>
        public bool InitSDK()
        {
            try
            {
                biometric.Initialize();
                // Runs only after Initialize succeeded; a failure in either step is logged as an
                // error in the Uranus log and gives false.
                biometric.CreateContext(out context);
                return true;
            }
            catch (FingerprintException e)
            {
                LogEventViewer.WriteToUranusLog("Could not initialize the fingerprint SDK. Reason: " + e.ToString(), false);
                return false;
            }
        }

        public void StartCapture(string ReaderID)
        {
            biometric.StartCapture(ReaderID);
        }

        public void StopCapture(string ReaderID)
        {
            biometric.StopCapture(ReaderID);
        }

        public byte[] ExtractTemplate(BiometricImage image)
        {
            int quality;
            // Extraction runs outside the lock; only the two appends below are guarded, so a
            // template and its quality enter the lists together.
            FingerprintTemplate template = biometric.Extract(new FingerprintRawImage { RawImage = image.RawImage, Width = image.Width, Height = image.Height }, out quality);
            lock (sync)
            {
                impressions.Add(template.Buffer);
                qualities.Add(quality);
            }
            return template.Buffer;
        }

        /// <summary>
        /// The consolidated template is the mean of the impressions' templates, its quality the mean
        /// of their qualities; UNKNOWN when nothing was extracted.
        /// </summary>
        public FingerQuality Merge()
        {
            lock (sync)
            {
                if (impressions.Count == 0)
                    return FingerQuality.UNKNOWN;

                // Every impression is indexed up to TemplateSize, so each one must be at least
                // that long.
                mergedTemplate = new byte[FingerprintTemplate.TemplateSize];
                for (int i = 0; i < mergedTemplate.Length; i++)
                    mergedTemplate[i] = (byte)impressions.Average(t => t[i]);

                // The mean quality is truncated before banding: qualities 70 and 55 average 62.5,
                // become 62 and fall in GOOD.
                int quality = (int)qualities.Average();
                if (quality >= 80)
                    return FingerQuality.VERY_GOOD;
                if (quality >= 60)
                    return FingerQuality.GOOD;
                if (quality >= 40)
                    return FingerQuality.SUFFICIENT;
                if (quality >= 20)
                    return FingerQuality.INSUFFICIENT;
                return FingerQuality.POOR;
            }
        }

        public byte[] GetMergedISOTemplate()
        {
            return mergedTemplate;
        }

        public void TerminateMergeProcess()
        {
            lock (sync)
            {
                impressions.Clear();
                qualities.Clear();
                mergedTemplate = null;
            }
        }

        /// <summary>
        /// Returns the key of the first entry whose template identifies against any probe, or null.
        /// </summary>
        public string Match(List<byte[]> probeTemplates, ConcurrentDictionary<string, List<byte[]>> database)
        {
            lock (sync)
            {
                foreach (byte[] probe in probeTemplates)
                {
                    biometric.IdentifyPrepare(new FingerprintTemplate(probe), context);
                    // Probes are tried in order, and within a probe the entries follow the
                    // dictionary's enumeration order; the first identification returns at once.
                    foreach (KeyValuePair<string, List<byte[]>> kvp in database)
                    {
                        foreach (byte[] template in kvp.Value)
                        {
                            int score;
                            // The score is not used; only a result of 1 counts as a match.
                            if (biometric.Identify(new FingerprintTemplate(template), out score, context) == 1)
                                return kvp.Key;
                        }
                    }
                }
                return null;
            }
        }

        public bool Verify(byte[] probeTemplate, byte[] queryTemplate)
        {
            int score;
            return biometric.Verify(new FingerprintTemplate(probeTemplate), new FingerprintTemplate(queryTemplate), out score) == 1;
        }
    }
}
