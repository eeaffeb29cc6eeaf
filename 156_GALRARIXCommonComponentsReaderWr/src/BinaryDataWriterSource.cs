/*
 * Adapts a BinaryWriter to the IWriter interface, so section and stream writers can write values
 * and move the underlying stream without knowing the concrete writer. Each member forwards
 * directly to the wrapped BinaryWriter or to its base stream.
 */
using System;
using System.IO;


namespace GALRARIX.CommonComponents.ReaderWriter
{
    public class BinaryDataWriterSource : GALRARIX.CommonComponents.ReaderWriter.IWriter
    {
        /// <summary>
        /// Holds the same BinaryWriter the caller created; the ref parameter only copies the
        /// reference.
        /// </summary>
        private readonly System.IO.BinaryWriter _writer = null;
        public BinaryDataWriterSource(ref BinaryWriter writerIn)
        {
            _writer = writerIn;

        }
        public void Write(byte[] bytearray,int offset, int count)
        {
            _writer.Write(bytearray, offset, count);
        }

        public void Write(Int16 element)
        {
            _writer.Write(element);
        }

        [System.CLSCompliant(false)]
        public void Write(UInt16 element)
        {
            _writer.Write(element);
        }

        public void Write(Int32 element)
        {
            _writer.Write(element);
        }

        public void Write(Int64 element)
        {
            _writer.Write(element);
        }

        [System.CLSCompliant(false)]
        public void Write(UInt32 element)
        {
            _writer.Write(element);
        }

        /// <summary>
        /// BinaryWriter writes a length prefix and then the string's bytes, the form that
        /// ReadString on the reading side expects.
        /// </summary>
        public void Write(string element)
        {
            _writer.Write(element);
        }

        public void Write(double element)
        {
            _writer.Write(element);
        }

        public void Write(float element)
        {
            _writer.Write(element);
        }
        /// <summary>
        /// Returns the new absolute position, which BinaryStreamWriter uses to remember where its
        /// length field must later be patched.
        /// </summary>
        public Int64 Seek(Int64 offset, System.IO.SeekOrigin origin)
        {
            Int64 retValue = _writer.BaseStream.Seek(offset, origin);
            return retValue;
        }

        /// <summary>
        /// Closing the BinaryWriter closes its base stream too.
        /// </summary>
        public void Close()
        {
            _writer.Close();
        }

        public Stream GetStream()
        {
            return _writer.BaseStream;
        }
	}
}
