using System;
using System.Security.Cryptography;
using System.IO;

namespace ServerModel
{
    /// <summary>
    /// AES in CFB mode with zero padding. Because zero padding is used, trailing zero bytes of the
    /// plaintext cannot be told apart from padding after a round trip.
    /// </summary>
    public class AESDataEncryptor
    {

        private static byte[] AESEncrypt(byte[] DataToEncrypt,byte[] key,byte[] IV)
        {
            try
            {
                byte[] encryptedData;
                // Create an Aes object
                // with the specified key and IV.
                using (Aes aesAlg = Aes.Create())
                {
                    // The encryptor and decryptor must use the same mode and padding, or the round
                    // trip fails.
                    aesAlg.Mode = CipherMode.CFB;
                    aesAlg.Padding = PaddingMode.Zeros;
                    aesAlg.Key = key;
                    aesAlg.IV = IV;

                    // Create an encryptor to perform the stream transform.
                    ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                    // Create the streams used for encryption.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                        {
                                cs.Write(DataToEncrypt, 0, DataToEncrypt.Length);
                                // Closing the CryptoStream flushes the final block into ms.
                                // ToArray must come after Close, or the last block would be
                                // missing.
                                cs.Close();
                            encryptedData = ms.ToArray();
                        }
                    }
                }
                // Return the encrypted bytes from the memory stream.
                return encryptedData;
            }
            catch (CryptographicException e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns null on a CryptographicException. Other exceptions, such as a key of the wrong
        /// length, propagate to the caller.
        /// </summary>
        private static byte[] AESDecrypt(byte[] DataToDecrypt, byte[] key, byte[] IV)
        {
            try
            {
                byte[] data;
                using (Aes aesAlg = Aes.Create())
                {
                    aesAlg.Mode = CipherMode.CFB;
                    aesAlg.Padding = PaddingMode.Zeros;
                    aesAlg.Key = key;
                    aesAlg.IV = IV;

                    // Create a decrytor to perform the stream transform.
                    ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                    // Create the streams used for decryption.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write))
                        {
                            cs.Write(DataToDecrypt, 0, DataToDecrypt.Length);
                            cs.Close();
                            // With zero padding nothing is stripped, so the output is as long as
                            // the input.
                            data = ms.ToArray();
                        }
                    }
                    return data;
                }
            }
            catch (CryptographicException e)
            {
                Console.WriteLine(e.ToString());
                return null;
            }
        }

        public static byte[] Encrypt(byte[] dataToEncrypt, byte[] key, byte[] IV)
        {
            return AESEncrypt(dataToEncrypt,key,IV);
        }

        public static byte[] Decrypt(byte[] dataToDecrypt, byte[] key, byte[] IV)
        {
            return AESDecrypt(dataToDecrypt, key, IV);
        }
    }


}
