/*
 * Extends the base request with the client machine, sending both it and the person as data
 * members.
 */
using System.Runtime.Serialization;

namespace AlmeRa
{
    [DataContract]
    public class ZenrilinSearchRequest : ZenrilinBaseRequest
    {
        [DataMember]
        public ClientMachine ClientMachine { get; set; }

        public ZenrilinSearchRequest(ClientMachine clientMachine, CorePerson corePerson) : base(corePerson)
        {
            this.ClientMachine = clientMachine;
        }
    }
}
