// Stand-in for the Griaule fingerprint SDK (GriauleFingerprintLibrary): only the members this
// project calls. Templates are computed from the image pixels and compared for real.
using GriauleFingerprintLibrary.DataTypes;
using GriauleFingerprintLibrary.Exceptions;
using System;
using System.Collections.Generic;

namespace GriauleFingerprintLibrary
{
    public partial class FingerprintCore
    {
        /// <summary>Greatest mean difference per template cell that still counts as the same finger.</summary>
        public const int MatchThreshold = 12;

        private bool initialized;
        private int nextContext;
        private readonly Dictionary<int, byte[]> preparedProbes = new Dictionary<int, byte[]>();

        public void Initialize()
        {
            initialized = true;
            PlugReader();
        }

        public void CreateContext(out int context)
        {
            CheckInitialized();
            lock (preparedProbes)
            {
                context = ++nextContext;
                preparedProbes[context] = null;
            }
        }

        public void IdentifyPrepare(FingerprintTemplate probe, int context)
        {
            CheckInitialized();
            lock (preparedProbes)
            {
                if (!preparedProbes.ContainsKey(context))
                    throw new FingerprintException("Unknown context " + context);
                preparedProbes[context] = probe.ToArray();
            }
        }

        /// <summary>Compares a template with the probe prepared on the context: 1 and its score on a match, else 0.</summary>
        public int Identify(FingerprintTemplate template, out int score, int context)
        {
            byte[] probe;
            lock (preparedProbes)
            {
                if (!preparedProbes.TryGetValue(context, out probe) || probe == null)
                    throw new FingerprintException("No probe prepared on context " + context);
            }
            return Compare(probe, template.ToArray(), out score);
        }

        /// <summary>
        /// The template holds the mean intensity of 16 x 16 cells of the image; the quality (0 to 100)
        /// is the image's contrast, the standard deviation of its pixels against 64 grey levels.
        /// </summary>
        public FingerprintTemplate Extract(FingerprintRawImage image, out int quality)
        {
            CheckInitialized();
            if (image.Width < 16 || image.Height < 16)
                throw new FingerprintException("The image is too small");
            byte[] cells = new byte[FingerprintTemplate.TemplateSize];
            for (int cell = 0; cell < cells.Length; cell++)
            {
                int top = cell / 16 * image.Height / 16, bottom = (cell / 16 + 1) * image.Height / 16;
                int left = cell % 16 * image.Width / 16, right = (cell % 16 + 1) * image.Width / 16;
                long sum = 0;
                for (int y = top; y < bottom; y++)
                    for (int x = left; x < right; x++)
                        sum += image.RawImage[y * image.Width + x];
                cells[cell] = (byte)(sum / ((bottom - top) * (right - left)));
            }
            int count = image.Width * image.Height;
            double total = 0, squares = 0;
            for (int i = 0; i < count; i++)
            {
                total += image.RawImage[i];
                squares += image.RawImage[i] * image.RawImage[i];
            }
            double deviation = Math.Sqrt(squares / count - (total / count) * (total / count));
            quality = Math.Min(100, (int)(deviation * 100 / 64));
            return new FingerprintTemplate(cells);
        }

        /// <summary>Compares two templates: 1 and its score when they come from the same finger, else 0.</summary>
        public int Verify(FingerprintTemplate query, FingerprintTemplate reference, out int score)
        {
            CheckInitialized();
            return Compare(query.ToArray(), reference.ToArray(), out score);
        }

        internal static int Compare(byte[] a, byte[] b, out int score)
        {
            score = 0;
            if (a.Length < FingerprintTemplate.TemplateSize || b.Length < FingerprintTemplate.TemplateSize)
                return 0;
            long difference = 0;
            for (int i = 0; i < FingerprintTemplate.TemplateSize; i++)
                difference += Math.Abs(a[i] - b[i]);
            int mean = (int)(difference / FingerprintTemplate.TemplateSize);
            score = 255 - mean;
            return mean <= MatchThreshold ? 1 : 0;
        }

        private void CheckInitialized()
        {
            if (!initialized)
                throw new FingerprintException("The SDK is not initialized");
        }
    }
}
