using System;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// Represents the exception that is thrown when trying to work with a document and the document's reader 
    /// differs from the reader that is needed.
    /// </summary>
    public class WrongReaderException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrongReaderException"/> class.
        /// </summary>
        /// <param name="readerName">Name of the reader that is actually present.</param>
        public WrongReaderException(string readerName)
        {
            // The name of the reader the document actually uses is kept so callers can report it.
            FileReaderName = readerName;
        }

        /// <summary>
        /// Gets the the file reader's name.
        /// </summary>
        public string FileReaderName { get; private set; }
    }


    /// <summary>
    /// Represents a single event with the pump.
    /// </summary>
    public class SerializabeFluidicsTransferEvent : SerializableObject
    {
        public SerializabeFluidicsTransferEvent(
            double rate,
            double time,
            double volume)
        {
            Rate = rate;
            Time = time;
            Volume = volume;
        }

        /// <summary>
        /// NaN marks values that have not been set. A zero would read as a real measurement.
        /// </summary>
        public SerializabeFluidicsTransferEvent() : this(double.NaN, double.NaN, double.NaN)
        {
        }

        /// <summary>
        /// Gets or sets the rate of the operation.
        /// </summary>
        public double Rate { get; set; }

        /// <summary>
        /// Gets or sets the time of the operation.
        /// </summary>
        public double Time { get; set; }

        /// <summary>
        /// Gets or sets the volume of the operation.
        /// </summary>
        public double Volume { get; set; }

        #region ISerializableObject Members

        public override void Serialize(GALRARIX.CommonComponents.ReaderWriter.ISectionWriter sectionWriter)
        {
            // The values are written unnamed in the order Rate, Time, Volume.
            sectionWriter.WriteDouble(string.Empty, Rate);
            sectionWriter.WriteDouble(string.Empty, Time);
            sectionWriter.WriteDouble(string.Empty, Volume);
        }

        public override bool Deserialize(GALRARIX.CommonComponents.ReaderWriter.ISectionReader sectionReader)
        {
            // Unlike the other classes, reading starts with GetNext rather than GetFirst, so it
            // depends on the reader's starting position.
            Rate = sectionReader.GetNext().ReadItem<double>();
            Time = sectionReader.GetNext().ReadItem<double>();
            Volume = sectionReader.GetNext().ReadItem<double>();
            return true;
        }

        #endregion
    }
}
