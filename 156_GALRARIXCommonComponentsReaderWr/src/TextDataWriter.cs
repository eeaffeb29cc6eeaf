/*
 * Manages a text output file. CreateWriter opens the path for appending and wraps the StreamWriter
 * in a TextDataWriterSource. For a new file, and only when requested, it also writes a "Text File"
 * header with a version line. Section writers obtained afterwards write onto that same wrapper
 * with the configured split tag, heading suppression and value separator. Done or Dispose closes
 * everything.
 */
using System;
using System.IO;

namespace GALRARIX.CommonComponents.ReaderWriter
{
	public class TextDataWriter : GALRARIX.CommonComponents.ErrorHandling.ErrorHandlingImp, IObjectWriter, IDisposable
	{
		StreamWriter _stream = null;
		IWriter _writer = null;
        private readonly string _splitTag;
		private readonly bool _includeHeader;
        private readonly bool _suppressHeading;
        string _filePath = "";
        
        /// <summary>
        /// Chains to the full constructor with exception throwing turned on.
        /// </summary>
        public TextDataWriter(string splitTag,
                              bool includeHeader,
                              bool suppressHeading,
			                  string valuesSplitTag) :
            this(splitTag, 
			     includeHeader,
			     suppressHeading,
			     true,
			     valuesSplitTag)
        {
            IsThrowException = true;
        }

		public TextDataWriter(string splitTag, 
			                  bool includeHeader,
                              bool suppressHeading,
			                  bool throwExceptions,
			                  string valuesSplitTag)
		{
            _splitTag = splitTag;
            _includeHeader = includeHeader;
            _suppressHeading = suppressHeading;
			IsThrowException = throwExceptions;
			_valuesSplitTag = valuesSplitTag;
		}
		
		/// <summary>
		/// This initializer runs before any constructor body, so the value passed to the
		/// constructor replaces the empty default.
		/// </summary>
		private readonly string _valuesSplitTag = "";

        public const string c_header = "Text File";
        public const int c_version = 1;
        const string c_formatVersion = "\r\n<Version={0}>";
			
        /// <summary>
        /// Produces "Text File" followed by "\r\n&lt;Version=1&gt;" through the wrapper.
        /// </summary>
        internal virtual void AssignHeader()
        {
			_writer.Write(c_header);
			string headerversion = string.Format(c_formatVersion, c_version);
			_writer.Write(headerversion);
        }

        /// <summary>
        /// Returns 0 and does nothing; the wrapper already flushes on every write through
        /// AutoFlush.
        /// </summary>
        public int Flush()
        {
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

        public int Done()
        {
            if (_stream != null)
            {
                _stream.Close();
                _stream = null;
            }

			// The wrapper is closed even after the stream above was closed. Both fields end up
			// null, so a later CreateWriter starts fresh.
			if (_writer != null) _writer.Close();
			
			_writer = null;
            return 0;
        }

        private static int VerifyExistingFile(string filepath)
        {
            FileInfo info = new FileInfo(filepath);
            return info.Exists ? 0 : -1;
        }

        public int CreateWriter(string filepath)
        {
            try
            {
				// Any writer and stream left open by an earlier call are closed before the new
				// path is opened.
				if (_writer != null)
				{
				   _writer.Close();
				}
				
                if (_stream != null)
                {
                    _stream.Close();
                }
				var fileinfo = new FileInfo(filepath);
				bool exists = fileinfo.Exists;
				if (exists)
                {
					int ret = VerifyExistingFile(filepath);
					if (ret != 0)
						return ret;
				}
				
               // The second argument opens in append mode, so existing content is kept and new
               // data goes at the end.
               _stream = new StreamWriter(filepath, true);
               _writer = new TextDataWriterSource(_stream, _splitTag);

				// The header is written only when the file did not exist beforehand, so appending
				// to an existing file never repeats it.
				if (!exists && _includeHeader)
					AssignHeader();
				_writer.Seek(0, SeekOrigin.Current);
				_filePath = filepath;
			}
			catch (Exception e)
			{
				return SetLastError(ErrorHandling.ErrorCommon.IOFailureException, e, false);
			}
			return LastError.ErrorID;
        }

		/// <summary>
		/// If CreateWriter has not succeeded, _writer is null. With headings on, the section's
		/// Initialize then fails and null is returned.
		/// </summary>
		public ISectionWriter GetSectionWriter(SectionObject section )
		{
			GALRARIX.CommonComponents.ErrorHandling.IComponentError error;
			return TextSectionWriter.CreateSectionWriter(_writer, section, out error, 
				                                        _splitTag, _suppressHeading,
														_valuesSplitTag);
		}

        public void Dispose()
        {
            Done();
        }
	}
}
