/*
 * Describes the computer a request comes from; UranusCore.GetClientMachine fills it from the
 * physical address of the first non-loopback adapter, the machine name, the OS version, the
 * bitness and the current local time.
 */
using System;
using System.Runtime.Serialization;

namespace AlmeRa
{
    [DataContract()]
    public class ClientMachine
    {
        [DataMember()]
        public string HardwareID { get; set; }

        [DataMember()]
        public string ComputerName { get; set; }

        [DataMember()]
        public string OperatingSystem { get; set; }

        /// <summary>
        /// Holds the text "64" or "32", not a number.
        /// </summary>
        [DataMember()]
        public string ProcessorBits { get; set; }

        [DataMember()]
        public DateTime LastAccess { get; set; }

        public ClientMachine()
        {
        }

        public ClientMachine(string hardwareID, string computerName, string operatingSystem, string processorBits, DateTime lastAccess)
        {
            HardwareID = hardwareID;
            ComputerName = computerName;
            OperatingSystem = operatingSystem;
            ProcessorBits = processorBits;
            LastAccess = lastAccess;
        }
    }
}
