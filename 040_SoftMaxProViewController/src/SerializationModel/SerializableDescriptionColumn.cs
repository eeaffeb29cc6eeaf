using GALRARIX.PlateMapModel;
using SoftMaxPro.DataPersistence;


namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Collection of serialization-acceptable properties and methods of a description column.
    /// </summary>
    public static class SerializableDescriptionColumn
    {
        /// <summary>
        /// Copies model properties to serializable properties of the data being exported.
        /// </summary>
        /// <param name="column">Column instance which is the source of the serializable data and from the model.</param>
        /// <param name="data">Serialized data that will be exported.</param>
        internal static void CopyToSerializableProperties(DescriptionColumn column, SerializableDescriptionColumnData data)
        {
            // The shared column fields are written first; only the description id is added here.
            SerializableGroupColumn.CopyToSerializableProperties(column, data);
            data.DescriptionId = column.DescriptionId;
        }
    }
}
