/*
 * Encrypts and decrypts byte arrays by passing them, with a key and IV read from resources
 * embedded in this assembly, to AESDataEncryptor. Each call reopens the resource streams, so
 * nothing is cached between calls. A missing resource yields a null stream and fails at the first
 * encrypt or decrypt, not at load.
 */
using System.IO;
using System.Reflection;
using AlmeRa;
using ServerModel;

namespace Valronor.Zenrilin
{
    public static class ZenrilinEncryptionHelper
    {
        /// <summary>
        /// Reads the embedded XML resource as text; the stream and the reader are both disposed
        /// before the string is returned.
        /// </summary>
        private static string GetRSAKey()
        {
            var thisExe = System.Reflection.Assembly.GetExecutingAssembly();

            var file = "Valronor.Zenrilin.pvKey.xml";

            using (Stream resourceStream = thisExe.GetManifestResourceStream(file))
            {
                using (var reader = new StreamReader(resourceStream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Copies the whole embedded resource into memory, so the key comes back as an array of
        /// exactly the resource's length.
        /// </summary>
        private static byte[] GetAESKey()
        {
            var thisExe = System.Reflection.Assembly.GetExecutingAssembly();

            var file = "Valronor.Zenrilin.aesKey";

            using (Stream resourceStream = thisExe.GetManifestResourceStream(file))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    resourceStream.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }

        private static byte[] GetAESIV()
        {
            var thisExe = System.Reflection.Assembly.GetExecutingAssembly();

            var file = "Valronor.Zenrilin.aesIV";

            using (Stream resourceStream = thisExe.GetManifestResourceStream(file))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    resourceStream.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }

        public static byte[] GetDecryptedVersion(byte[] data)
        {
            // Null passes straight through as null, so optional fields can be handed over without
            // checking them first.
            if (data == null)
                return null;
            else
                return AESDataEncryptor.Decrypt(data, GetAESKey(), GetAESIV());
        }

        public static byte[] GetEncryptedVersion(byte[] data)
        {
            if (data == null)
                return null;
            else
                return AESDataEncryptor.Encrypt(data, GetAESKey(), GetAESIV());
        }
    }
}
