using GALRARIX.PlateMapModel;
using DocumentModelInterface;
using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Collection of serialization-acceptable properties and methods of a column.
    /// </summary>
    public static class SerializableGroupColumn
    {
        /// <summary>
        /// Copies model properties to serializable properties of the data being exported.
        /// </summary>
        /// <param name="column">Column instance which is the source of the serializable data and from the model.</param>
        /// <param name="data">Serialized data that will be exported.</param>
        internal static void CopyToSerializableProperties(GroupColumn column, SerializableGroupColumnData data)
        {
            data.Name = column.Name;
            data.Formula = column.Formula;
            data.HeaderLabel = column.HeaderLabel;
            data.IsVisible = column.IsVisible;
            data.Width = column.Width;
            // Only the number-format flags and counts are stored; import builds a new
            // NumberFormatBase from them.
            data.IsScientificNotation = column.NumberFormat.mUseScientificNotation;
            data.IsDecimalPlaces = column.NumberFormat.mUseDecimalPlaces;
            data.NumberOfDecimalPlaces = column.NumberFormat.mNumDecimalPlaces;
            data.IsSignificantFigures = column.NumberFormat.mUseSignificantFigures;
            data.NumberOfSignificantFigures = column.NumberFormat.mNumSignificantFigures;
            data.IsEnableIntellisense = column.IsIntellisenseEnabled;
            data.Comments = column.Comments;
        }

        /// <summary>
        /// Copies the serialized properties of the data being imported to the column model.
        /// </summary>
        /// <param name="data">Deserialized data to be used for copying.</param>
        /// <param name="groupColumn">Column model instance which will have the copied data.</param>
        internal static void CopyFromDeserializedProperties(SerializableGroupColumnData data, GroupColumn groupColumn)
        {
            groupColumn.Name = data.Name;
            groupColumn.Formula = data.Formula;
            groupColumn.HeaderLabel = data.HeaderLabel;
            groupColumn.IsVisible = data.IsVisible;
            groupColumn.Width = data.Width;
            groupColumn.NumberFormat = new NumberFormatBase(data.IsScientificNotation, data.IsDecimalPlaces,
                data.NumberOfDecimalPlaces, data.IsSignificantFigures, data.NumberOfSignificantFigures);
            groupColumn.IsIntellisenseEnabled = data.IsEnableIntellisense;
            groupColumn.Comments = data.Comments;
        }
    }
}
