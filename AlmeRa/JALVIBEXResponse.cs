/*
 * Data contracts for the Uranus and Zenrilin APIs: the return codes, a base response with code and
 * message, subclasses adding a person ID, a list of IDs or a session key, and the credentials a
 * session is requested with.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AlmeRa
{
    /// <summary>
    /// Marked with EnumMember and no Value, each code travels by its name.
    /// </summary>
    [DataContract]
    public enum JALVIBEXReturnCodes
    {
        [EnumMember]
        OK,
        [EnumMember]
        NOT_FOUND,
        [EnumMember]
        NOT_ALLOWED,
        [EnumMember]
        INVALID_SESSION,
        [EnumMember]
        LICENSE_ERROR,
        [EnumMember]
        CANCELLED,
        [EnumMember]
        TIMEOUT,
        [EnumMember]
        INTERNAL_ERROR
    }

    /// <summary>
    /// The KnownType entries let a result declared as the base, such as EndSession's, arrive as any
    /// of these subclasses; a new subclass returned that way needs its own entry.
    /// </summary>
    [DataContract]
    [KnownType(typeof(JALVIBEXResponse))]
    [KnownType(typeof(JALVIBEXInfoResponse))]
    [KnownType(typeof(ZenrilinAuthResponse))]
    [KnownType(typeof(JALVIBEXAuthResponse))]
    public class JALVIBEXResponseBase
    {
        [DataMember]
        public JALVIBEXReturnCodes ReturnCode { get; set; }

        [DataMember]
        public string Message { get; set; }
    }

    [DataContract]
    public class JALVIBEXResponse : JALVIBEXResponseBase
    {
        [DataMember]
        public string PersonID { get; set; }
    }

    [DataContract]
    public class JALVIBEXInfoResponse : JALVIBEXResponseBase
    {
        [DataMember]
        public List<string> PersonIDs { get; set; }
    }

    [DataContract]
    public class ZenrilinAuthResponse : JALVIBEXResponseBase
    {
        [DataMember]
        public string SessionKey { get; set; }
    }

    /// <summary>
    /// UranusCore.CreateSession copies the code, message and key of the Zenrilin core's
    /// ZenrilinAuthResponse into this type.
    /// </summary>
    [DataContract]
    public class JALVIBEXAuthResponse : JALVIBEXResponseBase
    {
        [DataMember]
        public string SessionKey { get; set; }
    }

    [DataContract]
    public class AuthRequestInfo
    {
        [DataMember]
        public string PersonID { get; set; }

        [DataMember]
        public string Password { get; set; }
    }
}
