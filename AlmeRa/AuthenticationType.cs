/*
 * Defines three serializable authentication modes combining fingerprint, password and person ID,
 * plus NONE, each marked for data contract serialization.
 */
using System.Runtime.Serialization;

namespace AlmeRa
{
    [DataContract(Namespace="http://www.valronor.com")]
    public enum AuthenticationType
    {

        [EnumMember]
        FINGERPRINT_ONLY,

        [EnumMember]
        FINGERPRINT_PASSWORD,

        [EnumMember]
        PERSONID_PASSWORD,

        [EnumMember]
        NONE
    };

}
