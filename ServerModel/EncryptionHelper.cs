/*
 * Wraps AESDataEncryptor with a key and IV read from two embedded resources of this assembly. Both
 * are read again on every encrypt or decrypt call, and a null input returns null before any
 * resource is touched.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ServerModel
{
    public static class EncryptionHelper
    {
        /// <summary>
        /// Copies the whole resource stream into memory; the resulting byte count must be a valid
        /// AES key size for the cipher to accept it.
        /// </summary>
        private static byte[] GetAESKey()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = "ServerModel.akWxbomp";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        private static byte[] GetAESIV()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = "ServerModel.aiMopmo";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public static byte[] GetDecryptedVersion(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            return AESDataEncryptor.Decrypt(data, GetAESKey(), GetAESIV());
        }

        /// <summary>
        /// Uses the same key and IV as GetDecryptedVersion, so its output decrypts there.
        /// </summary>
        public static byte[] GetEncryptedVersion(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            return AESDataEncryptor.Encrypt(data, GetAESKey(),GetAESIV());
        }
    }
}
