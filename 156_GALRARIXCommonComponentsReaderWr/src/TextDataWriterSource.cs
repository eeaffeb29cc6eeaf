/*
 * Adapts a StreamWriter to IWriter so the section and stream writers can emit text. Each Write
 * forwards to the StreamWriter's text overloads, and Seek works on the underlying stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    public class TextDataWriterSource : IWriter
    {
        readonly StreamWriter _writer;
        string _splitTag;

        public TextDataWriterSource(StreamWriter writerIn,
                                    string splitTag)
        {
            _splitTag = splitTag;
            _writer = writerIn;
           
            // AutoFlush pushes every write to the base stream, so positions read through Seek
            // match the text written so far.
            _writer.AutoFlush = true;
        }

        public void Write(byte[] bytearray, int offset, int count)
        {
            // string.Concat joins the bytes' decimal forms with nothing between them; for example,
            // bytes 1 and 23 become "123".
            IEnumerable<byte> values = bytearray.Skip(offset).Take(count);
            _writer.Write(string.Concat(values));
        }

        public void Write(short element)
        {
            _writer.Write(element);
        }

        [CLSCompliant(false)]
        public void Write(ushort element)
        {
            _writer.Write(element);
        }

        public void Write(int element)
        {
            _writer.Write(element);
        }

        public void Write(Int64 element)
        {
            _writer.Write(element);
        }

        [CLSCompliant(false)]
        public void Write(uint element)
        {
            _writer.Write(element);
        }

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

        public Int64 Seek(Int64 offset, SeekOrigin origin)
        {
            // The offset is passed through at full 64-bit width, so positions past 2 GB seek
            // correctly.
            return _writer.BaseStream.Seek(offset, origin);
        }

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
