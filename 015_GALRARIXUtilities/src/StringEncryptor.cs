using System;
using System.Security.Cryptography;
using System.Text;

namespace GALRARIX.Utilities
{
    public static class StringEncryptor
    {
        /// <summary>
        /// Encrypt a string using the triple des algorithm.
        /// </summary>
        /// <param name="message">The string to encrypt.</param>
        /// <param name="passPhrase">Pass phrase (key).  The same key must be used in decryption</param>
        /// <returns>the encrypted string</returns>
        public static string EncryptString(string message, string passPhrase)
        {
            byte[] DecryptedData;
            var UTF8 = new UTF8Encoding();

            // Create a MD5 provider instance to produce the data 
            var hashProvider = new MD5CryptoServiceProvider();

            // Convert passphrase into 128 bit key
            var TDESKey = hashProvider.ComputeHash(UTF8.GetBytes(passPhrase));

            // Instantiate the triple des object
            var TDESAlgorithm = new TripleDESCryptoServiceProvider();

            // Assign the key generated from the hash pos
            TDESAlgorithm.Key = TDESKey;
            // The key is the 16-byte MD5 of the UTF-8 passphrase. ECB uses no IV, so the same
            // message and passphrase always give the same output. DecryptString must use the same
            // key, mode and padding.
            TDESAlgorithm.Mode = CipherMode.ECB;
            // PKCS7 fills out the last 8-byte block: a 5-byte message becomes 8 bytes, and an
            // 8-byte one becomes 16.
            TDESAlgorithm.Padding = PaddingMode.PKCS7;

            var DataToEncrypt = UTF8.GetBytes(message);

            try
            {
                var Encryptor = TDESAlgorithm.CreateEncryptor();
                DecryptedData = Encryptor.TransformFinalBlock(DataToEncrypt, 0, DataToEncrypt.Length);
            }
            finally
            {
                // Runs even when the transform throws, so the key material is cleared.
                TDESAlgorithm.Clear();
                hashProvider.Clear();
            }

            return Convert.ToBase64String(DecryptedData);
        }

        /// <summary>
        /// Decrypt a string using the triple des algorithm.
        /// </summary>
        /// <param name="message">The string to decrypt.</param>
        /// <param name="passPhrase">Pass phrase (key).  The same key must be used in encryption.</param>
        /// <returns>the decrypted string</returns>
        public static string DecryptString(string message, string passPhrase)
        {
            byte[] DecryptedData;
            var utf8 = new UTF8Encoding();

            // Create a MD5 provider instance to produce the data 
            var hashProvider = new MD5CryptoServiceProvider();

            // Convert passphrase into 128 bit key
            var TDESKey = hashProvider.ComputeHash(utf8.GetBytes(passPhrase));

            // Instantiate the triple des object
            var TDESAlgorithm = new TripleDESCryptoServiceProvider();
            
            // Assign the key generated from the hash pos
            TDESAlgorithm.Key = TDESKey;
            TDESAlgorithm.Mode = CipherMode.ECB;
            TDESAlgorithm.Padding = PaddingMode.PKCS7;

            // Text that is not Base64 throws FormatException here. A wrong passphrase usually
            // fails the padding check with CryptographicException.
            var DataToDecrypt = Convert.FromBase64String(message);

            try
            {
                var Decryptor = TDESAlgorithm.CreateDecryptor();
                DecryptedData = Decryptor.TransformFinalBlock(DataToDecrypt, 0, DataToDecrypt.Length);
            }
            finally
            {
                TDESAlgorithm.Clear();
                hashProvider.Clear();
            }

            // Bytes are read as UTF-8, matching the encoding in EncryptString.
            return utf8.GetString(DecryptedData);
        }
    }
}
