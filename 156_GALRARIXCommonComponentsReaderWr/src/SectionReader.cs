using System;
using System.IO;
using GALRARIX.CommonComponents.DataElements;
using GALRARIX.CommonComponents.ErrorHandling;


namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// This is the base class for section reader. The class is derived from the 
    /// ErrorHandlingImp so that all the error reporting support is there. 
    /// This class also implements the ISectionReader which supports the following
    /// tasks.
    /// 1) Get the section object representing the section that we are reading.
    /// 2) Seek to the end of the section (reach the same position that we were at
    /// the start of reading the section).
    /// 3) Get an element with the given name.
    /// 4) Get the next element.
    /// 5) Get the first element.
    /// </summary>
    public class SectionReader : GALRARIX.CommonComponents.ErrorHandling.ErrorHandlingImp, ISectionReader
    {
        /// <summary>
        /// Where the section reader reads from. The store can be a file or 
        /// a byte array in memeory.
        /// </summary>
        protected IReader mReader;

        /// <summary>
        /// We read schema as a set of ElementName, Element pairs which is stored in the
        /// array. This represents the index within the array in this implementation,
        /// so that the reader can get the next element easily.
        /// </summary>
        protected int mCurrentElementIndex;

        /// <summary>
        /// The position in the reader where the section starts.
        /// </summary>
        protected long mOriginalPosition;

        /// <summary>
        /// The position to which we should seek while calling the 
        /// SeekToEnd function.
        /// </summary>
        protected long mEndPosition;

        /// <summary>
        /// We can get a SectionReader by calling the static funciton
        /// GetSectionReader. It should be obtained this way as we could either
        /// get the old version or the new version of the schema. Since
        /// the elements were lazy loaded in the new version (vs. complete load
        /// in the old version), we would need separate classes to handle 
        /// individual implementations. 
        /// </summary>
        /// <param name="readerIn">the storage where the sectio nreader should read from</param>
        /// <param name="version">the version of the section</param>
        /// <returns>the SectionReader object.</returns>
        public static ISectionReader GetSectionReader(ref IReader readerIn, int version)
        {
            // Version 0 loads all elements at once; every other version reads them only when first
            // asked for.
            switch (version)
            {
                // Version 0 stores an end position rather than a length and needs its own reader.
                case 0:
                    {
                        // The version 0 reader reads all its elements inside Initialize.
                        SectionReaderV0 sectionReader = new SectionReaderV0(ref readerIn, version);
                        // Any initialization error gives null, and its details stay with the
                        // discarded reader.
                        if (sectionReader.Initialize() != 0)
                            return null;
                        // The version 0 reader is returned with all its elements already loaded.
                        return sectionReader;
                    }
                // All other versions load their elements on demand
                default:
                    {
                        // The base reader reads only the header here and loads elements on first
                        // use.
                        SectionReader sectionReader = new SectionReader(ref readerIn, version);
                        // A nonzero result means the header could not be read.
                        if (sectionReader.Initialize() != 0)
                            return null;
                        // The reader is returned positioned after the section.
                        return sectionReader;
                    }
            }
        }

        //the element lookup table. It's an array of elements with inserted by the element names.
        protected Array2D mElementsLookup = new Array2D();	//the element lookup table

        //the section object for the section we are reading.
        protected SectionObject mSection = new SectionObject ();	//section were reading

        /// <summary>
        /// The version of this section that we are reading. If there is no 
        /// version present, we should treat it as version 1.
        /// </summary>
        protected int mVersion = 1;

        /// <summary>
        /// Determines if the lookup array has been populated. We actually
        /// do lazy lookup to load in the with data on demand.
        /// </summary>
        protected Boolean mElementsRead = false;

        /// <summary>
        /// the position in the reader where the data begins to exist.
        /// </summary>
        protected long mDataStartPosition = 0;

        /// <summary>
        /// This is a protected constructor so that only derived classes can 
        /// call this. We store the appropriate values into the the different
        /// member variables
        /// </summary>
        /// <param name="mReaderIn">the reader from where the contents of the section have to be read.</param>
        /// <param name="version">the version of the reader.</param>
        protected SectionReader(ref IReader mReaderIn, int version)
        {
            // The reader is shared with the caller, so seeks here move the caller's position too.
            mReader = mReaderIn;
            // The index starts at 0 until GetFirst sets it to -1.
            mCurrentElementIndex = 0;
            // The start position is set in Initialize.
            mOriginalPosition = 0 ; 
            // The end position is set in Initialize.
            mEndPosition = 0;
            // This version is passed to every element read, for nested streams and sections.
            mVersion = version;
            // The data start position is set in Initialize, and ReadElements depends on it.
            mDataStartPosition = 0;
        }


        /// <summary>
        /// Read all the elements into the array. Until the time this function
        /// is called, the elements are not loaded.
        /// </summary>
        private int ReadElements()
        {
            // Elements are read only once; later calls reuse the lookup.
            if (mElementsRead)
                return 0;
            // A failure partway leaves mElementsRead false, so the next call appends the same
            // elements to the lookup a second time.
            try
            {
                // The caller's position is saved, because reading the elements moves the shared
                // reader.
                long pos = mReader.Seek(0, SeekOrigin.Current);
                // Reading starts just after the header, whatever the reader's position.
                mReader.Seek(mDataStartPosition, SeekOrigin.Begin);

                // Each element reader is created at the current position.
                ElementReader er = null;
                // The loop runs at least once.
                bool someData = false;
                // Elements are added in stored order, which GetNext and GetElement rely on.
                do
                {
                    // The error code is not checked; a null reader alone ends the loop.
                    int out_err;
                    // Nested sections are read as single elements and not entered.
                    er = ElementReader.GetElementReader(ref mReader, mEndPosition, out out_err, mVersion);
                    // if some error occurred, let's store it in lookuptable
                    // that way we will know how many elements were loaded before error
                    if(er != null)
                        mElementsLookup.Add(er.Name, er);

                    // The loop stops at the first element that fails or at the section end, so a
                    // damaged element hides all that follow it.
                    someData = (er != null && mReader.Seek(0, SeekOrigin.Current) < mEndPosition);
                } while (someData);

                // Seek to the current position
                mReader.Seek(pos, SeekOrigin.Begin);
                // Only a pass that finishes without an exception marks the elements as loaded.
                mElementsRead = true;
            }
            catch (Exception ex)
            {
                // An exception leaves the reader wherever it was, not at the saved position.
                return SetLastError(ErrorCommon.Corrupted_File, ex, false);
            } 
            // The result is the last error held by this reader, so an old error would still be
            // returned here.
            return LastError.ErrorID;
        }

        /// <summary>
        /// This method gets all the internal properties witin the argument section
        /// </summary>
        private int Initialize()
        {
            // Clearing here keeps a second Initialize from doubling the lookup.
            mElementsLookup.Clear();
            try
            {
                // The length is counted from this position, so it must be taken before the type is
                // read.
                mOriginalPosition = mReader.Seek(0, SeekOrigin.Current);
                // The header begins with a type marker that must be eSection.
                int type =  mReader.ReadInt();
                if (type != (int)DataTypes.TypeSection)
                    return SetLastError(ErrorCommon.Invalid_Format, false);

                // A length of long.MaxValue marks the root section, which has no name or version
                // and runs to the end of the data.
                mSection.Length = mReader.ReadInt64();
                // The root section has no name or version, so those reads are skipped.
                if(mSection.Length == long.MaxValue)
                {
                    // This is the root section
                    long headerEnd = mReader.Seek(0, SeekOrigin.Current);
                    mEndPosition = mReader.Seek(0, SeekOrigin.End);
                    mReader.Seek(headerEnd, SeekOrigin.Begin);
                }
                else
                {
                    // The length counts from the type marker, so for example a start of 40 and a
                    // length of 60 end the section at 100.
                    mEndPosition = mOriginalPosition + mSection.Length;
                    // Only non-root sections store a name and version.
                    mSection.SectionName = mReader.ReadString();
                    // The version is the last header field.
                    mSection.Version = mReader.ReadInt();
                }
                
                // Elements begin right after the header, and ReadElements starts here.
                mDataStartPosition = mReader.Seek(0, SeekOrigin.Current);
                // We should not read the elements now. As we want to do it
                // per need basis now.
                SeekToEnd();
            }
            catch (Exception ex)
            {
                // Exceptions during reading mark the file as corrupted.
                return SetLastError(ErrorCommon.Corrupted_File, ex, false);
            } 
            // The result is the last error held by this reader, which is zero if none was set.
            return LastError.ErrorID;
        }

        /// <summary>
        /// Return the section object that we are reading.
        /// </summary>
        /// <returns>the section object for which we are reading.</returns>
        public SectionObject GetSectionObject ()
        {
            // For the root section the name and version are left unset.
            return mSection;
        }

        /// <summary>
        /// Seek to the end of sectio nwe are reading. The reason for doing this
        /// could be to come out of the section after the reading is done.
        /// </summary>
        /// <returns>the position in the reader where we are sitting currently.</returns>
        public long SeekToEnd ()
        {
            // This moves the shared reader, not a copy.
            return mReader.Seek (mEndPosition, SeekOrigin.Begin);
        }

        /// <summary>
        /// Get an element given the name, the start position and the ending position. There could
        /// be more than one element with given name. We are using a 2D array 
        /// (which will waste some space). Each element in the array has the name
        /// followed by the element* in the other column. Since element can be of the 
        /// same type (of name), we always treat it as a list. 
        /// </summary>
        /// <param name="elementName">the name of the element that we are looking for.</param>
        /// <param name="startPosition">after some element was read, the member mCurrentElementIndex stores the last seen item. That value could be passed to this function.</param>
        /// <param name="endPosition">out paramter representing the position where the last one stops.</param>
        /// <returns>the element reader for the element with given name.</returns>
        public IElement GetElement(string elementName, long startPosition, out long endPosition)
        {
            // The first lookup loads all elements and so moves the shared reader, which is then
            // put back.
            int error = ReadElements();
            if(error != 0)
            {
                // On error the end position is the element count, the same value returned when no
                // element matches.
                endPosition = mElementsLookup.Count;
                return null;
            }

            // Stays null when no element matches.
            IElement returnValue = null;
            // startPosition is an element index, not a file position; passing endPosition + 1
            // finds the next element with the same name.
            for (long index = startPosition ; index < mElementsLookup.Count ; index ++)
            {
                // Entries whose first column is not a string are skipped.
                if (mElementsLookup.GetAtFirst((int)index) is string foundValue)
                {
                    // Names are compared with CompareTo, which follows the current culture, not an
                    // ordinal match.
                    if (foundValue.CompareTo(elementName) == 0)
                    {
                        // The index is returned so the caller can search on for a later element
                        // with the same name.
                        endPosition = index;
                        // Only the first match at or after startPosition is returned.
                        return (IElement)mElementsLookup.GetAtSecond((int)index);
                    }
                }
            }
            // When no match is found the end position is the element count, so a loop on it ends.
            endPosition = mElementsLookup.Count;
            // Null means no element with that name from startPosition on.
            return returnValue;
        }

        
        /// <summary>
        /// Get thenext element in the array (starting from where ever we stopped 
        /// get iterating. Please see the implementation for CreateSectionReader
        /// for iterator form. 
        /// Note: in general GetElement and GetNext / GetFirst can't be used
        /// together and is not expected to be.
        /// </summary>
        /// <returns>the element reader for the next item in the array</returns>
        public IElement GetNext()
        {
            // Elements are loaded on the first call if not yet read.
            int error = ReadElements();
            if (error != 0)
                return null;
            // The index moves even when no element is left, so repeated calls keep returning null.
            mCurrentElementIndex ++;
            // The index is checked against the count, so it never reads past the last element.
            if (mElementsLookup.Count > mCurrentElementIndex)
                return (IElement)mElementsLookup.GetAtSecond(mCurrentElementIndex);
            // Null marks the end of the section.
            return null;
        }

        /// <summary>
        /// Get the first element in the section. This really sets the element
        /// index to -1 and calls GetNext.
        /// </summary>
        /// <returns>first element in the section.</returns>
        public IElement GetFirst()
        {
            // Elements are loaded here if not yet read.
            int error = ReadElements();
            if (error != 0)
                return null;
            // Setting -1 lets GetNext's increment land on index 0.
            mCurrentElementIndex = -1;
            // An empty section gives null here.
            return GetNext();
        }
    }
}
