using GALRARIX.CommonComponents.ReaderWriter;
using System.Xml.Serialization;

namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// Settings for one column of the group result table, written and read as an ordered sequence
    /// of items.
    /// </summary>
    [XmlTypeAttribute("SerializableGroupColumn")]
    public class SerializableGroupColumnData : SerializableObject
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the name for the Group column.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the formula for the Group column.
        /// </summary>
        public string Formula { get; set; }

        /// <summary>
        /// Gets or sets the comments for the Group column.
        /// </summary>
        public string Comments { get; set; }

        /// <summary>
        /// Gets or sets the column label for the Group column.
        /// </summary>
        public string HeaderLabel { get; set; }

        /// <summary>
        /// Gets or sets whether the Group column is visible in the GroupResultDataGrid.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets the column width of the Group column.
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Indicates whether the column is enable intellisense.
        /// </summary>
        public bool IsEnableIntellisense { get; set; }

        /// <summary>
        /// Indicates whether the column is applied with scientific notation.
        /// </summary>
        public bool IsScientificNotation { get; set; }

        /// <summary>
        /// Indicates whether the column is applied with decimal places.
        /// </summary>
        public bool IsDecimalPlaces { get; set; }

        /// <summary>
        /// Gets or sets the number of decimal place for the column.
        /// </summary>
        public byte NumberOfDecimalPlaces { get; set; }

        /// <summary>
        /// Indicates whether the column is to display the data in equation with significant digits.
        /// </summary>
        public bool IsSignificantFigures { get; set; }

        /// <summary>
        /// Gets or sets the number of significant figures for the column.
        /// </summary>
        public byte NumberOfSignificantFigures { get; set; }

        #endregion

        #region Serialization/Deserialization

        /// <summary>
        /// Comments is written last although it is declared earlier, because it was added later and
        /// old files end before it.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(Name);
            sectionWriter.WriteItem(Formula);
            sectionWriter.WriteItem(HeaderLabel);
            sectionWriter.WriteItem(IsVisible);
            sectionWriter.WriteItem(Width);
            sectionWriter.WriteItem(IsEnableIntellisense);
            sectionWriter.WriteItem(IsScientificNotation);
            sectionWriter.WriteItem(IsDecimalPlaces);
            sectionWriter.WriteItem(NumberOfDecimalPlaces);
            sectionWriter.WriteItem(IsSignificantFigures);
            sectionWriter.WriteItem(NumberOfSignificantFigures);
            sectionWriter.WriteItem(Comments);
        }

        /// <summary>
        /// Reads by position in the order Serialize writes; changing either order breaks older
        /// documents.
        /// </summary>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            Name = sectionReader.GetFirst().ReadItem<string>();
            Formula = sectionReader.GetNext().ReadItem<string>();
            HeaderLabel = sectionReader.GetNext().ReadItem<string>();            
            IsVisible = sectionReader.GetNext().ReadItem<bool>();
            Width = sectionReader.GetNext().ReadItem<double>();
            IsEnableIntellisense = sectionReader.GetNext().ReadItem<bool>();
            IsScientificNotation = sectionReader.GetNext().ReadItem<bool>();
            IsDecimalPlaces = sectionReader.GetNext().ReadItem<bool>();
            // Decimal places and significant figures are single bytes, so values from 0 to 255
            // round-trip.
            NumberOfDecimalPlaces = sectionReader.GetNext().ReadItem<byte>();
            IsSignificantFigures = sectionReader.GetNext().ReadItem<bool>();
            NumberOfSignificantFigures = sectionReader.GetNext().ReadItem<byte>();
            // Only files newer than 60502 hold Comments; older ones get an empty string rather
            // than null.
            Comments = sectionReader.GetSectionObject().Version > Constants.SERIAL_VERSION_60502 ? sectionReader.GetNext().ReadItem<string>() : string.Empty;

            return true;
        }

        #endregion
    }
}
