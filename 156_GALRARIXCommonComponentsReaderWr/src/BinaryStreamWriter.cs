/*
 * Writes one framed block of data through a shared IWriter in the layout that BinaryStreamReader
 * reads: an Int32 marker, the name, an Int64 length, then the data. The length is unknown when the
 * frame starts, so Initialize writes a placeholder and remembers where it sits. The Write methods
 * then append data, and Done seeks back to overwrite the placeholder with the real byte count
 * before returning to the end. Done must follow the last Write of the frame, and the underlying
 * stream must allow seeking.
 */
namespace GALRARIX.CommonComponents.ReaderWriter
{
    using System;
    using System.CodeDom;
    using System.Collections.Generic;
    using GALRARIX.CommonComponents.ErrorHandling;

    public class BinaryStreamWriter : ErrorHandlingImp, IStreamWriter
    {
        private const int c_frameType = 4096;

        private readonly IWriter _writer;

        /// <summary>
        /// Placeholder for the length field; a frame whose Done is never called keeps this value.
        /// </summary>
        private const long c_lengthConst = Int64.MaxValue;
        private readonly string _streamName;

        /// <summary>
        /// Absolute position of the length field, which Done overwrites.
        /// </summary>
        private long _lengthPosition = 0;
        /// <summary>
        /// Position of the first data byte, so the stored length counts data only.
        /// </summary>
        private long _dataStarts;
        /// <summary>
        /// Writes the frame header at once and returns null, with the error code in error, if that
        /// fails.
        /// </summary>
        public static IStreamWriter GetStreamWriter(ref IWriter binarywriter, string name,out int error)
        {
            var retValue = new BinaryStreamWriter(ref binarywriter, name);
            error = retValue.Initialize();
            return error == 0 ? retValue : null;
        }
        private BinaryStreamWriter(ref IWriter binarywriter, string name)
        {
            _writer = binarywriter;
            _streamName = name;
            _dataStarts = 0;
        }
        private int Initialize()
        {
            try
            {
                _writer.Write(c_frameType);
                _writer.Write(_streamName);
                _lengthPosition = _writer.Seek(0, System.IO.SeekOrigin.Current);
                _writer.Write(BinaryStreamWriter.c_lengthConst);
                _dataStarts = _writer.Seek(0, System.IO.SeekOrigin.Current);
            }
            catch (System.Exception e)
            {
                return SetLastError(ErrorCommon.UnexpectedError, e, false);
            }
            return LastError.ErrorID;
        }
        public int Write(byte[] bytearray, int offset, int count)
        {
            try
            {
                _writer.Write(bytearray, offset, count);
            }
            catch (System.Exception e)
            {
                return SetLastError(ErrorCommon.UnexpectedError, e, false);
            }
            return LastError.ErrorID;
        }
        public int Write(int element)
        {
            try
            {
                _writer.Write(element);
            }
            catch (System.Exception e)
            {
                return SetLastError(ErrorCommon.UnexpectedError, e, false);
            }
            return LastError.ErrorID;
        }

        public int Write(long element)
        {
            try
            {
                _writer.Write(element);
            }
            catch (System.Exception e)
            {
                return SetLastError(ErrorCommon.UnexpectedError, e, false);
            }
            return LastError.ErrorID;
        }

        public int Write(string element)
        {
            try
            {
                _writer.Write(element);
            }
            catch (System.Exception e)
            {
                return SetLastError(ErrorCommon.UnexpectedError, e, false);
            }
            return LastError.ErrorID;
        }

        public int Write(float element)
        {
            try
            {
                _writer.Write(element);
            }
            catch (System.Exception e)
            {
                return SetLastError(ErrorCommon.UnexpectedError, e, false);
            }
            return LastError.ErrorID;
        }

        public int Write(double element)
        {
            try
            {
                _writer.Write(element);
            }
            catch (System.Exception e)
            {
                return SetLastError(ErrorCommon.UnexpectedError, e, false);
            }
            return LastError.ErrorID;
        }

        public int WriteStreamValues<T>(IEnumerable<T> values)
        {
            WriterHelper.SaveArray(this, values);
            return 0;
        }
        /// <summary>
        /// With the length field at 20, data starting at 28 and the current end at 68, the stored
        /// length is 40. The writer is then left at 68, so the next frame is appended after this
        /// one.
        /// </summary>
        public int Done()
        {
            long end = _writer.Seek(0, System.IO.SeekOrigin.Current);
            _writer.Seek(_lengthPosition, System.IO.SeekOrigin.Begin);
            long streamLength = end - _dataStarts;
            _writer.Write(streamLength);
            _writer.Seek(end, System.IO.SeekOrigin.Begin);
            return LastError.ErrorID;
        }



	}
}
