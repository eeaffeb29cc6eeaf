/*
 * Wraps Triple DES with a key and IV fixed at construction, turning bytes or ASCII text into
 * Base64 ciphertext and back. The constructor converts both strings to ASCII bytes. Every Encrypt
 * and Decrypt call builds a fresh provider from those bytes, so calls share only the key and IV.
 * Output of either Encrypt overload can be reversed by DecryptAsByte (giving a stream) or by
 * Decrypt (giving ASCII text) on an instance with the same key and IV. Since the IV never changes,
 * equal inputs always give equal ciphertext.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GALRARIX.LoadSaveDatabaseControl.EnCoding
{
    class CryptoService
    {
        private byte[] EncryptionKey { get; set; }
        private byte[] IV { get; set; }

        public CryptoService(string encryptionKey, string IV)
        {
            if (string.IsNullOrEmpty(encryptionKey))
                throw new ArgumentNullException("encryptionKey", "'encryptionKey' parameter cannot be null.");
            if (string.IsNullOrEmpty(IV))
                throw new ArgumentException("'IV' parameter cannot be null or empty.", "IV");
            // ASCII maps each character to one byte, so a 24-character key yields 24 bytes.
            // Trace.Assert only reports a mismatch and does not stop construction, so a length the
            // provider rejects fails later, when Key is assigned.
            this.EncryptionKey = Encoding.ASCII.GetBytes(encryptionKey);
            Trace.Assert(this.EncryptionKey.Length == 24, "Encryption key must be exactly 24 characters of ASCII text (24 bytes)");
            this.IV = Encoding.ASCII.GetBytes(IV);
            Trace.Assert(IV.Length == 8, "Init. vector must be exactly 8 characters of ASCII text (8 bytes)");
        }

        /// <summary>
        /// Encrypts the given stream.
        /// </summary>
        /// <param name="buffer">the stream will be encrypted</param>
        /// <returns>the encrypted stream</returns>
        public string Encrypt(MemoryStream buffer)
        {
            byte[] encryptedBytes;
            TripleDESCryptoServiceProvider cryptoServiceProvider;

            cryptoServiceProvider = new TripleDESCryptoServiceProvider();
            cryptoServiceProvider.Key = EncryptionKey;
            cryptoServiceProvider.IV = IV;

            // ToArray copies the whole stream whatever its Position. TransformFinalBlock pads and
            // encrypts it in one pass: 5 bytes pad to one 8-byte block, which gives 12 Base64
            // characters.
            encryptedBytes = cryptoServiceProvider.CreateEncryptor().TransformFinalBlock(buffer.ToArray(), 0, (int)buffer.Length);

            return Convert.ToBase64String(encryptedBytes);
        }

        /// <summary>
        /// Encryptes the given string.
        /// </summary>
        /// <param name="textToEncrypt">string that should be encrypted</param>
        /// <returns>an encrypted string</returns>
        public string Encrypt(string textToEncrypt)
        {
            TripleDESCryptoServiceProvider _cryptoServiceProvider = new TripleDESCryptoServiceProvider();
            _cryptoServiceProvider.Key = EncryptionKey;
            _cryptoServiceProvider.IV = IV;

            // Characters outside ASCII are encoded as '?', so such text does not come back
            // unchanged from Decrypt.
            var _inputBuffer = ASCIIEncoding.ASCII.GetBytes(textToEncrypt);
            var encryptedBytes = _cryptoServiceProvider.CreateEncryptor().TransformFinalBlock(_inputBuffer, 0, _inputBuffer.Length);

            return Convert.ToBase64String(encryptedBytes);
        }

        /// <summary>
        /// Decryptes the given encrypted string.
        /// </summary>
        /// <param name="textToDecrypt">encrypted string that should be decrypted</param>
        /// <returns>a decrypted stream</returns>
        public MemoryStream DecryptAsByte(string textToDecrypt)
        {
            // Throws FormatException if the text is not valid Base64.
            byte[] buffer = Convert.FromBase64String(textToDecrypt);
            byte[] decryptedBytes;
            TripleDESCryptoServiceProvider cryptoServiceProvider;

            cryptoServiceProvider = new TripleDESCryptoServiceProvider();
            cryptoServiceProvider.Key = EncryptionKey;
            cryptoServiceProvider.IV = IV;

            // Ciphertext made with another key or IV usually fails the padding check here with a
            // CryptographicException.
            decryptedBytes = cryptoServiceProvider.CreateDecryptor().TransformFinalBlock(buffer, 0, buffer.Length);

            // The returned stream wraps the decrypted bytes and starts at position 0.
            return new MemoryStream(decryptedBytes);
        }

        /// <summary>
        /// Decryptes the given encrypted string.
        /// </summary>
        /// <param name="textToDecrypt">encrypted string that should be decrypted</param>
        /// <returns>a deryptet string</returns>
        public string Decrypt(string textToDecrypt)
        {
            byte[] buffer = Convert.FromBase64String(textToDecrypt);

            TripleDESCryptoServiceProvider _cryptoServiceProvider = new TripleDESCryptoServiceProvider();
            _cryptoServiceProvider.Key = EncryptionKey;
            _cryptoServiceProvider.IV = IV;

            var decryptedBytes = _cryptoServiceProvider.CreateDecryptor().TransformFinalBlock(buffer, 0, buffer.Length);

            return ASCIIEncoding.ASCII.GetString(decryptedBytes);
        }
    }
}
