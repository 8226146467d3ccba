/*
 * Server settings that SetConfiguration saves and audits: session length in minutes, and whether
 * failed-authentication images are kept.
 */
using System.Runtime.Serialization;

namespace Valronor.Zenrilin
{
    [DataContract]
    public class ServerConfiguration
    {
        [DataMember]
        public int SessionDurationInMinutes { get; set; }

        [DataMember]
        public bool SaveFailedAuthAttemptsImages { get; set; }
    }
}
