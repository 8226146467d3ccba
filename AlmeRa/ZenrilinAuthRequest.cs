/*
 * Carries the client machine, person ID, password and search-only flag, plus the base request's
 * person, for serialization as a data contract.
 */
using System.Runtime.Serialization;

namespace AlmeRa
{
    [DataContract]
    public class ZenrilinAuthRequest : ZenrilinBaseRequest
    {
        [DataMember]
        public ClientMachine ClientMachine { get; set; }

        [DataMember]
        public string PersonID { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public bool SearchOnly { get; set; }

        /// <summary>
        /// Leaves every property null or false, CorePerson included.
        /// </summary>
        public ZenrilinAuthRequest() : base(null) { }

        /// <summary>
        /// SearchOnly is not set here and stays false.
        /// </summary>
        public ZenrilinAuthRequest(ClientMachine clientMachine, string personID, string password, CorePerson corePerson) : base(corePerson)
        {
            this.ClientMachine = clientMachine;
            this.PersonID = personID;
            this.Password = password;
        }
    }
}
