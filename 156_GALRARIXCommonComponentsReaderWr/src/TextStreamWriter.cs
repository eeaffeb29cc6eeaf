/*
 * Writes a named list of values as text. GetStreamWriter creates the writer, and Initialize emits
 * a "<type=...name=...>" opening tag. The Write methods then append element text through the
 * shared IWriter, and Done writes the closing "<\type=...>" line. The first element write adds a
 * single line break so the data starts below the heading. Errors from Initialize and the Write
 * methods are recorded in the inherited LastError and returned as its ErrorID.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GALRARIX.CommonComponents.ReaderWriter
{
	public class TextStreamWriter : ErrorHandling.ErrorHandlingImp, IStreamWriter
	{

        /// <summary>
        /// Returns null, with the non-zero code in error, when Initialize fails. The split tag is
        /// stored on the new instance during Initialize.
        /// </summary>
        public static IStreamWriter GetStreamWriter(IWriter binarywriter,
                                                    string name,
                                                    out int error,
                                                    string splitTag,
                                                    bool suppressHeading)
        {
            TextStreamWriter streamwriter = new TextStreamWriter(binarywriter, name, suppressHeading);	
            error = streamwriter.Initialize(splitTag);
			return error==0 ? streamwriter : null;
		}

        readonly IWriter _writer;
        /// <summary>
        /// Position just after the heading; InitElement reads it to decide whether a line break is
        /// needed.
        /// </summary>
        long _dataStarts = 0;
        readonly string _streamName;

        public string splitTag;
        /// <summary>
        /// Written once before the first element; it is public, so callers may change it before
        /// writing.
        /// </summary>
        public string endOfStringTag = "\r\n";
		
		/// <summary>
		/// Set by the first element write so the line break is not written again.
		/// </summary>
		bool _initElement;
		long _startPosition=0;
		private readonly bool _supressHeading = false;

		const string c_format = "<type={0}{2}name={1}>";
		const string c_formatEnd = "\r\n<\\type={0}>";

		TextStreamWriter(IWriter binarywriter, 
                         string name, 
			             bool suppressHeading)
		{
			_startPosition = 0;
            _startPosition = 0;
			_writer = binarywriter;
           
			_streamName = name;
			_initElement = false;
			_supressHeading = suppressHeading;
		}

        int Initialize(string splitTagNew)
        {
            try
            {
                splitTag = splitTagNew;
                _startPosition = _writer.Seek(0,SeekOrigin.Current);
				if (!_supressHeading)
				{
                    string splitheading = "";
                    // A heading written mid-file goes on its own line; at position 0 nothing
                    // precedes it. For example, at position 200 with split tag ";" and name
                    // "Samples", the text is "\r\n<type=N;name=Samples>".
                    if (_startPosition != 0)
                        splitheading = "\r\n";
     
                    string value = string.Format(c_format, (int)DataTypes.TypeStream, _streamName, splitTag);
                    value = splitheading + value;
					_writer.Write(value);
				}
                _writer.Seek(0,SeekOrigin.Current);
                // With the heading suppressed and the writer at 0, this stays 0, and InitElement
                // then writes no line break.
                _dataStarts = _writer.Seek(0,SeekOrigin.Current);
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.StreamCantBeInitializedException, e, false);
            }
            return LastError.ErrorID;
        }

        int InitElement()
        {
            try
            {
                // Runs once per writer. After that, elements are written directly one after
                // another, and this class adds no separator between them.
                if (!_initElement)
                {
                    _initElement = true;
                    if (_dataStarts != 0)
                        _writer.Write(endOfStringTag);
                }
                return LastError.ErrorID;
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.StreamCantBeInitializedException, e, false);
            }
        }

        public int Write(byte[] bytearray, int offset, int count)
        {
            try
            {
                // InitElement's return is not checked, but any failure it records stays in
                // LastError, which is what this method returns.
                InitElement();
                _writer.Write(bytearray,offset,count);
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.StreamCantBeInitializedException, e, false);
            }
            return LastError.ErrorID;
        }

        public int Write(int element)
        {
            try
            {
                InitElement();
                _writer.Write(element);
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.StreamCantBeInitializedException, e, false);
            }
            return LastError.ErrorID;
        }

        public int Write(Int64 element)
        {
            try
            {
                InitElement();
                _writer.Write(element);
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.StreamCantBeInitializedException, e, false);
            }
            return LastError.ErrorID;
        }

        public int Write(string element)
        {
            try
            {
                InitElement();
                _writer.Write(element);
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.StreamCantBeInitializedException, e, false);
            }
            return LastError.ErrorID;
        }

        public int Write(float element)
        {
            try
            {
                InitElement();
                _writer.Write(element);
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.StreamCantBeInitializedException, e, false);
            }
            return LastError.ErrorID;
        }

        public int Write(double element)
        {
            try
            {
                InitElement();
                _writer.Write(element);
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.StreamCantBeInitializedException, e, false);
            }
            return LastError.ErrorID;
        }

        /// <summary>
        /// Dispatches each value to a matching Write overload based on the static type T. For any T
        /// other than string, int, Int64, float or double, nothing is written and ret keeps its
        /// previous value. Iteration stops at the first non-zero code, and an empty sequence
        /// returns 0.
        /// </summary>
        public int WriteStreamValues<T>(IEnumerable<T> values)
        {
            int ret = 0;
            foreach (T value in values)
            {
                object val = value;
                if (typeof(T) == typeof(string))
                {
                    ret = Write(val as string);
                }
                else if (typeof(T) == typeof(string))
                {
                    ret = Write(val as string);
                }
                else if (typeof(T) == typeof(int) || typeof(T) == typeof(int))
                {
                    ret = Write(val is int ? (int) val : 0);
                }
                else if (typeof(T) == typeof(Int64) || typeof(T) == typeof(Int64))
                {
                    ret = Write(val is Int64 ? (Int64)val : 0);
                }
                else if (typeof(T) == typeof(float))
                {
                    ret = Write(val is float ? (float)val : 0);
                }
                else if (typeof(T) == typeof(double))
                {
                    ret = Write(val is double ? (double)val : 0);
                }
                if (ret != 0)
                {
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes the closing tag unless headings are suppressed. This method has no try block, so
        /// writer exceptions reach the caller.
        /// </summary>
        public int Done()
        {
			if (!_supressHeading)
			{
				// c_formatEnd begins with "\r\n", so the closing tag sits on its own line after
				// the last element.
				string empty = string.Format(c_formatEnd, (int)DataTypes.TypeStream);
				_writer.Write(empty);
			}
			long posn = _writer.Seek(0,SeekOrigin.Current);
			//Move back to current position
			_writer.Seek(posn, SeekOrigin.Begin);
            return LastError.ErrorID;
        }
	}
}
