using System;
using System.IO;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// This class implements the IWriter interface and stores the content in the 
    /// memory. Typically when updating an already stored data or if we are appending to the
    /// document, we read from File and store in the memory and then at the end of operation
    /// store it in the file.
    /// </summary>
    public class MemoryWriter : GALRARIX.CommonComponents.ErrorHandling.ErrorHandlingImp, IWriter
    {
        /// <summary>
        /// Held as a backing store; buffered bytes are appended to it on Close.
        /// </summary>
        private readonly IWriter _writerIn;			//backing store
        /// <summary>
        /// All writes land here first, so nothing reaches the backing store until Close.
        /// </summary>
        private readonly MemoryStream _memorywriter;	//where all writes take place
        /// <summary>
        /// BinaryWriter writes its values in little-endian form.
        /// </summary>
        private readonly BinaryWriter _writer;			//binary writer used to write binary data
        /// <summary>
        /// This is the backing store position at which the buffered bytes begin; positions below it
        /// belong to the backing store.
        /// </summary>
        private long _offset ;

        /// <summary>
        /// The only constructor, this just takes a storage object and
        /// intializes the internal members accordingly. All members
        /// are default initialized except for the _offset member which
        /// is set to the current position of the storage stream.
        /// </summary>
        /// <param name="writerIn">the storage stream, where the writes will end up.</param>
        public MemoryWriter(ref IWriter writerIn)
        {
            // With no backing store the offset stays 0, so buffer positions are also absolute
            // positions.
            _offset = 0;
            _memorywriter = new MemoryStream();
            _writer = new BinaryWriter(_memorywriter);
            _writerIn = writerIn;
            // The backing store may be null; Seek and GetStream do not check for it.
            if (null != _writerIn)
            {
                // The buffer is placed at the backing store's current position, for example 100,
                // so buffer byte 0 stands for absolute position 100.
                _offset = _writerIn.Seek(0, SeekOrigin.Current);
            }
        }
	


        /// <summary>
        /// Writes the given data to the memory stream.
        /// </summary>
        /// <param name="bytearray">where the bytes are present.</param>
        /// <param name="offset">offset within the bytearray where the writing should start.</param>
        /// <param name="count">the number of bytes to be written.</param>
        public void Write(byte[] bytearray, int offset, int count)
        {
            // Writes go only to the buffer, at its current position, and may overwrite bytes
            // already buffered.
            _writer.Write(bytearray,offset,count);
        }

        /// <summary>
        /// Writes go only to the buffer, like the other Write overloads.
        /// </summary>
        public void Write(short element)
        {
            // A short takes two bytes in the buffer.
            _writer.Write(element);
        }

        /// <summary>
        /// writes an unsigned short to the memory stream
        /// </summary>
        [CLSCompliant(false)]
        public void Write(ushort element)
        {
            // An unsigned short takes two bytes in the buffer.
            _writer.Write(element);
        }

        /// <summary>
        /// Writes go only to the buffer.
        /// </summary>
        public void Write(int element)
        {
            // An int takes four bytes in the buffer.
            _writer.Write(element);
        }

        /// <summary>
        /// Writes go only to the buffer.
        /// </summary>
        public void Write(long element)
        {
            // A long takes eight bytes in the buffer.
            _writer.Write(element);
        }

        /// <summary>
        /// writes an unsigned int to the memory stream
        /// </summary>
        [CLSCompliant(false)]
        public void Write(uint element)
        {
            // An unsigned int takes four bytes in the buffer.
            _writer.Write(element);
        }

        /// <summary>
        /// Writes go only to the buffer.
        /// </summary>
        public void Write (String element)
        {
            // BinaryWriter puts a length prefix in front of the string's bytes.
            _writer.Write(element);
        }

        /// <summary>
        /// Writes go only to the buffer.
        /// </summary>
        public void Write (double element)
        {
            // A double takes eight bytes in the buffer.
            _writer.Write(element);
        }

        /// <summary>
        /// Writes go only to the buffer.
        /// </summary>
        public void Write (float element)
        {
            // A float takes four bytes in the buffer.
            _writer.Write(element);
        }

        /// <summary>
        /// Positions below _offset go to the backing store and the buffer is rewound; positions at
        /// or above it map into the buffer, and the result is always an absolute position.
        /// </summary>
        public long Seek (long offset, SeekOrigin origin)
        {
            // This position is read but not used by any of the cases below.
            long position = _writer.Seek(0,SeekOrigin.Current);

            // The backing store's position is saved so that measuring its end can be undone.
            long preoffset = _writerIn.Seek(0,SeekOrigin.Current);
            // _offset is reset to the backing store's end on each seek, so the buffer is taken to
            // start right after the backing store's last byte.
            _offset = _writerIn.Seek(0, SeekOrigin.End);
            // Restores the backing store's position, because measuring its end moved it.
            _writerIn.Seek(preoffset, SeekOrigin.Begin);

            // This length is read but not used by any of the cases below.
            long length = _writer.BaseStream.Length;
            switch (origin)
            {
               // The end is the end of buffer plus backing store, so an offset of -4 over a
               // 10-byte buffer reaches buffer byte 6.
               case SeekOrigin.End:

                    _writerIn.Seek(0,SeekOrigin.End);
   

                //now find this end of the physical file, size of the file.
                    long len = _writer.Seek(0,SeekOrigin.End);
                    // tempposition is the absolute target: buffer start plus buffer length plus
                    // offset.
                    long tempposition = _offset + len + offset;

                    // A target before the buffer start is handed to the backing store.
                    if (tempposition < _offset)
                    {
                        // The buffer is rewound whenever a seek lands in the backing store.
                        _writer.Seek(0,SeekOrigin.Begin);
                        return _writerIn.Seek(tempposition, SeekOrigin.Begin);
                    }
                    // The buffer's own seek returns a position relative to the buffer, so _offset
                    // is added to make it absolute.
                    long curPos = _writer.BaseStream.Seek (offset, SeekOrigin.End);
                    // The return value is absolute: _offset plus the buffer position.
                    return _offset+curPos;

                // An absolute position such as 130 with _offset 100 becomes buffer position 30.
                case SeekOrigin.Begin:
                
                    // The buffer is taken to start at _offset, so positions are shifted down by
                    // it.
                    long tempoffset = offset - _offset;
                    if (tempoffset < 0)
                    {
                        // The buffer is rewound when the seek lands in the backing store.
                        _writer.Seek(0,SeekOrigin.Begin);
                        // Positions below _offset are taken from the backing store, since the
                        // buffer holds none of them.
                        return _writerIn.Seek(offset, SeekOrigin.Begin);
                    }
                    else
                    {

                        // Seeking past the buffer's end is allowed, and later writes fill the gap
                        // with zeros.
                        long retout = _writer.BaseStream.Seek(tempoffset, SeekOrigin.Begin);
                        // The backing store is left at its end, where Close appends the buffer.
                        _writerIn.Seek(0,SeekOrigin.End);
                        // The buffer position is converted back to an absolute position.
                        return retout+ _offset;
                    }

                // The current position is taken from the backing store, not from the buffer.
                case SeekOrigin.Current:
                    // The backing store was left at its end by earlier seeks, so after those seeks
                    // this reads as _offset.
                    long currentposition = _writerIn.Seek(0, SeekOrigin.Current);
                    // A backing store position before the buffer start rewinds the buffer.
                    if ( currentposition < _offset)    
                        _writer.Seek(0,SeekOrigin.Begin);

                    // The target is the backing store position plus the relative offset.
                    long tempputCurrent = currentposition + offset;

                    //If the offset crosses teh current memory stream , its fair to go
                    //ahead in the backing store.
                    if (tempputCurrent < _offset)
                    {
                        // The buffer is rewound when the seek lands in the backing store.
                        _writer.Seek(0,SeekOrigin.Begin);
                       // The target is already absolute, so it is passed with SeekOrigin.Begin.
                       return _writerIn.Seek(tempputCurrent, SeekOrigin.Begin);
                    }

                    // The backing store is parked at its end so Close appends after its last byte.
                    _writerIn.Seek(0,SeekOrigin.End);
                    // The absolute target is shifted down by _offset to give a buffer-relative
                    // distance.
                    long res = tempputCurrent - _offset;
                    // The distance is applied relative to the buffer's own current position.
                    long outstream = _writer.BaseStream.Seek(res, SeekOrigin.Current);

                    // The buffer position is converted back to an absolute position.
                    return outstream + _offset;

                // An unknown origin moves nothing.
                default:
                    // This returns 0, which callers cannot tell apart from a real seek to the
                    // start.
                    return 0;
            }
        }

        /// <summary>
        /// Close is the only place buffered bytes reach the backing store; without it they are
        /// lost.
        /// </summary>
        public void Close()
        {
           //get the output stream in right position
            if (null != _writerIn)
            {
                _writerIn.Seek(_offset, SeekOrigin.Begin);
                _memorywriter.WriteTo(_writerIn.GetStream());
            }
            // Closing the BinaryWriter also closes the memory stream, so this writer cannot be
            // used after Close.
            _writer.Close();

        }

        /// <summary>
        /// This returns the backing store's stream, not the buffer, and needs a backing store.
        /// </summary>
        public Stream GetStream()
        {
            // With no backing store this throws NullReferenceException.
            return _writerIn.GetStream();
        }
    }
}
