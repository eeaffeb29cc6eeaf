/*
 * Writes the binary container format that BinaryDataReader reads: a header string and version
 * number, followed by sections produced through SectionWriter. A CreateWriter or
 * CreateMemoryWriter call must come first; it opens or takes over a stream, layers a BinaryWriter
 * and a BinaryDataWriterSource over it, and writes the header when the target is new.
 * GetSectionWriter then hands out section writers that share the IWriter held here, and Done
 * flushes and closes everything. Appending to an existing file first reopens it with
 * BinaryDataReader to check that it parses.
 */
using System;
using System.CodeDom;
using System.IO;
using System.Linq;
using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    public class BinaryDataWriter : ErrorHandlingImp, IObjectWriter, IDisposable
    {
        /// <summary>
        /// BinaryDataReader.ValidateFile compares the file's leading string with this value and
        /// rejects any file that differs.
        /// </summary>
        public const string c_header = "Binary File";
        public const int c_version = 1;

        private BinaryWriter _binaryWriter;
        private Stream _stream;
        /// <summary>
        /// SetWriter can replace this; section writers from GetSectionWriter(section) then use the
        /// replacement, while Flush and Done still act on _binaryWriter and _stream.
        /// </summary>
        private IWriter _writer;

        private string _filePath = "";
        private string _header = c_header;
        /// <summary>
        /// Written right after the header string; the reader accepts versions 0 and 1.
        /// </summary>
        private int _version = c_version;

        public BinaryDataWriter()
        {
            _stream = null;
            _binaryWriter = null;
            _writer = null;
        }
        /// <summary>
        /// Writes the string with a length prefix and then the Int32, the order ValidateFile reads
        /// them back.
        /// </summary>
        internal virtual void AssignHeader()
        {
            _writer.Write(_header);
            _writer.Write(_version);
        }

        public int Flush()
        {
            _binaryWriter.Flush();
            return 0;
        }
        public string FilePath()
        {
            return _filePath;
        }

        public IWriter GetWriter()
        {
            return _writer;
        }

        public void SetWriter(ref IWriter writer)
        {
            _writer = writer;
        }

        /// <summary>
        /// Closing the BinaryWriter also closes its stream. Streams handed to CreateWriter are
        /// closed here as well, because this object takes them over.
        /// </summary>
        public int Done()
        {
            if (_binaryWriter != null)
            {
                _binaryWriter.Flush();
                _binaryWriter.Close();
                _binaryWriter = null;
            }
            if (_stream != null)
            {
                _stream.Close();
                _stream.Dispose();
                _stream = null;
            }
            _writer = null;
            return 0;
        }

        /// <summary>
        /// Opens the existing file completely, checking the header and scanning the sections, only
        /// to confirm that it reads, then closes it. On failure it returns the reader's error ID.
        /// </summary>
        private static int VerifyExistingFile(string filepath)
        {
            IComponentError errorOut;
            var reader = BinaryDataReader.CreateBinaryReader(filepath, out errorOut);
            if (reader == null)
                return errorOut.ErrorID;
            reader.Done();
            return 0;
        }

        private int CreateInternals(string filepath, bool fileExists)
        {
            // FileMode.Append creates a missing file and positions writes at its end, and
            // FileShare.Read lets a BinaryDataReader open the same file meanwhile. Append mode
            // refuses seeks before the original end, so any seeking back, such as a stream writer
            // patching its length, must stay within newly written data.
            _stream = new FileStream(filepath, FileMode.Append, FileAccess.Write, FileShare.Read);
            _binaryWriter = new BinaryWriter(_stream);
            _writer = new BinaryDataWriterSource(ref _binaryWriter);
            // An existing file already has a header at its start, so only a new file gets one.
            if (!fileExists)
                AssignHeader();
            _writer.Seek(0, System.IO.SeekOrigin.Current);
            _filePath = filepath;
            return LastError.ErrorID;
        }
        private void CloseFile()
        {
            if (_writer != null)
            {
                _writer.Close();
                _writer = null;
            }
            if (_stream != null)
            {
                _stream.Close();
                _stream = null;
            }
        }
        public int CreateWriter(string filepath, bool ignoreVerificiation)
        {
            try
            {
                // Releases any earlier target so one instance can be reused for another file.
                CloseFile();
                bool fileExists = (new FileInfo(filepath)).Exists;
                // An existing file must parse before anything is appended to it unless the caller
                // opts out; a damaged file fails here with the reader's error instead of being
                // extended.
                if ((fileExists) && (!ignoreVerificiation))
                {
                    var error = VerifyExistingFile(filepath);
                    if (error != 0)
                        return error;
                }
                return CreateInternals(filepath, fileExists);
            }
            catch (System.Exception e)
            {
                return SetLastError(ErrorCommon.UnexpectedError, e, false);
            }
        }

        public decimal CreateWriter(FileStream fileStream)
        {
            try
            {
                return CreateFileWriterInternals(fileStream);
            }
            catch (System.Exception e)
            {
                return SetLastError(ErrorCommon.UnexpectedError, e, false);
            }
        }

        public decimal CreateWriter(System.IO.Stream fileStream)
        {
            try
            {
                return CreateFileWriterInternals(fileStream);
            }
            catch (System.Exception e)
            {
                return SetLastError(ErrorCommon.UnexpectedError, e, false);
            }
        }


        /// <summary>
        /// Takes over the given stream and writes a header at its current position whether or not
        /// the stream already holds data.
        /// </summary>
        private int CreateFileWriterInternals(Stream fileStream)
        {
            _stream = fileStream;
            _binaryWriter = new BinaryWriter(_stream);
            _writer = new BinaryDataWriterSource(ref _binaryWriter);
            AssignHeader();
            _writer.Seek(0, System.IO.SeekOrigin.Current);
            return LastError.ErrorID;
        }

        public int CreateMemoryWriter()
        {
            try
            {
                return CreateMemoryWriterInternals();
            }
            catch (System.Exception e)
            {
                return SetLastError(ErrorCommon.UnexpectedError, e, false);
            }
        }

        /// <summary>
        /// In-memory target; its bytes can be reached through GetWriter().GetStream() until Done
        /// closes the stream.
        /// </summary>
        private int CreateMemoryWriterInternals()
        {
            _stream = new MemoryStream();
            _binaryWriter = new BinaryWriter(_stream);
            _writer = new BinaryDataWriterSource(ref _binaryWriter);
            AssignHeader();
            _writer.Seek(0, System.IO.SeekOrigin.Current);
            return LastError.ErrorID;
        }

        public int CreateWriter(string filepath)
        {
            return CreateWriter(filepath, false);
        }

        /// <summary>
        /// On failure the error from SectionWriter is stored as LastError and null is returned.
        /// </summary>
        public ISectionWriter GetSectionWriter(SectionObject section)
        {
            IComponentError error;
            var writer = SectionWriter.CreateSectionWriter(ref _writer, section, out error);
            if (writer != null)
                return writer;
            SetLastError(error);
            return null;
        }

        /// <summary>
        /// Works the same way, but targets the IWriter the caller passes and leaves this instance's
        /// writer as it is.
        /// </summary>
        public ISectionWriter GetSectionWriter(SectionObject section,ref IWriter writer)
        {
            IComponentError error;
            var retValue = SectionWriter.CreateSectionWriter(ref writer, section, out error);
            if (retValue != null)
                return retValue;
            SetLastError(error);
            return null;
        }

        public void Dispose()
        {
            Done();
        }
    }
}
