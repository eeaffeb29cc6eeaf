using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Pellalin.Analysis.Logic;
using Pellalin.Analysis.Logic.AnalysisSettings;
using Pellalin.NX.Logic;
using BelleRo.ExperimentManager;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn.PellalinAccessors;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.Settings.WellSites;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Logger;

#pragma warning disable CA1307,CA1062,CA2000

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// Paradigm Image Analysis Settings Model
    /// </summary>
    public class ParadigmImageAnalysisSettings : IDisplayableSetting, ISettingsCompatibility, ICloneable, ISettingsUITypeAccess
    {
        private static string Delimeter { get { return c_delimeter; } }

        internal const string NoMeasurementsDisplayString = "No Measurements";

        private const string c_delimeter = "\t";

        /// <summary>
        /// XML document containing the settings.
        /// </summary>
        public string AnalysisSuiteSettings { get; private set; }

        private IPlateImageExperiment _currentPlateImageExperiment = null;

        private PlateExperiment _currentROIExperiment = null;

        private Sites mNumberOfSites = Sites.OneSite;

        /// <summary>
        /// Constructor
        /// </summary>
        [ExcludeFromCodeCoverage]
        public ParadigmImageAnalysisSettings()
        {
            // Starts from a default configuration so AnalysisSuiteSettings is never empty after
            // construction. Both image sets start out invalid.
            var analysisConfigurationWrapper = new AnalysisConfigurationSuiteWrapper(new AnalysisInputParameters());
            SetAnalysisSettings(analysisConfigurationWrapper.ToString());
            // No images are held yet, so both image sets start out invalid.
            IsAnalysisImageDataSetInvalid = true;
            IsRoiImageDataSetInvalid = true;
            
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="analysisSettings">The analysis settings.</param>
        [ExcludeFromCodeCoverage]
        public ParadigmImageAnalysisSettings(ParadigmImageAnalysisSettings analysisSettings)
            : this()
        {
            // this() first builds the defaults, which CopyFrom then overwrites. If the source is
            // not of this type, the defaults stay.
            this.CopyFrom(analysisSettings);
        }

        /// <summary>
        /// Frees the resources.
        /// </summary>
        public void Close()
        {
            // The order matters: data folders are deleted while the experiment is still alive to
            // report their paths, and only then is the experiment disposed.
            _CleanUpExperimentDataSet();
            _CleanupExperiment();
            _CleanupROIExperiment();
        }

        /// <summary>
        /// Frees resources associated with the ROI experiment.
        /// </summary>
        private void _CleanupROIExperiment()
        {
            if (_currentROIExperiment != null)
            {
                DatasetUtilities.CleanupExperiment(_currentROIExperiment);
                // DatasetUtilities cleanup runs on the experiment before it is disposed.
                _currentROIExperiment.Dispose();
                _currentROIExperiment = null;
            }
            IsRoiImageDataSetInvalid = true;
        }

        /// <summary>
        /// Is ROI acquired.
        /// </summary>
        public bool IsRoiAcquired
        {
            get
            {
                return _currentROIExperiment != null;
            }
        }
        /// <summary>
        /// Frees resources associated with the image experiment.
        /// </summary>
        private void _CleanupExperiment()
        {
            if (_currentPlateImageExperiment != null)
            {
                _currentPlateImageExperiment.Dispose();
                _currentPlateImageExperiment = null;
            }
            IsAnalysisImageDataSetInvalid = true;
        }

        /// <summary>
        /// Gets the displayable name of the setting.
        /// </summary>
        public override string DisplayName
        {
            get { return Properties.Resources.ImageAnalysisHeader; }
        }

        /// <summary>
        /// Gets the displayable name of the tab which contains the settings that couldn't fit in designated area.
        /// </summary>
        public string MoreSettingsDisplayName
        {
            get { return Properties.Resources.RegionOfInterestTabLabel; }
        }

        internal void AddXmlHeaderElements(XElement xmlHeaders)
        {
            XElement analysisSummaryXml = CreateAnalysisSummaryXML();
            if (analysisSummaryXml != null)
            {
                xmlHeaders.Add(analysisSummaryXml);
            }
        }
        private XElement CreateAnalysisSummaryXML()
        {
            ISettingsAttribute summaryItem = AnalysisSettingParserFactory.SettingParser.ParseSettings(AnalysisSuiteSettings);
            if (summaryItem == null)
            {
                return null;
            }
            XElement parametersSummary = new XElement("ImageAnalysisSettings");
            CreateAnalysisSettingsSummaryXML(ref parametersSummary, summaryItem);
            return parametersSummary;
        }

        /// <summary>
        /// Recurses over the attribute tree. Nodes with children become elements named by UniqueID
        /// with a Name attribute; leaves become attributes on their parent. Every node must be an
        /// IMeasurementAttribute, or the cast throws.
        /// </summary>
        private void CreateAnalysisSettingsSummaryXML(ref XElement parametersSummary, ISettingsAttribute settingsToProcess)
        {
            IEnumerable<ISettingsAttribute> subAttributes = settingsToProcess.SubAttributes();
            if (subAttributes.Count() > 0)
            {
                XElement summary = settingsToProcess.ValueAttribute != null ?
                    new XElement(settingsToProcess.UniqueID, settingsToProcess.ValueAttribute.Value) :
                    new XElement(settingsToProcess.UniqueID);
                summary.Add(new XAttribute("Name", settingsToProcess.Name));
                foreach (ISettingsAttribute setting in subAttributes)
                {
                    CreateAnalysisSettingsSummaryXML(ref summary, setting);
                }
                parametersSummary.Add(summary);
            }
            else
            {
                // A leaf without a value stores its Name as the attribute value. Two leaves with
                // the same UniqueID under one parent would make XElement throw.
                parametersSummary.Add(settingsToProcess.ValueAttribute == null ?
                    new XAttribute(settingsToProcess.UniqueID, 
                    settingsToProcess.Name) :
                    new XAttribute(settingsToProcess.UniqueID, settingsToProcess.ValueAttribute.Value));
            }
        }

        internal string GetTabDelimitedSettingsHeader()
        {
            return CreateAnalysisSummaryString();
        }

        /// <summary>
        /// Gets the summary of how the image analysis settings are configured.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // A parse failure must not break the summary display. It is logged, and an empty
                // suite with the same header is returned.
                try
                {
                    return AnalysisSummary();
                }
                catch (Exception ex)
                {
                    LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, Properties.Resources.ExceptionImageAnlaysisCreation, ex), true);
                    return new ParameterSuite("ImageAnalysisHeader")
                    {
                        DisplayName = Properties.Resources.ImageAnalysisHeader
                    };
                }
            }
        }

        /// <summary>
        /// Gets the positive image data set.
        /// </summary>
        public WellDataset PositiveImageDataSet
        {
            get
            {
                if (_currentPlateImageExperiment == null)
                {
                    return null;
                }

                return _currentPlateImageExperiment.Dataset as WellDataset;
            }
        }

        /// <summary>
        /// Gets the negative image data set.
        /// </summary>
        public WellDataset NegativeImageDataSet
        {
            get
            {
                if (_currentPlateImageExperiment == null)
                {
                    return null;
                }

                return _currentPlateImageExperiment.SecondDataset as WellDataset;
            }
        }

        /// <summary>
        /// Gets the ROI image data set.
        /// </summary>
        public WellDataset ROIImageDataSet
        {
            get
            {
                if (_currentROIExperiment == null)
                {
                    return null;
                }

                return _currentROIExperiment.GetDatasetByIndex(0) as WellDataset;
            }
        }

        /// <summary>
        /// Initializes the ImageAnalysisSettings with the respective settings
        /// </summary>
        /// <param name="inAnalysisSuiteSettings">XML configuration of the full analysis suite to initialize with</param>
        public void SetAnalysisSettings(string inAnalysisSuiteSettings)
        {
            this.AnalysisSuiteSettings = inAnalysisSuiteSettings;
            // Every measurement except the "No Measurements" placeholder is registered with the
            // accessor dictionary each time the settings change.
            AccessorDictionary.AddToAccessorDictionary(
                new MeasurementAttributeParser().GetAnalysisMeasurementAttributes(AnalysisSuiteSettings).Where(
                    measurementAttribute => !measurementAttribute.Name.Equals(NoMeasurementsDisplayString)));
        }

        private string CreateAnalysisSummaryString()
        {
            ISettingsAttribute summaryItem = AnalysisSettingParserFactory.SettingParser.ParseSettings(AnalysisSuiteSettings);
            string parametersSummary = string.Empty;
            if (summaryItem == null)
            {
                return parametersSummary;
            }
            CreateAnalysisSettingsSummaryString(ref parametersSummary, summaryItem);
            return parametersSummary;
        }

        /// <summary>
        /// Flattens the tree depth-first into one tab-separated line. For example, a root "Suite"
        /// with leaves "A=1" and "B" gives "Suite\tA=1\tB".
        /// </summary>
        private void CreateAnalysisSettingsSummaryString(ref string parametersSummary, ISettingsAttribute settingsToProcess)
        {
            IEnumerable<ISettingsAttribute> subAttributes = settingsToProcess.SubAttributes();
            string summary = settingsToProcess.Name;
            if (settingsToProcess.ValueAttribute != null)
            {
                summary = string.Format(CultureInfo.CurrentCulture, "{0}={1}", settingsToProcess.Name, settingsToProcess.ValueAttribute.Value);
            }
            // A tab goes before every item except the first, so the line never starts or ends with
            // a delimiter.
            if (!string.IsNullOrEmpty(parametersSummary))
            {
                parametersSummary = parametersSummary + Delimeter;
            }
            if (subAttributes.Count() > 0)
            {
                parametersSummary = parametersSummary + summary;
                foreach (ISettingsAttribute setting in subAttributes)
                {
                    CreateAnalysisSettingsSummaryString(ref parametersSummary, setting);
                }
            }
            else
            {
                parametersSummary = parametersSummary + summary;
            }
        }

        private ParameterSuite AnalysisSummary()
        {
            var analysisSummary = new ParameterSuite("ImageAnalysisHeader")
            {
                DisplayName = Properties.Resources.ImageAnalysisHeader
            };

            if (string.IsNullOrEmpty(AnalysisSuiteSettings))
            {
                return analysisSummary;
            }

            ISettingsAttribute summaryItem = AnalysisSettingParserFactory.SettingParser.ParseSettings(AnalysisSuiteSettings);
            if (summaryItem == null)
            {
                return analysisSummary;
            }
            ProcessAnalysisSettingsSummary(analysisSummary, summaryItem);

            // The ROI On/Off entry is added after the parsed tree, so it always appears last.
            var analysisSettingsWrapper = new AnalysisConfigurationSuiteWrapper(AnalysisSuiteSettings);
            var roiAnalysisSettings = new ValueParameter(null, Properties.Resources.ROISummaryParametersID, Properties.Resources.ROI_Page_TitleText,
                analysisSettingsWrapper.IsROISpecified () ? Properties.Resources.On : Properties.Resources.Off, string.Empty);
            analysisSummary.AddParameter(roiAnalysisSettings);
            return analysisSummary;
        }

        private void ProcessAnalysisSettingsSummary(ParameterSuite parametersSummary, ISettingsAttribute settingsToProcess)
        {
            IEnumerable<ISettingsAttribute> subAttributes = settingsToProcess.SubAttributes();
            string summaryID = settingsToProcess.UniqueID;
            // Falls back to Name when UniqueID is empty, so each summary parameter still has an
            // identifier.
            if (string.IsNullOrEmpty(summaryID))
            {
                summaryID = settingsToProcess.Name;
            }
            string summaryName = settingsToProcess.Name;
            if (settingsToProcess.ValueAttribute != null)
            {
                summaryName = string.Format(CultureInfo.CurrentCulture, "{0}: {1}",
                    settingsToProcess.Name, settingsToProcess.ValueAttribute.Value);
            }

            if (subAttributes.Count() > 0)
            {
                var subSummary = new ParameterSuite(summaryID)
                {
                    DisplayName = summaryName
                };
                parametersSummary.AddParameter(subSummary);
                foreach (ISettingsAttribute setting in subAttributes)
                {
                    ProcessAnalysisSettingsSummary(subSummary, setting);
                }
            }
            else
            {
                parametersSummary.AddParameter(new ValueParameter(null, summaryID, summaryName, null, string.Empty));
            }
        }

        /// <summary>
        /// Gets a list of the selected analysis measurements.
        /// </summary>
        public IEnumerable<IReaderAccessorProperties> AnalysisMeasurements()
        {
            List<IReaderAccessorProperties> analysisMeasurements = new List<IReaderAccessorProperties>();

            // Returns null rather than an empty list when there is no configuration or no
            // measurements. Callers must handle null.
            if (string.IsNullOrEmpty(AnalysisSuiteSettings))
            {
                return null;
            }

            ICollection<IMeasurementAttributeProperty> measurementAttributes = new MeasurementAttributeParser().GetAnalysisMeasurementAttributes(AnalysisSuiteSettings);
            if (measurementAttributes == null || measurementAttributes.Count == 0)
            {
                return null;
            }

            foreach (IMeasurementAttributeProperty measurement in measurementAttributes)
            {
                if (measurement == null || measurement.Name.Equals(NoMeasurementsDisplayString))
                {
                    continue;
                }
                string attributeName = measurement.Name;
                // Duplicates are dropped by a case-insensitive name match, so "Area" and "area"
                // give one accessor; the first one wins.
                if (analysisMeasurements.Exists(it => string.Equals(it.Accessor.AccessorName, attributeName, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }
                var props = ReaderAccessorProperties.CreateAccessorProperties(measurement);
                analysisMeasurements.Add(props);
            }
            return analysisMeasurements;
        }

        /// <summary>
        /// This invalidates the image data sets so updated images are used.
        /// </summary>
        public void InvalidateAnalysisImageDataSet()
        {
            _CleanupExperiment();
        }

        /// <summary>
        /// Deletes the folders behind the positive and negative data sets. It must run before
        /// _CleanupExperiment, because those data sets are read through the live experiment and
        /// return null once it is disposed.
        /// </summary>
        private void _CleanUpExperimentDataSet()
        {
            // Each folder deletion is guarded on its own, so a locked positive folder does not
            // stop the negative folder from being removed. Failures are logged, not thrown.
            if (PositiveImageDataSet != null)
            {
                try
                {
                    if (Directory.Exists(PositiveImageDataSet.DataDirectory))
                    {
                        Directory.Delete(PositiveImageDataSet.DataDirectory, true);
                    }
                }
                catch (Exception ex)
                {
                    LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException,
                        MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex), true);
                }
            }

            if (NegativeImageDataSet != null)
            {
                try
                {
                    if (Directory.Exists(NegativeImageDataSet.DataDirectory))
                    {
                        Directory.Delete(NegativeImageDataSet.DataDirectory, true);
                    }
                }
                catch (Exception ex)
                {
                    LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException,
                        MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex), true);
                }
            }
        }

        /// <summary>
        /// This method refreshes all the images in the image analysis
        /// data sets.
        /// </summary>
        /// <param name="currentPlateImageExperiment">The plate image experiment.</param>
        public void RefreshAnalysisImagesDataSet(IPlateImageExperiment currentPlateImageExperiment)
        {
            // Disposes the previous experiment; this object then owns the one passed in and
            // disposes it later. Its data folders are not deleted here.
            _CleanupExperiment();

            // Assign the new plate image experiment.
            _currentPlateImageExperiment = currentPlateImageExperiment;
            IsAnalysisImageDataSetInvalid = false;
        }

        /// <summary>
        /// This method refreshes all the images in the ROI data sets.
        /// </summary>
        /// <param name="imageInfos">The captured images.</param>
        /// <param name="wavelengthPairs">The corresponding excitationEmission wavelength pairs.</param>
        /// <param name="imageSubsampleRatio">The image subsample ratio.</param>
        private void RefreshROIImagesView(IEnumerable<CapturedImageInfo> imageInfos, IEnumerable<ExcitationEmissionWavelengthPair> wavelengthPairs, double imageSubsampleRatio, string folder)
        {
            // Disposes the previous ROI experiment before new files are written, so the old and
            // new data sets never exist side by side.
            _CleanupROIExperiment();

            // Materialises the sequence once so that Count and ElementAt do not enumerate a lazy
            // source again.
            IList<CapturedImageInfo> captureImages = imageInfos as IList<CapturedImageInfo> ?? imageInfos.ToList();
            int imageCount = captureImages.Count();
            string[] imageFilePaths = new string[imageCount];
            for (int i = 0; i < imageCount; ++i)
            {
                CapturedImageInfo imageInfo = captureImages.ElementAt(i);
                if (imageInfo != null)
                {
                    // The file name carries the excitation/emission pair and the site row and
                    // column. Two images with the same site and channel would map to the same
                    // path.
                    string filepath = PellalinImageSaveUtility.ImageFileName(folder, string.Format(CultureInfo.InvariantCulture,
                        @"\channel_(ex_{2}-em_{3})_Site(row_{0} - col_{1}).tif",
                        imageInfo.SiteInfo.RowIndex, imageInfo.SiteInfo.ColumnIndex, imageInfo.ExcitationWavelength, imageInfo.EmissionWavelength));
                    PellalinImageSaveUtility.SaveImage(imageInfo, filepath, imageSubsampleRatio);
                    imageFilePaths[i] = filepath;
                }
                else
                {
                    imageFilePaths[i] = string.Empty;
                }
            }
            // If the experiment cannot be built, the failure is only logged. The ROI experiment
            // stays null and IsRoiImageDataSetInvalid stays true from the cleanup above, but the
            // saved TIFFs stay in the folder.
            try
            {
                ISiteMap siteMap = SiteMap.CreateSiteMap(mNumberOfSites);
                // A channel whose excitation wavelength is zero gets a wavelength of 0 instead of
                // its emission wavelength. The array has one entry per pair and is assumed to line
                // up with the channels of the captured images.
                double[] wavelengths = wavelengthPairs.Select(x => x.ExcitationWavelength == 0 ? 0 : x.EmissionWavelength).ToArray();
                // The site map gives the grid size, 2x2 or 3x3 for multisite. All image paths go
                // in as one list; null entries were stored as empty paths so their indexes stay
                // aligned.
                _currentROIExperiment = DatasetUtilities.ExperimentFromImages(folder, siteMap.GetColumnCount(), siteMap.GetRowCount(), wavelengths, new IList<string>[] { imageFilePaths });
                IsRoiImageDataSetInvalid = false;
            }
            catch (Exception ex)
            {
                LoggerHelper.Error(ex.Message, true);
                LoggerHelper.Error(ex.StackTrace, true);
            }
        }

        /// <summary>
        /// This method invalidates the ROI.
        /// </summary>
        public void InvalidateROI()
        {
            // An empty settings string has no ROI to reset, so only the images and the channel
            // selection are cleared.
            if (!string.IsNullOrEmpty(AnalysisSuiteSettings))
            {
                ImagingAPIRuntimeController.Instance.Init();

                AnalysisConfigurationSuiteWrapper analysisConfigurationSuiteWrapper = new AnalysisConfigurationSuiteWrapper(AnalysisSuiteSettings);
                analysisConfigurationSuiteWrapper.ResetROI();

                // Goes through SetAnalysisSettings so the accessor dictionary is refreshed with
                // the ROI-reset configuration.
                SetAnalysisSettings(analysisConfigurationSuiteWrapper.ToString());
            }
            InvalidateROIImages();
            // Resets the channel to OverlaySelectionIndex (-1), meaning no channel is shown as
            // overlay.
            SetRoiImageChannelSelection(OverlaySelectionIndex);
        }

        /// <summary>
        /// Indicates whether the images in the ROI image data set are invalid.
        /// </summary>
        public bool IsRoiImageDataSetInvalid
        {
            get; 
            private set;
        }

        /// <summary>
        /// This method is used to force refreshing of the ROI images. 
        /// </summary>
        public void InvalidateROIImages()
        {
            // The folder must be read before _CleanupROIExperiment disposes the experiment, since
            // after that ROIImageDataSet returns null.
            if (ROIImageDataSet != null)
            {
                try
                {
                    if (Directory.Exists(ROIImageDataSet.DataDirectory))
                    {
                        Directory.Delete(ROIImageDataSet.DataDirectory, true);
                    }
                }
                catch (Exception ex)
                {
                    LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException,
                        MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex), true);
                }
            }
            _CleanupROIExperiment();
            IsRoiImageDataSetInvalid = true;
        }

        /// <summary>
        /// Gets the RC of the ROI.
        /// </summary>
        public RowColumnBase ROIWellRowColumn
        {
            get;
            private set;
        }

        /// <summary>
        /// This indicates whether the global ImagingAnalysismageDataSet is inValid
        /// </summary>
        public bool IsAnalysisImageDataSetInvalid
        {
            get;
            private set;
        }

        /// <summary>
        /// This method sets the row and column of the ROI.
        /// </summary>
        /// <param name="row">Row</param>
        /// <param name="column">Column</param>
        public void SetROIWell(int row, int column)
        {
            ROIWellRowColumn = new RowColumn(row, column);
        }

        /// <summary>
        /// This method sets the row and column of the ROI.
        /// </summary>
        /// <param name="rowColumn">Row/Column</param>
        public void SetROIWell(RowColumnBase rowColumn)
        {
            ROIWellRowColumn = rowColumn;
        }

        /// <summary>
        /// This is to be used with caution, and only after data gathering to ensure the settings and
        /// the images correspond correctly.
        /// </summary>
        public int RoiImageSelectedChannelIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// This method sets the selected image data set.
        /// </summary>
        /// <param name="channelIndex">Index of selected channel</param>
        public void SetRoiImageChannelSelection(int channelIndex)
        {
            RoiImageSelectedChannelIndex = channelIndex;
        }

        /// <summary>
        /// One time acquisition of multisite images only as either 2x2 or 3x3
        /// </summary>
        /// <param name="sites">Sites to acquire images</param>
        /// <param name="imageInfos">all captured images.</param>
        /// <param name="wavelengthPairs">The corresponding excitation and emission wavelength pairs.</param>
        public void SetMultiSiteImages(Sites sites, IEnumerable<CapturedImageInfo> imageInfos, IEnumerable<ExcitationEmissionWavelengthPair> wavelengthPairs, double imageSubsampleRatio, string folder)
        {
            // The site count must be stored before the refresh, because RefreshROIImagesView
            // builds the site map from it.
            mNumberOfSites = sites;
            RefreshROIImagesView(imageInfos, wavelengthPairs, imageSubsampleRatio, folder);
        }

        /// <summary>
        /// Determines whether the specified object is compatible with this object.
        /// </summary>
        /// <param name="inSettings">Settings to check against.</param>
        /// <returns>True if compatible with this object; false, otherwise</returns>
        [ExcludeFromCodeCoverage]
        public bool IsCompatibleWith(object inSettings)
        {
            return inSettings is ParadigmImageAnalysisSettings;
        }

        /// <summary>
        /// Copies this object's configuration from another.
        /// </summary>
        /// <param name="inSettings">Paradigm Image Analysis settings.</param>
        [ExcludeFromCodeCoverage]
        public void CopyFrom(object inSettings)
        {
            ParadigmImageAnalysisSettings otherSettings = inSettings as ParadigmImageAnalysisSettings;
            if (otherSettings == null)
            {
                return;
            }
            // The string Clone returns the same instance. This copies only the settings XML and
            // the ROI well; images, channel selection and site count are not copied.
            SetAnalysisSettings(otherSettings.AnalysisSuiteSettings.Clone() as string);
            ROIWellRowColumn = otherSettings.ROIWellRowColumn;
        }

        /// <summary>
        /// Creates a copy of this class.
        /// </summary>
        /// <returns>A new instance of this class with the same settings as this.</returns>
        [ExcludeFromCodeCoverage]
        public object Clone()
        {
            // Creates an instance of the runtime type, which needs that type to have a public
            // constructor taking ParadigmImageAnalysisSettings.
            return Activator.CreateInstance(GetType(), this);
        }

        /// <summary>
        /// Gets the user interface class associated with this setting.
        /// </summary>
        public override Type GetUIClassType()
        {
            return typeof(ParadigmImageAnalysisSettingsUI);
        }

        /// <summary>
        /// Gets the user interface class associated with this setting.
        /// </summary>
        public Type GetMoreSettingsUIClassType()
        {
            return typeof(ParadigmMoreAnalysisSettingsUI);
        }

        #region overrides

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            ParadigmImageAnalysisSettings otherAnalysisSettings = obj as ParadigmImageAnalysisSettings;
            // Equality compares only the analysis configuration, not the ROI well or the images.
            return otherAnalysisSettings != null && AnalysisConfigurationSuiteWrapper.AreAnalysisConfigSame(this.AnalysisSuiteSettings, otherAnalysisSettings.AnalysisSuiteSettings);
        }

        /// <summary>
        /// Returns a hash code for the current System.Object.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override int GetHashCode()
        {
            // Throws if AnalysisSuiteSettings is null. Two configurations that
            // AreAnalysisConfigSame treats as equal but that differ in text would get different
            // hash codes.
            return AnalysisSuiteSettings.GetHashCode();
        }

        #region ISerializable

        /// <summary>
        /// Interface to write a serialized version of the data to the supplied writer.
        /// </summary>
        /// <param name="sectionWriter">The section writer</param>
        [ExcludeFromCodeCoverage]
        public override void Serialize (ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            sectionWriter.WriteItem(AnalysisSuiteSettings, string.Empty);
            sectionWriter.WriteItem(ROIWellRowColumn, "ROIWellRowColumn");
        }

        /// <summary>
        /// Interface which implements the deserialization of the data. This function allows customization of
        /// the deserialization process.
        /// </summary>
        /// <param name="sectionReader">The section reader</param>
        /// <returns>True if this method handles deserialization; false if the caller should proceed to their
        /// own deserialization. Note that this return value doesn't imply success or failure.</returns>
        [ExcludeFromCodeCoverage]
        public override bool Deserialize (ISectionReader sectionReader)
        {
            var de = base.Deserialize (sectionReader);
            // When the base class consumed the first item, the settings XML is the next item;
            // otherwise it is the first. The order here must match Serialize: suite XML, then the
            // ROI well.
            var child = de ? sectionReader.GetNext () : sectionReader.GetFirst ();
            string xml = child.ReadItem<string> ();
            SetAnalysisSettings (xml);
            // The ROI well is always read as the item after the settings XML, so a section written
            // without it cannot be read by this method.
            ROIWellRowColumn = sectionReader.GetNext().ReadItem<RowColumn>();
            return true;
        }

        #endregion ISerializable

        #endregion overrides

        /// <summary>
        /// This is the index that is returned if the user selects to have no channels displayed for ROI overlay.
        /// This technically not a ReadOnly item, but should be.
        /// </summary>
        public static readonly int OverlaySelectionIndex = -1;
    }

    /// <summary>
    /// Creating this class to deal with Remoting and CreateInstanceFrom
    /// Do not remove this class.
    /// </summary>
    internal class ParadigmImageAnalysisSettingsImpl : ParadigmImageAnalysisSettings
    {
    }
}
