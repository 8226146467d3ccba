using System.Runtime.Serialization;

namespace Valronor.Zenrilin
{
    /// <summary>
    /// What ZenrilinLicenseChecker found; a refused licence gives IsLicensed false and its reason
    /// in Message.
    /// </summary>
    [DataContract]
    public class LicensingStatus
    {
        [DataMember]
        public bool IsLicensed { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public uint MaxAllowedClientMachines { get; set; }

        [DataMember]
        public uint MaxAllowedRecords { get; set; }

        [DataMember]
        public string ExpirationDate { get; set; }
    }
}
