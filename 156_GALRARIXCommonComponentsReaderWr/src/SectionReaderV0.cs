using System;
using System.IO;
using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// This is the first version of SectionReader, which was storing all
    /// elements into the eloementlookup. We fixed it after some time, so
    /// that we can load resources on demand. However we might also need to
    /// read the old files. So that's the version.
    /// </summary>
    class SectionReaderV0 : SectionReader
    {
        /// <summary>
        /// Sole constructor, which just intializes the base class.
        /// </summary>
        /// <param name="readerIn">where the Element reader should read from.</param>
        /// <param name="version">the version of the section.</param>
        protected internal SectionReaderV0(ref IReader readerIn, int version)
            : base(ref readerIn, version)
        {
        }

         /// <summary>
        /// Initialize the different elements of the SectionReader. The initialization
        /// is split from the constructor in order to provide better feedback during exceptional
        /// conditions.
        /// </summary>
        internal int Initialize()
        {
            // Elements are loaded at once on Initialize, so the lookup is cleared first in case
            // Initialize is called again.
            mElementsLookup.Clear();
            try
            {
                // The start position is kept before the header is read.
                mOriginalPosition = mReader.Seek(0, SeekOrigin.Current);
                // A version 0 section header holds type, absolute end position, name and version,
                // in that order.
                int type =  mReader.ReadInt();
                if (type != (int)DataTypes.TypeSection)
                    return SetLastError(ErrorCommon.Invalid_Format, false);
                // In this layout the stored value is an absolute end position, not a length as in
                // later versions.
                mEndPosition = mReader.ReadInt64();
                // The length counts from just after the end field, so it includes the name and
                // version.
                mSection.Length = mEndPosition - mReader.Seek(0,SeekOrigin.Current);
	            // The name is read after the length is worked out, so the length includes the
	            // name.
	            mSection.SectionName = mReader.ReadString();
                // The version is the last header field.
                mSection.Version = mReader.ReadInt();

                // Here we want to read all the elements in the section, but 
                // not enter the sections contained in that element.
                bool someData = false;
                // The loop reads every element, stopping at the first one that fails or at the end
                // position.
                do
                {
                    // Nested sections are read as single elements, and GetElementReader leaves the
                    // reader after each one.
                    ElementReader er;
	                int out_err;
                    // mVersion is passed on, so nested sections and streams are read with this
                    // section's version.
                    er = ElementReader.GetElementReader(ref mReader, mEndPosition, out out_err, mVersion);
                    // if some error occurred, let's store it in lookuptable
                    // that way we will know how many elements were loaded before error
                    if(er != null)
                        mElementsLookup.Add(er.Name, er);

                    // A failed element before the end position ends the loop with an error; the
                    // elements read before it stay in the lookup.
                    if (er == null && mReader.Seek(0, SeekOrigin.Current) < mEndPosition)
                        return SetLastError(ErrorCommon.Corrupted_File, false);
                    someData = (er != null && mReader.Seek(0, SeekOrigin.Current) < mEndPosition);
	            }while(someData);
            }
            catch (Exception ex)
            {
                // Exceptions during reading mark the file as corrupted.
                return SetLastError(ErrorCommon.Corrupted_File, ex, false);
            } 
            // The reader is left after the last element read.
            return LastError.ErrorID;
        }

    }
}
