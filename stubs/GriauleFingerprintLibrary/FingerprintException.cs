// Stand-in for the Griaule fingerprint SDK: the error it throws.
using System;

namespace GriauleFingerprintLibrary.Exceptions
{
    public class FingerprintException : Exception
    {
        public FingerprintException(string message) : base(message)
        {
        }
    }
}
