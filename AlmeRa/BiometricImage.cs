/*
 * Carries one captured fingerprint image with its pixel size, and the arguments of the reader,
 * finger and image events an SDK raises.
 */
using System;
using System.Runtime.Serialization;

namespace AlmeRa
{
    [DataContract()]
    public class BiometricImage
    {
        [DataMember()]
        public byte[] RawImage { get; set; }

        [DataMember()]
        public int Width { get; set; }

        [DataMember()]
        public int Height { get; set; }
    }

    public class BioEventArgs : EventArgs
    {
        public BioEventType EventType { get; set; }
        public string ReaderID { get; set; }
        /// <summary>
        /// GRSDKImpl sets it only for IMAGECAPTURED; its other events carry null.
        /// </summary>
        public BiometricImage Image { get; set; }
    }
}
