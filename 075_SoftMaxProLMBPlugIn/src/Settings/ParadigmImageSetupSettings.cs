using Pellalin.Analysis.Logic;
using GALRARIX.Utilities;
using BelleRo.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using Pellalin.NX.Logic;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.PlateControl.ViewModel;
using BelleRo.ExperimentManager;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.LMBPlugIn.SettingsViewController;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Constants;

// ReSharper disable InconsistentNaming
namespace SoftMaxPro.LMBPlugIn.Settings
{
    /// <summary>
    /// This class is used to generated images captured during setup.  This includes special analysis for preview.
    /// </summary>
    public class ParadigmImageSetupSettings : IDisplayableSetting, ISettingsCompatibility, ISettingsValidation
    {
        // Image Setup data members
        public static readonly int OverlaySelectionIndex = -1;

        /// <summary>
        /// Event raised to indicate Well settings have been modified.
        /// </summary>
        public event EventHandler WellSettingsModifiedEvent = (a, e) =>
        {
            // Create an empty handler to avoid null checks while calling the 
            // Event. For the details see:
            // https://github.com/Microsoft/roslyn-analyzers/blob/master/docs/Analyzer%20Message%20Definitions/CA1030.md
        };

        // Image properties are set per excitation/emission wavelengths pair and are a performance optimization to avoid 
        // reading image property values repeatedly.
        private IChannelsWithImages _channelAcquisitionSettings;
        private readonly ITempFolder _tempFolder;

        private PlateExperiment _maxExperiment = null;
        private PlateExperiment _minExperiment = null;

        /// <summary>
        /// Private so that instances come only from the two factories below, each of which runs
        /// Initialize before anything else can touch the channel settings.
        /// </summary>
        private ParadigmImageSetupSettings(ITempFolder tempFolder)
        {
            _tempFolder = tempFolder;
            Initialize();
        }

        private void Initialize()
        {
            // Both preview selections start on the overlay entry, -1, rather than a channel index,
            // so no channel needs to exist yet.
            MaxImageSelectedChannelIndex = OverlaySelectionIndex;
            MinImageSelectedChannelIndex = OverlaySelectionIndex;

            _channelAcquisitionSettings = ChannelsWithImages.Generate(_tempFolder);
        }

        internal static ParadigmImageSetupSettings CreateParadigmImageSetupSettings(IParadigmImagingWavelengthSettings paradigmImagingWavelengthSettings, ITempFolder tempFolder)
        {
            var paradigmImageSetupSettings = new ParadigmImageSetupSettings(tempFolder);

            if (paradigmImagingWavelengthSettings != null)
            {
                paradigmImageSetupSettings._channelAcquisitionSettings.UpdateSelectedWavelengths(paradigmImagingWavelengthSettings.SelectedWavelengthPairs);
            }
            return paradigmImageSetupSettings;
        }

        internal static ParadigmImageSetupSettings CreateFromSerialized(ISectionReader sectionReader, ITempFolder tempFolder)
        {
            var paradigmImageSetupSettings = new ParadigmImageSetupSettings(tempFolder);
            paradigmImageSetupSettings.Deserialize(sectionReader);
            return paradigmImageSetupSettings;
        }

        public void SetChannelWavelengths(IEnumerable<ExcitationEmissionWavelengthPair> wavelengthPairSupport)
        {
            _channelAcquisitionSettings.UpdateSelectedWavelengths(wavelengthPairSupport);
        }

        /// <summary>
        /// Updates image settings based on the wavelengths selected in the method (ParadigmImagingWavelengthSettings).
        /// </summary>
        public void UpdateSettings(IParadigmImagingWavelengthSettings paradigmImagingWavelengthSettings)
        {
            // An empty selection is ignored rather than applied, so the current channels and their
            // images survive a method with no wavelengths chosen.
            if (!paradigmImagingWavelengthSettings.SelectedWavelengthPairs.Any())
            {
                return;
            }

            // Indices and images are reset only when the channel list actually changed; an
            // identical selection keeps the captured previews.
            if (_channelAcquisitionSettings.UpdateSelectedWavelengths(paradigmImagingWavelengthSettings.SelectedWavelengthPairs))
            {
                // Since selected channels are updated, reset the index to point to the first channel
                MaxImageSelectedChannelIndex = OverlaySelectionIndex;
                MinImageSelectedChannelIndex = OverlaySelectionIndex;

                InvalidateImages();
            }
        }

        internal IChannelsWithImages ChannelAcquisitionSettings => _channelAcquisitionSettings;

        /// <summary>
        /// The Pre-screen data for setting up an experiment.
        /// </summary>
        public PlateControlViewModel PreScreenData
        {
            get;
            set;
        }

        public override string DisplayName => Resources.ImageSetupHeader;

        public override IParameterBase ParameterSummary
        {
            get
            {
                // A new suite is built on each read, so callers never share or mutate a cached
                // summary.
                ParameterSuite parameterSuite = new ParameterSuite(Resources.ImageSetupHeader) { DisplayName = Resources.ImageSetupHeader };
                _channelAcquisitionSettings.UpdateParameterSummary(parameterSuite);

                return parameterSuite;
            }
        }

        public string Validate()
        {
            // Stops at the first channel out of range and returns one shared message; null means
            // every channel passed.
            foreach (var channelWavelength in _channelAcquisitionSettings.GetWavelengthPairs())
            {
                var channelSettings = _channelAcquisitionSettings.Find(channelWavelength);
                if (channelSettings != null)
                {
                    // Fine focus must lie within the inclusive range [FineFocusMinUm,
                    // FineFocusMaxUm]; equal to either bound is accepted.
                    if (channelSettings.ChannelAcquisitionInfo.FineFocusMaxUm < channelSettings.ChannelAcquisitionInfo.FineFocusUm ||
                       channelSettings.ChannelAcquisitionInfo.FineFocusMinUm > channelSettings.ChannelAcquisitionInfo.FineFocusUm)
                    {
                        return Resources.ImageSetupValidationError;
                    }

                    // The upper exposure bound comes from the channel settings itself while the
                    // lower comes from its acquisition info.
                    if (channelSettings.ExposureMaxMs < channelSettings.ChannelAcquisitionInfo.ExposureMs ||
                       channelSettings.ChannelAcquisitionInfo.ExposureMinMs > channelSettings.ChannelAcquisitionInfo.ExposureMs)
                    {
                        return Resources.ImageSetupValidationError;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Verify whether the setting is compatible with another setting or not
        /// </summary>
        /// <param name="inSettings">Other setting to compare with</param>
        /// <returns>true or false</returns>
        public bool IsCompatibleWith(object inSettings)
        {
            return inSettings is ParadigmImageSetupSettings;
        }

        /// <summary>
        /// Copies one setting into another
        /// </summary>
        /// <param name="inSettings">setting to copy from</param>
        public void CopyFrom(object inSettings)
        {
            // Any other type is ignored silently, matching IsCompatibleWith, so a mismatched copy
            // leaves this object unchanged.
            if (!(inSettings is ParadigmImageSetupSettings imageSetupSettings))
            {
                return;
            }

            // Only channels and the two reference wells are copied; channel selection indices and
            // experiments stay as they were.
            _channelAcquisitionSettings.Copy(imageSetupSettings.ChannelAcquisitionSettings);

            MaxSelectedWellRowColumn = imageSetupSettings.MaxSelectedWellRowColumn;
            MinSelectedWellRowColumn = imageSetupSettings.MinSelectedWellRowColumn;
        }

        public override Type GetUIClassType() => typeof(ParadigmImageSetupSettingsUI);

        /// <summary>
        /// Method to compare if any of the mutable members of the settings are equal
        /// </summary>
        /// <returns>Result of comparison</returns>
        [ExcludeFromCodeCoverage]
        public override int GetHashCode()
        {
            // Hash and equality consider only the channel settings, so two objects with different
            // reference wells still compare equal.
            var hashCode = 0;
            if (_channelAcquisitionSettings != null)
            {
                hashCode ^= _channelAcquisitionSettings.GetHashCode();
            }

            return hashCode;
        }

        /// <summary>
        /// Method to compare if any of the mutable members of the settings are equal
        /// </summary>
        /// <param name="obj">object to compare with</param>
        /// <returns>Result of comparison</returns>
        [ExcludeFromCodeCoverage]
        public override bool Equals(object obj)
        {
            if (!(obj is ParadigmImageSetupSettings settingsInC))
            {
                return false;
            }

            return _channelAcquisitionSettings.Equals(settingsInC._channelAcquisitionSettings);
        }

        /// <summary>
        /// Method to serialize this plug-in element to report. This will only be serialized if it is part of a method.
        /// </summary>
        /// <param name="sectionWriter">Item handle to serialize a method.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // Write order is base data, channel settings, then the two named wells; Deserialize
            // reads them back by position and then by name.
            base.Serialize(sectionWriter);
            _channelAcquisitionSettings.Serialize(sectionWriter);

            SerializableObjectUtilities.WriteItem(sectionWriter, MaxSelectedWellRowColumn, "FirstWell");
            SerializableObjectUtilities.WriteItem(sectionWriter, MinSelectedWellRowColumn, "SecondWell");
        }

        /// <summary>
        /// Method to read back the settings from a Serialized copy of the object. This is performed when a method is loaded
        /// and during experiment setup.
        /// </summary>
        /// <param name="sectionReader">The section that this object is to deserialize.</param>
        /// <returns>true once the settings have been read.</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // When the base part was read, channel data starts at the next item; otherwise it
            // starts at the first.
            var latestSectionReader = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();

            // Sections older than 60401 hold a single channel written as exposure, focus, max well
            // and min well, read in that fixed order.
            if (sectionReader.GetSectionObject().Version < 60401)
            {
                // Read old structure object
                MiniMaxImagingChannelAcquisitionSettings miniMaxImagingChannelSettings =
                    MiniMaxImagingChannelAcquisitionSettings.Create(new ExcitationEmissionWavelengthPair());

                miniMaxImagingChannelSettings.ChannelAcquisitionInfo.ExposureMs = latestSectionReader.ReadItem<int>();
                miniMaxImagingChannelSettings.ChannelAcquisitionInfo.FineFocusUm = sectionReader.GetNext().ReadItem<int>();
                RowColumn max = sectionReader.GetNext().ReadItem<RowColumn>();
                if (max != null)
                {
                    SetMaxSelectedWell(max.RowIndex, max.ColumnIndex);
                }
                RowColumn min = sectionReader.GetNext().ReadItem<RowColumn>();
                if (min != null)
                {
                    SetMinSelectedWell(min.RowIndex, min.ColumnIndex);
                }
                // The legacy channel is added to the channel set created by the constructor, not
                // to a replacement.
                _channelAcquisitionSettings.Add(miniMaxImagingChannelSettings);
                return true;
            }

            // The newer layout replaces the constructor-made channel set wholesale with the one
            // read from the section.
            _channelAcquisitionSettings = ChannelsWithImages.GenerateFromSerialized(latestSectionReader, _tempFolder);

            // Wells are looked up by name, so a section without them leaves the wells unset rather
            // than failing.
            var item = sectionReader.GetElement("FirstWell", 0, out _);
            if (item != null)
            {
                RowColumn max = item.ReadItem<RowColumn>();
                SetMaxSelectedWell(max.RowIndex, max.ColumnIndex);
            }

            item = sectionReader.GetElement("SecondWell", 0, out _);
            if (item != null)
            {
                RowColumn min = item.ReadItem<RowColumn>();
                SetMinSelectedWell(min.RowIndex, min.ColumnIndex);
            }
            return true;
        }

        private static void _CleanupExperiment(ref PlateExperiment experiment)
        {
            // Takes the field by ref so the stored reference is nulled, making repeated cleanup
            // calls do nothing.
            if (experiment != null)
            {
                DatasetUtilities.CleanupExperiment(experiment);
                experiment.Dispose();
                experiment = null;
            }
        }

        public IDataset MaxImageDataSet => _channelAcquisitionSettings.MaxDataset;

        public IDataset MinImageDataSet => _channelAcquisitionSettings.MinDataset;

        /// <summary>
        /// Wavelength pairs to select the overlay channels from.
        /// </summary>
        public double[] GetOverlayChannelWavelengthsList()
        {
            return _channelAcquisitionSettings.GetOverlayChannelWavelengthsList().ToArray();
        }

        public int MaxImageSelectedChannelIndex { get; private set; }

        public void SetMaxImageChannelSelection(int channelIndex)
        {
            MaxImageSelectedChannelIndex = channelIndex;
        }

        public int MinImageSelectedChannelIndex { get; private set; }

        public void SetMinImageChannelSelection(int channelIndex)
        {
            MinImageSelectedChannelIndex = channelIndex;
        }

        /// <summary>
        /// Method to cleanup the dataset after capture.
        /// </summary>
        public void CleanupImageDataSet()
        {
            // Drops every cached channel image before releasing both experiments.
            _channelAcquisitionSettings.InvalidateAllImages();
            _CleanupExperiment(ref _maxExperiment);
            _CleanupExperiment(ref _minExperiment);
        }

        public void SetMinImage(CapturedImageInfo value)
        {
            // Images captured for any well other than the current min reference well are dropped;
            // MinSelectedWellRowColumn must be set first.
            if (MinSelectedWellRowColumn.ColumnIndex != value.Well.ColumnIndex ||
                MinSelectedWellRowColumn.RowIndex != value.Well.RowIndex)
            {
                return;
            }

            _channelAcquisitionSettings.SetMinImage(value);
        }

        public void SetMaxImage(CapturedImageInfo value)
        {
            // Same filter for the max reference well; a capture from another well leaves the max
            // images untouched.
            if (MaxSelectedWellRowColumn.ColumnIndex != value.Well.ColumnIndex ||
               MaxSelectedWellRowColumn.RowIndex != value.Well.RowIndex)
            {
                return;
            }

            _channelAcquisitionSettings.SetMaxImage(value);
        }

        /// <summary>
        /// Method to clear the temp image folder (%AppData%\Local\Temp\SMPCustomizeAnalysis).
        /// If the existing images are used then JPC compression could be skipped on image dataset containing images for same wells and same scripts.
        /// All Images should be deleted before new capture is made.
        /// Even if the images are in use folder would be renamed and images saved to default for JPC compression.
        /// </summary>
        public static void ClearTempImageFolder()
        {
            // Resolved to a full path so Exists, Delete and the final create all act on the same
            // folder.
            string fullTempPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(SMPConstants.GetSmpApplicationTempFolder(), "SMPCustomizeAnalysis"));
            if (Directory.Exists(fullTempPath))
            {
                try
                {
                    // Recursive delete; a failure is logged as an assertion-level error and not
                    // rethrown, so the folder may still hold old files.
                    Directory.Delete(fullTempPath, true);
                }
                catch (Exception ex)
                {
                    LoggerHelper.Error(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            LogMessageResources.ErrorClearingTempImageFolders,
                            fullTempPath,
                            ex.Message),
                        throwAssertError: true);
                }
            }

            // Runs whether or not the delete worked, so the folder exists for the next capture.
            DirectoryUtility.CheckDirectoryExists(fullTempPath, true);
        }

        public void RefreshMaxImageDataSet()
        {
            _channelAcquisitionSettings.UpdateMaxImageDataSet();
        }

        public void RefreshMinImageDataSet()
        {
            _channelAcquisitionSettings.UpdateMinImageDataSet();
        }

        public void InvalidateImages()
        {
            CleanupImageDataSet();
        }

        // Choosing different well for capture should clean up data
        public void InvalidateMaxImageSetting(IList<RowColumnBase> selectedRowColumns)
        {
            // Only the max side is cleared, leaving min images and the min experiment intact.
            _channelAcquisitionSettings.InvalidateMaxImages(selectedRowColumns);
            _CleanupExperiment(ref _maxExperiment);
        }

        public void InvalidateMinImageSetting(IList<RowColumnBase> selectedRowColumns)
        {
            _channelAcquisitionSettings.InvalidateMinImages(selectedRowColumns);
            _CleanupExperiment(ref _minExperiment);
        }

        public RowColumnBase MaxSelectedWellRowColumn { get; private set; }

        public RowColumnBase MinSelectedWellRowColumn { get; private set; }

        public void SetMaxSelectedWell(int row, int column)
        {
            // A fresh RowColumn each time, so a copied well reference is never shared with the
            // source object.
            MaxSelectedWellRowColumn = new RowColumn(row, column);
        }

        public void SetMinSelectedWell(int row, int column)
        {
            MinSelectedWellRowColumn = new RowColumn(row, column);
        }

        /// <summary>
        /// Select Max/Min Wells from selected wells;
        /// Select defaultMax/defaultMin if no well is selected;
        /// Update the image settings based on selected max/min wells.
        /// </summary>
        /// <param name="defaultMaxWell">Default max well to use</param>
        /// <param name="defaultMinWell">Default min well to use</param>
        /// <param name="invalidateImages">Whether to invalidate all images</param>
        public void UpdateWellInformation(RowColumn defaultMaxWell, RowColumn defaultMinWell, bool invalidateImages)
        {
            // This if check is to avoid Coverity FORWARD_NULL warnings.
            if (defaultMaxWell != null)
            {
                // Update Max Well
                SetMaxSelectedWell(defaultMaxWell.RowIndex, defaultMaxWell.ColumnIndex);
            }

            if (defaultMinWell != null)
            {
                //Update Min Well
                SetMinSelectedWell(defaultMinWell.RowIndex, defaultMinWell.ColumnIndex);
            }

            // Wells are set before the images are invalidated, so listeners to the event see the
            // new wells with empty images.
            if (invalidateImages == true)
            {
                //Clear up corresponding images
                InvalidateImages();
            }

            // Raised on every call, even when both defaults are null and nothing changed.
            OnWellSettingsModified();
        }

        /// <summary>
        /// Raises the WellSettingsModified event to update settings.
        /// </summary>
        protected void OnWellSettingsModified()
        {
            // The field starts as an empty lambda, so it is non-null unless every handler is
            // removed.
            WellSettingsModifiedEvent(this, null);
        }



    }
}
