/*
 * Turns sequences of fixed-size primitives and strings into raw bytes and hands them to an
 * IStreamWriter, and turns such bytes back into strings. The generic entry points look up the byte
 * width of T via TemplateType and then use one shared copy routine, SaveArray, or the string
 * routine, WriteStringArray. Each write path optionally calls Done on the writer after its single
 * Write. ConvertToStringList reverses the string encoding and returns any trailing bytes that do
 * not form a complete string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// Stateless apart from the public static type and size fields at the bottom, which
    /// TemplateType compares against.
    /// </summary>
    public static class WriterHelper
    {
        #region Write Extensions
        /// <summary>
        /// Same dispatch as the generic SaveArray, but passes done = true so the writer's Done runs
        /// after the data is written.
        /// </summary>
        public static bool SaveArrayAndFinalize<T>(this IStreamWriter streamWriter, IEnumerable<T> srcArray)
        {
            int typeSize;
            // TemplateType is checked first, so a string never reaches it; any T that is neither a
            // listed primitive nor string returns false without writing anything.
            if (TemplateType<T>(out typeSize))
            {
                SaveArray<T>(streamWriter, srcArray, typeSize, true);
                return true;
            }
            else if (typeof(T) == s_TypeString)
            {
                WriteStringArray(streamWriter, (srcArray as IEnumerable<string>), true);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// For example, three ints are written as 12 raw bytes; three strings are written as three
        /// length-prefixed BinaryWriter strings.
        /// </summary>
        public static bool SaveArray<T>(this IStreamWriter streamWriter, IEnumerable<T> srcArray)
        {
            int typeSize;
            if (TemplateType<T>(out typeSize))
            {
                SaveArray<T>(streamWriter, srcArray, typeSize, false);
                return true;
            }
            else if (typeof(T) == s_TypeString)
            {
                WriteStringArray(streamWriter, (srcArray as IEnumerable<string>), false);
                return true;
            }
            else
                return false;
        }
        #endregion Write Extensions

        #region Private methods for write 

        /// <summary>
        /// Maps T to its byte width by comparing typeof(T) against the static Type fields one by
        /// one; the order only affects speed, since each type matches at most one branch.
        /// </summary>
        private static bool TemplateType<T>(out int typeSize)
        {
            Type type = typeof(T);

            if (type == s_TypeByte)
            {
                typeSize = s_TypeByteSize;
            }
            else if (type == s_TypeInt32)
            {
                typeSize = s_TypeInt32Size;
            }
            else if (type == s_TypeSingle)
            {
                typeSize = s_TypeSingleSize;
            }
            else if (type == s_TypeDouble)
            {
                typeSize = s_TypeDoubleSize;
            }
            else if (type == s_TypeUInt32)
            {
                typeSize = s_TypeUInt32Size;
            }
            else if (type == s_TypeSByte)
            {
                typeSize = s_TypeSByteSize;
            }
            else if (type == s_TypeBoolean)
            {
                typeSize = s_TypeBooleanSize;
            }
            else if (type == s_TypeInt16)
            {
                typeSize = s_TypeInt16Size;
            }
            else if (type == s_TypeUInt16)
            {
                typeSize = s_TypeUInt16Size;
            }
            else if (type == s_TypeInt64)
            {
                typeSize = s_TypeInt64Size;
            }
            else if (type == s_TypeUInt64)
            {
                typeSize = s_TypeUInt64Size;
            }
            else if (type == s_TypeDecimal)
            {
                typeSize = s_TypeDecimalSize;
            }
            else if (type == s_TypeChar)
            {
                typeSize = s_TypeCharSize;
            }
            else
            {
                // Unsupported types report width zero, and callers treat the false result as
                // "cannot write".
                typeSize = 0;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the whole sequence into one byte buffer and issues a single Write of count *
        /// sizeT bytes.
        /// </summary>
        private static void SaveArray<T>(this IStreamWriter streamWriter, IEnumerable<T> srcArray, int sizeT, bool done)
        {
            // Convert to an byte array based on the number of T
            int totalBytes = srcArray.Count() * sizeT;
            // Buffer.BlockCopy requires totalBytes to fit in both arrays, so sizeT must match the
            // real element width.
            byte[] returnArray = new byte[totalBytes];
            // BlockCopy accepts only arrays of primitive element types, which is why this typed
            // Array is built first.
            Array sourceArray = srcArray.ToArray();
            // Decimal is not a BlockCopy primitive, so each value is expanded into its four ints
            // from GetBits; 4 ints x 4 bytes = 16 bytes, matching s_TypeDecimalSize, so totalBytes
            // still fits, e.g. two decimals become 8 ints and 32 bytes.
            if (typeof(T) == s_TypeDecimal)
                sourceArray = (srcArray as IEnumerable<decimal>).SelectMany(d => decimal.GetBits(d)).ToArray();
            // Copies in the machine's native byte order, so the byte layout follows the platform
            // rather than a fixed endianness.
            Buffer.BlockCopy(sourceArray, 0, returnArray, 0, totalBytes);

            // Convert to bytes and write to file through the writer
            streamWriter.Write(returnArray, 0, totalBytes);

            // Done is called only after the data has been written.
            if (done)
                streamWriter.Done();

            returnArray = null;
        }

        /// <summary>
        /// Encodes every string with BinaryWriter into an in-memory buffer, then writes the buffer
        /// to the IStreamWriter in one call.
        /// </summary>
        private static void WriteStringArray(this IStreamWriter streamWriter, IEnumerable<string> srcArray, bool done)
        {
            // BinaryWriter.Write(string) prefixes each string with its 7-bit-encoded byte length,
            // which is the format BinaryReader.ReadString in ConvertToStringList expects.
            BinaryWriter tempBinaryWriter = new BinaryWriter(new MemoryStream());
            for (int index = 0; index < srcArray.Count(); index++)
            {
                // Get each element in the string array and write it to the binary writer
                object eachObject = srcArray.ElementAt(index);
                tempBinaryWriter.Write(eachObject as string);
            }

            // Now that we have all the strings in the binary writer - get the 
            // MemoryStream out and convert to an array
            tempBinaryWriter.Flush();
            // Flush happens before ToArray so no bytes stay buffered in the BinaryWriter.
            byte[] returnArray = (tempBinaryWriter.BaseStream as MemoryStream).ToArray();

            // Write the array using IStreamWriter
            streamWriter.Write(returnArray, 0, returnArray.Count());

            // Closing the BinaryWriter also closes the MemoryStream; returnArray was already
            // copied out by ToArray.
            tempBinaryWriter.Close();

            if (done)
                streamWriter.Done();
        }

        #endregion Private methods for write 

        #region Write Extension - Non Dispathcing Logic. 
        /// <summary>
        /// Calls the string path directly, without the type lookup.
        /// </summary>
        public static void SaveStringArrayAndFinalize(this IStreamWriter streamWriter, IEnumerable<string> srcArray)
        {
            WriteStringArray(streamWriter, srcArray, true);
        }

        public static void SaveStringArray(this IStreamWriter streamWriter, IEnumerable<string> srcArray)
        {
            WriteStringArray(streamWriter, srcArray, false);
        }

        /// <summary>
        /// These List overloads pass a fixed size straight to SaveArray, skipping TemplateType; for
        /// a List argument, C# overload resolution prefers them over the generic
        /// IEnumerable&lt;T&gt; versions.
        /// </summary>
        public static void SaveArrayAndDone(this IStreamWriter streamWriter, List<float> srcArray)
        {
            SaveArray<float>(streamWriter, srcArray, sizeof(float), true);
        }

        public static void SaveArray(this IStreamWriter streamWriter, List<float> srcArray)
        {
            SaveArray<float>(streamWriter, srcArray, sizeof(float), false);
        }

        public static void SaveArrayAndDone(this IStreamWriter streamWriter, List<double> srcArray)
        {
            SaveArray<double>(streamWriter, srcArray, sizeof(double), true);
        }

        public static void SaveArray(this IStreamWriter streamWriter, List<double> srcArray)
        {
            SaveArray<double>(streamWriter, srcArray, sizeof(double), false);
        }

        public static void SaveArrayAndDone(this IStreamWriter streamWriter, List<int> srcArray)
        {
            SaveArray<int>(streamWriter, srcArray, sizeof(Int32), true);
        }

        public static void SaveArray(this IStreamWriter streamWriter, List<int> srcArray)
        {
            SaveArray<int>(streamWriter, srcArray, sizeof(Int32), false);
        }

        public static void SaveArrayAndDone(this IStreamWriter streamWriter, List<long> srcArray)
        {
            SaveArray<long>(streamWriter, srcArray, sizeof(Int64), true);
        }

        public static void SaveArray(this IStreamWriter streamWriter, List<long> srcArray)
        {
            SaveArray<long>(streamWriter, srcArray, sizeof(Int64), false);
        }
        #endregion

        /// <summary>
        /// Reads length-prefixed strings from the start of values until the bytes run out or a
        /// string is incomplete. unConvertedBytes stays null when every byte was consumed,
        /// including for an empty array.
        /// </summary>
        public static List<string> ConvertToStringList(this byte[] values, out byte[] unConvertedBytes)
        {
            unConvertedBytes = null;

            MemoryStream memoryStream = new MemoryStream(values);
            BinaryReader binaryReader = new BinaryReader(memoryStream);
            List<string> returnList = new List<string>();

            // currentPos and remainingBytes track the end of the last fully read string.
            long totalLength = memoryStream.Length;
            long currentPos = memoryStream.Seek(0, SeekOrigin.Current);
            long remainingBytes = totalLength - currentPos;

            // For [3,'a','b','c',2]: "abc" is read, currentPos = 4 and remainingBytes = 1. The
            // next ReadString finds the length 2 but only 0 data bytes, throws, and the loop
            // breaks.
            while (remainingBytes > 0)
            {
                try
                {
                    returnList.Add(binaryReader.ReadString());

                    // Update tracking variables
                    currentPos = memoryStream.Seek(0, SeekOrigin.Current);
                    // Updated only after a successful read, so after a failed read currentPos
                    // still marks the start of the partial string, even though the stream itself
                    // may have advanced.
                    remainingBytes = totalLength - currentPos;
                }
                catch (Exception)
                {
                    // This means we've hit a point where there is not enough data in the array
                    // to interpret the string size. We can skip reading into overshoot data.
                    break;
                }
            }

            // If there are any values left over that can't be interpreted as string
            // Pass them back to the caller for handling.
            if (remainingBytes > 0)
            {
                // Returns every byte from the start of the incomplete string onward; in the
                // example above that is [2].
                unConvertedBytes = values.Where((eachByte, byteIndex) => byteIndex >= currentPos).ToArray();
            }

            return returnList;
        }

        #region fields;
        /// <summary>
        /// These public Type fields are the values TemplateType compares against; reassigning one
        /// changes which T is accepted.
        /// </summary>
        public static Type s_TypeByte = typeof(byte);
        public static Type s_TypeInt32 = typeof(int);
        public static Type s_TypeInt16 = typeof(short);
        public static Type s_TypeInt64 = typeof(long);
        public static Type s_TypeSingle = typeof(float);
        public static Type s_TypeDouble = typeof(double);
        public static Type s_TypeUInt32 = typeof(uint);
        public static Type s_TypeUInt16 = typeof(ushort);
        public static Type s_TypeUInt64 = typeof(ulong);
        public static Type s_TypeSByte = typeof(sbyte);
        public static Type s_TypeDecimal = typeof(decimal);
        public static Type s_TypeChar = typeof(char);
        public static Type s_TypeBoolean = typeof(bool);
        public static Type s_TypeString = typeof(string);

        // Sizes of the data types are used for Buffer Copy
        public static int s_TypeByteSize = sizeof(byte);
        /// <summary>
        /// Widths come from sizeof, for example 4 for Int32 and 8 for Int64.
        /// </summary>
        public static int s_TypeInt32Size = sizeof(Int32);
        public static int s_TypeInt16Size = sizeof(Int16);
        public static int s_TypeInt64Size = sizeof(Int64);
        public static int s_TypeSingleSize = sizeof(float);
        public static int s_TypeDoubleSize = sizeof(double);
        public static int s_TypeUInt32Size = sizeof(UInt32);
        public static int s_TypeUInt16Size = sizeof(UInt16);
        public static int s_TypeUInt64Size = sizeof(UInt64);
        public static int s_TypeSByteSize = sizeof(SByte);
        /// <summary>
        /// sizeof(decimal) is 16, the same as the four ints produced by decimal.GetBits in
        /// SaveArray.
        /// </summary>
        public static int s_TypeDecimalSize = sizeof(Decimal);
        /// <summary>
        /// char is 2 bytes, so each char is copied as two bytes in native order.
        /// </summary>
        public static int s_TypeCharSize = sizeof(char);
        public static int s_TypeBooleanSize = sizeof(Boolean);
        #endregion fields;
    }
}
