/*
 * Decodes packed binary data into lists of float, double, int, long or bool, or into
 * length-prefixed strings. Each ConvertTo*List method sizes its list from the byte count, returns
 * null when there are too few bytes for one element, and then hands off to the matching CopyTo
 * overload. That overload walks the array with a seek offset that advances by the element width.
 * Trailing bytes that do not fill a whole element are ignored, and BitConverter reads in the
 * machine's byte order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GALRARIX.CommonComponents.Converters
{
    public static class ByteArrayConverter
    {
        public static List<float> ConvertToSingletList(this byte[] values)
        {
            //we need to cycle through 4 bytes at a time
            var itemCount = values.Length / 4;
            // Integer division drops any remainder: 10 bytes give itemCount 2, and the last 2
            // bytes are never read. Inputs of 0 to 3 bytes return null rather than an empty list.
            if (itemCount == 0)
                return null;

            // The capacity is only a preset; CopyTo appends, so the list ends up holding itemCount
            // items.
            var returnedList = new List<float>(itemCount);
            CopyTo(values, returnedList);
            return returnedList;
        }

        /// <summary>
        /// Appends to arrayOut rather than replacing its contents, so items already in the list
        /// stay ahead of the decoded ones.
        /// </summary>
        public static void CopyTo(this byte[] values, List<float> arrayOut)
        {
            //we need to cycle through 4 bytes at a time
            int seek = 0;
            var itemCount = values.Length / 4;
            if (itemCount == 0)
                return;

            for (int i = 0; i < itemCount; i++)
            {
                // For 12 bytes, seek takes the values 0, 4 and 8, so bytes 0-3, 4-7 and 8-11
                // become three floats.
                float val = BitConverter.ToSingle(values, seek);
                arrayOut.Add(val);
                seek += 4;
            }
        }

        public static List<double> ConvertToDoubleList(this byte[] values)
        {
            //we need to cycle through 8 bytes at a time
            var itemCount = values.Length / 8;
            if (itemCount == 0)
                return null;

            var returnedList = new List<double>(itemCount);
            CopyTo(values, returnedList);
            return returnedList;
        }

        /// <summary>
        /// Writes by index into an array the caller supplies, which must hold at least
        /// values.Length / 8 elements or the assignment throws. ConvertToDoubleList passes a List,
        /// so it binds to the next overload instead of this one.
        /// </summary>
        public static void CopyTo(this byte[] values, double[] arrayOut)
        {
            //we need to cycle through 8 bytes at a time
            int seek = 0;
            var itemCount = values.Length / 8;
            if (itemCount == 0)
                return;

            for (int i = 0; i < itemCount; i++)
            {
                double val = BitConverter.ToDouble(values, seek);
                arrayOut[i] = val;
                seek += 8;
            }
        }

        public static void CopyTo(this byte[] values, List<double> arrayOut)
        {
            //we need to cycle through 8 bytes at a time
            int seek = 0;
            var itemCount = values.Length / 8;
            if (itemCount == 0)
                return;

            for (int i = 0; i < itemCount; i++)
            {
                double val = BitConverter.ToDouble(values, seek);
                arrayOut.Add(val);
                seek += 8;
            }
        }

        public static List<int> ConvertToInt32List(this byte[] values)
        {
            //we need to cycle through 4 bytes at a time
            var itemCount = values.Length / 4;
            if (itemCount == 0)
                return null;

            var returnedList = new List<int>(itemCount);
            CopyTo(values, returnedList);
            return returnedList;
        }

        public static void CopyTo(this byte[] values, List<int> arrayOut)
        {
            //we need to cycle through 4 bytes at a time
            int seek = 0;
            var itemCount = values.Length / 4;
            if (itemCount == 0)
                return;

            for (int i = 0; i < itemCount; i++)
            {
                int val = BitConverter.ToInt32(values, seek);
                arrayOut.Add(val);
                seek += 4;
            }
        }

        public static List<long> ConvertToInt64List(this byte[] values)
        {
            //we need to cycle through 8 bytes at a time
            var itemCount = values.Length / 8;
            if (itemCount == 0)
                return null;

            var returnedList = new List<long>(itemCount);
            CopyTo(values, returnedList);
            return returnedList;
        }

        public static void CopyTo(this byte[] values, List<long> arrayOut)
        {
            //we need to cycle through 8 bytes at a time
            int seek = 0;
            var itemCount = values.Length / 8;
            if (itemCount == 0)
                return;

            for (int i = 0; i < itemCount; i++)
            {
                long val = BitConverter.ToInt64(values, seek);
                arrayOut.Add(val);
                seek += 8;
            }
        }

        public static List<bool> ConvertToBoolList(this byte[] values)
        {
            //we need to cycle through 1 byte at a time
            var itemCount = values.Length / 1;
            if (itemCount == 0)
                return null;

            var returnedList = new List<bool>(itemCount);
            CopyTo(values, returnedList);
            return returnedList;
        }

        public static void CopyTo(this byte[] values, List<bool> arrayOut)
        {
            //we need to cycle through 1 byte at a time
            int seek = 0;
            var itemCount = values.Length / 1;
            if (itemCount == 0)
                return;

            for (int i = 0; i < itemCount; i++)
            {
                // ToBoolean gives false only for a zero byte and true for any other value.
                bool val = BitConverter.ToBoolean(values, seek);
                arrayOut.Add(val);
                seek += 1;
            }
        }

        /// <summary>
        /// Copies the source bytes unchanged into the memory of a float array, so each group of 4
        /// bytes is reinterpreted as one float in machine byte order.
        /// </summary>
        public static unsafe void CopyToUnsafe(this byte[] source, float[] target)
        {
            if (source == null || target == null) throw new System.ArgumentException();
            // Rounds up so that a partial last group also needs a float slot. For example, 9 bytes
            // give (9+3)/4 = 3, so target needs at least 3 elements, and bytes 9-11 of that last
            // slot keep their earlier contents.
            long sourceLen = (source.Length + 3) / 4;
            if (target.Length < sourceLen) throw new System.ArgumentException();

            // Pinning both arrays stops the garbage collector from moving them while the raw
            // pointers are in use.
            fixed (byte* s = source)
            {
                fixed (float* d = target)
                {
                    byte* ps = s;

                    //note that this is in Bytes, not Floats
                    byte* pd = (byte*)d;

                    // The loop counts bytes, not floats, which is why both pointers step by 1.
                    for (int i = 0; i < source.Length; i++)
                    {
                        *pd = *ps;
                        pd += 1;
                        ps += 1;
                    }
                }
            }
        }

        /// <summary>
        /// Reads length-prefixed strings from the byte array.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="unConvertedBytes">return any bytes that were not converted.</param>
        /// <returns></returns>
        public static List<string> ConvertToStringList(this byte[] values, out byte[] unConvertedBytes)
        {
            // Stays null when every byte was consumed as strings.
            unConvertedBytes = null;
            var stream = new MemoryStream(values);
            // ReadString reads a 7-bit encoded length prefix followed by that many UTF-8 bytes.
            var strReader = new BinaryReader(stream);
            var returnList = new List<string>();
            var length = stream.Length;
            // Seeking by 0 from Current only reports the position; it does not move it.
            long currentPos = stream.Seek(0, SeekOrigin.Current);
            var remaining = length - currentPos;
            while (remaining > 0)
            {
                try
                {
                    // A truncated final string makes ReadString throw, and the catch ends the loop
                    // with currentPos still at the start of that string.
                    returnList.Add(strReader.ReadString());
                    currentPos = stream.Seek(0, SeekOrigin.Current);
                    remaining = length - currentPos;
                }
                catch (Exception)
                {
                    break;
                }
            }

            if (remaining > 0)
            {
                // Example: with 10 bytes, where one 5-byte string parses and the next prefix
                // claims more than the 5 bytes left, currentPos is 5 and bytes 5-9 come back
                // through this out parameter.
                unConvertedBytes = values.Where((eachByte, byteIndex) => byteIndex >= currentPos).ToArray();
            }

            return returnList;
        }

    }
}
