/*
 * Turns a template plate into tab-separated export text and moves its blank and sample assignments
 * to and from a SerializableTemplatePlateData. Export writes a header row, then one line per well
 * in row-major order, using an empty, plate-blank or sample layout for each well. Saving records
 * the plate blanks and one SerializableSampleWellsData per sample. Loading assigns the blanks
 * first, then reassigns each group blank or sample to its wells, restoring sample settings from a
 * name-keyed map. Export reads mTemplatePlate, while save and load take the plate as a parameter.
 */
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.PlateMapModel;
using GALRARIX.Utilities;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ViewController.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public class SerializableTemplatePlate
    {
        /// <summary>
        /// Plate read by the export methods; only the one-argument constructor sets it, so
        /// exporting requires that constructor.
        /// </summary>
        private ITemplatePlate mTemplatePlate;

        private const string TABSEPERATOR = "\t";
        //FileType \r or \n not setup for linux/mac(PDT #601985)
        private const string NEWLINE = "\r\n";

        public SerializableTemplatePlate()
        {
        }

        public SerializableTemplatePlate(ITemplatePlate templatePlate)
        {
            mTemplatePlate = templatePlate;
        }

        /// <summary>
        /// Visits wells row by row, then column by column, and ends every well's line with NEWLINE.
        /// An assigned well that is a plate blank takes the blank layout before any sample check,
        /// and an unassigned well gets only its location. A 2x3 plate therefore gives six lines,
        /// all of row 0 before row 1.
        /// </summary>
        private void GenerateWellMapForExport(StringBuilder documentTemplateFormat)
        {
            IWellPlate wellPlate = WellHelper.GetWellPlate(mTemplatePlate.NumberOfColumns, mTemplatePlate.NumberOfRows);

            for (int row = 0; row < mTemplatePlate.NumberOfRows; row++)
            {
                for (int column = 0; column < mTemplatePlate.NumberOfColumns; column++)
                {
                    RowColumnBase rowColumn = wellPlate.GetWell(row, column);
                    //controlling for sparse possiblity
                    if (mTemplatePlate.AssignedWells.Contains(rowColumn))
                    {
                        if (mTemplatePlate.PlateBlanks.Contains(rowColumn))
                        {
                            GetPlateBlankDetails(rowColumn, documentTemplateFormat);
                        }
                        else
                        {
                            GetPlateSampleDetails(rowColumn, documentTemplateFormat);
                        }
                    }
                    else
                    {
                        documentTemplateFormat.Append(GetFormatedWellLocation(rowColumn));
                    }
                    documentTemplateFormat.Append(NEWLINE);
                }
            }
        }

        /// <summary>
        /// Ten column titles, each followed by a tab, the last one included, then NEWLINE.
        /// </summary>
        private static void GenerateHeaderRow(StringBuilder documentTemplateFormat)
        {
            documentTemplateFormat.Append(Resources.HeaderWellLocation);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(Resources.HeaderGroupName);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(Resources.HeaderGroupType);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(Resources.HeaderSampleName);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(Resources.HeaderDescriptor1Name);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(Resources.HeaderDescriptor1Value);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(Resources.HeaderDescriptor1Units);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(Resources.HeaderDescriptor2Name);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(Resources.HeaderDescriptor2Value);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(Resources.HeaderDescriptor2Units);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(NEWLINE);
        }

        #region Private Methods

        /// <summary>
        /// Writes the location, group name, group type and sample name, each followed by a tab,
        /// then two descriptor blocks of name, value and units. A disabled descriptor becomes three
        /// empty fields. A group blank gets a single empty block instead of both.
        /// </summary>
        private void GetPlateSampleDetails(RowColumnBase rowColumn, StringBuilder documentTemplateFormat)
        {
            Sample sample = new Sample();
            // Takes the first sample whose wells match this well by row and column index.
            // ElementAt(0) throws if no sample holds the well, so the well must be assigned to
            // one.
            IEnumerable<KeyValuePair<Sample, RowColumnCollection>> keyValue = mTemplatePlate.PlateSamples.Where(
                pair => pair.Value.Any(e => (e.RowIndex == rowColumn.RowIndex && e.ColumnIndex == rowColumn.ColumnIndex)));
            sample = keyValue.ElementAt(0).Key;
            string formattedRowCol = GetFormatedWellLocation(rowColumn);

            documentTemplateFormat.Append(formattedRowCol);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(sample.Group.Name);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(sample.Group.TypeName);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(sample.Name);
            documentTemplateFormat.Append(TABSEPERATOR);

            if (!sample.IsGroupBlank)
            {
                if (sample.Group.IsDescription1Enabled)
                {
                    documentTemplateFormat.Append(sample.Group.Description1.Name);
                    documentTemplateFormat.Append(TABSEPERATOR);
                    documentTemplateFormat.Append(sample.Description1Value);
                    documentTemplateFormat.Append(TABSEPERATOR);
                    documentTemplateFormat.Append(sample.Group.Description1.Unit);
                    documentTemplateFormat.Append(TABSEPERATOR);
                }
                else
                {
                    AddRequiredTabSeperators(documentTemplateFormat);
                }

                if (sample.Group.IsDescription2Enabled)
                {
                    documentTemplateFormat.Append(sample.Group.Description2.Name);
                    documentTemplateFormat.Append(TABSEPERATOR);
                    documentTemplateFormat.Append(sample.Description2Value);
                    documentTemplateFormat.Append(TABSEPERATOR);
                    documentTemplateFormat.Append(sample.Group.Description2.Unit);
                    documentTemplateFormat.Append(TABSEPERATOR);
                }
                else
                {
                    AddRequiredTabSeperators(documentTemplateFormat);
                }
            }
            else
            {
                AddRequiredTabSeperators(documentTemplateFormat);
            }
        }

        /// <summary>
        /// A plate-blank line holds only the location and the plate-blank label.
        /// </summary>
        private static void GetPlateBlankDetails(RowColumnBase rowColumn, StringBuilder documentTemplateFormat)
        {
            string formattedRowCol = GetFormatedWellLocation(rowColumn);
            documentTemplateFormat.Append(formattedRowCol);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(Resources.HeaderPlateBlank);
            documentTemplateFormat.Append(TABSEPERATOR);
        }

        /// <summary>
        /// Builds the well name from its indices through PlateControlViewModel, then passes it
        /// through the alphanumeric formatter.
        /// </summary>
        private static string GetFormatedWellLocation(RowColumnBase rowColumn)
        {
            return AlphanumericStringFormatter.GetFormattedWellName(PlateControlViewModel.GetWellName(rowColumn.RowIndex, rowColumn.ColumnIndex));
        }

        /// <summary>
        /// Three tabs stand for one empty descriptor block of name, value and units.
        /// </summary>
        private static void AddRequiredTabSeperators(StringBuilder documentTemplateFormat)
        {
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(TABSEPERATOR);
            documentTemplateFormat.Append(TABSEPERATOR);
        }

        #endregion

        /// <summary>
        /// Shares the plate's PlateBlanks collection with the record and replaces PlateSamples with
        /// a fresh collection holding one entry per sample and its wells.
        /// </summary>
        internal void CopyToSerializableProperties(TemplatePlate templatePlate, SerializableTemplatePlateData data)
        {
            data.PlateBlanks = templatePlate.PlateBlanks;
            data.PlateSamples = new System.Collections.ObjectModel.Collection<SerializableSampleWellsData>();
            foreach (KeyValuePair<Sample, RowColumnCollection> item in templatePlate.PlateSamples)
            {
                SerializableSampleWellsData serializedWell = new SerializableSampleWellsData();
                SerializableSampleWells.CopyToSerializableProperties(item.Key, item.Value, serializedWell);
                data.PlateSamples.Add(serializedWell);
            }
        }

        /// <summary>
        /// Blanks are assigned before samples. Each sample entry's group is looked up by name in
        /// groupNameMap, and a name missing from that dictionary throws KeyNotFoundException.
        /// </summary>
        internal void CopyFromDeserializedProperties(SerializableTemplatePlateData data, TemplatePlate templatePlate, Dictionary<string, Group> groupNameMap, Dictionary<string, SerializableSampleData> sampleNameMap)
        {
            // Wells are copied into new collections rather than handing the record's collections
            // to the plate.
            var plateBlanks = new RowColumnCollection();
            foreach (RowColumn wellData in data.PlateBlanks)
            {
                plateBlanks.Add(wellData);
            }
            templatePlate.AssignPlateBlanks(plateBlanks);
            
            foreach (SerializableSampleWellsData wellData in data.PlateSamples)
            {
                Group group = groupNameMap[wellData.GroupName];
                RowColumnCollection wells = new RowColumnCollection();
                foreach (RowColumn well in wellData.SampleWells)
                {
                    wells.Add(well);
                }

                // Group blanks need no sample settings, so they skip sampleNameMap.
                if (wellData.IsGroupBlank)
                {
                    group.AssignGroupBlank(templatePlate, wells);
                }
                else
                {
                    // Sample settings are keyed by group name and sample name joined with no
                    // separator; for example, group Std and sample 01 give the key Std01.
                    SerializableSampleData sample = sampleNameMap[wellData.GroupName + wellData.SampleName];
                    // The Sample object comes from the group itself and receives the saved
                    // descriptor, operator and series settings before it is assigned to the wells.
                    Sample sampleData = group.GetSample(wellData.SampleName);

                    sampleData.Description1Value = sample.Description1Value;
                    sampleData.Description2Value = sample.Description2Value;
                    sampleData.Description1Operator = (MathOperator)sample.Description1Operator;
                    sampleData.Description2Operator = (MathOperator)sample.Description2Operator;
                    sampleData.Description1StepByValue = sample.Description1StepByValue;
                    sampleData.Description2StepByValue = sample.Description2StepByValue;
                    sampleData.SeriesDirection = (AssignSeriesDirection)sample.SeriesDirection;
                    sampleData.ReverseSeriesEnabled = sample.ReverseSeriesEnabled;
                    sampleData.InitialXDirection = sample.InitialXDirection;
                    sampleData.InitialYDirection = sample.InitialYDirection;

                    group.AssignSample(sampleData, templatePlate, wells); 
                }
            }
        }

        /// <summary>
        /// Returns the builder itself rather than a string, with the header row first and the well
        /// lines after it.
        /// </summary>
        public StringBuilder ExportAsTemplateFormat()
        {
            StringBuilder documentTemplateFormat = new StringBuilder();

            GenerateHeaderRow(documentTemplateFormat);
            GenerateWellMapForExport(documentTemplateFormat);
            return documentTemplateFormat;
        }
    }
}
