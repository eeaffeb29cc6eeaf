using System;
using System.IO;
using GALRARIX.CommonComponents.Converters;
using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// This class reads an element from the reader. It supports the ErrorHandlingImp
    /// apis to support error handling. It also supports the IElement interface
    /// which supports retrieval of all the elements. This includes retrieving the
    /// name, the position at which this element is, the type of the data stored in the
    /// reader.
    /// </summary>
    public class ElementReader : ErrorHandlingImp, IElement
    {
        /// <summary>
        /// Since we provide a static function to get the ElementReader, we can
        /// share a lot of code between the old and new reader. The old reader
        /// would read and store all the elements in the file while the new 
        /// version would read them on the fly. Since we want to give the caller
        /// of the reader a choice of getting element indifferent of the version
        /// mechanism, we can wrap the different behaviours around the element reader.
        /// GetElement (of ser=ction reader) could end up getting an object from the
        /// disk which might not be present in the memory. In such a case the object
        /// could cache the value of that element. In such a scenario the backing store
        /// for the sectionreader needs to be changed.
        /// </summary>
        /// <param name="readerIn">the reader from where we want to get the value of hte element.</param>
        /// <param name="endPosition">the end position for the element.</param>
        /// <param name="error">out parameter representing if some error based situation occured.</param>
        /// <param name="version">version of the block that we are reading (used for writing streams).</param>
        /// <returns>a valid element reader object if something desired happens else null.</returns>
        public static ElementReader GetElementReader (ref IReader readerIn, long endPosition, out int error, int version)
        {
            // The element reads from the reader's current position and leaves it after the
            // element.
            ElementReader er = new ElementReader(ref readerIn, endPosition, version);
            // An initialization error gives null, and its details stay with the discarded reader.
            error = er.Initialize();
            if(error != 0)
                return null;
            // The element is returned with the reader positioned just after it.
            return er;
        }

        // Verion for this element. This is used for reading/writing stream data.
        private readonly int _version = 1;

       //hold this data in Object
        private object _elementValue;

        //derived classes for collection io
        private IStreamReader _streamReader;
        /// <summary>
        /// Set only for section elements; for other element types ReadSection returns null.
        /// </summary>
        private ISectionReader _sectionReader;

       //the reader to where the data is present.
        private IReader _reader;

        //stream members at this level
        private long _endPosition;

        /// <summary>
        /// The reader is shared, so reading an element moves the caller's position.
        /// </summary>
        private ElementReader(ref IReader readerIn, long endPosition, int version)
        {
            // The stream reader stays null unless the element is a stream.
            _streamReader = null;
            // The value stays null for stream and section elements.
            _elementValue = null;
            // The section reader stays null unless the element is a section.
            _sectionReader = null;
            // The name stays empty until a type is read.
            Name = "";
            // eStreamValue marks an element whose type has not been read yet, or was not
            // recognized.
            Type = DataTypes.TypeUnderfined;
            // The position is set only once the element has been read.
            Position =0;
            // The reader is kept for nested streams and sections.
            _reader = readerIn;
            // The end position limits where this element may begin.
            _endPosition = endPosition;
            // This version is passed on to nested sections and streams.
            _version = version;
        }

        //tries to initialize this object and saves the error parameters in lasterror
        private int Initialize()
        {
            // Any exception while reading is recorded as a corrupted file, not thrown to the
            // caller.
            try
            {
                // A nonzero result from ReadElement means the element could not be read.
                return ReadElement();
            }
            catch (Exception ex)
            {
                // The error comes back as a code, so callers only see null.
                return SetLastError(ErrorCommon.Corrupted_File, ex, false);
            } 
        }

        /// <summary>
        /// Returns -4 at the section end and -1 for an unknown or unreadable type, so callers can
        /// tell the end from damage.
        /// </summary>
        private int ReadElement()
        {
            // The start position is kept so that section and stream readers can re-read the type
            // marker.
            long pos = _reader.Seek(0, SeekOrigin.Current);
            // Reaching the end returns -4 without reading anything.
            if( pos >= _endPosition )
                return -4;

            //read the data type
            DataTypes type = (DataTypes)_reader.ReadInt();

            //depending on the data type read the data
            switch(type)
            {

                // Value elements are stored as type, then name, then value, and read in that
                // order.
                case DataTypes.TypeDouble :
                    Type = DataTypes.TypeDouble;
                    Name = _reader.ReadString();
                    SetValue(_reader.ReadDouble());
                    break;
                case DataTypes.TypeSingle:
                    Type = DataTypes.TypeSingle;
                    Name = _reader.ReadString();
                    SetValue(_reader.ReadSingle());
                    break;
                // A byte is stored as one raw byte after its name.
                case DataTypes.TypeByte :
                    Type = DataTypes.TypeByte;
                    Name = _reader.ReadString();
                    SetValue(_reader.ReadBytes(1)[0]);
                    break;
                case DataTypes.TypeShort :
                    Type = DataTypes.TypeShort;
                    Name = _reader.ReadString();
                    SetValue(_reader.ReadShort());
                    break;
                case DataTypes.TypeUShort :
                    Type = DataTypes.TypeUShort;
                    Name = _reader.ReadString();
                    SetValue(_reader.ReadUShort());
                    break;
                case DataTypes.TypeInt :
                    Type = DataTypes.TypeInt;
                    Name = _reader.ReadString();
                    SetValue(_reader.ReadInt());
                    break;
                case DataTypes.TypeUInt :
                    Type = DataTypes.TypeUInt;
                    Name = _reader.ReadString();
                    SetValue(_reader.ReadUInt());
                    break;
                case DataTypes.TypeInt64:
                        Type = DataTypes.TypeInt64;
                    Name = _reader.ReadString();
                    SetValue(_reader.ReadInt64());
                    break;
                case DataTypes.TypeString :
                    Type = DataTypes.TypeString;
                    Name = _reader.ReadString();
                    SetValue(_reader.ReadString());
                    break;
                // Streams and sections read their own header, including the type marker, so the
                // reader is moved back to the element start.
                case DataTypes.TypeStream:
                    // Since the section reader reads the name from the reader,
                    // we have to send the reader in front of the length.
                    Type = DataTypes.TypeStream;
                    // The reader moves back to the type marker, which the stream reader reads
                    // itself.
                    pos = _reader.Seek(pos, SeekOrigin.Begin);
                    // The stream reader needs the header from its start.
                    _streamReader = BinaryStreamReader.GetStreamReader(ref _reader, _version);
                    // A stream that fails to open is reported as unreadable.
                    if (null == _streamReader)
                        return -1;
                    // Skipping to the stream end lets the next element be read; ReadStream rewinds
                    // before use.
                    _streamReader.SeekToEnd();
                    // The stream's name is taken from its own header.
                    Name = _streamReader.GetName();
                    break;
                // The section is opened here, but its elements are not read until asked for.
                case DataTypes.TypeSection:
                    // We don't have to do this, but section reader gets the name of the
                    // section and asserts if it does not get it. To be safe, let's get it in front.
                    Type = DataTypes.TypeSection;
                    // The reader moves back to the type marker, which the section reader reads
                    // itself.
                    pos = _reader.Seek(pos, SeekOrigin.Begin);
                    // This version decides whether the nested section uses the version 0 layout.
                    _sectionReader = SectionReader.GetSectionReader(ref _reader, _version);
                    // A section that fails to open is reported as unreadable.
                    if (null == _sectionReader)
                        return -1;
                    // Skipping to the section end lets the next element be read.
                    _sectionReader.SeekToEnd();
                    // For a root section marker the name stays null.
                    Name = _sectionReader.GetSectionObject().SectionName;
                    break;
                // An unknown type stops reading here, so the rest of the section is not read.
                default :
                    // The type marks the element as unrecognized.
                    Type = DataTypes.TypeUnderfined;
                    // Any element after an unknown type cannot be read.
                    return -1;
            }
            // After reading, the end position becomes the element's end, not the section's.
            _endPosition = _reader.Seek(0, SeekOrigin.Current);
            // The position is the start of the type marker, for every element type.
            Position = pos;
            // Zero means the element was read.
            return 0;
        }

        /// <summary>
        /// All value types are kept boxed in one object.
        /// </summary>
        private void SetValue(object value)
        {
            // The value keeps its stored type and is converted only when read.
            _elementValue = value;
        }

        /// <summary>
        /// Since we have already stored the data as the value in the object (after reading),
        /// all that we have to do is convert it to the desired type (based on the function that 
        /// was called). The members (of the class) for the data are initliazed in the initliazse
        /// function, where a convertion is also done.
        /// </summary>
        /// <returns>a double value read from the stream of the reader.</returns>
        public double ReadDouble()
        {
            // Convert changes numeric types and parses strings; for a stream or section element
            // the value is null and this returns 0.
            return Convert.ToDouble (_elementValue);
        }

        /// <summary>
        /// Converting a large double to float loses precision rather than throwing.
        /// </summary>
        public float ReadSingle()
        {
            // Null gives 0 here.
            return Convert.ToSingle (_elementValue);
        }

        /// <summary>
        /// Convert rounds fractional values to even and throws OverflowException when they are out
        /// of range.
        /// </summary>
        public int ReadInt()
        {
            // Null gives 0 here.
            return Convert.ToInt32(_elementValue);
        }

        /// <summary>
        /// Null gives 0 here.
        /// </summary>
        public long ReadInt64()
        {
            // Values outside the long range throw OverflowException.
            return Convert.ToInt64 (_elementValue);
        }

        /// <summary>
        /// Values outside 0 to 255 throw OverflowException.
        /// </summary>
        public byte ReadByte()
        {
            // Null gives 0 here.
            return Convert.ToByte (_elementValue);
        }

        /// <summary>
        /// Null gives an empty string here.
        /// </summary>
        public string ReadString()
        {
            // Numbers are formatted with the current culture.
            return Convert.ToString (_elementValue);
        }

        /// <summary>
        /// Negative values throw OverflowException.
        /// </summary>
        public uint  ReadUInt()
        {
            // Null gives 0 here.
            return Convert.ToUInt32(_elementValue);
        }

        /// <summary>
        /// Values outside 0 to 65535 throw OverflowException.
        /// </summary>
        public ushort ReadUShort()
        {
            // Null gives 0 here.
            return Convert.ToUInt16(_elementValue);
        }

        /// <summary>
        /// This is an explicit implementation, so it is reached only through IElement.
        /// </summary>
        short IElement.ReadShort()
        {
            // Values outside the short range throw OverflowException.
            return Convert.ToInt16(_elementValue);
        }

        /// <summary>
        /// Returns the stream reader object for the reading
        /// </summary>
        public IStreamReader ReadStream ()
        {
            // Each call rewinds the same stream reader, so two callers share one position; on
            // elements that are not streams this throws.
            _streamReader.SeekToBegin();
            // The same stream reader is returned every time.
            return _streamReader;
        }

        /// <summary>
        /// Returns the section reader object
        /// </summary>
        public ISectionReader ReadSection()
        {
            // Returns null unless the element is a section.
            return _sectionReader;
        }

        /// <summary>
        /// name of resource
        /// </summary>
        public string Name
        {
            // The name is taken from the element header, or from the nested section or stream.
            get;
            set;
        }

        /// <summary>
        /// current file position 
        /// </summary>
        public long Position
        {
            // The position is where the element's type marker starts.
            get;
            set;
        }

        /// <summary>
        /// type of the data stored in the element
        /// </summary>
        public DataTypes Type
        {
            // eStreamValue means the element was never read or its type was not recognized.
            get;
            set;
        }

    }

}
