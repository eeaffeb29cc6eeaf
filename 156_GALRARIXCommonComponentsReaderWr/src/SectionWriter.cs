/*
 * Writes a binary section to a shared IWriter. The factory creates a SectionWriter, and Initialize
 * emits the section's type tag, a reserved 8-byte length, its name and its version. Each Write
 * method then appends a record made of an int type tag, the description and the value. Nested
 * sections and streams are written through the same IWriter. Done must be called last: it seeks
 * back to the reserved slot, stores the number of bytes from the section start to the current
 * position, and returns to the end. Methods report errors as the int ErrorID of the inherited
 * LastError rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GALRARIX.CommonComponents.ReaderWriter
{
	public class SectionWriter : GALRARIX.CommonComponents.ErrorHandling.ErrorHandlingImp, ISectionWriter
	{
		/// <summary>
		/// Builds and initializes a writer at the IWriter's current position. If Initialize returns
		/// non-zero or anything throws, it returns null and passes the error back through the out
		/// parameter; otherwise it returns the writer with a null error.
		/// </summary>
		public static ISectionWriter CreateSectionWriter(ref IWriter writerIn, 
													   SectionObject sectionobject,
			                                            out GALRARIX.CommonComponents.ErrorHandling.IComponentError error)
		{
			try
			{
				SectionWriter sectionwriter = new SectionWriter(ref writerIn, 
                                                                sectionobject);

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

        public bool RemoveRuntimeInfo
        {
            get; 
            set;
        }

        IWriter _writer;
        readonly SectionObject _section;
        /// <summary>
        /// Absolute position of the reserved length slot, recorded by Initialize and overwritten by
        /// Done.
        /// </summary>
        long _lengthPosition = 0;
			
		/// <summary>
		/// Written into the length slot so that all 8 bytes are reserved before the real length is
		/// known.
		/// </summary>
		const long c_lengthConst = long.MaxValue; // 9223372036854775807L;
        /// <summary>
        /// Absolute position where the section's type tag begins; Done measures the length from
        /// here.
        /// </summary>
        long _sectionStart;

        SectionWriter(ref IWriter writerIn,
                      SectionObject sectionobject)
			
		{
            _section = sectionobject;
            _writer = writerIn;
   
 		}

        int Initialize()
        {
            try
            {
                // The start is taken before the type tag, so the stored length includes the tag
                // and the length field themselves.
                _sectionStart = _writer.Seek(0,SeekOrigin.Current);
                _writer.Write((int) DataTypes.TypeSection);
                // Recorded after the 4-byte int tag, so for a section starting at 100 the length
                // slot is at 104.
                _lengthPosition = _writer.Seek(0, SeekOrigin.Current);
                _writer.Write(c_lengthConst);
                //Write the Section Name and version
                _writer.Write(_section.SectionName);
                _writer.Write(_section.Version);
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.ObjectCanNotInitializedException, e, false);      
            }
            // Returns the ErrorID of the LastError held by the base class; CreateSectionWriter
            // treats any non-zero value as failure.
            return LastError.ErrorID;
        }

        #region WriteData
        #region Fixed Width Types
        public int WriteByte(string description, byte value)
        {
            try
            {
                // Every record starts with its DataTypes tag as an int, so a reader can tell which
                // value type follows the description.
                _writer.Write((int)DataTypes.TypeByte);
                _writer.Write(description);
                // The byte goes through the array overload, so the IWriter receives a one-byte
                // span starting at offset 0.
                byte[] bytes = {value};
                _writer.Write(bytes, 0, 1);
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
                _writer.Write((int)DataTypes.TypeString);
                _writer.Write(description);
                _writer.Write(value);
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
                _writer.Write((int)DataTypes.TypeShort);
                _writer.Write(description);
                _writer.Write(nValue);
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
                _writer.Write((int)DataTypes.TypeUShort);
                _writer.Write(description);
                _writer.Write(nValue);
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
                _writer.Write((int)DataTypes.TypeUInt);
                _writer.Write(description);
                _writer.Write(nValue);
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
                _writer.Write((int)DataTypes.TypeInt);
                _writer.Write(description);
                _writer.Write(nValue);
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
                _writer.Write((int)DataTypes.TypeInt64);
                _writer.Write(description);
                _writer.Write(nValue);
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
                _writer.Write((int)DataTypes.TypeDouble);
                _writer.Write(description);
                _writer.Write(nValue);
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
                _writer.Write((int)DataTypes.TypeSingle);
                _writer.Write(description);
                _writer.Write(nValue);
            }
            catch (Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.IOFailureException, e, false);
            }
            return LastError.ErrorID;
        }


        #endregion

        /// <summary>
        /// The nested stream shares this section's IWriter. The factory's error code is discarded,
        /// so the caller only sees the returned object.
        /// </summary>
        public IStreamWriter GetStreamWriter(string description)
        {
            int error;
            return BinaryStreamWriter.GetStreamWriter(ref _writer, description, out error);
        }

        /// <summary>
        /// Opens a nested section at the current position on the same writer. The parent's length
        /// covers only what is written before the parent's own Done, so nested sections must be
        /// finished first to be counted. The error is discarded, and null comes back on failure.
        /// </summary>
        public ISectionWriter GetSectionWriter(SectionObject sectionobject)
        {
        ErrorHandling.IComponentError error;
            return CreateSectionWriter(ref _writer, sectionobject, out error);
        }

        public IWriter GetWriter()
        {
            return _writer;
        }

        /// <summary>
        /// Only the writer is replaced. The recorded section start and length slot remain positions
        /// taken when Initialize ran, and Done seeks to them in whatever writer is current.
        /// </summary>
        public void SetWriter(ref IWriter writer)
        {
            _writer = writer;
        }

    

        public int Done()
        {
            try
            {
                //Get current Position
                long posn = _writer.Seek(0, SeekOrigin.Current);
                //Seek to length position
                _writer.Seek(_lengthPosition, SeekOrigin.Begin);
                //write the stream length
                long writtenlength = posn-_sectionStart;
                // Worked example: the section started at 100 and the writer is now at 180, so 80
                // is written into the slot at 104.
                _writer.Write(writtenlength);
                //Move back to current position
                long ret = _writer.Seek(posn, SeekOrigin.Begin);
                // A seek that lands elsewhere is recorded in LastError without throwing, and that
                // error ID is what the method returns.
                if (ret != posn)
                    SetLastError(ErrorHandling.ErrorCommon.IOFailureException, false);
            }
            catch(Exception e)
            {
                return SetLastError(ErrorHandling.ErrorCommon.IOFailureException, e, false);
            }
            return LastError.ErrorID;
        }

        
        #endregion
        
        /// <summary>
        /// Opens a stream record, writes all values and closes it; the stream writer's return codes
        /// are not passed back to the caller.
        /// </summary>
        public void WriteStream<T>(string description, IEnumerable<T> streamValues)
        {
            IStreamWriter streamwriter = GetStreamWriter(description);
            streamwriter.WriteStreamValues(streamValues);
            streamwriter.Done();
        }
	}

}
