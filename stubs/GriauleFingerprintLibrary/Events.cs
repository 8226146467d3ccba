// Stand-in for the Griaule fingerprint SDK: the reader's events.
using GriauleFingerprintLibrary.DataTypes;
using System;

namespace GriauleFingerprintLibrary.Events
{
    public enum FingerEventType { FINGER_DOWN, FINGER_UP }

    public class StatusEventArgs : EventArgs
    {
        public string Source { get; set; }
    }

    public class FingerEventArgs : EventArgs
    {
        public string Source { get; set; }
        public FingerEventType EventType { get; set; }
    }

    public class ImageEventArgs : EventArgs
    {
        public string Source { get; set; }
        public FingerprintRawImage RawImage { get; set; }
    }
}
