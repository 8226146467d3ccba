/*
 * Validates the license file next to the entry executable and exposes the client-machine and
 * record limits it yields, through one process-wide instance. Reading IsLicenseChecked runs the
 * check when none has passed yet or when at least 24 hours have gone by since the last one.
 * LicenseChanged compares a hash of the file with the one kept in the registry. When they differ,
 * it stores the new hash and forces the next read to recheck. A failed check surfaces as an
 * exception from the IsLicenseChecked getter.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Valronor.tngo;
using AlmeRa;

namespace Valronor.Zenrilin
{
    public class ZenrilinLicenseChecker
    {
        private bool isLicenseChecked = false;
        private DateTime? expirationDate = null;

        public uint MaxAllowedClientMachines { get; private set; }
        public uint MaxAllowedRecords { get; private set; }
        public string ExpirationDate { get 
        {
            if (expirationDate.HasValue)
                return expirationDate.ToString();
            return null;
        } }

        public bool IsLicenseChecked
        {
            get
            {
                // Example: a pass at 09:00 is reused until 09:00 the next day, when TotalHours
                // reaches 24. If CheckLicense throws, neither field changes, so the next read
                // tries again.
                if (isLicenseChecked == false || (DateTime.Now - lastCheck).TotalHours >= 24)
                {
                    isLicenseChecked = CheckLicense();
                    lastCheck = DateTime.Now;
                }
                return isLicenseChecked;
            }
            private set
            {
                isLicenseChecked = value;
            }
        }

        private static volatile ZenrilinLicenseChecker instance = null;
        private static object syncRoot = new object();
        private static DateTime lastCheck = DateTime.Now.AddHours(-25);

        public static ZenrilinLicenseChecker Instance { get
            { if (instance == null) 
            { lock (syncRoot)
                { 
                    if (instance == null) 
                    { 
                        instance = new ZenrilinLicenseChecker(); 
                    } 
                } 
            } 
            return instance; } }

        private string CheckMD5(string filename)
        {
            using (MD5 md5 = MD5.Create())
            {
                using (FileStream stream = File.OpenRead(filename))
                {
                    // The hash bytes become a string through the default encoding, and that string
                    // is what LicenseChanged compares with and writes to the registry.
                    return System.Text.Encoding.Default.GetString(md5.ComputeHash(stream));
                }
            }
        }
        public bool LicenseChanged()
        {
            String currentDirectory = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            var temp = CheckMD5(currentDirectory + @"\bfslic.lic");
            var current = RegistryEndpointOperations.GetLicenseHash();
            if(temp != current)
            {
                RegistryEndpointOperations.SetLicenseHash(temp);
                isLicenseChecked = false;
                return true;
            }
            return false;
        }
        
        private bool CheckLicense()
        {
            String currentDirectory = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            String license = File.ReadAllText(currentDirectory + @"\bfslic.lic");
            uint maxAllowedClientMachines = 0, maxAllowedRecords = 0;
            ReturnCodes returnCode = Tngo.CL(license, ref maxAllowedClientMachines, ref maxAllowedRecords);
            // Only -1, -2 and -3 count as failures; any other return code, positive ones included,
            // is a pass, and the values left in the two ref arguments are stored as the limits.
            if ((int)returnCode == -1)
            {
                throw new InvalidZenrilinLicenseException("Could not parse license file");
            }
            else if ((int)returnCode == -2)
            {
                throw new InvalidZenrilinLicenseException("Incompatible hardware IDs");
            }
            else if ((int)returnCode == -3)
            {
                throw new ZenrilinLicenseExpiredException();
            }
            
            MaxAllowedClientMachines = maxAllowedClientMachines;
            MaxAllowedRecords = maxAllowedRecords;
            return true;
        }
    }
}
