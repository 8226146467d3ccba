/*
 * Where the Zenrilin core is reached: its host name and whether SSL is used.
 */
using System.Runtime.Serialization;

namespace AlmeRa
{
    [DataContract()]
    public class ZenrilinConnectionInformation
    {
        [DataMember()]
        public string Hostname { get; set; }

        [DataMember()]
        public bool IsSSL { get; set; }
    }
}
