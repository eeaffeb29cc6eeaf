using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter;
// using GALRARIX.ErrorHandlingInterface; (nothing of it is used, and no part holds such a namespace)
using GALRARIX.Utilities;
using SoftMaxPro.ReadersCommon.Properties;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// ReadAreaSettings class.  Contains information on which wells to read in the plate.
    /// </summary>
    public class ReadAreaSettings : IDisplayableSetting, ISettingsCompatibility, ICloneable
    {
        #region Member Variables
        // Not serialized as it is redundant. Determines whether this plate is a membrane strip plate.
        private bool mIsMembrane;
        #endregion

        #region Constructor

        /// <summary>
        /// Initialize an instance of the ReadAreaSettings class to a blank instance.
        /// </summary>
        public ReadAreaSettings()
        {
            IsExtendedSelection = false;
        }

        /// <summary>
        /// Create a new read area settings object based on the plate descriptor
        /// </summary>
        /// <param name="plateDescriptor">Plate descriptor to base read area settings on</param>
        public ReadAreaSettings(PlateDescriptor plateDescriptor)
            : this()
        {
            if (null != plateDescriptor &&
                null != plateDescriptor.Microplate &&
                null != plateDescriptor.Microplate.MicroplateName)
            {
                // The membrane flag comes only from the plate name containing "membrane" in any
                // letter case; it is not saved and is lost on load.
                mIsMembrane = plateDescriptor.Microplate.MicroplateName.ToLowerInvariant().Contains("membrane");
            }

            // Set the total number of wells as per the given plate descriptor information.
            TotalWells = plateDescriptor.Microplate.PlateSpecification.NumberOfWells;

            // Add all the row-column values to list.
            foreach (IWell well in WellHelper.GetWellPlate(plateDescriptor.NumberOfCols, plateDescriptor.NumberOfRows).GetWells())
            {
                // The list starts with every well of the plate, so a new read area covers the
                // whole plate.
                mSelectedRowColumns.Add(well);
            }
        }

        /// <summary>
        /// Copy constructor to create read area settings based on another instance.
        /// </summary>
        /// <param name="readAreaSettings">ReadAreaSettings to base new ReadAreaSettings off of.</param>
        public ReadAreaSettings(ReadAreaSettings readAreaSettings)
        {
            CopySettings(readAreaSettings);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the total wells. (commonly associated with plate type).
        /// </summary>
        public int TotalWells { get; set; }


        /// <summary>
        /// This property is good only if the SelectedRowColumns property
        /// is not empty.
        /// </summary>
        public RowColumnBase StartingWell
        {
            get
            {
                // Throws on an empty selection; callers must check SelectedRowColumns first.
                return mSelectedRowColumns[0];
            }
        }

        /// <summary>
        /// This property is good only if the SelectedRowColumns property
        /// is not empty.
        /// </summary>
        public RowColumnBase EndingWell
        {
            get
            {
                // The last list entry is taken as the ending well, so the meaning depends on the
                // order of the list.
                return mSelectedRowColumns[mSelectedRowColumns.Count - 1];
            }
        }

        /// <summary>
        /// Gets or sets the read window cell.
        /// </summary>
        /// <value>The read window cell.</value>
        private IList<RowColumnBase> mSelectedRowColumns = new Collection<RowColumnBase>();
        public IList<RowColumnBase> SelectedRowColumns
        {
            get
            {
                return mSelectedRowColumns;
            }
            set
            {
                // The list is stored as given, not copied, so the caller and this object share it.
                mSelectedRowColumns = value;
            }
        }

        #endregion

        #region ISettingsCompatibility Implementation

        /// <summary>
        /// Confirm whether the input setting is the same as this setting.
        /// </summary>
        /// <param name="inSettings">Input settings.</param>
        /// <returns>Returns true if both Read Area Settings are the same.</returns>
        public bool IsCompatibleWith(object inSettings)
        {
            return (inSettings is ReadAreaSettings);
        }

        /// <summary>
        /// Copies from another read area settings.
        /// </summary>
        /// <param name="inSettings">The read area settings to copy.</param>
        public void CopyFrom(object inSettings)
        {
            ReadAreaSettings readAreaSettings = inSettings as ReadAreaSettings;

            if (null == readAreaSettings)
            {
                return;
            }

            CopySettings(readAreaSettings);
        }

        /// <summary>
        /// Gets the selected row and column string.
        /// </summary>
        /// <returns>Return a string representing the selected wells.</returns>
        public string GetSelectedRowColumnString()
        {
            // Create List of Selected Wells.
            var tempList = new List<RowColumnBase>(mSelectedRowColumns);

            // Ensure the well count contains at least 1 well.
            string wellDisplay = string.Empty;
            // An empty selection gives an empty display string.
            if (null == tempList || tempList.Count == 0)
            {
                return wellDisplay;
            }

            // Logic determines whether to display
            // - Membrane, if membrane strip plate was selected.
            // - Single cell, if 1 well selected 
            // - Entire plate, if well count matches total wells
            // - Range of wells, if more than one well selected
            if (1 == tempList.Count)
            {
                if (mIsMembrane)
                {
                    wellDisplay = Resources.Membrane;
                }
                else
                {
                    // Row names come from the label generator and columns are shown one-based;
                    // index row 0, column 0 is labeled with the first row name and "1".
                    wellDisplay = Resources.SingleCell + ' ' +
                        WellLabelGenerator.GetRowName(tempList[0].RowIndex) +
                        (tempList[0].ColumnIndex + 1).ToString(CultureInfo.InvariantCulture);
                }
            }
            else if (TotalWells == tempList.Count)
            {
                // The whole plate is reported only when the count equals TotalWells; which wells
                // are chosen is not checked.
                wellDisplay = Resources.EntirePlate;
            }
            else if (tempList.Count > 1)
            {
                // A range shows the first and last entries of the list, for example "A1-H12",
                // whatever wells lie between them.
                wellDisplay = Resources.MultipleCell + ' ' + WellLabelGenerator.GetRowName(tempList[0].RowIndex) +
                              (tempList[0].ColumnIndex + 1);
                wellDisplay += "-" + WellLabelGenerator.GetRowName(tempList[tempList.Count - 1].RowIndex) +
                               (tempList[tempList.Count - 1].ColumnIndex + 1);
            }
            return wellDisplay;
        }

        /// <summary>
        /// Confirm whether these areas are the same.
        /// </summary>
        /// <param name="rowColumns">Read Area to Compare</param>
        /// <returns>Returns true if the read area is the same.</returns>
        public bool EqualsReadArea(IList<RowColumnBase> rowColumns)
        {
            if (mSelectedRowColumns == null && rowColumns == null)
            {
                return true;
            }

            // If only one of the two lists is null this line throws rather than returning false.
            if (mSelectedRowColumns.Count != rowColumns.Count)
            {
                return false;
            }

            for (int i = 0; i < mSelectedRowColumns.Count; i++)
            {
                // Order matters: the same wells in a different order are not equal.
                if ((mSelectedRowColumns[i].RowIndex != rowColumns[i].RowIndex)
                    || (mSelectedRowColumns[i].ColumnIndex != rowColumns[i].ColumnIndex))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Determines whether [is equal] [the specified obj].
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var readAreaSettings = obj as ReadAreaSettings;
            if (readAreaSettings == null)
            {
                return false;
            }
            if (this == obj)
            {
                return true;
            }
            // Equality looks only at the selected wells; TotalWells, the membrane flag and
            // IsExtendedSelection are ignored.
            if (!EqualsReadArea(readAreaSettings.mSelectedRowColumns))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. GetHashCode is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
        public override int GetHashCode()
        {
            var hashProduct = 1;
            // Every entry is cast to RowColumn, so a list holding another RowColumnBase subtype
            // throws here.
            foreach (RowColumn rowCol in mSelectedRowColumns)
            {
                // XOR makes the hash ignore order, which still agrees with the order-sensitive
                // Equals because equal lists always hash alike.
                hashProduct ^= rowCol.RowIndex.GetHashCode();
                hashProduct ^= rowCol.ColumnIndex.GetHashCode();
            }
            return hashProduct;
        }
        #endregion

        /// <summary>
        /// Copies the read area settings.
        /// </summary>
        /// <param name="readAreaSettings">The read area settings to copy.</param>
        public void CopySettings(ReadAreaSettings readAreaSettings)
        {
            mIsMembrane = readAreaSettings.mIsMembrane;
            TotalWells = readAreaSettings.TotalWells;

            // A new collection is built with new RowColumn objects so the copy does not share
            // wells with the source.
            mSelectedRowColumns = new Collection<RowColumnBase>();

            if (readAreaSettings.mSelectedRowColumns != null)
            {
                foreach (RowColumn rowCol in readAreaSettings.mSelectedRowColumns)
                {
                    mSelectedRowColumns.Add(new RowColumn(rowCol.RowIndex, rowCol.ColumnIndex));
                }
            }

            IsExtendedSelection = readAreaSettings.IsExtendedSelection;
        }


        #region IDisplayableSetting Implementation

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>Displayable setting.</value>
        public override string DisplayName
        {
            get
            {
                return Resources.ReadAreaSettings;
            }
        }


        public virtual bool IsExtendedSelection { get; set; }

        /// <summary>
        /// Gets the default parameter summary for read area settings.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                var summary = new ParameterSuite(Resources.ReadAreaTitle)
                { DisplayName = Resources.ReadAreaSettings, IsVisible = false };

                // Create value parameter to store the Well Area read settings.
                var param = new ValueParameter(null, Resources.ReadAreaValueTitle, GetSelectedRowColumnString(),
                    string.Empty, string.Empty);
                summary.AddParameter(param);
                return summary;
            }
        }

        /// <summary>
        /// Clones an existing ReadAreaSettings object.
        /// </summary>
        /// <returns>Copy of the original object.</returns>
        public object Clone()
        {
            // Creates the runtime type through its copy constructor, so a subclass needs a
            // constructor taking this type.
            return Activator.CreateInstance(GetType(), this);
        }
        #endregion

        #region ISerializable Members

        /// <summary>
        /// Serializes the current item to the specified section writer.
        /// </summary>
        /// <param name="sectionWriter">Section of file to serialize to.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // The write order must match the read order in Deserialize, which reads by position.
            base.Serialize(sectionWriter);

            // Total wells in the read area
            SerializableObjectUtilities.WriteItem(sectionWriter, TotalWells, "TotalWells");

            // List of selected wells
            SerializableObjectUtilities.WriteList(sectionWriter, SelectedRowColumns, "SelectedRowColumns");

            // Write the extended selection
            SerializableObjectUtilities.WriteItem(sectionWriter, IsExtendedSelection, string.Empty);
        }

        /// <summary>
        /// Deserializes the item from the specified section reader.
        /// </summary>
        /// <param name="sectionReader">Section of file to deserialize from.</param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Get Version Number
            var version = sectionReader.GetSectionObject().Version;
            IElement retrievedElement = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();

            TotalWells = SerializableObjectUtilities.ReadItem<int>(retrievedElement);
            var selectedList = SerializableObjectUtilities.ReadList<Collection<RowColumn>, RowColumn>(sectionReader.GetNext());
            SelectedRowColumns = new List<RowColumnBase>(selectedList.Cast<RowColumnBase>());

            // Files at version 60202 or older have no extended-selection element, so the flag
            // keeps its current value there.
            if (version > 60202)
            {
                IsExtendedSelection = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            }

            return true;
        }

        #endregion ISerializable Members
    }
}
