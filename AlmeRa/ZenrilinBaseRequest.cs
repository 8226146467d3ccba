/*
 * Holds the person used by the derived request types as a serialized data member.
 */
using System.Runtime.Serialization;

namespace AlmeRa
{
    [DataContract]
    public class ZenrilinBaseRequest
    {
        [DataMember]
        public CorePerson CorePerson { get; set; }

        public ZenrilinBaseRequest(CorePerson corePerson)
        { 
            this.CorePerson = corePerson;
        }
    }
}
