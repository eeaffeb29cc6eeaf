using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.PellalinControls;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using System.Collections.Generic;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// MiniMaxSettings adds functionality to LMBSettings that 
    /// is specific to operation with the imaging reader
    /// </summary>
    internal class MiniMaxSettings : LMBSettings, IMiniMaxSettings
    {
        public static IMiniMaxSettings GenerateMiniMaxSettings()
        {
            // Factory exposed as the interface so callers do not depend on the internal class.
            return new MiniMaxSettings();
        }

        public static IMiniMaxSettings GenerateMiniMaxSettings(ILMBSettings originalSettings)
        {
            return new MiniMaxSettings(originalSettings);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MiniMaxSettings" /> class.
        /// </summary>
        public MiniMaxSettings()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MiniMaxSettings" /> class.
        /// </summary>
        /// <param name="originalSettingsIn">The original settings in.</param>
        private MiniMaxSettings(ILMBSettings originalSettingsIn)
            : base(originalSettingsIn)
        {
            // A plain ILMBSettings source keeps the base copy but gets default imaging
            // sub-settings, because it has none to copy.
            var originalSettings = originalSettingsIn as IMiniMaxSettings;
            if (originalSettings != null)
            {
                // Image setup is always built fresh from this instance's wavelength settings and
                // then overlaid by CopyFrom, so it stays tied to the new wavelength object rather
                // than sharing the source's.
                ImageSetupSettings = ParadigmImageSetupSettings.CreateParadigmImageSetupSettings(WavelengthSettings as ParadigmImagingWavelengthSettings,
                    GetTempFolder());

                if (originalSettings.ImageSetupSettings != null)
                {
                    ImageSetupSettings.CopyFrom(originalSettings.ImageSetupSettings);
                }

                // Well area and analysis settings are cloned so edits to the copy never reach the
                // original.
                ImagingWellAreaSettings = (originalSettings.ImagingWellAreaSettings != null)
                                              ? (ParadigmImagingWellAreaSettings)originalSettings.ImagingWellAreaSettings.Clone()
                                              : ParadigmImagingWellAreaSettings.CreateWellAreaSettings(_DefaultPlateSize);

                ImageAnalysisSettings = (originalSettings.ImageAnalysisSettings != null)
                                            ? (ParadigmImageAnalysisSettings)originalSettings.ImageAnalysisSettings.Clone()
                                            : new ParadigmImageAnalysisSettings();
            }
            else
            {
                ImageSetupSettings = ParadigmImageSetupSettings.CreateParadigmImageSetupSettings(WavelengthSettings as ParadigmImagingWavelengthSettings,
                    GetTempFolder());
                ImagingWellAreaSettings = ParadigmImagingWellAreaSettings.CreateWellAreaSettings(_DefaultPlateSize);
                ImageAnalysisSettings = new ParadigmImageAnalysisSettings();
            }
        }

        protected override void OnWavelengthSettingsChanged(WavelengthSettings oldValue, WavelengthSettings newValue)
        {
            base.OnWavelengthSettingsChanged(oldValue, newValue);
            ParadigmImagingWavelengthSettings oldImageWavelengthSettings
                = oldValue as ParadigmImagingWavelengthSettings;
            ParadigmImagingWavelengthSettings newImageWavelengthSettings
                = newValue as ParadigmImagingWavelengthSettings;

            // Only a real change in the selected pair sequence (order matters for SequenceEqual)
            // rebuilds image setup, which keeps the user's setup when the wavelength object is
            // only replaced.
            bool wavelengthPairsChanged = oldImageWavelengthSettings != null && newImageWavelengthSettings != null &&
                !oldImageWavelengthSettings.SelectedWavelengthPairs.SequenceEqual(newImageWavelengthSettings.SelectedWavelengthPairs);

            // Going from non-imaging to imaging wavelength settings also needs image setup built
            // for the new pairs.
            bool newWavelengthPairsAdded = oldImageWavelengthSettings == null && newImageWavelengthSettings != null;

            if (wavelengthPairsChanged || newWavelengthPairsAdded)
            {
                UpdateImageSetupSettingsBasedOnWavelengthChoice();
            }
        }

        protected override void UpdatePlateTypeBasedSettings()
        {
            // Captured before the base update, which may replace the plate, so the old and new
            // plates can be compared.
            PlateDescriptor oldPlateType = CurrentPlate;

            base.UpdatePlateTypeBasedSettings();
            // Throws if CurrentPlate was null before the update.
            if (!oldPlateType.Equals(Plate))
            {
                // have to generate a new ImagingWellAreaSettings collection, because the collections have different dimensions
                if (oldPlateType.NumberOfWells == Plate.NumberOfWells)
                {
                    // Same well count: a copy keeps the existing per-well selections, because the
                    // layout stays compatible.
                    ImagingWellAreaSettings = new ParadigmImagingWellAreaSettings(ImagingWellAreaSettings);
                }
                else
                {
                    ImagingWellAreaSettings = ParadigmImagingWellAreaSettings.CreateWellAreaSettings(Plate.NumberOfWells);
                }

                // Any plate change resets image setup and analysis, because they depend on plate
                // geometry.
                ImageSetupSettings = ParadigmImageSetupSettings.CreateParadigmImageSetupSettings(WavelengthSettings as ParadigmImagingWavelengthSettings, GetTempFolder());
                ImageAnalysisSettings = new ParadigmImageAnalysisSettings();
            }
        }

        /// <summary>
        /// <see cref="IStructuredPersistence.Serialize(ISectionWriter)"/>
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);

            // The order of these three writes must match the read order in Deserialize, which
            // reads elements one after another.
            SerializableObjectUtilities.WriteItem(sectionWriter, ImagingWellAreaSettings, "ImagingWellAreaSettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, ImageSetupSettings, "ImageSetupSettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, ImageAnalysisSettings, "ImageAnalysisSettings");
        }

        /// <summary>
        /// <see cref="IStructuredPersistence.Deserialize(ISectionReader)"/>
        /// </summary>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            bool success = base.Deserialize(sectionReader);

            // Files saved before version 60200 hold no imaging sections, so the defaults built by
            // the constructor are kept.
            if (sectionReader.GetSectionObject().Version >= 60200)
            {
                // When the base read failed, its cursor position cannot be relied on, so reading
                // restarts at the first element.
                IElement nextElement = success ? sectionReader.GetNext() : sectionReader.GetFirst();
                // The current property's runtime type is passed in, so these properties must
                // already be non-null before deserializing.
                ImagingWellAreaSettings = SerializableObjectUtilities.ReadItemOfParticularType<ParadigmImagingWellAreaSettings>(
                    nextElement, ImagingWellAreaSettings.GetType());
                ImageSetupSettings = SerializableObjectUtilities.ReadItemOfParticularType<ParadigmImageSetupSettings>(
                    sectionReader.GetNext(), ImageSetupSettings.GetType());
                ImageAnalysisSettings = SerializableObjectUtilities.ReadItemOfParticularType<ParadigmImageAnalysisSettings>(
                    sectionReader.GetNext(), ImageAnalysisSettings.GetType());

            }

            // Returns true even when the base read failed, so loading goes on with whatever values
            // were read.
            return true;
        }

        /// <summary>
        /// Get the information about the settings in the form of a parameter suite.
        /// <see cref="ReaderSettingsBase.GetSettingsParameters"/>.
        /// </summary>
        /// <returns>
        /// <see cref="ParameterSuite"/>Parameter suite that contains a spectrum of the settings read plus settings
        /// specific to the read mode
        /// </returns>
        public override ParameterSuite GetSettingsParameters()
        {
            // This reader always reports imaging parameters, whatever the read mode.
            return GetImagingSettingsParameters();
        }


        /// <summary>
        /// Overrides Equals for LMB specific MaxIine Reader Settings Base
        /// <see cref="Object.Equals"/>.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        /// <returns>True if objects are equivalent; false, otherwise</returns>
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
            {
                return false;
            }

            IMiniMaxSettings otherSettings = obj as IMiniMaxSettings;



            if (otherSettings == null)
            {
                return false;
            }

            // Throws NullReferenceException when a sub-setting on this instance is null.
            if (!ImageSetupSettings.Equals(otherSettings.ImageSetupSettings))
            {
                return false;
            }

            if (!ImageAnalysisSettings.Equals(otherSettings.ImageAnalysisSettings))
            {
                return false;
            }

            if (!ImagingWellAreaSettings.Equals(otherSettings.ImagingWellAreaSettings))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// see <see cref="FilterMaxMaxlineReaderSettings.CheckReaderIfMethodCanChangeReadHeight"/>
        /// </summary>
        /// <returns></returns>
        protected override bool CheckReaderIfMethodCanChangeReadHeight()
        {
            return false;
        }

        protected override bool IsReadOrderSupported()
        {
            return false;
        }

        /// <summary>
        /// this is used to determine if the Automax settings need to be adjusted.  This should return false for readers
        /// which do not support adjusting pmt settings between well reads.  This function will match up with the filer wheel
        /// having more than one id position per firmware filter ind id
        /// </summary>
        /// <returns></returns>
        protected override bool IsAutomixAvailable()
        {
            return false;
        }

        public override bool IsImageAnalysisMode()
        {
            return ReadMode == ReadMode.ImageAnalysis;
        }

        /// <summary>
        /// Create the settings parameters
        /// </summary>
        /// <returns>A settings parameters collection</returns>
        protected override ParameterSuite CreateSettingsParameters()
        {
            ParameterSuite settings = base.CreateSettingsParameters();
            // Adds an empty cartridge group under the display name; its members are filled in
            // elsewhere.
            ParameterSuite cartridgeSuite = new ParameterSuite("CartridgeID")
            {
                DisplayName = Resources.PellalinCartridgeDisplayName
            };
            settings.AddParameter(cartridgeSuite);
            return settings;
        }

        /// <summary>
        /// <see cref="IReaderSettingBaseVersion3.ShowOptimizationDialog"/>
        /// </summary>
        public override bool ShowOptimizationDialog
        {
            get
            {
                return false;
            }
            set
            {
                // The value passed in is ignored; the optimization dialog stays off for this
                // reader.
                base.ShowOptimizationDialog = false;
            }
        }

        /// <summary>
        /// Indicates whether off-line reads are subject to 1-read-per-plate-placement policy
        /// </summary>
        public override bool IsOfflineReadCapable()
        {
            return false;
        }

        /// <summary>
        /// <see cref="IReaderSettingBaseVersion2.IsZoomWellControlAvailable"/>
        /// </summary>
        /// <returns></returns>
        public override bool IsZoomWellControlAvailable()
        {
            return true;
        }

        public override bool IsSaveBeforeDataOperationRequired()
        {
            return true;
        }

        /// <summary>
        /// <see cref="IReaderSettingBaseVersion2.GetZoomWellControl"/>
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public override IZoomWellControl GetZoomWellControl(IPlateInfo info)
        {
            // Stores the plate info before the control is built because the control reads it from
            // these settings.
            PlateInfo = info;
            return ZoomWellControl.GetZoomWellControl(this);
        }

        public override XElement GetSettingsHeaderForXmlExport()
        {
            XElement xmlHeaders = GetSettingsXElement();
            AddMoreXmlHeaderElements(xmlHeaders);
            return xmlHeaders;
        }

        private void AddMoreXmlHeaderElements(XElement xmlHeaders)
        {
            // Analysis headers go into the XML export only for imaging kinds of read mode.
            if (ReadModeHelper.IsImagingKind(ReadMode) && ImageAnalysisSettings != null)
            {
                ImageAnalysisSettings.AddXmlHeaderElements(xmlHeaders);
            }

        }

        protected override string GetTabDelimitedSettingsHeader()
        {
            string header = base.GetTabDelimitedSettingsHeader();
            if (ImageAnalysisSettings != null)
            {
                header += ImageAnalysisSettings.GetTabDelimitedSettingsHeader();
            }
            return header;
        }

        /// <summary>
        /// <see cref="IReaderSettingBaseVersion2.IsMeasurementListAvailable"/>
        /// </summary>
        /// <returns></returns>
        public override bool IsMeasurementListAvailable()
        {
            return true;
        }

        public override IEnumerable<IReaderAccessorProperties> Measurements()
        {
            ParadigmImagingWavelengthSettings paradigmImagingWavelengthSettings
                = WavelengthSettings as ParadigmImagingWavelengthSettings;

            // Analysis measurements are listed only when transmitted light is not selected;
            // otherwise the result is null.
            if (paradigmImagingWavelengthSettings == null
                || !paradigmImagingWavelengthSettings.IsTransmittedLightSelected)
            {
                return (ImageAnalysisSettings != null)
                    ? ImageAnalysisSettings.AnalysisMeasurements()
                    : null;
            }

            return null;
        }

        /// <summary>
        /// This method provides the SoftMaxPro application with the class that
        /// implements the IReaderDataOperations interface specific to this reader plug-in.
        /// </summary>
        public override IReaderDataOperations GetReaderDataOperationsInterface()
        {
            return ReaderDataOperationsHelper.ReaderDataOperations;
        }

        /// <summary>
        /// <see cref="IReaderSettingBaseVersion1.PlateDataOperations"/>
        /// </summary>
        public override IExternalOperations GetPlateDataOperations()
        {
            return PellalinExternalDataOperations.GetPellalinExternalDataOperations();
        }

        public override bool IsPlateUsedForRead()
        {
            // Re-analysis works on existing images, so it does not need a plate in the reader.
            return ReadMode != ReadMode.ImageAnalysis;
        }

        protected override string MethodDisplayText
        {
            get
            {
                switch (ReadMode)
                {
                    case ReadMode.Imaging:
                        return Resources.ImagingReadMode;
                    case ReadMode.ImageAnalysis:
                        return Resources.ImagingReanalysisMode;
                    default:
                        return base.MethodDisplayText;
                }
            }
        }

        public override object Clone()
        {
            // Clone goes through the copy constructor so the imaging sub-settings are duplicated
            // as well.
            return GenerateMiniMaxSettings(this);
        }

        public override int GetHashCode()
        {
            // Mixes in a constant so the hash differs from the base type's while staying equal for
            // objects the base considers equal.
            return 1 ^ base.GetHashCode();
        }

        #region explicit ILMBSettings implementation

        void ILMBSettings.AutoImportMicroplate()
        {
            // The explicit implementation forwards to the base method so it can be called through
            // the interface.
            base.AutoImportMicroplate();
        }

        #endregion
    }

    internal class PlateInfoSettings : IPlateInfo
    {
        #region IPlateInfo Membery
        public string DocumentName { get; set; }
        public string DocumentPath { get; set; }
        public string PlateName { get; set; }
        public string PlateID { get; set; }
        public string ExperimentName { get; set; }
        public string ExperimentID { get; set; }
        public bool PlateHasData { get; set; }

        #endregion IPlateInfo Members

        /// <summary>
        /// Initializes a new instance of the <see cref="PlateInfoSettings" /> class.
        /// </summary>
        internal PlateInfoSettings() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlateInfoSettings" /> class.
        /// </summary>
        /// <param name="plateInfo">The plate information.</param>
        internal PlateInfoSettings(IPlateInfo plateInfo)
        {
            // Null input leaves every property at its default instead of throwing.
            if (plateInfo == null)
            {
                return;
            }

            DocumentName = plateInfo.DocumentName;
            DocumentPath = plateInfo.DocumentPath;
            PlateName = plateInfo.PlateName;
            PlateID = plateInfo.PlateID;
            PlateHasData = plateInfo.PlateHasData;
            ExperimentName = plateInfo.ExperimentName;
            ExperimentID = plateInfo.ExperimentID;
        }

        #region Implementation of ICloneable
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // Calls the copy constructor through reflection so subclasses are cloned as their own
            // type; a subclass needs a constructor that takes this type.
            return Activator.CreateInstance(GetType(),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { this }, null);
        }
        #endregion ICloneable
        #region Implementation of IStructuredPersistence

        /// <summary>
        /// This method persists the object.
        /// </summary>
        /// <param name="sectionWriter">Section writer.</param>
        public void Serialize(ISectionWriter sectionWriter)
        { }

        /// <summary>
        /// This method constructs the object from the persisted state indicated by the section reader.
        /// </summary>
        /// <param name="sectionReader">Section Reader.</param>
        /// <returns>Returns true when the object is successfully constructed, otherwise false.</returns>
        public bool Deserialize(ISectionReader sectionReader)
        {
            // Nothing is persisted, so loading always succeeds and leaves the properties
            // unchanged.
            return true;
        }

        /// <summary>
        /// Distinguishes between different kinds of objects and different
        /// versions of the same kind.
        /// </summary>
        public int Version
        {
            get
            {
                return SerializationUtilities.VersionNumber(GetType().Assembly);
            }
        }

        #endregion IStructuredPersistence
    }
}
