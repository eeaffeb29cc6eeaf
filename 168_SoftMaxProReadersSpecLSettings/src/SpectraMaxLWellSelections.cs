/*
 * Records which wells of the plate the reader measures, and every constructor turns extended
 * selection on. Storage and serialization of the selection are left to the base read-area class.
 * Two helpers report the lowest and highest selected column and row indices. The parameter summary
 * calls GetSelectedRowColumnString, which sorts the wells and folds adjacent wells in a row into
 * ranges through GetWellString. It writes them with AppendToString, which starts a new line once a
 * line passes the length limit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI;
using SoftMaxPro.Readers.SettingsModel;
using System.Linq;
using SoftMaxPro.ReadersCommon.Properties;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ReadersSpecLSettings
{
    public class SpectraMaxLWellSelections : ReadAreaSettings
    {
        /// <summary>
        /// This is the character count past which AppendToString starts a new line. The break comes
        /// only after the token that crosses it, so a line can run longer than this.
        /// </summary>
        private const int maxWellSelectionLengthPerLine = 15;

        #region Constructors
        public SpectraMaxLWellSelections()
        {
            InitializeDefaultValues();
        }

        public SpectraMaxLWellSelections(PlateDescriptor plateDescriptor)
            :base(plateDescriptor)
        {
            InitializeDefaultValues();
        }

        public SpectraMaxLWellSelections(SpectraMaxLWellSelections originalSettings)
        {
            InitializeDefaultValues();
            CopySettings(originalSettings);
        }

        #endregion

        #region Methods

        private void InitializeDefaultValues()
        {
            IsExtendedSelection = true;
        }

        /// <summary>
        /// Gets the index of the first and the last selected column.
        /// </summary>
        /// <param name="firstColIndex">The selected well first col index.</param>
        /// <param name="lastColIndex">The selected well last col index.</param>
        public bool GetFirstAndLastSelectedColumnIndex(out int firstColIndex, out int lastColIndex)
        {
            // The seeds start at opposite extremes (first at 23, last at 0) so that the loop can
            // narrow them. For example, selected columns 2, 5 and 9 give 2 and 9. An empty
            // selection returns false with the seeds unchanged.
            lastColIndex = 0;
            firstColIndex = 23;
            if (SelectedRowColumns.Count == 0)
                return false;

            foreach (RowColumnBase well in SelectedRowColumns)
            {
                if (firstColIndex > well.ColumnIndex)
                    firstColIndex = well.ColumnIndex;
                if (lastColIndex < well.ColumnIndex)
                    lastColIndex = well.ColumnIndex;
            }
            return true;
        }

        /// <summary>
        /// Gets the first and the last selected row index.
        /// </summary>
        /// <param name="firstRowIndex">First row index.</param>
        /// <param name="lastRowIndex">Last row index.</param>
        public bool GetFirstAndLastSelectedRowIndex(out int firstRowIndex, out int lastRowIndex)
        {
            // This is the same scan as for columns, but over row indices, seeded with first at 15
            // and last at 0.
            lastRowIndex = 0;
            firstRowIndex = 15;
            if (SelectedRowColumns.Count == 0)
                return false;

            foreach (RowColumnBase well in SelectedRowColumns)
            {
                if (firstRowIndex > well.RowIndex)
                    firstRowIndex = well.RowIndex;
                if (lastRowIndex < well.RowIndex)
                    lastRowIndex = well.RowIndex;
            }
            return true;
        }
        #endregion

        #region Public Methods

        public override GALRARIX.Utilities.IParameterBase ParameterSummary
        {
            get
            {
                var summary = new GALRARIX.Utilities.ParameterSuite("ReadArea") { DisplayName = SoftMaxPro.ReadersSpecLSettings.Properties.Resources.ReadArea, IsVisible = false };
                // The selection string goes in the slot that the other summaries use for the
                // label, with an empty value.
                var rowColumn = new GALRARIX.Utilities.ValueParameter(null, "ReadAreaValueID", GetSelectedRowColumnString(), "", "");
                summary.AddParameter(rowColumn);
                return summary;
            }
        }

        public string GetSelectedRowColumnString()
        {
            var selectedWells = new List<RowColumnBase>(SelectedRowColumns);
            if (selectedWells.Count == 0)
                return string.Empty;

            //Single Selection
            if (selectedWells.Count == 1)
            {
                return GetWellString(selectedWells[0], selectedWells[0].ColumnIndex);
            }

            //Entire Plate is selected 
            if (selectedWells.Count == TotalWells)
            {
                return Resources.EntirePlate;
            }

            var result = new StringBuilder();
            RowColumnBase firstWell = null;
            var firstWellRow = int.MaxValue;
            var firstWellCol = int.MaxValue;

            int currentLength = 0;
            //Create string for selected range
            foreach (var well in selectedWells.OrderBy(well => well.RowIndex).ThenBy(well => well.ColumnIndex))
            {
                if (well.RowIndex != firstWellRow)
                {
                    //We selected a different row, output the previous row results & start over till we hit a single well selection in the current row
                    if (firstWell != null)
                    {
                        var token = GetWellString(firstWell, firstWellCol);
                        AppendToString(result, token, ref currentLength, maxWellSelectionLengthPerLine);
                    }
                    firstWell = well;
                    firstWellRow = well.RowIndex;
                    firstWellCol = well.ColumnIndex;
                    // The first well of a new row only opens a run; nothing is written for it yet.
                    continue;
                }
                //We're still on the same row selection, if the well is adjacent to the preceeding well then simply update the
                //last selection, we'll handle the single selection case later when we need to start a new row selection
                if (well.ColumnIndex == firstWellCol + 1)
                {
                    firstWellCol++;
                    continue;
                }
                //Not adjacent to the preceeding well, output the selection results
                AppendToString(result, GetWellString(firstWell, firstWellCol), ref currentLength, maxWellSelectionLengthPerLine);
                firstWell = well;
                firstWellRow = well.RowIndex;
                firstWellCol = well.ColumnIndex;
            }
            // The last open run is never written inside the loop, so it is added here with no
            // trailing comma and no line-length check. At least two wells reach this point, so
            // firstWell is set.
            result.Append(GetWellString(firstWell, firstWellCol));
            return result.ToString().TrimEnd(',');
        }

        private void AppendToString(StringBuilder builder, string token, ref int currentCount, int maxLengthPerLine)
        {
            builder.Append(token);
            builder.Append(",");
            // The count includes the comma. For example, tokens A1-12, B1-12 and C1-12 take the
            // count to 6, then 12, then 18, so the line break follows the third token.
            currentCount += token.Length + 1;
            if (currentCount > maxLengthPerLine)
            {
                builder.Append("\r\n");
                currentCount = 0;
            }
        }

        private static string GetWellString(RowColumnBase well, int lastColIndex)
        {
            // Columns are shown 1-based, and the row comes from the run's first well. The range
            // suffix appears only when the run ends in a later column; for example, column indices
            // 2 to 5 give the row name followed by 3-6.
            string toReturn = string.Format("{0}{1}", WellLabelGenerator.GetRowName(well.RowIndex),well.ColumnIndex + 1);
            if (well.ColumnIndex != lastColIndex)
            {
                toReturn += string.Format("-{0}", lastColIndex + 1);
            }
            return toReturn;
        }

        public override Type GetUIClassType()
        {
            return typeof(ReadAreaSettingsUI);
        }
        #endregion

        #region ISerializableObject Members
        /// <summary>
        /// This class stores no fields of its own, so the saved form is only the base read-area
        /// data.
        /// </summary>
        public override void Serialize(GALRARIX.CommonComponents.ReaderWriter.ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }
        public override bool Deserialize(GALRARIX.CommonComponents.ReaderWriter.ISectionReader sectionReader)
        {
            bool toReturn = base.Deserialize(sectionReader);

            return toReturn;
        }
        #endregion
    }
}
