using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Holds parameters for a read that are enqueued into a buffer before being acted on by the main worker thread.
    /// </summary>
    public class ReadQueueData
    {
        /// <summary>
        /// String collected from the reader after performing a read.
        /// Contains all the data - for each wavelength, waveguide, well and pyhsical point acquired in the read
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Index of the DataSet.
        /// Since all DataSet calculations are handled by the ReaderModel's, so setting this property is 
        /// more useful only if implementing Run/Collect without using ReaderModel 
        /// </summary>
        public int DataSetIndex { get; set; }

        /// <summary>
        /// Ticks at which the read was performed. Is only valid for Time Based reads
        /// </summary>
        public double Time { get; set; }

        /// <summary>
        /// Type of read performed
        /// </summary>
        public ReadType ReadType { get; set; }
    }
}
