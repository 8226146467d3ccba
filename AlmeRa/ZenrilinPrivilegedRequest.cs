/*
 * Adds a session key to the base request's person so both serialize together.
 */
using System.Runtime.Serialization;

namespace AlmeRa
{
    [DataContract]
    public class ZenrilinPrivilegedRequest : ZenrilinBaseRequest
    {
        [DataMember]
        public string SessionKey { get; set; }

        public ZenrilinPrivilegedRequest(string sessionKey, CorePerson corePerson) : base(corePerson)
        {
            this.SessionKey = sessionKey;
        }
    }
}
