using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Cell Analysis Min Max.
    /// </summary>
    public class AnalysisCellMinMax
    {
        /// <summary>
        /// Calculated aggregate statistics of the float value of a cell analysis data type.
        /// </summary>
        public byte DataTypeId { get; set; }

        /// <summary>
        /// Min.
        /// </summary>
        public float MinValue { get; set; }

        /// <summary>
        /// Max.
        /// </summary>
        public float MaxValue { get; set; }
    }

    /// <summary>
    /// Represents a Cell Analysis Data with only one value for one feature.
    /// Unused.
    /// </summary>
    [Serializable]
    public class AnalysisCellData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisCellData"/> class.
        /// </summary>
        public AnalysisCellData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisCellData"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="dataTypeId">The data type identifier.</param>
        /// <param name="value">The value.</param>
        public AnalysisCellData(int id, byte dataTypeId, float value)
        {
            // The arguments are stored without any range check; the id, the data type id and the
            // value can hold anything that fits their types.
            Id = id;
            DataTypeId = dataTypeId;
            Value = value;
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the data type identifier.
        /// </summary>
        public byte DataTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public float Value { get; set; }
    }

    /// <summary>
    /// Represents a Cell Analysis Data.
    /// </summary>
    [Serializable]
    public class AnalysisCellDataZone : IEnumerable<byte>
    {
        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisCellDataZone"/> class.
        /// </summary>
        public AnalysisCellDataZone()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisCellDataZone"/> class.
        /// Used for copies creation.
        /// </summary>
        /// <param name="count">Initial size of the internal arrays created.</param>
        public AnalysisCellDataZone(int count)
        {
            // Only the array store is created, with every value zero and a fixed length; the
            // dictionary stays null. Enumerating or indexing by data type on an instance built
            // this way throws until AddFloatValue is called.
            _floatValues2 = new float[count];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisCellDataZone"/> class.
        /// <para>It is not used anywhere yet.</para>
        /// <para>Not thread safe. Zone need to be initialised after processing CellArray and ChartsSummaryCount values from shared memory</para>
        /// </summary>
        /// <param name="dataTypeId">The data type identifier.</param>
        /// <param name="value">The value.</param>
        public AnalysisCellDataZone(byte dataTypeId, float value)
        {
            // This sets up only the dictionary store, so Values returns null and SetFloatValue
            // throws on an instance built this way.
            _floatValues = new Dictionary<byte, float>();
            _floatValues[dataTypeId] = value;
        }

        #endregion

        #region prop

        /// <summary>
        /// Float values by data type identifier.
        /// </summary>
        private Dictionary<byte, float> _floatValues;

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>
        /// Note: Not thread safe. Zone need to be initialised after processing CellArray and ChartsSummaryCount values from shared memory.
        /// </value>
        public float[] Values
        {
            // The array is returned directly rather than copied, so callers can change the stored
            // values through it. It is null unless the count constructor was used.
            get
            {
                return _floatValues2;
            }
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the ChartsSummary index (be).
        /// </summary>
        /// <value>
        /// Note: In case of Slide mode the value is stored in Cell_Arrays.WELL_ID field and defines ChartsSummary index.
        /// In case of PlateWell mode the wellIndex type expected in viewers is absolutely different than was stored in shared memory and visualized in RDA viewers.
        /// </value>
        public int ZoneId { get; set; }

        /// <summary>
        /// Adds the data type float value for one cell in the zone.
        /// </summary>
        /// <param name="dataTypeId">The data type identifier.</param>
        /// <param name="value">The value.</param>
        public void AddFloatValue(byte dataTypeId, float value)
        {
            // The dictionary is created lazily, so the parameterless and count constructors can
            // leave it null until the first value is added.
            if (_floatValues == null)
            {
                _floatValues = new Dictionary<byte, float>();
            }
            // Setting through the indexer means a repeated data type id overwrites the earlier
            // value instead of throwing.
            _floatValues[dataTypeId] = value;
        }

        /// <summary>
        /// Sets the float value.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        public void SetFloatValue(int index, float value)
        {
            // Writes into the fixed-size array from the count constructor. Any index outside 0 to
            // count-1 throws, and so does any call when that constructor was not used.
            _floatValues2[index] = value;
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<byte> GetEnumerator()
        {
            // Enumeration yields only the data type ids held in the dictionary, never the array
            // values, and it throws if no float value was ever added.
            return _floatValues.Keys.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _floatValues.Keys.GetEnumerator();
        }

        /// <summary>
        /// Gets or sets value.
        /// </summary>
        /// <value>
        /// The <see cref="System.Single"/>.
        /// </value>
        /// <param name="dataTypeId">The data type identifier.</param>
        /// <returns></returns>
        public float this[byte dataTypeId] { get { return _floatValues[dataTypeId]; } }

        #endregion

        /// <summary>
        /// Used in case of 2(+) selection to save the copy of analysis data.
        /// Note: not thread safe.
        /// </summary>
        private float[] _floatValues2;
    }
}
