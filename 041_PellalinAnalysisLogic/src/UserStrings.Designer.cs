#pragma warning disable 1591

namespace Pellalin.Analysis.Logic
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class UserStrings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UserStrings()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Pellalin.Analysis.Logic.UserStrings", typeof(UserStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string AnalysisName
        {
            get
            {
                return ResourceManager.GetString("AnalysisName", resourceCulture);
            }
        }

        public static string AssaySelection_CellCount
        {
            get
            {
                return ResourceManager.GetString("AssaySelection_CellCount", resourceCulture);
            }
        }

        public static string AssaySelection_CellProliferation
        {
            get
            {
                return ResourceManager.GetString("AssaySelection_CellProliferation", resourceCulture);
            }
        }

        public static string AssaySelection_MarkerExpression
        {
            get
            {
                return ResourceManager.GetString("AssaySelection_MarkerExpression", resourceCulture);
            }
        }

        public static string AssaySelection_SelectAnAssay
        {
            get
            {
                return ResourceManager.GetString("AssaySelection_SelectAnAssay", resourceCulture);
            }
        }

        public static string ClassificationErrorText
        {
            get
            {
                return ResourceManager.GetString("ClassificationErrorText", resourceCulture);
            }
        }

        public static string ClassificationExcludeGroupName
        {
            get
            {
                return ResourceManager.GetString("ClassificationExcludeGroupName", resourceCulture);
            }
        }

        public static string ClassificationIsEnabledDescription
        {
            get
            {
                return ResourceManager.GetString("ClassificationIsEnabledDescription", resourceCulture);
            }
        }

        public static string ClassificationIsEnabledDisplayName
        {
            get
            {
                return ResourceManager.GetString("ClassificationIsEnabledDisplayName", resourceCulture);
            }
        }

        public static string ClassificationName
        {
            get
            {
                return ResourceManager.GetString("ClassificationName", resourceCulture);
            }
        }

        public static string ClassificationNotApplicable
        {
            get
            {
                return ResourceManager.GetString("ClassificationNotApplicable", resourceCulture);
            }
        }

        public static string ClassificationOff
        {
            get
            {
                return ResourceManager.GetString("ClassificationOff", resourceCulture);
            }
        }

        public static string ClassificationOn
        {
            get
            {
                return ResourceManager.GetString("ClassificationOn", resourceCulture);
            }
        }

        public static string ClassificationStepDescription
        {
            get
            {
                return ResourceManager.GetString("ClassificationStepDescription", resourceCulture);
            }
        }

        public static string ClassificationStepName
        {
            get
            {
                return ResourceManager.GetString("ClassificationStepName", resourceCulture);
            }
        }

        public static string ClassificationTypeADescription
        {
            get
            {
                return ResourceManager.GetString("ClassificationTypeADescription", resourceCulture);
            }
        }

        public static string ClassificationTypeAGroupName
        {
            get
            {
                return ResourceManager.GetString("ClassificationTypeAGroupName", resourceCulture);
            }
        }

        public static string ClassificationTypeBDescription
        {
            get
            {
                return ResourceManager.GetString("ClassificationTypeBDescription", resourceCulture);
            }
        }

        public static string ClassificationTypeBGroupName
        {
            get
            {
                return ResourceManager.GetString("ClassificationTypeBGroupName", resourceCulture);
            }
        }

        public static string Error_AcquisitionComponentStartup
        {
            get
            {
                return ResourceManager.GetString("Error_AcquisitionComponentStartup", resourceCulture);
            }
        }

        public static string Error_AddSiteImage
        {
            get
            {
                return ResourceManager.GetString("Error_AddSiteImage", resourceCulture);
            }
        }

        public static string Error_AnalysisInProgress
        {
            get
            {
                return ResourceManager.GetString("Error_AnalysisInProgress", resourceCulture);
            }
        }

        public static string Error_ArgumentNullOrEmpty
        {
            get
            {
                return ResourceManager.GetString("Error_ArgumentNullOrEmpty", resourceCulture);
            }
        }

        public static string Error_AssayNotSupported
        {
            get
            {
                return ResourceManager.GetString("Error_AssayNotSupported", resourceCulture);
            }
        }

        public static string Error_AverageFilterInputs
        {
            get
            {
                return ResourceManager.GetString("Error_AverageFilterInputs", resourceCulture);
            }
        }

        public static string Error_BadAnalysisConfiguration
        {
            get
            {
                return ResourceManager.GetString("Error_BadAnalysisConfiguration", resourceCulture);
            }
        }

        public static string Error_BadExperimentPath
        {
            get
            {
                return ResourceManager.GetString("Error_BadExperimentPath", resourceCulture);
            }
        }

        public static string Error_ChannelNotFound
        {
            get
            {
                return ResourceManager.GetString("Error_ChannelNotFound", resourceCulture);
            }
        }

        public static string Error_ChannelOutOfRange
        {
            get
            {
                return ResourceManager.GetString("Error_ChannelOutOfRange", resourceCulture);
            }
        }

        public static string Error_ComponentStartup
        {
            get
            {
                return ResourceManager.GetString("Error_ComponentStartup", resourceCulture);
            }
        }

        public static string Error_CreateXmlWriter
        {
            get
            {
                return ResourceManager.GetString("Error_CreateXmlWriter", resourceCulture);
            }
        }

        public static string Error_DatasetNotFound
        {
            get
            {
                return ResourceManager.GetString("Error_DatasetNotFound", resourceCulture);
            }
        }

        public static string Error_EngineClosedCantQueue
        {
            get
            {
                return ResourceManager.GetString("Error_EngineClosedCantQueue", resourceCulture);
            }
        }

        public static string Error_EngineClosedCantStart
        {
            get
            {
                return ResourceManager.GetString("Error_EngineClosedCantStart", resourceCulture);
            }
        }

        public static string Error_ExperimentExists
        {
            get
            {
                return ResourceManager.GetString("Error_ExperimentExists", resourceCulture);
            }
        }

        public static string Error_ImagePath
        {
            get
            {
                return ResourceManager.GetString("Error_ImagePath", resourceCulture);
            }
        }

        public static string Error_IncompatibleAnalysisConfiguration
        {
            get
            {
                return ResourceManager.GetString("Error_IncompatibleAnalysisConfiguration", resourceCulture);
            }
        }

        public static string Error_InvalidAcquisitionSettings
        {
            get
            {
                return ResourceManager.GetString("Error_InvalidAcquisitionSettings", resourceCulture);
            }
        }

        public static string Error_InvalidAnalysisConfiguration
        {
            get
            {
                return ResourceManager.GetString("Error_InvalidAnalysisConfiguration", resourceCulture);
            }
        }

        public static string Error_InvalidData
        {
            get
            {
                return ResourceManager.GetString("Error_InvalidData", resourceCulture);
            }
        }

        public static string Error_InvalidResultBitDepth
        {
            get
            {
                return ResourceManager.GetString("Error_InvalidResultBitDepth", resourceCulture);
            }
        }

        public static string Error_Label_CannotBeEmpty
        {
            get
            {
                return ResourceManager.GetString("Error_Label_CannotBeEmpty", resourceCulture);
            }
        }

        public static string Error_Label_CannotMatch
        {
            get
            {
                return ResourceManager.GetString("Error_Label_CannotMatch", resourceCulture);
            }
        }

        public static string Error_Label_CannotMatchWithoutWhitespace
        {
            get
            {
                return ResourceManager.GetString("Error_Label_CannotMatchWithoutWhitespace", resourceCulture);
            }
        }

        public static string Error_Label_CannotUseReservedName
        {
            get
            {
                return ResourceManager.GetString("Error_Label_CannotUseReservedName", resourceCulture);
            }
        }

        public static string Error_Label_MustEndInLetter
        {
            get
            {
                return ResourceManager.GetString("Error_Label_MustEndInLetter", resourceCulture);
            }
        }

        public static string Error_Label_MustMatchPattern
        {
            get
            {
                return ResourceManager.GetString("Error_Label_MustMatchPattern", resourceCulture);
            }
        }

        public static string Error_Label_OnlyWhiteSpace
        {
            get
            {
                return ResourceManager.GetString("Error_Label_OnlyWhiteSpace", resourceCulture);
            }
        }

        public static string Error_Label_Over16Characters
        {
            get
            {
                return ResourceManager.GetString("Error_Label_Over16Characters", resourceCulture);
            }
        }

        public static string Error_LoadingItemFromLocation
        {
            get
            {
                return ResourceManager.GetString("Error_LoadingItemFromLocation", resourceCulture);
            }
        }

        public static string Error_LoadingItemFromLocationFormat
        {
            get
            {
                return ResourceManager.GetString("Error_LoadingItemFromLocationFormat", resourceCulture);
            }
        }

        public static string Error_NoDescriptionOrChannels
        {
            get
            {
                return ResourceManager.GetString("Error_NoDescriptionOrChannels", resourceCulture);
            }
        }

        public static string Error_NoImagesExistInWell
        {
            get
            {
                return ResourceManager.GetString("Error_NoImagesExistInWell", resourceCulture);
            }
        }

        public static string Error_PixelsExistFormat
        {
            get
            {
                return ResourceManager.GetString("Error_PixelsExistFormat", resourceCulture);
            }
        }

        public static string Error_ProcessWellSite
        {
            get
            {
                return ResourceManager.GetString("Error_ProcessWellSite", resourceCulture);
            }
        }

        public static string Error_SiteCoordinatesOutOfRange
        {
            get
            {
                return ResourceManager.GetString("Error_SiteCoordinatesOutOfRange", resourceCulture);
            }
        }

        public static string Error_SiteNumberOutOfRange
        {
            get
            {
                return ResourceManager.GetString("Error_SiteNumberOutOfRange", resourceCulture);
            }
        }

        public static string Error_StageStepNumberOutOfRange
        {
            get
            {
                return ResourceManager.GetString("Error_StageStepNumberOutOfRange", resourceCulture);
            }
        }

        public static string Error_UnexpectedSiteResults
        {
            get
            {
                return ResourceManager.GetString("Error_UnexpectedSiteResults", resourceCulture);
            }
        }

        public static string Error_UninitializedAnalysis
        {
            get
            {
                return ResourceManager.GetString("Error_UninitializedAnalysis", resourceCulture);
            }
        }

        public static string Error_UnsupportedBitDepth
        {
            get
            {
                return ResourceManager.GetString("Error_UnsupportedBitDepth", resourceCulture);
            }
        }

        public static string Error_ZStepNumberOutOfRange
        {
            get
            {
                return ResourceManager.GetString("Error_ZStepNumberOutOfRange", resourceCulture);
            }
        }

        public static string ExternalTrainer_Error_ApplicationNotFound_Format
        {
            get
            {
                return ResourceManager.GetString("ExternalTrainer_Error_ApplicationNotFound_Format", resourceCulture);
            }
        }

        public static string ExternalTrainer_Error_PathNotFound
        {
            get
            {
                return ResourceManager.GetString("ExternalTrainer_Error_PathNotFound", resourceCulture);
            }
        }

        public static string ExternalTrainer_Error_Timeout
        {
            get
            {
                return ResourceManager.GetString("ExternalTrainer_Error_Timeout", resourceCulture);
            }
        }

        public static string PellalinNXDefaultErrorArgsFormat
        {
            get
            {
                return ResourceManager.GetString("PellalinNXDefaultErrorArgsFormat", resourceCulture);
            }
        }

        public static string PellalinNXDefaultErrorFormat
        {
            get
            {
                return ResourceManager.GetString("PellalinNXDefaultErrorFormat", resourceCulture);
            }
        }

        public static string PellalinNXUnhandledError
        {
            get
            {
                return ResourceManager.GetString("PellalinNXUnhandledError", resourceCulture);
            }
        }

        public static string GrowObjectsDistanceDescription
        {
            get
            {
                return ResourceManager.GetString("GrowObjectsDistanceDescription", resourceCulture);
            }
        }

        public static string GrowObjectsDistanceDisplayName
        {
            get
            {
                return ResourceManager.GetString("GrowObjectsDistanceDisplayName", resourceCulture);
            }
        }

        public static string GrowObjectsDistanceUnits
        {
            get
            {
                return ResourceManager.GetString("GrowObjectsDistanceUnits", resourceCulture);
            }
        }

        public static string LocalThreshold
        {
            get
            {
                return ResourceManager.GetString("LocalThreshold", resourceCulture);
            }
        }

        public static string LocalThresholdApplyDescription
        {
            get
            {
                return ResourceManager.GetString("LocalThresholdApplyDescription", resourceCulture);
            }
        }

        public static string LocalThresholdApplyDisplayName
        {
            get
            {
                return ResourceManager.GetString("LocalThresholdApplyDisplayName", resourceCulture);
            }
        }

        public static string LocalThresholdIntensityDescription
        {
            get
            {
                return ResourceManager.GetString("LocalThresholdIntensityDescription", resourceCulture);
            }
        }

        public static string LocalThresholdIntensityDisplayName
        {
            get
            {
                return ResourceManager.GetString("LocalThresholdIntensityDisplayName", resourceCulture);
            }
        }

        public static string LocalThresholdMaxWidthDescription
        {
            get
            {
                return ResourceManager.GetString("LocalThresholdMaxWidthDescription", resourceCulture);
            }
        }

        public static string LocalThresholdMaxWidthDisplayName
        {
            get
            {
                return ResourceManager.GetString("LocalThresholdMaxWidthDisplayName", resourceCulture);
            }
        }

        public static string LocalThresholdMinWidthDescription
        {
            get
            {
                return ResourceManager.GetString("LocalThresholdMinWidthDescription", resourceCulture);
            }
        }

        public static string LocalThresholdMinWidthDisplayName
        {
            get
            {
                return ResourceManager.GetString("LocalThresholdMinWidthDisplayName", resourceCulture);
            }
        }

        public static string MaxSize
        {
            get
            {
                return ResourceManager.GetString("MaxSize", resourceCulture);
            }
        }

        public static string MaxThreshold
        {
            get
            {
                return ResourceManager.GetString("MaxThreshold", resourceCulture);
            }
        }

        public static string MaxWidth
        {
            get
            {
                return ResourceManager.GetString("MaxWidth", resourceCulture);
            }
        }

        public static string MeasurementSelectionStep_Description
        {
            get
            {
                return ResourceManager.GetString("MeasurementSelectionStep_Description", resourceCulture);
            }
        }

        public static string MeasurementSelectionStep_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MeasurementSelectionStep_DisplayName", resourceCulture);
            }
        }

        public static string MinSize
        {
            get
            {
                return ResourceManager.GetString("MinSize", resourceCulture);
            }
        }

        public static string MinThreshold
        {
            get
            {
                return ResourceManager.GetString("MinThreshold", resourceCulture);
            }
        }

        public static string MinWidth
        {
            get
            {
                return ResourceManager.GetString("MinWidth", resourceCulture);
            }
        }

        public static string NoAnalysisDescription
        {
            get
            {
                return ResourceManager.GetString("NoAnalysisDescription", resourceCulture);
            }
        }

        public static string NoAnalysisName
        {
            get
            {
                return ResourceManager.GetString("NoAnalysisName", resourceCulture);
            }
        }

        public static string NonSplittingAnalysisDescription
        {
            get
            {
                return ResourceManager.GetString("NonSplittingAnalysisDescription", resourceCulture);
            }
        }

        public static string NonSplittingAnalysisName
        {
            get
            {
                return ResourceManager.GetString("NonSplittingAnalysisName", resourceCulture);
            }
        }

        public static string NonsplittingSegmentationMeasurementText
        {
            get
            {
                return ResourceManager.GetString("NonsplittingSegmentationMeasurementText", resourceCulture);
            }
        }

        public static string NonSplittingSegmentationStepDescription
        {
            get
            {
                return ResourceManager.GetString("NonSplittingSegmentationStepDescription", resourceCulture);
            }
        }

        public static string NonSplittingSegmentationStepName
        {
            get
            {
                return ResourceManager.GetString("NonSplittingSegmentationStepName", resourceCulture);
            }
        }

        public static string NonSplittingSelectedWavelengthDisplayName
        {
            get
            {
                return ResourceManager.GetString("NonSplittingSelectedWavelengthDisplayName", resourceCulture);
            }
        }

        public static string PerObjectAnalysisDescription
        {
            get
            {
                return ResourceManager.GetString("PerObjectAnalysisDescription", resourceCulture);
            }
        }

        public static string PerObjectAnalysisName
        {
            get
            {
                return ResourceManager.GetString("PerObjectAnalysisName", resourceCulture);
            }
        }

        public static string PerObjectSegmentationMeasurementText
        {
            get
            {
                return ResourceManager.GetString("PerObjectSegmentationMeasurementText", resourceCulture);
            }
        }

        public static string PerObjectSegmentationStepDescription
        {
            get
            {
                return ResourceManager.GetString("PerObjectSegmentationStepDescription", resourceCulture);
            }
        }

        public static string PerObjectSegmentationStepName
        {
            get
            {
                return ResourceManager.GetString("PerObjectSegmentationStepName", resourceCulture);
            }
        }

        public static string PerObjectSelectedWavelengthDisplayName
        {
            get
            {
                return ResourceManager.GetString("PerObjectSelectedWavelengthDisplayName", resourceCulture);
            }
        }

        public static string SegmentationSettingNew
        {
            get
            {
                return ResourceManager.GetString("SegmentationSettingNew", resourceCulture);
            }
        }

        public static string SegmentationSettingStored
        {
            get
            {
                return ResourceManager.GetString("SegmentationSettingStored", resourceCulture);
            }
        }

        public static string SegmentationWavelengthAttributeName
        {
            get
            {
                return ResourceManager.GetString("SegmentationWavelengthAttributeName", resourceCulture);
            }
        }

        public static string SegmentationWavelengthNotApplicable
        {
            get
            {
                return ResourceManager.GetString("SegmentationWavelengthNotApplicable", resourceCulture);
            }
        }

        public static string StoredSettingCreated
        {
            get
            {
                return ResourceManager.GetString("StoredSettingCreated", resourceCulture);
            }
        }

        public static string StoredSettingCreatedToday
        {
            get
            {
                return ResourceManager.GetString("StoredSettingCreatedToday", resourceCulture);
            }
        }

        public static string SummaryMeasurementInfo_IsSelected_Description
        {
            get
            {
                return ResourceManager.GetString("SummaryMeasurementInfo_IsSelected_Description", resourceCulture);
            }
        }

        public static string SummaryMeasurementInfo_IsSelected_DisplayName
        {
            get
            {
                return ResourceManager.GetString("SummaryMeasurementInfo_IsSelected_DisplayName", resourceCulture);
            }
        }

        public static string SummaryParameter_AverageAreaAbbreviation
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_AverageAreaAbbreviation", resourceCulture);
            }
        }

        public static string SummaryParameter_AverageAreaDescription
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_AverageAreaDescription", resourceCulture);
            }
        }

        public static string SummaryParameter_AverageAreaDisplayName
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_AverageAreaDisplayName", resourceCulture);
            }
        }

        public static string SummaryParameter_AverageIntegratedAbbreviation
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_AverageIntegratedAbbreviation", resourceCulture);
            }
        }

        public static string SummaryParameter_AverageIntegratedIntensityDescription
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_AverageIntegratedIntensityDescription", resourceCulture);
            }
        }

        public static string SummaryParameter_AverageIntegratedIntensityDisplayName
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_AverageIntegratedIntensityDisplayName", resourceCulture);
            }
        }

        public static string SummaryParameter_AverageIntensityAbbreviation
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_AverageIntensityAbbreviation", resourceCulture);
            }
        }

        public static string SummaryParameter_AverageIntensityDescription
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_AverageIntensityDescription", resourceCulture);
            }
        }

        public static string SummaryParameter_AverageIntensityDisplayName
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_AverageIntensityDisplayName", resourceCulture);
            }
        }

        public static string SummaryParameter_PercentageCoveredAreaDescription
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_PercentageCoveredAreaDescription", resourceCulture);
            }
        }

        public static string SummaryParameter_PercentageCoveredAreaDisplayName
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_PercentageCoveredAreaDisplayName", resourceCulture);
            }
        }

        public static string SummaryParameter_TotalAreaDescription
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_TotalAreaDescription", resourceCulture);
            }
        }

        public static string SummaryParameter_TotalAreaDisplayName
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_TotalAreaDisplayName", resourceCulture);
            }
        }

        public static string SummaryParameter_TotalCellsDescription
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_TotalCellsDescription", resourceCulture);
            }
        }

        public static string SummaryParameter_TotalCellsDisplayName
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_TotalCellsDisplayName", resourceCulture);
            }
        }

        public static string SummaryParameter_TotalIntegratedIntensityAbbreviation
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_TotalIntegratedIntensityAbbreviation", resourceCulture);
            }
        }

        public static string SummaryParameter_TotalIntegratedIntensityDescription
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_TotalIntegratedIntensityDescription", resourceCulture);
            }
        }

        public static string SummaryParameter_TotalIntegratedIntensityDisplayName
        {
            get
            {
                return ResourceManager.GetString("SummaryParameter_TotalIntegratedIntensityDisplayName", resourceCulture);
            }
        }

        public static string ToolTip_ErrorIcon_ClassificationChannelMismatch
        {
            get
            {
                return ResourceManager.GetString("ToolTip_ErrorIcon_ClassificationChannelMismatch", resourceCulture);
            }
        }

        public static string ToolTip_ErrorIcon_FindChannelWavelengthNotSelected
        {
            get
            {
                return ResourceManager.GetString("ToolTip_ErrorIcon_FindChannelWavelengthNotSelected", resourceCulture);
            }
        }

        public static string ToolTip_ErrorIcon_FindObjectsSettingsNotForCurrentFindChannelWavelength
        {
            get
            {
                return ResourceManager.GetString("ToolTip_ErrorIcon_FindObjectsSettingsNotForCurrentFindChannelWavelength", resourceCulture);
            }
        }

        public static string ToolTip_ErrorIcon_LocalThresholdOnTLNotValid
        {
            get
            {
                return ResourceManager.GetString("ToolTip_ErrorIcon_LocalThresholdOnTLNotValid", resourceCulture);
            }
        }

        public static string ToolTip_ErrorIcon_NewFindObjectsSettingsNotApplied
        {
            get
            {
                return ResourceManager.GetString("ToolTip_ErrorIcon_NewFindObjectsSettingsNotApplied", resourceCulture);
            }
        }

        public static string ToolTip_ErrorIcon_NoChannelSelected
        {
            get
            {
                return ResourceManager.GetString("ToolTip_ErrorIcon_NoChannelSelected", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
