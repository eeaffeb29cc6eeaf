namespace SoftMaxPro.ReaderFramework
{
    using GALRARIX.CommonComponents.PlateUtility;
    using System;
    using SoftMaxPro.ReaderFramework.ReadEvents;

    /// <summary>
    /// Stores read data and checksum data calculated at the end of a read
    /// </summary>
    public class ReadEventArgs : EventArgs
    {
        /// <summary>
        /// Lets derived event types such as ReadDataEventArgs skip the data fields; those instances
        /// leave ReadData, ChecksumResults, row columns and ReadItems null.
        /// </summary>
        protected ReadEventArgs()
        {
        }

        public ReadEventArgs(object readData, object results, RowColumnBase[] rowColumns, string readItems)
        {
            // All four values are stored exactly as given, with no null checks, so any of them may
            // be null for consumers.
            ReadData = readData;
            ChecksumResults = results;
            mRowColumns = rowColumns;
            ReadItems = readItems;
            // A new read starts as not lost; only a later set of DataLost marks the data as lost.
            DataLost = false;
        }

        /// <summary>
        /// Returns array of RowColumnBase objects associated with this ReadEventArgs instance.
        /// </summary>
        /// <returns></returns>
        public RowColumnBase[] GetRowColumns()
        {
            // Returns the stored array itself rather than a copy, so changes made by a caller are
            // seen by every holder of these args.
            return mRowColumns;
        }

        /// <summary>
        /// Gets or sets the starting wavelength index for the read.
        /// </summary>
        public int StartingWavelength { get; set; }

        /// <summary>
        /// Gets or sets the number of wavelengths for which the data was read.
        /// </summary>
        public int NumberOfWavelengths { get; set; }

        /// <summary>
        /// Gets or sets the acquired data from reading off the reader.
        /// </summary>
        public object ReadData { get; set; }

        /// <summary>
        /// Gets or sets the results of calculating checksum over the data in ReadData at the end of the read.
        /// </summary>
        public object ChecksumResults { get; set; }

        /// <summary>
        /// Gets or sets a string indicating the type of readings that are being returned.
        /// </summary>
        public string ReadItems { get; set; }

        /// <summary>
        /// Gets or sets whether the data returned in ReadData was lost
        /// during the read.  For example, well-level data may be lost due to
        /// corruption of the acquired well data.
        /// </summary>
        public bool DataLost { get; set; }

        // members

        private RowColumnBase[] mRowColumns;
    }
}
