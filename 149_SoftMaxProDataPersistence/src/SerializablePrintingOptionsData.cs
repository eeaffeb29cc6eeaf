/*
 * Stores page header and footer display choices, custom header texts, an image path and a DPI
 * value, and writes and reads them in one fixed order. Sections at version 60003 or below have no
 * DPI item, so reading them sets DPI to 96. Apart from that fallback, both Deserialize branches
 * read the same items in the same order.
 */
using System.Windows;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
    [XmlType("SerializablePrintingOptionsData")]
    public class SerializablePrintingOptionsData : SerializableObject
    {
        /// <summary>
        /// The display flags are WPF Visibility values rather than bools and are written and read
        /// as that enum type.
        /// </summary>
        public Visibility IsExperimentNameToDisplay { get; set; }

        public Visibility IsImageToDisplay { get; set; }

        public Visibility IsFilePathAndNameToDisplay { get; set; }

        public Visibility IsApplicationNameToDisplay { get; set; }

        public Visibility IsDateAndTimeToDisplay { get; set; }

        public Visibility IsPageNumberToDisplay { get; set; }

        public string PageHeaderTopLeftCustomText { get; set; }

        public string PageHeaderTopCenterCustomText { get; set; }

        public string PageHeaderTopCenterSecondLineCustomText { get; set; }

        public string CustomImagePath { get; set; }

        /// <summary>
        /// Newest item in the stream; it is written last so older readers stop before it.
        /// </summary>
        public double DPI { get; set; }

        /// <summary>
        /// The order here is the contract Deserialize depends on; moving an item shifts every later
        /// read.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(IsExperimentNameToDisplay);
            sectionWriter.WriteItem(IsImageToDisplay);
            sectionWriter.WriteItem(IsFilePathAndNameToDisplay);
            sectionWriter.WriteItem(IsApplicationNameToDisplay);
            sectionWriter.WriteItem(IsDateAndTimeToDisplay);
            sectionWriter.WriteItem(IsPageNumberToDisplay);
            sectionWriter.WriteItem(PageHeaderTopLeftCustomText);
            sectionWriter.WriteItem(PageHeaderTopCenterCustomText);
            sectionWriter.WriteItem(PageHeaderTopCenterSecondLineCustomText);
            sectionWriter.WriteItem(CustomImagePath);
            sectionWriter.WriteItem(DPI);            
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Only the DPI item differs between the two layouts, so the branches match up to that
            // point.
            if (sectionReader.GetSectionObject().Version > 60003)
            {
                IsExperimentNameToDisplay = sectionReader.GetFirst().ReadItem<Visibility>();
                IsImageToDisplay = sectionReader.GetNext().ReadItem<Visibility>();
                IsFilePathAndNameToDisplay = sectionReader.GetNext().ReadItem<Visibility>();
                IsApplicationNameToDisplay = sectionReader.GetNext().ReadItem<Visibility>();
                IsDateAndTimeToDisplay = sectionReader.GetNext().ReadItem<Visibility>();
                IsPageNumberToDisplay = sectionReader.GetNext().ReadItem<Visibility>();
                PageHeaderTopLeftCustomText = sectionReader.GetNext().ReadItem<string>();
                PageHeaderTopCenterCustomText = sectionReader.GetNext().ReadItem<string>();
                PageHeaderTopCenterSecondLineCustomText = sectionReader.GetNext().ReadItem<string>();
                CustomImagePath = sectionReader.GetNext().ReadItem<string>();
                DPI = sectionReader.GetNext().ReadItem<double>();
            }
            else
            {
                IsExperimentNameToDisplay = sectionReader.GetFirst().ReadItem<Visibility>();
                IsImageToDisplay = sectionReader.GetNext().ReadItem<Visibility>();
                IsFilePathAndNameToDisplay = sectionReader.GetNext().ReadItem<Visibility>();
                IsApplicationNameToDisplay = sectionReader.GetNext().ReadItem<Visibility>();
                IsDateAndTimeToDisplay = sectionReader.GetNext().ReadItem<Visibility>();
                IsPageNumberToDisplay = sectionReader.GetNext().ReadItem<Visibility>();
                PageHeaderTopLeftCustomText = sectionReader.GetNext().ReadItem<string>();
                PageHeaderTopCenterCustomText = sectionReader.GetNext().ReadItem<string>();
                PageHeaderTopCenterSecondLineCustomText = sectionReader.GetNext().ReadItem<string>();
                CustomImagePath = sectionReader.GetNext().ReadItem<string>();
                // Older sections carry no DPI, so a fixed 96 is assigned instead of leaving 0.
                DPI = 96;
            }
            return true;
        }
    }
}
