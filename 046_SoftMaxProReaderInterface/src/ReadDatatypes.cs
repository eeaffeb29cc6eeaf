using System;
using System.Collections.Generic;
using GALRARIX.CommonComponents.PlateUtility;


namespace SoftMaxPro.ReaderInterface
{
    #region AcquiredData
    /// <summary>
    /// Base type that represents the real-time acquired data.  There will not be much use for this type of object.
    /// </summary>
    public abstract class AcquiredData: ReadDataTypes.INormalReadAcquiredData, ReadDataTypes.IAcquiredData
    {
        /// <summary>
        /// Used during document initialization to determine what data model view to use.
        /// </summary>
        /// <returns></returns>
        public abstract SettingsType GetAcquisitionType();

        /// <summary>
        /// Get the number of wavelengths that were measured.  This value must match GetWavelengthList().Count
        /// </summary>
        public abstract int GetNumberOfWavelengths();

        /// <summary>
        /// This provides random access to the contained data. If the data is inherently serial in nature then
        /// you would use AcquiredDataContainer and iterate to find all the desired values.
        /// </summary>
        public abstract ReadData GetValue(int wavelengthIndex, int rowIndex, int columnIndex);

        /// <summary>
        /// Used to pair Real-time data to one of the many ReadSections the doc model keeps for real-time data.
        /// This theoretically should be less than or equal to the total number of settings for the reader in question.
        /// Kinetics has an upper limit of 4 independent kinetics and no upper limit on contiguous.
        /// Scans has no limit of numbers of super imposed data sets but only one per document.
        /// </summary>
        public abstract int GetDataSetIndex();

        /// <summary>
        /// The value may be Double.NaN if no temperature was acquired.
        /// The value is saved in the Xprt file, so real-time editing at a future time can reflect past temperature.
        /// </summary>
        /// <returns>A Double that is the temperature in Celsius.</returns>
        public abstract float GetReadTemperature();

        /// <summary>
        /// Gets the checksum result of the acquired data.
        /// </summary>
        public abstract ChecksumResult GetChecksumResult();

        /// <summary>
        /// Gets the wells that actually hold data.
        /// </summary>
        public abstract RowColumnBase[] GetWellsWithData();

        /// <summary>
        /// Acquired data may not start at Wavelength 1(one) so provide it directly.
        /// </summary>
        public abstract int GetStartingWavelength();

        /// <returns>Returns a string representing key value pair sets. The string has no single quotes but are delimited with "=" and commas.</returns>
        public abstract string ReadItems();

        /// <summary>
        /// When data is transported it may exist in some sort of container that is over the wire friendly.
        /// As it is typically an array or list it might be efficient to have the container handle the iteration
        /// or to IEnumerator for ease of use for non-plate readers (no absolute need for random access)
        /// </summary>
        public abstract object AcquiredDataContainer { get;}
    }
    #endregion //AcquiredData

    /// <summary>
    /// A class to hold the acquired data that is ready.
    /// </summary>
    public class DataReadyEventArgs : EventArgs
    {
        /// <summary>
        /// The payload is stored as given, without a null check.
        /// </summary>
        public DataReadyEventArgs(ReadDataTypes.IAcquiredData acquiredData)
        {
            AcquiredData = acquiredData;
        }

        public ReadDataTypes.IAcquiredData AcquiredData { get; private set; }
    }

    /// <summary>
    /// A class to hold static metadata that relates to a single read session.
    /// </summary>
    public class StartReadEventArgs : EventArgs
    {
        /// <summary>
        /// Use this to create the appropriate derived classes that relate to a particular reader model.
        /// </summary>
        /// <param name="readItems">A string representing ReadItems, each pair is also in a dictionary. This represents a faster pathway for fast models that dont need a dictionary.</param>
        /// <param name="readstartTime">A string representing the decimal a century in the past. Days and milliseconds remain whole.</param>
        /// <param name="temperatureSetPoint">A double representing the temperature a plate incubator might be set to.</param>
        /// <param name="accessorData">A generic dictionary that may contain multiple key value pairs that would represent the missing information not present in the other parameters.</param>
        /// <returns></returns>
        public static StartReadEventArgs CreateStartReadEventArgs(string readItems, string readstartTime, Double temperatureSetPoint, IDictionary<string, Object> accessorData)
        {
            // This is the only public way to create the base type, because its constructor is
            // protected.
            return new StartReadEventArgs(readItems, readstartTime, temperatureSetPoint, accessorData);
        }

        /// <summary>
        /// Representing key-value pairs that are seperated by comma's.  This matches the documented information in the ReadItems.xml file.
        /// </summary>
        public String ReadItems { get; private set; }

         /// <summary>
        /// Used to construct base class and create populate values.
        /// </summary>
        protected StartReadEventArgs(string readItems, string readstartTime, Double temperatureSetPoint, IDictionary<string, Object> accessorData)
        {
            // The arguments are stored as given. The dictionary is kept by reference and may be
            // null, so later changes to it show through AccessorData.
            ReadItems = readItems;
            ReadStartTime = readstartTime;
            AccessorData = accessorData;
            TemperatureSetPoint = temperatureSetPoint;
        }

        /// <summary>
        /// Needed for reader families with more than one class such as SpectraMax.
        /// </summary>
        public void SetReaderInfo(string readerModelName, bool isSimulated)
        {
            // ReaderString stays null, not empty, until this is called, and IsSimulated stays
            // false.
            ReaderString = readerModelName;
            IsSimulated = isSimulated;
        }

        /// <summary>
        /// The value may be string.Empty.
        /// </summary>
        /// <returns>returns a string that is the governing reader model for this class such as "SpectraMax_M2".</returns>
        public String ReaderString { get; private set; }


        /// <summary>
        /// True if the read comes from a simulated reader.
        /// </summary>
        public bool IsSimulated { get; private set; }

        /// <summary>
        /// The value is saved in the Xprt file
        /// </summary>
        /// <returns>A Double that is the temperature in Celsius.</returns>
        public Double TemperatureSetPoint { get; private set; }

        /// <summary>
        /// Date time likeness is a common for time measurement of documents in many reader models.  These are
        /// typically integer numbers that represent time in a purely componentized date. Milliseconds remain whole.
        /// </summary>
        /// <returns></returns>
        public string ReadStartTime { get; private set; }

        /// <summary>
        /// A generic dictionary that may contain multiple key value pairs that would represent the missing information
        /// not present in the other parameters.
        /// </summary>
        /// <returns>An empty or populated dictionary of key value pairs.</returns>
        public IDictionary<string, Object> AccessorData { get; private set; }
    }

    /// <summary>
    /// A class to hold static metadata that relates to a single read session.
    /// </summary>
    public class StartReadEventWithInfoArgs : StartReadEventArgs
    {
        /// <summary>
        /// Use this to create the appropriate derived classes that relate to a particular reader model.
        /// </summary>
        /// <param name="readItems">A string representing ReadItems, each pair is also in a dictionary. This represents a faster pathway for fast models that dont need a dictionary.</param>
        /// <param name="readInfo">A descriptive name for the end users benefit.</param>
        /// <param name="readstartTime">A string representing the decimal a century in the past. Days and milliseconds remain whole.</param>
        /// <param name="temperatureSetPoint">A double representing the temperature a plate incubator might be set to.</param>
        /// <param name="accessorData">A generic dictionary that may contain multiple key value pairs that would represent the missing information not present in the other parameters.</param>
        /// <returns></returns>
        public static StartReadEventWithInfoArgs CreateStartReadEventWithInfoArgs(string readItems, string readInfo, string readstartTime, Double temperatureSetPoint, IDictionary<string, Object> accessorData)
        {
            // The constructor is private, so this factory is the only way to create this type.
            return new StartReadEventWithInfoArgs(readItems, readInfo, readstartTime, temperatureSetPoint, accessorData);
        }


        /// <summary>
        /// Used to construct base class and create populate values.
        /// </summary>
        private StartReadEventWithInfoArgs(string readItems, string readInfo, string readstartTime, Double temperatureTemperatureSetPoint, IDictionary<string, Object> accessorData)
            : base(readItems, readstartTime, temperatureTemperatureSetPoint, accessorData)
        {
            // The base values are set by the base constructor before ReadInfo is assigned.
            ReadInfo = readInfo;
        }

        /// <summary>
        /// Informative text about the read.
        /// </summary>
        /// <returns>An informative string that is given to the end user.</returns>
        public string ReadInfo { get; private set; }
    }

    #region ReadData
    /// <summary>
    /// Non-Abstract aggregate type that can contain all data emanating from a reader.
    /// This class has some built in features:
    ///     - It can contain a wavelength and a wavelength less associated value.
    ///     - It can contain a timestamp, of both value numberstamps and timestamps less.
    ///     - It can contain key-value "Dictionary" pairs.
    /// </summary>
    public class ReadData
    {
        /// <summary>
        /// Each instance has its own map. It is created even when IsKeyValueData is false, so
        /// MapData is never null.
        /// </summary>
        private Dictionary<string, Double> _mapData = new Dictionary<string, double>();

        public ReadData()
        {
            // NaN marks a field that was not acquired. Test it with Double.IsNaN, because NaN
            // never compares equal to anything, itself included.
            Value = Double.NaN;
            ValueB = Double.NaN;
            Time = Double.NaN;
            TimeB = Double.NaN;
            // This flag is informational only. MapData can be filled whether or not it is set.
            IsKeyValueData = false;
        }

        /// <summary>
        /// Typically contains a counter, a wavelength, or chromatic value.
        /// </summary>
        public Double Value { get; set; }

        /// <summary>
        /// Typically contains a secondary counter, wavelength, or chromatic value.
        /// </summary>
        public Double ValueB { get; set; }

        /// <summary>
        /// Typically contains a timestamp or in milliseconds.
        /// </summary>
        public Double Time { get; set; }

        /// <summary>
        /// Typically contains a secondary timestamp or in milliseconds.
        /// </summary>
        public Double TimeB { get; set; }

        /// <summary>
        /// True if the user wishes to have a key-value weakly typed dictionary as part of the class.
        /// </summary>
        public bool IsKeyValueData { get; set; }


        /// <summary>
        /// Returns a map of key value pairs.
        /// </summary>
        public Dictionary<string, Double> MapData
        {
            // Returns the live dictionary, so callers add and remove entries directly on this
            // instance.
            get { return _mapData; }
        }
    }

    #endregion ReadData

    #region ProgressNotificationPercent

    /// <summary>
    /// Base type that contains a percent completed duing processing.
    /// </summary>
    public class ProgressNotificationPercent : EventArgs
    {
        /// <summary>
        /// Only derived classes can set this. The base type never assigns it, so it stays 0 unless
        /// a subclass sets it.
        /// </summary>
        public Double Percent { get; protected set; }
    }
    #endregion ProgressNotificationPercent

    #region ProgressNotificationMessage

    /// <summary>
    /// Base type that contains a string that is useful to the end user during processing.
    /// Probably less valuable than Percent since the string may need to be repeated while the actual
    /// string published changes. Thises happen in back-ground threads quite often.
    /// </summary>
    public class ProgressNotificationMessage : EventArgs
    {
        /// <summary>
        /// Only derived classes can set this. It stays null unless a subclass sets it.
        /// </summary>
        public string Message { get; protected set; }
    }

    #endregion ProgressNotificationMessage


    /// <summary>
    /// Used during scanning to add new "on the fly" mark-ups per wavelength well.
    /// </summary>
    public class WellMarkUpDrawing
    {
        private System.Collections.ObjectModel.Collection<System.Windows.Media.Drawing> _markupDrawings;

        /// <summary>
        /// A row or column of -1 means no well has been assigned. WellDrawings returns null until
        /// AddDrawing is called.
        /// </summary>
        public WellMarkUpDrawing()
        {
            RowIndex = -1;
            ColumnIndex = -1;
            _markupDrawings = null;
        }

        public WellMarkUpDrawing(int rowIndex, int colIndex, System.Windows.Media.Drawing drawing)
        {
            RowIndex = rowIndex;
            ColumnIndex = colIndex;
            // Starts the collection with the single drawing given. A null drawing is stored as an
            // entry.
            _markupDrawings = new System.Collections.ObjectModel.Collection<System.Windows.Media.Drawing>() { drawing };
        }

        public void AddDrawing(System.Windows.Media.Drawing drawing)
        {
            // Creates the collection on first use, so an instance made with the default
            // constructor can still take drawings.
            if (_markupDrawings == null)
            {
                _markupDrawings = new System.Collections.ObjectModel.Collection<System.Windows.Media.Drawing>() { drawing };
            }
            else
            {
                _markupDrawings.Add(drawing);
            }
        }

        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }

        /// <summary>
        /// Exposes the live collection, which may be null. Callers must check for null before
        /// enumerating.
        /// </summary>
        public IEnumerable<System.Windows.Media.Drawing> WellDrawings { get { return _markupDrawings; } }
    }
}
