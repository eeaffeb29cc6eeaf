/*
 * Reads the older frame layout, in which the Int64 after the name holds the absolute end position
 * of the data rather than its length. Length is derived from it: a stored end of 100 with data
 * starting at 60 gives a Length of 40.
 */
namespace GALRARIX.CommonComponents.ReaderWriter
{
    using System;
    using System.CodeDom;
    using GALRARIX.CommonComponents.ErrorHandling;

    public class BinaryStreamReader_v0 : BinaryStreamReader
    {
        internal BinaryStreamReader_v0(ref IReader reader)
            : base(ref reader)
        {
        }
        protected override int Initialize()
        {
            try
            {
                var indicator = mReader.ReadInt();
                if (indicator != c_frameType)
                    return SetLastError(ErrorCommon.InvalidFileData, false);

                ReaderName = mReader.ReadString();
                mEndPosition = mReader.ReadInt64();
                mOriginalPosition = mReader.Seek(0, System.IO.SeekOrigin.Current);
                mOffsetFromBegin = 0;
                // The current position equals mOriginalPosition here, so this is the end minus the
                // data start.
                Length = mEndPosition - mReader.Seek(0, System.IO.SeekOrigin.Current);
            }
            catch (System.Exception exception)
            {
                return SetLastError(ErrorCommon.UnexpectedError, exception, false);
            }
            return 0;
        }
    }
}
