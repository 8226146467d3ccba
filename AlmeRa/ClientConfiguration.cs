/*
 * Client settings served by the Zenrilin core: the authentication type CreateSession checks, the
 * fingers GetMandatoryFingers returns, and AddImpression's limit of impressions per finger.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AlmeRa
{
    [DataContract()]
    public class ClientConfiguration
    {
        [DataMember()]
        public AuthenticationType AuthenticationType { get; set; }

        [DataMember()]
        public List<FINGERID> MandatoryFingers { get; set; }

        [DataMember()]
        public int NumberOfAttemptsToReachQuality { get; set; }
    }
}
