using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// DataType represent Analysis Data Type.
    /// </summary>
    [Serializable]
    public class DataType
    {
        /// <summary>
        /// Data type identifier.
        /// Must be unique across instances of DataType objects.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public DataTypeCategory Type { get; set; }

        /// <summary>
        /// Gets or sets the type of the value.
        /// </summary>
        /// <value>
        /// The type of the value.
        /// </value>
        public DataTypeValueType ValueType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether result global distribution need to be calculated.
        /// </summary>
        public bool Graph { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether in result per zone distribution need to be calculated.
        /// </summary>
        public bool Heatmap { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DataType"/> should be shown by default.
        /// </summary>
        public bool Show { get; set; }

        /// <summary>
        /// Gets or sets the index in Data Types registry in analysis source.
        /// </summary>
        public byte? DataTypeIndex { get; set; }

        /// <summary>
        /// Gets or sets the format which shows how the value should be rendered (how the data should be displayed).
        /// </summary>
        public string ValueFormat { get; set; }

        /// <summary>
        /// Gets or sets the index of the data.
        /// </summary>
        public long? DataIndex { get; set; }       
    }
}
