/*
 * Holds a store location, store name and thumbprint that together point to one certificate.
 */
using System.Security.Cryptography.X509Certificates;

namespace AlmeRa
{
    public class CertificateInformation
    {
        public StoreLocation StoreLocation { get; set; }
        public StoreName StoreName { get; set; }
        public string ThumbPrint { get; set; }
    }
}
