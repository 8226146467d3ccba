/*
 * Encrypts and decrypts byte arrays with RSA, loading the key from an XML string into a new
 * provider on each call. The public wrappers always pass false for OAEP, so PKCS#1 v1.5 padding is
 * used. A CryptographicException, such as data too long for the key or a wrong key, is written to
 * the console and turns into a null result.
 */
using System;
using System.Security.Cryptography;

namespace ServerModel
{
    public class RSADataEncryptor
    {
        private static byte[] RSAEncrypt(byte[] DataToEncrypt, string RSAKeyInfo, bool DoOAEPPadding)
        {
            try
            {
                byte[] encryptedData;
                using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
                {
                    RSA.FromXmlString(RSAKeyInfo);
                    encryptedData = RSA.Encrypt(DataToEncrypt, DoOAEPPadding);
                }
                return encryptedData;
            }
            catch (CryptographicException e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Needs the private parameters in the XML; with a public-only key, Decrypt fails and
        /// returns null.
        /// </summary>
        private static byte[] RSADecrypt(byte[] DataToDecrypt, string RSAKeyInfo, bool DoOAEPPadding)
        {
            try
            {
                byte[] decryptedData;
                using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
                {
                    RSA.FromXmlString(RSAKeyInfo);
                    decryptedData = RSA.Decrypt(DataToDecrypt, DoOAEPPadding);
                }
                return decryptedData;
            }
            catch (CryptographicException e)
            {
                Console.WriteLine(e.ToString());
                return null;
            }
        }

        public static byte[] Encrypt(byte[] dataToEncrypt, string key)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                return RSAEncrypt(dataToEncrypt, key, false);
            }
        }

        public static byte[] Decrypt(byte[] dataToDecrypt, string key)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                return RSADecrypt(dataToDecrypt, key, false);
            }
        }

    }


}
