/*
 * Reads and writes the program's settings as string values in the local-machine registry, split
 * across a base key and two subkeys built from it. Getters open the key and return null or a
 * built-in default when the key or value is missing or a read fails, logging the failure; setters
 * create the key when it is absent and report success as a bool. Each call opens its key afresh,
 * so no state is held between calls. InitializeConnectionInfo creates the base key when it is
 * missing, which is what lets the performance and license initializers, which only write into an
 * existing base key, take effect.
 */
using Microsoft.Win32;
using System;
using System.Security.Cryptography.X509Certificates;

namespace AlmeRa
{
    public static class RegistryEndpointOperations
    {
        /// <summary>
        /// The two subkey paths below are built from this one, so changing it moves all three
        /// locations.
        /// </summary>
        private static string BaseKeyPath = @"Software\Valronor";
        private static string ZenrilinKeyPath = BaseKeyPath + @"\Zenrilin";
        private static string UranusKeyPath = BaseKeyPath + @"\Uranus";

        public static String GetLicenseHash()
        {
            // OpenSubKey returns null rather than throwing when the key is absent;
            // ReadWriteSubTree asks for write access even though this method only reads.
            var registryKey = Registry.LocalMachine.OpenSubKey(BaseKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            if (registryKey == null)
            {
                return null;
            }

            try
            {
                // A missing value comes back as null; a value stored as a non-string type makes
                // the cast throw, which is logged and also yields null.
                return (string)registryKey.GetValue("LicenseHash");
            }
            catch (Exception e)
            {
                LogEventViewer.WriteToUranusLog("Could not read registry key. Reason: " + e.ToString(), false);
                return null;
            }
        }

        public static bool SetLicenseHash(string hash)
        {
            var registryKey = Registry.LocalMachine.OpenSubKey(BaseKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            if (registryKey == null)
            {
                // Creating the key on demand lets the first write succeed where the key was never
                // set up; a null here means creation failed and the write is abandoned.
                registryKey = Registry.LocalMachine.CreateSubKey(BaseKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (registryKey == null)
                {
                    return false;
                }
            }

            try
            {
                // Stored as a string value so the cast in GetLicenseHash succeeds on read.
                registryKey.SetValue("LicenseHash", hash, RegistryValueKind.String);
                return true;
            }
            catch (Exception e)
            {
                LogEventViewer.WriteToUranusLog("Could not write registry key. Reason: " + e.ToString(), false);
                return false;
            }
        }

        public static String GetZenrilinAddress()
        {
            var registryKey = Registry.LocalMachine.OpenSubKey(UranusKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            if (registryKey == null)
            {
                return null;
            }

            try
            {
                return (string)registryKey.GetValue("ZenrilinPath");
            }
            catch (Exception e)
            {
                LogEventViewer.WriteToUranusLog("Could not read registry key. Reason: " + e.ToString(), false);
                return null;
            }
        }

        public static bool SetZenrilinAddress(string zenrilinAddress)
        {
            var registryKey = Registry.LocalMachine.OpenSubKey(UranusKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            if (registryKey == null)
            {
                registryKey = Registry.LocalMachine.CreateSubKey(UranusKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (registryKey == null)
                {
                    return false;
                }
            }

            try
            {
                registryKey.SetValue("ZenrilinPath", zenrilinAddress, RegistryValueKind.String);
                return true;
            }
            catch (Exception e)
            {
                LogEventViewer.WriteToUranusLog("Could not write registry key. Reason: " + e.ToString(), false);
                return false;
            }
        }

        public static String GetUranusRestAcceptedDomains()
        {
            var registryKey = Registry.LocalMachine.OpenSubKey(UranusKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            if (registryKey == null)
            {
                return null;
            }

            try
            {
                // Callers can see null when the value was never written, or an empty string when
                // InitializeRestDomains seeded it.
                return (string)registryKey.GetValue("AcceptedDomains");
            }
            catch (Exception e)
            {
                LogEventViewer.WriteToUranusLog("Could not read registry key. Reason: " + e.ToString(), false);
                return null;
            }
        }

        public static bool SetUranusRestAcceptedDomains(string domains)
        {
            var registryKey = Registry.LocalMachine.OpenSubKey(UranusKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            if (registryKey == null)
            {
                registryKey = Registry.LocalMachine.CreateSubKey(UranusKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (registryKey == null)
                {
                    return false;
                }
            }

            try
            {
                registryKey.SetValue("AcceptedDomains", domains, RegistryValueKind.String);
                return true;
            }
            catch (Exception e)
            {
                LogEventViewer.WriteToUranusLog("Could not write registry key. Reason: " + e.ToString(), false);
                return false;
            }
        }

        public static void InitializeConnectionInfo()
        {
            var registryKey = Registry.LocalMachine.OpenSubKey(BaseKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            ZenrilinConnectionInformation connectionInformation = new ZenrilinConnectionInformation
            {
                Hostname = "localhost",
                IsSSL = false
            };

            // Defaults of localhost without SSL are written only when the base key does not exist
            // yet; an existing base key is left untouched even if these values are missing.
            if (registryKey == null)
                SetZenrilinConnectionInformation(connectionInformation);
        }

        public static void InitializeRestDomains()
        {
            var registryKey = Registry.LocalMachine.OpenSubKey(UranusKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            // Only a missing Uranus subkey triggers this, and the setter creates the subkey
            // holding an empty domain list.
            if (registryKey == null)
                SetUranusRestAcceptedDomains("");
        }

        public static void InitializePerformanceParametersInfo()
        {
            var registryKey = Registry.LocalMachine.OpenSubKey(BaseKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            // Skipped when the base key is absent; on an 8-processor machine this stores the
            // string "8", which GetPerformanceParametersInfo converts back to 8.
            if (registryKey != null)
                registryKey.SetValue("NumberThreads", "" + Environment.ProcessorCount, RegistryValueKind.String);
        }

        public static void InitializeLicenseHash()
        {
            var registryKey = Registry.LocalMachine.OpenSubKey(BaseKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            // Replaces any existing hash with an empty string on every call, and does nothing if
            // the base key is absent.
            if (registryKey != null)
                registryKey.SetValue("LicenseHash", "");
        }

        public static int GetPerformanceParametersInfo()
        {
            var registryKey = Registry.LocalMachine.OpenSubKey(BaseKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            if (registryKey == null)
            {
                // 4 is the fallback thread count whenever the key, the value or its conversion is
                // missing or invalid.
                return 4;
            }

            try
            {
                string threads = (string)registryKey.GetValue("NumberThreads");

                // A non-numeric string such as "abc" makes Convert.ToInt32 throw FormatException,
                // which the catch turns into 4.
                if (threads != null)
                    return Convert.ToInt32(threads);

                return 4;
            }
            catch (Exception e)
            {
                LogEventViewer.WriteToZenrilinLog("Could not read performance registry key. Reason: " + e.ToString());

                return 4;
            }
        }

        public static ZenrilinConnectionInformation GetZenrilinConnectionInformation()
        {
            var registryKey = Registry.LocalMachine.OpenSubKey(BaseKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            // The defaults are built first so that every return path, including a missing key or a
            // failed read, yields a usable object.
            ZenrilinConnectionInformation connectionInformation = new ZenrilinConnectionInformation
            {
                Hostname = "localhost",
                IsSSL = false
            };

            if (registryKey == null)
                return connectionInformation;

            try
            {
                string ssl = (string)registryKey.GetValue("ZenrilinSSL");
                // Only the exact string TRUE enables SSL; FALSE, lower-case true or a missing
                // value all give false, matching the TRUE/FALSE form that
                // SetZenrilinConnectionInformation writes.
                connectionInformation.IsSSL = (ssl == "TRUE" ? true : false);
                // The second argument supplies localhost when the value is missing.
                connectionInformation.Hostname = (string)registryKey.GetValue("ZenrilinServerHostname", connectionInformation.Hostname);

                return connectionInformation;
            }
            catch (Exception e)
            {
                LogEventViewer.WriteToUranusLog("Could not read registry key. Reason: " + e.ToString(), false);
                return connectionInformation;
            }
        }

        public static bool SetZenrilinConnectionInformation(ZenrilinConnectionInformation connectionInformation)
        {
            var registryKey = Registry.LocalMachine.OpenSubKey(BaseKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            if (registryKey == null)
            {
                registryKey = Registry.LocalMachine.CreateSubKey(BaseKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (registryKey == null)
                {
                    return false;
                }
            }

            try
            {
                // The two values are written one after the other; if the second write throws, the
                // first has already been stored.
                registryKey.SetValue("ZenrilinSSL", connectionInformation.IsSSL ? "TRUE" : "FALSE", RegistryValueKind.String);
                registryKey.SetValue("ZenrilinServerHostname", connectionInformation.Hostname, RegistryValueKind.String);

                return true;
            }
            catch (Exception e)
            {
                LogEventViewer.WriteToUranusLog("Could not write registry key. Reason: " + e.ToString(), false);
                return false;
            }
        }

        public static CertificateInformation GetCertificateInformation()
        {
            // Certificate settings live under the Zenrilin subkey, not the base key used by the
            // connection settings.
            var registryKey = Registry.LocalMachine.OpenSubKey(ZenrilinKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            if (registryKey == null)
            {
                return null;
            }

            try
            {
                string storeLocationString = (string)registryKey.GetValue("ZenrilinCertStoreLocation");
                string storeNameString = (string)registryKey.GetValue("ZenrilinCertStoreName");
                string thumbprint = (string)registryKey.GetValue("ZenrilinCertThumbprint");
                string commonName = (string)registryKey.GetValue("ZenrilinServerHostname");

                StoreLocation storeLocation = StoreLocation.LocalMachine;
                StoreName storeName = StoreName.Root;

                // Parsing is by enum name, matching the ToString form that
                // SetCertificateInformation writes, such as LocalMachine or Root.
                Enum.TryParse(storeLocationString, out storeLocation);
                Enum.TryParse(storeNameString, out storeName);

                return new CertificateInformation
                {
                    StoreLocation = storeLocation,
                    StoreName = storeName,
                    ThumbPrint = thumbprint
                };
            }
            catch (Exception e)
            {
                LogEventViewer.WriteToZenrilinLog("Could not read registry key. Reason: " + e.ToString());
                return null;
            }
        }

        public static bool SetCertificateInformation(CertificateInformation ci)
        {
            var registryKey = Registry.LocalMachine.OpenSubKey(ZenrilinKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            if (registryKey == null)
            {
                registryKey = Registry.LocalMachine.CreateSubKey(ZenrilinKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (registryKey == null)
                {
                    return false;
                }
            }

            try
            {
                // Enum names rather than numbers are stored so GetCertificateInformation can parse
                // them back with Enum.TryParse.
                registryKey.SetValue("ZenrilinCertStoreLocation", ci.StoreLocation.ToString(), RegistryValueKind.String);
                registryKey.SetValue("ZenrilinCertStoreName", ci.StoreName.ToString(), RegistryValueKind.String);
                registryKey.SetValue("ZenrilinCertThumbprint", ci.ThumbPrint, RegistryValueKind.String);

                return true;
            }
            catch (Exception e)
            {
                LogEventViewer.WriteToZenrilinLog("Could not write registry key. Reason: " + e.ToString());
                return false;
            }
        }
    }
}
