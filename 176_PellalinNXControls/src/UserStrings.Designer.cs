namespace Pellalin.NX.Controls
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    
    
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    public class UserStrings
    {
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UserStrings()
        {
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Pellalin.NX.Controls.UserStrings", typeof(UserStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture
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
        
        public static string AnalysisSelection_AnalysisTypeDescription
        {
            get
            {
                return ResourceManager.GetString("AnalysisSelection_AnalysisTypeDescription", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_AnalysisUnavailable
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_AnalysisUnavailable", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_ApproxMaxWidthCaption
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_ApproxMaxWidthCaption", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_ApproxMinWidthCaption
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_ApproxMinWidthCaption", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_BarChartLabel
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_BarChartLabel", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_FullScreenExpandToolTip
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_FullScreenExpandToolTip", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_FullScreenRestoreToolTip
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_FullScreenRestoreToolTip", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_IntensityThresholdLabel
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_IntensityThresholdLabel", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_LegendExcludedObjectsLabel
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_LegendExcludedObjectsLabel", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_LegendObjectsLabel
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_LegendObjectsLabel", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_LocalThresholdTitle
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_LocalThresholdTitle", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_NegativeImageLabel
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_NegativeImageLabel", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_ObjectSizeDistributionLabel
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_ObjectSizeDistributionLabel", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_ParametersGroupTitle
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_ParametersGroupTitle", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_PositiveImageLabel
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_PositiveImageLabel", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_SettingsGroupTitle
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_SettingsGroupTitle", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_SquaredAbbreviation
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_SquaredAbbreviation", resourceCulture);
            }
        }
        
        public static string AnalysisSetup_UnitsAbbreviation
        {
            get
            {
                return ResourceManager.GetString("AnalysisSetup_UnitsAbbreviation", resourceCulture);
            }
        }
        
        public static string CategoryClass1Description
        {
            get
            {
                return ResourceManager.GetString("CategoryClass1Description", resourceCulture);
            }
        }
        
        public static string CategoryClass2Description
        {
            get
            {
                return ResourceManager.GetString("CategoryClass2Description", resourceCulture);
            }
        }
        
        public static string CategoryExcludeDescription
        {
            get
            {
                return ResourceManager.GetString("CategoryExcludeDescription", resourceCulture);
            }
        }
        
        public static string CategoryNoneDescription
        {
            get
            {
                return ResourceManager.GetString("CategoryNoneDescription", resourceCulture);
            }
        }
        
        public static string ChartSettings_AxisColumnDescription
        {
            get
            {
                return ResourceManager.GetString("ChartSettings_AxisColumnDescription", resourceCulture);
            }
        }
        
        public static string ChartSettings_AxisRangeTitle
        {
            get
            {
                return ResourceManager.GetString("ChartSettings_AxisRangeTitle", resourceCulture);
            }
        }
        
        public static string ChartSettings_HighlightedMarkerTitle
        {
            get
            {
                return ResourceManager.GetString("ChartSettings_HighlightedMarkerTitle", resourceCulture);
            }
        }
        
        public static string ChartSettings_MarkerTitle
        {
            get
            {
                return ResourceManager.GetString("ChartSettings_MarkerTitle", resourceCulture);
            }
        }
        
        public static string ChartSettings_StyleColorTitle
        {
            get
            {
                return ResourceManager.GetString("ChartSettings_StyleColorTitle", resourceCulture);
            }
        }
        
        public static string ChartSettings_Title
        {
            get
            {
                return ResourceManager.GetString("ChartSettings_Title", resourceCulture);
            }
        }
        
        public static string ClassificationModeNew
        {
            get
            {
                return ResourceManager.GetString("ClassificationModeNew", resourceCulture);
            }
        }
        
        public static string ClassificationModeNewDescription
        {
            get
            {
                return ResourceManager.GetString("ClassificationModeNewDescription", resourceCulture);
            }
        }
        
        public static string ClassificationModeSkip
        {
            get
            {
                return ResourceManager.GetString("ClassificationModeSkip", resourceCulture);
            }
        }
        
        public static string ClassificationModeSkipDescription
        {
            get
            {
                return ResourceManager.GetString("ClassificationModeSkipDescription", resourceCulture);
            }
        }
        
        public static string ClassificationModeStored
        {
            get
            {
                return ResourceManager.GetString("ClassificationModeStored", resourceCulture);
            }
        }
        
        public static string ClassificationModeStoredDescription
        {
            get
            {
                return ResourceManager.GetString("ClassificationModeStoredDescription", resourceCulture);
            }
        }
        
        public static string ClassifyGroupName
        {
            get
            {
                return ResourceManager.GetString("ClassifyGroupName", resourceCulture);
            }
        }
        
        public static string DisplayGroupName
        {
            get
            {
                return ResourceManager.GetString("DisplayGroupName", resourceCulture);
            }
        }
        
        public static string DrawingInstructionsTitle
        {
            get
            {
                return ResourceManager.GetString("DrawingInstructionsTitle", resourceCulture);
            }
        }
        
        public static string DrawingMode_AutoDrawObjectDescription
        {
            get
            {
                return ResourceManager.GetString("DrawingMode_AutoDrawObjectDescription", resourceCulture);
            }
        }
        
        public static string DrawingMode_BackgroundPenDescription
        {
            get
            {
                return ResourceManager.GetString("DrawingMode_BackgroundPenDescription", resourceCulture);
            }
        }
        
        public static string DrawingMode_CursorDescription
        {
            get
            {
                return ResourceManager.GetString("DrawingMode_CursorDescription", resourceCulture);
            }
        }
        
        public static string DrawingMode_EraserDescription
        {
            get
            {
                return ResourceManager.GetString("DrawingMode_EraserDescription", resourceCulture);
            }
        }
        
        public static string DrawingMode_LineWidthButtonDescription
        {
            get
            {
                return ResourceManager.GetString("DrawingMode_LineWidthButtonDescription", resourceCulture);
            }
        }
        
        public static string DrawingPen_Description
        {
            get
            {
                return ResourceManager.GetString("DrawingPen_Description", resourceCulture);
            }
        }
        
        public static string DrawingPen_MediumDescription
        {
            get
            {
                return ResourceManager.GetString("DrawingPen_MediumDescription", resourceCulture);
            }
        }
        
        public static string DrawingPen_ThickDescription
        {
            get
            {
                return ResourceManager.GetString("DrawingPen_ThickDescription", resourceCulture);
            }
        }
        
        public static string DrawingPen_ThinDescription
        {
            get
            {
                return ResourceManager.GetString("DrawingPen_ThinDescription", resourceCulture);
            }
        }
        
        public static string EditGroupName
        {
            get
            {
                return ResourceManager.GetString("EditGroupName", resourceCulture);
            }
        }
        
        public static string FindingMethod_LocalThreshold_Description
        {
            get
            {
                return ResourceManager.GetString("FindingMethod_LocalThreshold_Description", resourceCulture);
            }
        }
        
        public static string FindingMethod_LocalThreshold_DisplayName
        {
            get
            {
                return ResourceManager.GetString("FindingMethod_LocalThreshold_DisplayName", resourceCulture);
            }
        }
        
        public static string FindingMethod_MachineLearning_Description
        {
            get
            {
                return ResourceManager.GetString("FindingMethod_MachineLearning_Description", resourceCulture);
            }
        }
        
        public static string FindingMethod_MachineLearning_DisplayName
        {
            get
            {
                return ResourceManager.GetString("FindingMethod_MachineLearning_DisplayName", resourceCulture);
            }
        }
        
        public static string ImagePairDisplay_MaxImageLabel
        {
            get
            {
                return ResourceManager.GetString("ImagePairDisplay_MaxImageLabel", resourceCulture);
            }
        }
        
        public static string ImagePairDisplay_MinImageLabel
        {
            get
            {
                return ResourceManager.GetString("ImagePairDisplay_MinImageLabel", resourceCulture);
            }
        }
        
        public static string MeasurementSelection_Add
        {
            get
            {
                return ResourceManager.GetString("MeasurementSelection_Add", resourceCulture);
            }
        }
        
        public static string MeasurementSelection_Done_Description
        {
            get
            {
                return ResourceManager.GetString("MeasurementSelection_Done_Description", resourceCulture);
            }
        }
        
        public static string MeasurementSelection_Done_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MeasurementSelection_Done_DisplayName", resourceCulture);
            }
        }
        
        public static string MeasurementSelection_Legend_Header
        {
            get
            {
                return ResourceManager.GetString("MeasurementSelection_Legend_Header", resourceCulture);
            }
        }
        
        public static string MeasurementSelection_Legend_MaxImage
        {
            get
            {
                return ResourceManager.GetString("MeasurementSelection_Legend_MaxImage", resourceCulture);
            }
        }
        
        public static string MeasurementSelection_Legend_MinImage
        {
            get
            {
                return ResourceManager.GetString("MeasurementSelection_Legend_MinImage", resourceCulture);
            }
        }
        
        public static string MeasurementSelection_Remove
        {
            get
            {
                return ResourceManager.GetString("MeasurementSelection_Remove", resourceCulture);
            }
        }
        
        public static string MeasurementSelection_ShowDetails_Description
        {
            get
            {
                return ResourceManager.GetString("MeasurementSelection_ShowDetails_Description", resourceCulture);
            }
        }
        
        public static string MeasurementSelection_ShowDetails_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MeasurementSelection_ShowDetails_DisplayName", resourceCulture);
            }
        }
        
        public static string MultiWell_ConfigureChartMenuItem
        {
            get
            {
                return ResourceManager.GetString("MultiWell_ConfigureChartMenuItem", resourceCulture);
            }
        }
        
        public static string MultiWell_ConfigureChartToolTip
        {
            get
            {
                return ResourceManager.GetString("MultiWell_ConfigureChartToolTip", resourceCulture);
            }
        }
        
        public static string MultiWell_HistogramLabel
        {
            get
            {
                return ResourceManager.GetString("MultiWell_HistogramLabel", resourceCulture);
            }
        }
        
        public static string MultiWell_ScatterLabel
        {
            get
            {
                return ResourceManager.GetString("MultiWell_ScatterLabel", resourceCulture);
            }
        }
        
        public static string NotAvailable
        {
            get
            {
                return ResourceManager.GetString("NotAvailable", resourceCulture);
            }
        }
        
        public static string PriorButtonName
        {
            get
            {
                return ResourceManager.GetString("PriorButtonName", resourceCulture);
            }
        }
        
        public static string RedoButtonName
        {
            get
            {
                return ResourceManager.GetString("RedoButtonName", resourceCulture);
            }
        }
        
        public static string RestartGroupName
        {
            get
            {
                return ResourceManager.GetString("RestartGroupName", resourceCulture);
            }
        }
        
        public static string ScratchButtonName
        {
            get
            {
                return ResourceManager.GetString("ScratchButtonName", resourceCulture);
            }
        }
        
        public static string SegmentationDrawing_ActiveToolTitle
        {
            get
            {
                return ResourceManager.GetString("SegmentationDrawing_ActiveToolTitle", resourceCulture);
            }
        }
        
        public static string SegmentationMethodDescription
        {
            get
            {
                return ResourceManager.GetString("SegmentationMethodDescription", resourceCulture);
            }
        }
        
        public static string SegmentationMethodDisplayName
        {
            get
            {
                return ResourceManager.GetString("SegmentationMethodDisplayName", resourceCulture);
            }
        }
        
        public static string SelectClassificationGroupName
        {
            get
            {
                return ResourceManager.GetString("SelectClassificationGroupName", resourceCulture);
            }
        }
        
        public static string SettingsName
        {
            get
            {
                return ResourceManager.GetString("SettingsName", resourceCulture);
            }
        }
        
        public static string ShadingCorrection_TransmittedLightLabel
        {
            get
            {
                return ResourceManager.GetString("ShadingCorrection_TransmittedLightLabel", resourceCulture);
            }
        }
        
        public static string TLCellCountInstructionsStep1
        {
            get
            {
                return ResourceManager.GetString("TLCellCountInstructionsStep1", resourceCulture);
            }
        }
        
        public static string TLCellCountInstructionsStep2
        {
            get
            {
                return ResourceManager.GetString("TLCellCountInstructionsStep2", resourceCulture);
            }
        }
        
        public static string TLCellCountInstructionsStep3
        {
            get
            {
                return ResourceManager.GetString("TLCellCountInstructionsStep3", resourceCulture);
            }
        }
        
        public static string TLCellCountInstructionsStep4
        {
            get
            {
                return ResourceManager.GetString("TLCellCountInstructionsStep4", resourceCulture);
            }
        }
        
        public static string TLCellCountInstructionsStep5
        {
            get
            {
                return ResourceManager.GetString("TLCellCountInstructionsStep5", resourceCulture);
            }
        }
        
        public static string TLConfluencyInstructionsStep1
        {
            get
            {
                return ResourceManager.GetString("TLConfluencyInstructionsStep1", resourceCulture);
            }
        }
        
        public static string TLConfluencyInstructionsStep2
        {
            get
            {
                return ResourceManager.GetString("TLConfluencyInstructionsStep2", resourceCulture);
            }
        }
        
        public static string TLConfluencyInstructionsStep3
        {
            get
            {
                return ResourceManager.GetString("TLConfluencyInstructionsStep3", resourceCulture);
            }
        }
        
        public static string TLConfluencyInstructionsStep4
        {
            get
            {
                return ResourceManager.GetString("TLConfluencyInstructionsStep4", resourceCulture);
            }
        }
        
        public static string UndoButtonName
        {
            get
            {
                return ResourceManager.GetString("UndoButtonName", resourceCulture);
            }
        }
        
        public static string WavelengthsHiddenText
        {
            get
            {
                return ResourceManager.GetString("WavelengthsHiddenText", resourceCulture);
            }
        }
        
        public static string WellGridDisplay_ZoomInContextMenu
        {
            get
            {
                return ResourceManager.GetString("WellGridDisplay_ZoomInContextMenu", resourceCulture);
            }
        }
        
        public static string WellGridDisplay_ZoomOutContextMenu
        {
            get
            {
                return ResourceManager.GetString("WellGridDisplay_ZoomOutContextMenu", resourceCulture);
            }
        }
    }
}
