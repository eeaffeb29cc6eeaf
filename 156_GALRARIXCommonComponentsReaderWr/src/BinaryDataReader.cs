/*
 * Opens a binary file or stream whose header matches BinaryDataWriter's, checks the format
 * version, then walks the rest of the stream once to build an index of section names and their
 * start positions. The static CreateBinaryReader factories construct the instance, run
 * CreateReader and return either the reader or the error it recorded. After that, sections are
 * fetched either by name, using a per-name cursor, or by position, using a separate first/next
 * cursor. Both ways move the one shared underlying reader before a section reader is created. Done
 * and Dispose close that reader, and no section can be read afterwards.
 */
using System;
using System.CodeDom;
using System.IO;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.DataElements;
using GALRARIX.CommonComponents.Logging;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    public class BinaryDataReader : ErrorHandlingImp, IObjectReader, IDisposable
    {
        private static readonly ISoftwareLog s_log = LoggerFactory.Logger;

        /// <summary>
        /// The factories read this before they construct an instance, because the constructor
        /// resets it to false, so a value set here only affects the next factory call.
        /// </summary>
        public static bool SetThrowException { get; set; }


        /// <summary>
        /// Holds one entry per section in file order, each pairing the section name with its
        /// absolute start position, and is filled by Initialize. GetSectionReader relies on several
        /// entries possibly sharing a name.
        /// </summary>
        private readonly Array2D _sectionsLookup;
        private DataReader _reader = null;
        /// <summary>
        /// Holds the same object as _reader, kept as an IReader variable so it can be passed by ref
        /// to SectionReader.
        /// </summary>
        private IReader _ireader = null;
        private string _currentSectionName = "";
        private int _currentSectionIndex = 0;

        /// <summary>
        /// Positional cursor for GetFirstSectionReader and GetNextSectionReader, kept apart from
        /// the named cursor above.
        /// </summary>
        private int _currentUnnamedSectionIndex = 0;

        /// <summary>
        /// Stream position just after the header, or the caller's starting position when validation
        /// is skipped, where section scanning begins.
        /// </summary>
        private long _initialPosition = 0;

        /// <summary>
        /// Defaults to 1, so a stream opened without validation is parsed with the version 1
        /// section format; ValidateFile overwrites it with the value read from the file.
        /// </summary>
        private int _version = 1;
        public BinaryDataReader()
        {
            _currentUnnamedSectionIndex = 0;
            _currentSectionIndex = 0;
            _sectionsLookup = new Array2D();
            _initialPosition = 0;
            SetThrowException = false;
        }

        public static IObjectReader CreateBinaryReader(string filepath, out IComponentError errorOut)
        {
            try
            {
                errorOut = null;
                // Captured before construction because the constructor sets SetThrowException back
                // to false.
                var throwException = SetThrowException;
                var objectReader = new BinaryDataReader();
                objectReader.IsThrowException = throwException;
                var error = objectReader.CreateReader(filepath);
                // Any non-zero result means opening failed; the instance's LastError carries the
                // details, and the instance is dropped.
                if (error != 0)
                {
                    errorOut = objectReader.LastError;
                    return null;
                }
                return objectReader;
            }
            catch (System.Exception exception)
            {
                // Exceptions are logged at debug level and turned into an UnexpectedError in
                // errorOut, so this method reports failure as null plus an error rather than by
                // throwing.
                s_log?.Debug("CreateBinaryReader :" + exception.Message);
                errorOut = new ComponentError(ErrorCommon.UnexpectedError, exception);
                return null;
            }
        }


        /// <summary>
        /// Unlike the path overload, header validation is optional here; with validateStream false
        /// the stream must already sit at the first section and is parsed as version 1.
        /// </summary>
        public static IObjectReader CreateBinaryReader(Stream fileStream, out IComponentError errorOut, bool validateStream)
        {
            try
            {
                var throwException = SetThrowException;
                var objectReader = new BinaryDataReader();
                objectReader.IsThrowException = throwException;
                var error = objectReader.CreateReader(fileStream, validateStream);
                if (error != 0)
                {
                    errorOut = objectReader.LastError;
                    return null;
                }
                errorOut = null;
                return objectReader;
            }
            catch (System.Exception exception)
            {
                s_log?.Debug("CreateBinaryReader :" + exception.Message);
                errorOut = new ComponentError(ErrorCommon.UnexpectedError, exception);
                return null;
            }
        }

        /// <summary>
        /// Order matters: ValidateFile must consume the header before Initialize records the
        /// current position as the start of the first section. On a later failure, Done closes the
        /// DataReader, which as a BinaryReader also closes the caller's stream.
        /// </summary>
        private int CreateReader(Stream stream, bool validateStream)
        {
            try
            {
                IComponentError errorOut;
                _reader = DataReader.GetDataReader(stream, out errorOut);
                _ireader = _reader;
                if (_reader == null)
                    return SetLastError(errorOut);
                if (validateStream)
                {
                    if (ValidateFile() != 0)
                    {
                        Done();
                        return GetLastError();
                    }
                }

                if (Initialize() != 0)
                {
                    Done();
                    return GetLastError();
                }
            }
            catch (System.Exception e)
            {
                return SetLastError(ErrorCommon.UnexpectedError, e, false);
            }
            // On success this returns LastError.ErrorID, which the factories compare with 0.
            return LastError.ErrorID;
        }

        /// <summary>
        /// Accepts format versions 0 and 1. The accepted value is kept in _version and passed to
        /// SectionReader.GetSectionReader.
        /// </summary>
        static bool IsVersionSupported(int value)
        {
            switch(value)
            {
                case 0:
                    return true;
                case 1:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Closing the BinaryReader also closes the file or caller-supplied stream beneath it. The
        /// fields are nulled, so later calls do nothing.
        /// </summary>
        public int Done()
        {
            if (_reader != null)
                _reader.Close();
            _reader = null;
            _ireader = null;
            return 0;
        }
        /// <summary>
        /// The path variant always validates the header.
        /// </summary>
        private int CreateReader(string filepath)
        {
            try
            {
                IComponentError errorOut;
                _reader = DataReader.GetDataReader(filepath, out errorOut);
                _ireader = _reader;
                if (_reader == null)
                    return SetLastError(errorOut);

                if (ValidateFile() != 0)
                {
                    Done();
                    return GetLastError();
                }

                if (Initialize() != 0)
                {
                    Done();
                    return GetLastError();
                }
            }
            catch (System.Exception e)
            {
                return SetLastError(ErrorCommon.UnexpectedError, e, false);
            }
            return LastError.ErrorID;
        }

        /// <summary>
        /// Builds the section index in one pass: remember where scanning starts, find the stream
        /// length by seeking to the end, seek back, then repeatedly parse a section header, record
        /// its name with its start position and jump past it with SeekToEnd. For sections starting
        /// at 20 and 64 in a 100-byte stream, the lookup gets (first name, 20) and (second name,
        /// 64), and the loop stops when SeekToEnd returns 100.
        /// </summary>
        private int Initialize()
        {
            _sectionsLookup.Clear();
            try
            {
                // Seek(0, Current) returns the current position without moving.
                _initialPosition = _reader.BaseStream.Seek(0, SeekOrigin.Current);
                long originalPosition = _initialPosition;
                long streamLength = _reader.BaseStream.Seek(0, System.IO.SeekOrigin.End);

                _reader.BaseStream.Seek(_initialPosition, System.IO.SeekOrigin.Begin);

                var sectionReader = SectionReader.GetSectionReader(ref _ireader, _version);
                // If nothing follows the header, the loop never runs and the reader opens with an
                // empty index.
                while (originalPosition != streamLength)
                {
                    // A null reader or section object means the bytes at this position are not a
                    // valid section, and the whole open fails.
                    if (sectionReader == null)
                        return SetLastError(ErrorCommon.InvalidFileData, false);
                    var sectionObject = sectionReader.GetSectionObject();
                    if (sectionObject == null)
                        return SetLastError(ErrorCommon.InvalidFileData, false);

                    _sectionsLookup.Add(sectionObject.SectionName, originalPosition);
                    originalPosition = sectionReader.SeekToEnd();
                    // No section reader is created at the exact end, where nothing is left to
                    // parse.
                    if (originalPosition !=streamLength)
                        sectionReader = SectionReader.GetSectionReader(ref _ireader, _version);
                }
                return 0;
            }
            catch (System.Exception e)
            {
                return SetLastError(ErrorCommon.UnexpectedError, e, false);
            }
        }
        /// <summary>
        /// Reads a length-prefixed string and then an Int32, the order
        /// BinaryDataWriter.AssignHeader writes them, and leaves the reader just after the header.
        /// The method is virtual, so a subclass may replace the check.
        /// </summary>
        internal virtual int ValidateFile()
        {
            string header = _reader.ReadString();
            if (header.CompareTo(BinaryDataWriter.c_header) != 0)
                return SetLastError(ErrorCommon.InvalidFileData, false);
            else
            {
                _version = _reader.ReadInt32();
                if (!IsVersionSupported(_version))
                    return SetLastError(ErrorCommon.InvalidFileData, false);
                else
                    return LastError.ErrorID;
            }
        }
        /// <summary>
        /// Index 2 with Count 3 passes, because 3 &gt;= 3, while index 3 returns null. On success
        /// the shared reader is moved to the recorded start and that section's header is parsed
        /// there, so the new reader and any earlier one share a single stream position.
        /// </summary>
        private ISectionReader GetSectionReaderByIndex(int index)
        {
            if (_sectionsLookup.Count >= index + 1)
            {
                _reader.BaseStream.Seek((long)_sectionsLookup.GetAtSecond(index), SeekOrigin.Begin);
                return SectionReader.GetSectionReader(ref _ireader, _version);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Once all matches are used, the index stays at Count, so further calls with the same name
        /// return null. Asking for another name and then this one again restarts from the first
        /// match. CompareTo compares names culture-sensitively.
        /// </summary>
        public ISectionReader GetSectionReader(string sectionName)
        {
            if (_currentSectionName.CompareTo(sectionName) != 0)
            {
                _currentSectionName = sectionName;
                _currentSectionIndex = 0;
            }

            for (; _currentSectionIndex < _sectionsLookup.Count;_currentSectionIndex++)
            {
                // The index moves past the match, so a repeat call with the same name
                // continues with the next section of that name.
                if (sectionName.CompareTo(_sectionsLookup.GetAtFirst(_currentSectionIndex)) == 0)
                {
                    var matchIndex = _currentSectionIndex++;
                    return GetSectionReaderByIndex(matchIndex);
                }
            }
            return null;
        }

        public ISectionReader GetFirstSectionReader()
        {
            _currentUnnamedSectionIndex = 0;
            return GetSectionReaderByIndex(_currentUnnamedSectionIndex);
        }

        /// <summary>
        /// Past the last section this returns null but still increments the cursor on every further
        /// call.
        /// </summary>
        public ISectionReader GetNextSectionReader()
        {
            _currentUnnamedSectionIndex++;
            return GetSectionReaderByIndex(_currentUnnamedSectionIndex);
        }

        public void Dispose()
        {
            Done();
        }
    }
}
