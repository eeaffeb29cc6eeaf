/*
 * Reads one framed block of data from a shared IReader. A frame starts with an Int32 marker of
 * 4096 and a length-prefixed name, followed by an Int64 that in this layout holds the data length.
 * Initialize parses that header and records where the data starts and ends. The typed ReadNext
 * methods then consume data while a byte counter keeps them inside the frame, and GetStreamValues
 * reads the whole data area into a typed list. GetStreamReader picks this layout or the version 0
 * layout and returns null if the frame header does not parse. Because the IReader is shared,
 * anything else that moves it changes where these reads land.
 */
namespace GALRARIX.CommonComponents.ReaderWriter
{
    using System;
    using System.CodeDom;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using GALRARIX.CommonComponents.Converters;
    using GALRARIX.CommonComponents.ErrorHandling;

    public class BinaryStreamReader : ErrorHandlingImp, IStreamReader
    {
        /// <summary>
        /// Frame marker; it must equal the value BinaryStreamWriter writes first.
        /// </summary>
        protected const int c_frameType = 4096;

        protected readonly IReader mReader;
        public string ReaderName { get; protected set; }

        /// <summary>
        /// mOriginalPosition and mEndPosition are absolute positions bounding the data.
        /// mOffsetFromBegin counts the bytes the ReadNext methods have consumed, from 0 up to
        /// Length, and does not follow the stream when something else moves it; SeekToBegin and
        /// SeekToEnd bring the two back in line.
        /// </summary>
        protected long mEndPosition;
        protected long mOriginalPosition = 0;
        protected long mOffsetFromBegin = 0;


        protected BinaryStreamReader(ref IReader reader)
        {
            mReader = reader;
            mOffsetFromBegin = 0;
            mEndPosition = 0;
        }
        public string GetName()
        {
            return ReaderName;
        }
        /// <summary>
        /// If the name ends at position 40 and the stored length is 12, the data spans 40 to 52, so
        /// mEndPosition is 52 and ReaderLength is 12.
        /// </summary>
        protected virtual int Initialize()
        {
            try
            {
                mReader.Seek(0, System.IO.SeekOrigin.Current);

                var indicator = mReader.ReadInt();
                if (indicator != c_frameType)
                    return SetLastError(ErrorCommon.InvalidFileData, false);

                ReaderName = mReader.ReadString();
                Length = mReader.ReadInt64();
                mOriginalPosition = mReader.Seek(0, System.IO.SeekOrigin.Current);
                mEndPosition = mOriginalPosition + Length;
                mOffsetFromBegin = 0;
                ReaderLength = mEndPosition - mOriginalPosition;
            }
            catch (System.Exception exception)
            {
                return SetLastError(ErrorCommon.UnexpectedError, exception, false);
            }
            return 0;
        }

        /// <summary>
        /// Version 0 gets the older frame layout, and every other version, including 1, uses this
        /// class.
        /// </summary>
        public static IStreamReader GetStreamReader(ref IReader reader, int version)
        {
            switch (version)
            {
                case 0:
                    var retvalv0 = new BinaryStreamReader_v0(ref reader);
                    return retvalv0.Initialize() == 0 ? retvalv0 : null;
            }
            var retval = new BinaryStreamReader(ref reader);
            return retval.Initialize() == 0 ? retval : null;

        }
        public long Length { get; set; }
        public long ReaderLength { get; set; }

        /// <summary>
        /// This is the bounds pattern of the fixed-size ReadNext methods. When the counter already
        /// equals Length, the frame is used up (EmtpyStream). Otherwise the counter is advanced
        /// first, and if it would pass Length it is rolled back and InvalidFileData is reported
        /// without reading. With Length 10 and offset 8, an Int32 would reach 12, so the read fails
        /// and the offset stays 8; a later two-byte read still succeeds.
        /// </summary>
        public int ReadNextInt(out int error)
        {
            try
            {
                if (mOffsetFromBegin == Length)
                {
                    SetLastError(ErrorCommon.EmtpyStream, false);
                    error = GetLastError();
                    return 0;
                }
                mOffsetFromBegin += sizeof(int);
                if (mOffsetFromBegin > Length)
                {
                    mOffsetFromBegin -= sizeof(int);
                    SetLastError(ErrorCommon.InvalidFileData, false);
                    error = GetLastError();
                    return 0;
                }
                error = 0;
                return mReader.ReadInt();
            }
            catch (Exception)
            {
                error = -1;
                return SetLastError(ErrorCommon.InvalidFileData, false);
            }
        }
        public long ReadNextInt64(out int error)
        {
            try
            {
                if (mOffsetFromBegin == Length)
                {
                    SetLastError(ErrorCommon.EmtpyStream, false);
                    error = GetLastError();
                    return 0;
                }
                mOffsetFromBegin += sizeof(long);
                if (mOffsetFromBegin > Length)
                {
                    mOffsetFromBegin -= sizeof(long);
                    SetLastError(ErrorCommon.InvalidFileData, false);
                    error = GetLastError();
                    return 0;
                }
                error = 0;
                return mReader.ReadInt64();
            }
            catch (Exception)
            {
                error = -1;
                return SetLastError(ErrorCommon.InvalidFileData, false);
            }

        }

        public double ReadNextDouble(out int error)
        {
            try
            {
                if (mOffsetFromBegin == Length)
                {
                    SetLastError(ErrorCommon.EmtpyStream, false);
                    error = GetLastError();
                    return 0;
                }
                mOffsetFromBegin += sizeof(double);
                if (mOffsetFromBegin > Length)
                {
                    mOffsetFromBegin -= sizeof(double);
                    SetLastError(ErrorCommon.InvalidFileData, false);
                    error = GetLastError();
                    return 0;
                }
                error = 0;
                return mReader.ReadDouble();
            }
            catch (Exception exception)
            {
                error = -1;
                return SetLastError(ErrorCommon.InvalidFileData, exception,false);
            }

        }
        public float ReadNextSingle(out int error)
        {
            try
            {
                if (mOffsetFromBegin == Length)
                {
                    SetLastError(ErrorCommon.EmtpyStream, false);
                    error = GetLastError();
                    return 0;
                }
                mOffsetFromBegin += sizeof(float);
                if (mOffsetFromBegin > Length)
                {
                    mOffsetFromBegin -= sizeof(float);
                    SetLastError(ErrorCommon.InvalidFileData, false);
                    error = GetLastError();
                    return 0;
                }
                error = 0;
                return mReader.ReadSingle();
            }
            catch (Exception exception)
            {
                error = -1;
                return SetLastError(ErrorCommon.InvalidFileData, exception, false);
            }
        }
        /// <summary>
        /// Strings have no fixed size, so this method checks real stream positions instead of the
        /// counter. It refuses to start at or beyond mEndPosition, reads the string, and if the
        /// string ran past the end it jumps to the frame end and marks the whole frame as consumed.
        /// </summary>
        public string ReadNextString(out int error)
        {
            try
            {
                var beginPosition = mReader.Seek(0, System.IO.SeekOrigin.Current);
                if (beginPosition >= mEndPosition)
                {
                    SetLastError(ErrorCommon.EmtpyStream, false);
                    error = GetLastError();
                    return null;
                }
                var returnValue = mReader.ReadString();
                var endPosition = mReader.Seek(0, System.IO.SeekOrigin.Current);
                if (mReader.Seek(0, System.IO.SeekOrigin.Current) > mEndPosition)
                {
                    mOffsetFromBegin = Length;
                    mReader.Seek(mEndPosition, System.IO.SeekOrigin.Begin);
                    SetLastError(ErrorCommon.InvalidFileData, false);
                    error = GetLastError();
                    return null;
                }
                // Advances the counter by the bytes the string actually took, length prefix
                // included.
                mOffsetFromBegin += (endPosition - beginPosition);

                error = 0;
                return returnValue;
            }
            catch (Exception exception)
            {
                error = -1;
                SetLastError(ErrorCommon.InvalidFileData, exception, false);
                return null;
            }
        }
        /// <summary>
        /// Checks count bytes against Length in the same way as the fixed-size reads.
        /// </summary>
        public byte[] ReadNextBytes(int count, out int error)
        {
            try
            {
                if (mOffsetFromBegin == Length)
                {
                    SetLastError(ErrorCommon.EmtpyStream, false);
                    error = GetLastError();
                    return null;
                }
                mOffsetFromBegin += sizeof(Byte) * count;
                if (mOffsetFromBegin > Length)
                {
                    mOffsetFromBegin -= sizeof(Byte) * count;
                    SetLastError(ErrorCommon.InvalidFileData, false);
                    error = GetLastError();
                    return null;
                }
                error = 0;
                return mReader.ReadBytes(count);
            }
            catch (Exception exception)
            {
                error = -1;
                SetLastError(ErrorCommon.InvalidFileData, exception, false);
                return null;
            }
        }
        /// <summary>
        /// Rewinds to the data start and converts the whole data area into a list of T, reading in
        /// chunks no larger than MaxBytesToRead&lt;T&gt;. For strings, the bytes of an incomplete
        /// entry at the end of a chunk are put in front of the next chunk. A T other than string,
        /// int, long, float, double, byte or bool still reads the bytes but adds nothing, and with
        /// Length 0 the list is empty.
        /// </summary>
        public IEnumerable<T> GetStreamValues<T>()
        {
            SeekToBegin();
            var theListOut = new List<T>();
            var offset = 0;
            byte[] returnValue;
            byte[] remainingBytes = null;

            while (offset < Length)
            {
                // For 96 bytes of doubles, the limit is far above 96, so a single 96-byte chunk is
                // read and becomes 12 values.
                int maxBytesToRead = (int)Math.Min(Length - offset, MaxBytesToRead<T>());
                int error;
                returnValue = ReadNextBytes(maxBytesToRead, out error);
                if (remainingBytes != null)
                {
                    returnValue = remainingBytes.Concat(returnValue).ToArray();
                }
                if (typeof(T) == typeof(string))
                {
                    var listint = WriterHelper.ConvertToStringList(returnValue, out remainingBytes);
                    theListOut.AddRange(listint.Cast<T>());
                }
                else if (typeof(T) == typeof(int))
                {
                    var listint = ByteArrayConverter.ConvertToInt32List(returnValue);
                    theListOut.AddRange(listint.Cast<T>());
                }
                else if (typeof(T) == typeof(long))
                {
                    var listint = ByteArrayConverter.ConvertToInt64List(returnValue);
                    theListOut.AddRange(listint.Cast<T>());
                }
                else if (typeof(T) == typeof(float))
                {
                    var listint = ByteArrayConverter.ConvertToSingletList(returnValue);
                    theListOut.AddRange(listint.Cast<T>());
                }
                else if (typeof(T) == typeof(double))
                {
                    var listint = ByteArrayConverter.ConvertToDoubleList(returnValue);
                    theListOut.AddRange(listint.Cast<T>());
                }
                else if (typeof(T) == typeof(byte))
                {
                    theListOut.AddRange(returnValue.Cast<T>());
                }
                else if (typeof(T) == typeof(bool))
                {
                    var listbool = ByteArrayConverter.ConvertToBoolList(returnValue);
                    theListOut.AddRange(listbool.Cast<T>());
                }
                offset += maxBytesToRead;
            }
            return theListOut;
        }

        /// <summary>
        /// For fixed-size types, the limit is the largest multiple of the element size not above
        /// Int32.MaxValue, so no value is split across chunks. For an 8-byte double, 2147483647 / 8
        /// = 268435455 elements, giving a limit of 2147483640 bytes. Strings vary in size, hence
        /// the plain Int32.MaxValue and the carry-over in GetStreamValues.
        /// </summary>
        private static int MaxBytesToRead<T>()
        {
            int maxBytesToRead;
            if (typeof(T) == typeof(string))
            {
                maxBytesToRead = Int32.MaxValue;
            }
            else
            {
                var sizeOfT = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
                var elementsToCapacity = (Int32.MaxValue) / sizeOfT;
                maxBytesToRead = elementsToCapacity * sizeOfT;
            }
            return maxBytesToRead;
        }

        /// <summary>
        /// Skips any unread data and returns the absolute position just past the frame's data.
        /// </summary>
        public long SeekToEnd()
        {
            mOffsetFromBegin = Length;
            return mReader.Seek(mEndPosition, System.IO.SeekOrigin.Begin);
        }

        /// <summary>
        /// Returns to the first data byte and resets the counter, so the ReadNext methods can read
        /// the frame again.
        /// </summary>
        public long SeekToBegin()
        {
            mOffsetFromBegin = 0;
            return mReader.Seek(mOriginalPosition, System.IO.SeekOrigin.Begin);
        }

    }
}
