/*
 * One finger of a person: its position, quality, exception, merged template and one WSQ image per
 * impression; the constructor starts WSQBuffers empty so impressions can be appended at once.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AlmeRa
{
    [DataContract()]
    public class Finger
    {
        [DataMember()]
        public FINGERID FingerID { get; set; }

        [DataMember()]
        public FingerQuality FingerQuality { get; set; }

        [DataMember()]
        public FingerException FingerException { get; set; }

        [DataMember()]
        public byte[] Template { get; set; }

        [DataMember()]
        public List<byte[]> WSQBuffers { get; set; }

        public Finger()
        {
            WSQBuffers = new List<byte[]>();
        }
    }
}
