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
