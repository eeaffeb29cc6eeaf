/*
 * Extends BinaryReader with the IReader operations that the section and stream readers use:
 * short-named read wrappers, and a Seek that moves the base stream and returns the new absolute
 * position. Instances are made only through the static factories, which open a file for reading or
 * wrap a given stream and report failures through an IComponentError instead of throwing.
 */
using System;
using System.IO;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;


namespace GALRARIX.CommonComponents.ReaderWriter
{
    public class DataReader : BinaryReader, IReader
    {
        private static readonly ISoftwareLog s_log = LoggerFactory.Logger;

        public static DataReader GetDataReader(string filePath, out IComponentError error)
        {
            DataReader dataReader = null;
            error = null;
            try
            {
                // A missing file yields PathDoesntExists instead of an exception.
                if (!File.Exists(filePath))
                {
                    error = new ComponentError(ErrorCommon.PathDoesntExists, new object[] { "filePath" }, null);
                    return null;
                }
                File.GetAttributes(filePath);
                // FileShare.ReadWrite lets the file stay open for writing elsewhere, for example
                // by BinaryDataWriter, which opens it with FileShare.Read.
                var fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                dataReader = new DataReader(fs);
                
            }
            catch (System.Exception exception)
            {
                error = new ComponentError(ErrorCommon.UnexpectedError, exception);
                s_log?.Debug("GetDataReader :" + exception.Message);
                return null;
            }
            return dataReader;
        }

        public static DataReader GetDataReader(Stream stream, out IComponentError error)
        {
            DataReader dataReader = null;
            try
            {
                // BinaryReader throws on a null or unreadable stream, and that exception becomes
                // UnexpectedError here.
                dataReader = new DataReader(stream);
            }
            catch (System.Exception exception)
            {
                error = new ComponentError(ErrorCommon.UnexpectedError, exception);
                s_log?.Debug("GetDataReader :" + exception.Message);
                return null;
            }
            error = null;
            return dataReader;
        }

        private DataReader(Stream input) : base(input) { }

        public int ReadInt()
        {
            return ReadInt32();
        }
        [System.CLSCompliant(false)]
        public UInt16 ReadUShort()
        {
            return ReadUInt16();
        }

        public Int16 ReadShort()
        {
            return ReadInt16();
        }
        [System.CLSCompliant(false)]
        public UInt32 ReadUInt()
        {
            return ReadUInt32();
        }

        /// <summary>
        /// Seek(0, Current) is used throughout these readers to ask for the current position
        /// without moving.
        /// </summary>
        public Int64 Seek(Int64 offset, System.IO.SeekOrigin origin)
        {
            return BaseStream.Seek(offset, origin);
        }
    }
}
