/*
 * Holds face image bytes with a private image type, both serialized as data-contract members.
 */
using System.Runtime.Serialization;

namespace AlmeRa
{
	[DataContract()]
    public class FacialImage
    {
		[DataMember()]
        private FacialImageType FacialImageType { get; set; }
		[DataMember()]
        public byte[] FaceImage { get; set; }
    }
}
