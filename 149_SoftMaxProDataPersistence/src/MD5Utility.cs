using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SoftMaxPro.DataPersistence
{
    public sealed class MD5Utility
    {
        private MD5Utility()
        {
        }

        /// <summary>
        /// Returns a new array of exactly arrayLength bytes, cutting longer input and zero-padding
        /// shorter input.
        /// </summary>
        public static byte[] AllignArray(byte[] byteListHash, int arrayLength)
        {
            var targetByteArray = new byte[arrayLength];
            Array.Copy(byteListHash, targetByteArray, Math.Min(arrayLength, byteListHash.Length));
            return targetByteArray;
        }

        public static string GetMd5Hash(MD5 md5Hash, byte[] input)
        {
            // Create a new Stringbuilder to collect the bytes and create a string.
            var sBuilder = new StringBuilder();

            // Compute the hash of the input bytes.
            byte[] data = md5Hash.ComputeHash(input);

            // Loop through each byte of the hashed data and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" gives two lowercase hex digits per byte, so a 16-byte MD5 digest becomes a
                // 32-character string.
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        public static byte[] CreateCheckSumArray(MD5 md5Hash, byte[] inputData, int targetArrayLength)
        {
            // The checksum is the UTF-8 bytes of the hex string, not the raw digest. Its 32 ASCII
            // characters give 32 bytes, so a target length of 32 returns them unchanged.
            var data = Encoding.UTF8.GetBytes(GetMd5Hash(md5Hash, inputData));
            if (data.Count() == targetArrayLength)
            {
                return data;
            }
            return AllignArray(data, targetArrayLength);
        }

        public static bool VerifyMd5Hash(MD5 md5Hash, byte[] input, byte[] hash, int targetArrayLength)
        {
            // Hash the input.
            var hashOfInput = CreateCheckSumArray(md5Hash, input, targetArrayLength);

            // A stored hash shorter than the computed one fails. A longer one is compared only
            // over its first hashOfInput.Length bytes.
            if (hash == null || hash.Length < hashOfInput.Length)
                return false;

            int iniIdx = 0;
            for (int i = 0; i < hashOfInput.Length; i++)
            {
                if (hashOfInput[iniIdx] != hash[iniIdx])
                    return false;
                iniIdx++;
            }

            return true;
        }
    }
}
