/*
 * Writes a section as tagged text instead of binary. Initialize writes an opening
 * "<type=...name=...version=...>" heading, each Write method formats its value as a string inside
 * "<type=...name=...value=...>", and Done writes a closing "<\type=...>" marker. The split tag
 * separates the fields inside a tag. The value separator is prefixed to each value record and to
 * the closing marker. SuppressHeading drops all tags so only the bare values are written. Nested
 * sections and streams share the same IWriter and inherit these settings.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    public class TextSectionWriter : ErrorHandling.ErrorHandlingImp, ISectionWriter
    {
        /// <summary>
        /// When true, Initialize writes no heading, Done writes no closing marker, and value
        /// records carry only the value text.
        /// </summary>
        public bool SuppressHeading { get; set; }

        /// <summary>
        /// The fields are the type integer, the description and the value, joined by the split tag
        /// in slot 3. For example, with "," and WriteInt("Count", 5) this gives
        /// "&lt;type=N,name=Count,value=5&gt;", where N is the integer of DataTypes.TypeInt.
        /// </summary>
        const string c_format = "<type={0}{3}name={1}{3}value={2}>";
        /// <summary>
        /// The leading "\r\n" puts the heading on its own line when text already precedes it.
        /// </summary>
        const string c_format1 = "\r\n<type={0}{3}name={1}{3}version={2}>";
        const string c_format1NoReturn = "<type={0}{3}name={1}{3}version={2}>";
        /// <summary>
        /// The backslash is escaped for C#, so the text written is "&lt;\type=N&gt;".
        /// </summary>
        const string c_formatEnd = "<\\type={0}>";

        /// <summary>
        /// Builds and initializes the writer at the IWriter's current position. A non-zero
        /// Initialize result or an exception yields null, with the error in the out parameter.
        /// </summary>
        public static ISectionWriter CreateSectionWriter(
                    IWriter writerIn,
                    SectionObject sectionobject,
                    out GALRARIX.CommonComponents.ErrorHandling.IComponentError error,
                    string splitTag,
					bool suppressHeading,
					string valueSeparator)
        {
            try
            {
                TextSectionWriter sectionwriter = new TextSectionWriter(writerIn,
                                                                sectionobject,
                                                                splitTag, 
																suppressHeading,
																valueSeparator);
                
                int ret = sectionwriter.Initialize();
                if (ret != 0)
                {
                    error = sectionwriter.LastError;
                    return null;
                }
                error = null;

                return sectionwriter;
            }
            catch (Exception e)
            {
                error = new ErrorHandling.ComponentError(ErrorHandling.ErrorCommon.UnHandledException, e);
                return null;
            }
        }

		/// <summary>
		/// The field initializer runs first, so the separator passed to the constructor replaces
		/// this empty default.
		/// </summary>
		private readonly string _valueSeparatorTag = "";

        private TextSectionWriter(
                IWriter writerIn,
                SectionObject sectionobject,
                string splitTag,
				bool suppressHeading,
				string valueSeparator)
			
		{
            _section = sectionobject;
            _splitTag = splitTag;
            _writer = writerIn;
            SuppressHeading = suppressHeading;
			_valueSeparatorTag = valueSeparator;
 		}

        public bool RemoveRuntimeInfo
        {
            get;
            set;
        }

        int Initialize()
        {
            try
            {
                if (!SuppressHeading)
                {
                    long posn = _writer.Seek(0, SeekOrigin.Current);
                    // At position 0 the no-return form is used, so a file does not begin with a
                    // blank line.
                    string value = string.Format(posn == 0 ? c_format1NoReturn : c_format1,
                                                 (int)DataTypes.TypeSection,
                                                 _section.SectionName,
                                                 _section.Version,
                                                 _splitTag);
                    _writer.Write(value);
                }
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.ObjectCanNotInitializedException, e, false);
            }
            return LastError.ErrorID;
        }

        IWriter _writer;
        readonly SectionObject _section;
        readonly string _splitTag;	

        private string CreateWriteValue(DataTypes dataTypes,
										string description,
                                        string value)
        {
			// With headings suppressed, the type and description are dropped and only the value
			// text, plus any separator, is returned.
			if (SuppressHeading)
			{
                return ApplyValueSeparation(value);
			}
			return ApplyValueSeparation( string.Format(c_format, (int)dataTypes,
				                    description,
				                    value,
				                    _splitTag) );
        }
		
		private string ApplyValueSeparation(string value)
		{
			// A null or empty separator leaves the value unchanged; for example, separator ";"
			// turns "5" into ";5".
			if (string.IsNullOrEmpty(_valueSeparatorTag))
				return value;
			return _valueSeparatorTag + value;
		}

        #region WriteData
        #region Fixed Width Types
        public int WriteByte(string description, byte value)
        {
            try
            {
                //Write the Header
                _writer.Write(CreateWriteValue(DataTypes.TypeByte, description, value.ToString()));
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.IOFailureException, e, false);
            }
            return LastError.ErrorID;
        }

        public int WriteString(string description, string value)
        {
            try
            {
                //Write the Header
                _writer.Write(CreateWriteValue(DataTypes.TypeString, description, value));
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.IOFailureException, e, false);
            }
            return LastError.ErrorID;
        }

        public int WriteShort(string description, short nValue)
        {
            try
            {
                _writer.Write(CreateWriteValue(DataTypes.TypeShort, description, nValue.ToString()));
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.IOFailureException, e, false);
            }
            return LastError.ErrorID;
        }

        [CLSCompliant(false)]
        public int WriteUShort(string description, ushort nValue)
        {
            try
            {
                _writer.Write(CreateWriteValue(DataTypes.TypeUShort, description, nValue.ToString()));
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.IOFailureException, e, false);
            }
            return LastError.ErrorID;
        }

        [CLSCompliant(false)]
        public int WriteUInt(string description, uint nValue)
        {
            try
            {
                _writer.Write(CreateWriteValue(DataTypes.TypeUInt, description, nValue.ToString()));
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.IOFailureException, e, false);
            }
            return LastError.ErrorID;
        }
        public int WriteInt(string description, int nValue)
        {
            try
            {
                _writer.Write(CreateWriteValue(DataTypes.TypeInt, description, nValue.ToString()));
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.IOFailureException, e, false);
            }
            return LastError.ErrorID;
        }

        public int WriteInt64(string description, Int64 nValue)
        {
            try
            {
                _writer.Write(CreateWriteValue(DataTypes.TypeInt64, description, nValue.ToString()));
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.IOFailureException, e, false);
            }
            return LastError.ErrorID;
        }

        public int WriteDouble(string description, double nValue)
        {
            try
            {
                _writer.Write(CreateWriteValue(DataTypes.TypeDouble, description, nValue.ToString()));
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.IOFailureException, e, false);
            }
            return LastError.ErrorID;
        }

        public int WriteSingle(string description, float nValue)
        {
            try
            {
                _writer.Write(CreateWriteValue(DataTypes.TypeSingle, description, nValue.ToString()));
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.IOFailureException, e, false);
            }
            return LastError.ErrorID;
        }


        #endregion

        /// <summary>
        /// The stream writer receives the split tag and heading setting but not the value
        /// separator, so stream elements get no separator prefix from here.
        /// </summary>
        public IStreamWriter GetStreamWriter(string description)
        {
            int error;
            return TextStreamWriter.GetStreamWriter(_writer, description, out error, _splitTag, SuppressHeading);
        }

        /// <summary>
        /// The nested section inherits all three settings and starts at the current position of the
        /// shared writer.
        /// </summary>
        public ISectionWriter GetSectionWriter(SectionObject sectionobject)
        {
            ErrorHandling.IComponentError error;
            return CreateSectionWriter(_writer, sectionobject, out error, _splitTag, SuppressHeading, _valueSeparatorTag);
        }

        public IWriter GetWriter()
        {
            return _writer;
        }

        /// <summary>
        /// Replaces the target for all later writes, including the closing marker written by Done.
        /// </summary>
        public void SetWriter(ref IWriter writerIn)
        {
            _writer = writerIn;
        }

        public int Done()
        {
            try
            {
                if (!SuppressHeading)
				{
                    // The separator is applied to the closing marker too, so with ";" the marker
                    // reads ";<\type=N>".
                    string close = ApplyValueSeparation( string.Format(c_formatEnd, (int)DataTypes.TypeSection) );
					_writer.Write(close);
				}

				//Get current Position
				long posn = _writer.Seek(0,SeekOrigin.Current);
				//Move back to current position
				_writer.Seek(posn, SeekOrigin.Begin);
				
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.IOFailureException, e, false);
            }
            return LastError.ErrorID;
        }

        #endregion

        public void WriteStream<T>(string description, IEnumerable<T> streamValues)
        {
            IStreamWriter streamwriter = GetStreamWriter(description);
            streamwriter.WriteStreamValues(streamValues);
            streamwriter.Done();
        }
    }
}
