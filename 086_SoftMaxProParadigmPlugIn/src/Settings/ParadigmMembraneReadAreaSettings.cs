/*
 * Describes which rectangular area of a membrane is scanned. It chooses from a list loaded from
 * the PredefinedMembraneScan.xml template, or from a single 110 x 78 fallback entry when that file
 * cannot be read. The chosen entry is tracked by its position in the list, and setting that
 * position through UsedReadAreaNumber recomputes the horizontal and vertical point counts from the
 * area size and the point spacing. Because of this, constructors fill the list before they select
 * an entry. Serialization writes the selected entry's identity and geometry. Deserialization
 * either looks up the stored index or merges the stored entry back into the list, which is also
 * how temporary ROI areas are added.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows;
using Nordanix.ResourceReader;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.Properties;
using Resources = SoftMaxPro.ParadigmPlugIn.Properties.Resources;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public class ParadigmMembraneReadAreaSettings : ParadigmWellScanSettings
    {
        #region Constants
        /// <summary>
        /// Scales raw template and plate values down by 1000; for example, a template Left of 12000
        /// becomes 12. It also scales point spacing up for hashing.
        /// </summary>
        private const double CDivisor = 1000.0;
        #endregion

        #region Data Members
        private readonly Collection<MembraneImageSize> mAvailableReadAreas = new Collection<MembraneImageSize>();
        /// <summary>
        /// This is a position in mAvailableReadAreas, not the Index field of an entry.
        /// </summary>
        private int mUsedReadAreaSelection = 1;      // mAvailableReadAreas[1] is 1x9
        /// <summary>
        /// These defaults are replaced in the parameterless constructor by the plate's well width
        /// and length divided by 1000. They are copied onto the selected entry whenever
        /// GetSelectedMembrane is read.
        /// </summary>
        private readonly double mXMaximum = 110;
        private readonly double mYMaximum = 78;
        #endregion

        #region Instance Constructor
        public ParadigmMembraneReadAreaSettings()
        {
            mPlate = Plate;
            // The plate comes from the Plate getter, so these limits are based on a fresh
            // descriptor built with the argument 1.
            mXMaximum = Plate.Microplate.PlateSpecification.WellWidth / CDivisor;
            mYMaximum = Plate.Microplate.PlateSpecification.WellLength / CDivisor;
            // The list must be filled first, because SelectDefaultMembrane sets
            // UsedReadAreaNumber, and its setter indexes the list.
            SetupMembraneList();
            SelectDefaultMembrane();
        }

        /// <summary>
        /// Initializes a new instance of the ParadigmMembraneReadAreaSettings class.
        /// </summary>
        public ParadigmMembraneReadAreaSettings(ParadigmMembraneReadAreaSettings originalObject)
            : base(originalObject)
        {
            mPlate = new ParadigmPlateDescriptorSettings(1);
            mPointSpacing = originalObject.PointSpacing;
            mPointSpacingVertical = originalObject.mPointSpacingVertical;
            // Only the collection reference is assigned, so the copy and the original share one
            // list. Entries added later through either object appear in both.
            mAvailableReadAreas = originalObject.mAvailableReadAreas;
            mXMaximum = originalObject.mXMaximum;
            mYMaximum = originalObject.mYMaximum;
            // Assigned after the spacings, list and limits are set, because the setter reads the
            // selected entry and divides by both spacings.
            UsedReadAreaNumber = originalObject.UsedReadAreaNumber;
            ImageLocation = originalObject.ImageLocation;
        }

        /// <summary>
        /// Initializes a new instance of the ParadigmMembraneReadAreaSettings class.
        /// </summary>
        /// <param name="plateDescriptor">Dimensions of the desired plate</param>
        public ParadigmMembraneReadAreaSettings(ParadigmPlateDescriptorSettings plateDescriptor)
            : base(plateDescriptor)
        {
            // Runs before mPointSpacing is read back, because SetupMembraneList replaces a spacing
            // below 0.01 with 0.3375.
            SetupMembraneList();
            mPointSpacing = PointSpacing;
            mPlate = new ParadigmPlateDescriptorSettings(1);
            SelectDefaultMembrane();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the name of this settings object as it should be displayed in optical settings pages
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return Resources.MembranScanReadAreaPageDisplayName;
            }
        }

        /// <summary>
        /// Gets or sets the plate characteristics applicable to this plate reading.
        /// </summary>
        public sealed override ParadigmPlateDescriptorSettings Plate
        {
            get
            {
                // Always returns a new descriptor built with 1; the setter stores its value in the
                // base class, which this getter never reads.
                return new ParadigmPlateDescriptorSettings(1);
            }

            set
            {
                base.Plate = value;
            }
        }

        /// <summary>
        /// Returns the parameter summary for this settings object.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // The ParameterSuite title is no longer visible but is likely serialized in a document
                ParameterSuite paramSuite = new ParameterSuite(Resources.ReadTypeTitle)
                {
                    DisplayName = Resources.ParadigmSettingsPaneViewModel_Membrane_Scan
                };

                // The summary holds one Dimension row with the selected area's width and height,
                // for example "110 x 78 mm".
                paramSuite.AddParameter(new ValueParameter(null, Resources.Dimension, Resources.Dimension, GetSelectedResolutionString()));
                return paramSuite;
            }
        }

        /// <summary>
        /// Returns the number of time points in this reading.
        /// </summary>
        public override int NumberOfTimeSamples
        {
            get { return 1; }
        }
        #endregion

        #region Public Methods

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Adds the base hash, the horizontal spacing times 1000 truncated to an integer
            // (0.3375 gives 337), the scan point count and the selected entry's hash.
            int hash = base.GetHashCode() + (int)(mPointSpacing * CDivisor) + NumberOfScanPoints + GetSelectedMembrane.GetHashCode();
            return hash;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
            {
                return false;
            }

            var param = obj as ParadigmMembraneReadAreaSettings;
            if (param == null)
            {
                return false;
            }

            if (NumberOfScanPoints != param.NumberOfScanPoints)
            {
                return false;
            }


            if (UsedReadAreaNumber != param.UsedReadAreaNumber)
            {
                return false;
            }

            if (ImageLocation != param.ImageLocation)
            {
                return false;
            }


            // The selected entries are compared by hash code only. Reading GetSelectedMembrane
            // also writes both objects' current resolutions and limits into their entries first.
            if (GetSelectedMembrane.GetHashCode() != param.GetSelectedMembrane.GetHashCode())
            {
                return false;
            }

            return true;
        }

        internal Rect GetSelectedLocationandSize
        {
            get
            {
                return GetSelectedMembrane.LocationAndSize;
            }
        }

        internal Collection<MembraneImageSize> GetAvailableMembraneSizes()
        {
            return mAvailableReadAreas;
        }

        public object Clone()
        {
            // Calls the one-argument constructor of the runtime type that takes an instance of
            // that type, which is the copy constructor. A derived type without such a constructor
            // makes this call fail.
            object returnSetting = Activator.CreateInstance(GetType(), this);
            return returnSetting;
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets or sets desired membrane area for scan. Stored as used membrane area index in available membrane area list 
        /// </summary>
        internal int UsedReadAreaNumber
        {
            get
            {
                return mUsedReadAreaSelection;
            }
            set
            {
                mUsedReadAreaSelection = value;
                // Point counts are the area size divided by the spacing, truncated. With the 110 x
                // 78 fallback and a spacing of 0.3375, 110 / 0.3375 = 325.9 gives 325, and 78 /
                // 0.3375 = 231.1 gives 231.
                mSelectedDensity = (int)(GetSelectedLocationandSize.Width / mPointSpacing);
                mSelectedDensityVertical = (int)(GetSelectedLocationandSize.Height / mPointSpacingVertical);
            }
        }

        /// <summary>
        /// Gets or sets desired membrane image location and size for placement
        /// </summary>
        internal Rect ImageLocation { get; set; }

        /// <summary>
        /// Gets desired membrane area for scan 
        /// </summary>
        internal MembraneImageSize GetSelectedMembrane
        {
            get
            {
                // The entry in the list is updated in place with the current spacing and limits on
                // every read, so callers always see the latest resolution.
                MembraneImageSize returnMembrane = mAvailableReadAreas[mUsedReadAreaSelection];
                returnMembrane.XResolution = PointSpacing;
                returnMembrane.YResolution = PointSpacingVertical;
                returnMembrane.XMaximum = mXMaximum;
                returnMembrane.YMaximum = mYMaximum;
                return returnMembrane;
            }
        }
        #endregion

        #region Methods

        private void SelectDefaultMembrane()
        {
            // The first entry flagged IsDefault wins. Without any flag, the second entry is chosen
            // when there are at least two, otherwise the first.
            for (int i = 0; i < mAvailableReadAreas.Count; i++)
            {
                if (mAvailableReadAreas[i].IsDefault)
                {
                    UsedReadAreaNumber = i;
                    return;
                }
            }

            if (mAvailableReadAreas.Count > 1)
            {
                UsedReadAreaNumber = 1;     // the second one is 1x9
            }
            else
            {
                UsedReadAreaNumber = 0;
            }
        }

        private static DataRowCollection GetRowListOfMembranes()
        {
            DSPredefinedMembranes dsInUntreatedColumnPositions = new DSPredefinedMembranes();
            // Returns null when the file is absent or when reading it throws; read errors are only
            // traced. SetupMembraneList then falls back to a single entry.
            string redirectGetFilename = DirectoryLookup.GetTemplateDir + @"PredefinedMembraneScan.xml";
            if (!File.Exists(redirectGetFilename))
            {
                return null;
            }

            try
            {
                dsInUntreatedColumnPositions.ReadXml(redirectGetFilename);
                return dsInUntreatedColumnPositions.General.Rows;
            }
            catch (Exception exp)
            {
                Trace.WriteLine(@"Error loading " + @"PredefinedMembraneScan.xml" + @": " + exp.Message);
            }
            finally
            {
                dsInUntreatedColumnPositions.Dispose();
            }

            return null;
        }

        private void SetupMembraneList()
        {
            // A spacing below 0.01, including an unset 0, becomes 0.3375, which keeps the
            // divisions in the UsedReadAreaNumber setter finite.
            mPointSpacing = mPointSpacing < 0.01 ? 0.3375 : mPointSpacing;
            mPointSpacingVertical = mPointSpacingVertical < 0.01 ? 0.3375 : mPointSpacingVertical;
            SelectedPattern = WellScanPattern.CustomMatrix;
            DataRowCollection rows = GetRowListOfMembranes();
            if (rows == null)
            {
                // This fallback entry is the only one in the list and is flagged as default, so
                // SelectDefaultMembrane picks position 0.
                mAvailableReadAreas.Add(new MembraneImageSize(1, Resources.IxleRixMembrane, new Rect(0, 0, 110, 78), true) { PreferredReadingHeight = 5 });
                return;
            }

            string modelName = ReaderManager.Instance.CurrentReaderModelName;
            foreach (object rowObject in rows)
            {
                // Rows of another type and rows without a name are skipped, so the list can be
                // shorter than the table.
                if (!(rowObject is DSPredefinedMembranes.GeneralRow row))
                {
                    continue;
                }

                if (row.IsNameNull())
                {
                    continue;
                }

                // The reading height defaults to 5000, or to 3500 from its own column when the
                // current reader's model name contains "iD5". After division by 1000 these become
                // 5 and 3.5.
                double preferredReadingHeight = row.IsPreferredReadingHeightNull() ? (double)5000 : row.PreferredReadingHeight;
                if (modelName.Contains(@"iD5"))
                {
                    preferredReadingHeight = row.IsPreferredReadingHeightSpectraMax_iD5Null() ? (double)3500 : row.PreferredReadingHeightSpectraMax_iD5;
                }

                preferredReadingHeight /= CDivisor;
                mAvailableReadAreas.Add(new MembraneImageSize
                {
                    Index = row.Index,
                    Name = row.IsNameNull() ? @"Unknown" : row.Name,
                    LocationAndSize = GetLocation(row),
                    IsPreDefined = !row.IsIsPreDefinedNull() && row.IsPreDefined,
                    IsDefault = !row.IsIsDefaultNull() && row.IsDefault,
                    PreferredReadingHeight = preferredReadingHeight
                });
            }
        }

        private Rect GetLocation(DSPredefinedMembranes.GeneralRow row)
        {
            // Null columns give 0. Other columns are divided by 1000, then passed to Rect as left,
            // top, width and height.
            double top = row.IsTopNull() ? (double)0 : row.Top / CDivisor;
            double left = row.IsLeftNull() ? (double)0 : row.Left / CDivisor;
            double width = row.IsWidthNull() ? (double)0 : row.Width / CDivisor;
            double height = row.IsHeightNull() ? (double)0 : row.Height / CDivisor;
            return new Rect(left, top, width, height);
        }

        internal string GetSelectedResolutionString()
        {
            // Formatted with the current culture, so the decimal separator follows the user's
            // locale, for example "110 x 78 mm".
            return string.Format(CultureInfo.CurrentCulture, @"{0} x {1} mm", GetSelectedLocationandSize.Width, GetSelectedLocationandSize.Height);
        }

        /// <summary>
        /// Serialize the object using the specified ISectionWriter
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);

            // The stored location is the selected entry's LocationAndSize rather than the
            // ImageLocation property. Deserialize reads these six items back by position in this
            // order.
            SerializableObjectUtilities.WriteItem(sectionWriter, GetSelectedMembrane.Index, @"Index");
            SerializableObjectUtilities.WriteItem(sectionWriter, GetSelectedMembrane.LocationAndSize, @"ImageLocation");
            SerializableObjectUtilities.WriteItem(sectionWriter, PointSpacing, @"XResolution");
            SerializableObjectUtilities.WriteItem(sectionWriter, PointSpacingVertical, @"YResolution");
            SerializableObjectUtilities.WriteItem(sectionWriter, GetSelectedMembrane.Name, @"Name");
            SerializableObjectUtilities.WriteItem(sectionWriter, GetSelectedMembrane.IsPreDefined, @"IsPreDefined");
        }

        /// <summary>
        /// Deserialize the object using the specified ISectionReader
        /// </summary>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            // Sections newer than 60310 carry all six items. Below 60312 the stored Index is
            // matched against the list; from 60312 on, the stored entry is rebuilt and merged in.
            // Older sections hold only a list position and a location.
            if (sectionReader.GetSectionObject().Version > 60310)
            {
                int restoredIndex = SerializableObjectUtilities.ReadItem<int>(element);
                ImageLocation = SerializableObjectUtilities.ReadItem<Rect>(sectionReader.GetNext());
                mPointSpacing = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
                mPointSpacingVertical = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
                string name = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
                bool isPreDefined = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
                if (sectionReader.GetSectionObject().Version < 60312)
                {
                    SelectMembraneByIndex(restoredIndex);
                }
                else
                {
                    var restored = new MembraneImageSize(restoredIndex, name, ImageLocation, isPreDefined) { XResolution = PointSpacing, YResolution = PointSpacingVertical };
                    AddMembraneSizeToListIfDoesNotContain(restored);
                }
            }
            else
            {
                // In older sections the first item is used directly as a list position, not
                // matched against the entries' Index fields.
                UsedReadAreaNumber = SerializableObjectUtilities.ReadItem<int>(element);
                ImageLocation = SerializableObjectUtilities.ReadItem<Rect>(sectionReader.GetNext());
            }

            return true;
        }

        /// <summary>
        /// Matches on each entry's Index field and selects its position. When no entry matches, the
        /// current selection stays unchanged.
        /// </summary>
        private void SelectMembraneByIndex(int index)
        {
            for (int i = 0; i < mAvailableReadAreas.Count; i++)
            {
                if (index.Equals(mAvailableReadAreas[i].Index))
                {
                    UsedReadAreaNumber = i;
                    return;
                }
            }
        }

        private void AddMembraneSizeToListIfDoesNotContain(MembraneImageSize toAdd)
        {
            if (toAdd == null)
            {
                return;
            }

            // A height that is not positive is taken from the entry selected before this merge,
            // which is why it is read before the selection changes.
            if (toAdd.PreferredReadingHeight <= 0)
            {
                toAdd.PreferredReadingHeight = GetSelectedMembrane.PreferredReadingHeight;
            }

            // Entries are checked in list order. An equal entry is simply selected, while a
            // case-insensitive name match has its rectangle replaced by the incoming one and is
            // then selected. Only when neither is found is the entry appended and selected as the
            // last position.
            for (int i = 0; i < mAvailableReadAreas.Count; i++)
            {
                var existing = mAvailableReadAreas[i];
                if (existing.Equals(toAdd))
                {
                    UsedReadAreaNumber = i;
                    return;
                }

                if (existing.Name.Equals(toAdd.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    existing.LocationAndSize = toAdd.LocationAndSize;
                    UsedReadAreaNumber = i;
                    return;
                }
            }

            mAvailableReadAreas.Add(toAdd);
            UsedReadAreaNumber = mAvailableReadAreas.Count - 1;
        }

        internal void SelectTemporaryMembrane(Rect locationAndSize)
        {
            // The new entry's Index is the current list length; for example, with 3 entries it
            // gets 3 and lands at position 3 if appended. Because it always has the same name, a
            // later call usually matches that entry by name and just replaces its rectangle.
            int index = mAvailableReadAreas.Count;
            MembraneImageSize temporary = new MembraneImageSize(index, Resources.MembraneRoiReadArea, locationAndSize, false) { XResolution = PointSpacing, YResolution = PointSpacingVertical };

            AddMembraneSizeToListIfDoesNotContain(temporary);
        }
        #endregion
    }
}
