/*
 * Collects the string identifiers of the transforms as public constants, grouped by prefix into
 * basic transforms, application modules, advanced processing and image arithmetic. Because they
 * are const, the C# compiler copies each value into every assembly that uses it, so changing a
 * value means rebuilding those assemblies as well. The text itself is the key: case, dots and
 * spaces all count, and the constant names do not always match their values.
 */
namespace BelleRo.ImageAnalysis.Core
{
    public static class UniqueTransformIds
    {
        // Basic transforms
        public const string CustomTransformBaseId = "Transform.CustomTransform";

        /// <summary>
        /// The value contains a space between Auto and Find, and a caller writing the id by hand
        /// must keep it.
        /// </summary>
        public const string AutoFind = "Transform.Auto Find";

        public const string MeasureMaskId = "Transform.MeasureMask";
        /// <summary>
        /// These two values carry no dotted prefix and contain spaces, unlike the ids around them.
        /// </summary>
        public const string MeasureRegions = "Measure Regions";
        public const string MeasureUsingThreshold = "Measure Using Threshold";
        public const string SimpleThreshold = "Transform.SimpleThreshold";
        public const string AutoThreshold = "Transform.AutoThreshold";
        public const string FilterMask = "Transform.FilterMask";
        public const string MaskToImageId = "Transform.MaskToImage";
        public const string SelectImageId = "Transform.SelectImage";
        
        /// <summary>
        /// CountNucleiId has no prefix and spells the name with a space, while its objects
        /// counterpart on the next line uses the ApplicationModuleObjects prefix and no space.
        /// </summary>
        public const string CountNucleiId = "Count Nuclei";
        public const string CountNucleiObjectsId = "ApplicationModuleObjects.CountNuclei";
        /// <summary>
        /// From here through TranslocationEnhanced each module comes as a pair: the Id uses the
        /// ApplicationModule prefix and the ObjectsId the ApplicationModuleObjects prefix with the
        /// same suffix, for example ApplicationModule.CellCycle and
        /// ApplicationModuleObjects.CellCycle.
        /// </summary>
        public const string AngiogenesisId = "ApplicationModule.Angiogenesis";
        public const string AngiogenesisObjectsId = "ApplicationModuleObjects.Angiogenesis";
        public const string CellCycleId = "ApplicationModule.CellCycle";
        public const string CellCycleObjectsId = "ApplicationModuleObjects.CellCycle";
        public const string CellHealthId = "ApplicationModule.CellHealth";
        public const string CellHealthObjectsId = "ApplicationModuleObjects.CellHealth";
        public const string CellScoringId = "ApplicationModule.CellScoring";
        public const string CellScoringObjectsId = "ApplicationModuleObjects.CellScoring";
        public const string GranularityId = "ApplicationModule.Granularity";
        public const string GranularityObjectsId = "ApplicationModuleObjects.Granularity";
        public const string LiveDeadId = "ApplicationModule.LiveDead";
        public const string LiveDeadObjectsId = "ApplicationModuleObjects.LiveDead";
        public const string MicronucleiId = "ApplicationModule.Micronuclei";
        public const string MicronucleiObjectsId = "ApplicationModuleObjects.Micronuclei";
        public const string MitoticIndexId = "ApplicationModule.MitoticIndex";
        public const string MitoticIndexObjectsId = "ApplicationModuleObjects.MitoticIndex";
        public const string MonopoleId = "ApplicationModule.Monopole";
        public const string MonopoleObjectsId = "ApplicationModuleObjects.Monopole";
        public const string NeuriteOutgrowthId = "ApplicationModule.NeuriteOutgrowth";
        public const string NeuriteOutgrowthObjectsId = "ApplicationModuleObjects.NeuriteOutgrowth";
        public const string TransfluorId = "ApplicationModule.Transfluor";
        public const string TransfluorObjectsId = "ApplicationModuleObjects.Transfluor";
        public const string TranslocationId = "ApplicationModule.Translocation";
        public const string TranslocationObjectsId = "ApplicationModuleObjects.Translocation";
        /// <summary>
        /// This value starts with the text of ApplicationModule.Translocation, so a prefix match on
        /// that id would also match this one, and only an exact comparison separates them.
        /// </summary>
        public const string TranslocationEnhancedId = "ApplicationModule.TranslocationEnhanced";
        public const string TranslocationEnhancedObjectsId = "ApplicationModuleObjects.TranslocationEnhanced";
        /// <summary>
        /// The two tracing modules have no ObjectsId counterpart in this class.
        /// </summary>
        public const string NeuriteTracingId = "ApplicationModule.NeuriteTracing";
        public const string FiberTracingId = "ApplicationModule.FiberTracing";

        // Advanced processing transforms
        public const string BorderObjectsId = "AdvancedProcessing.BorderObjects";
        /// <summary>
        /// Ids in this group take the AdvancedProcessing prefix plus the constant name minus its Id
        /// suffix, so BottomHatId is AdvancedProcessing.BottomHat.
        /// </summary>
        public const string BottomHatId = "AdvancedProcessing.BottomHat";
        public const string CenterFilterId = "AdvancedProcessing.CenterFilter";
        /// <summary>
        /// CloseOpen and OpenClose are separate ids, as are Close and Open, so the order of the
        /// words matters.
        /// </summary>
        public const string CloseOpenId = "AdvancedProcessing.CloseOpen";
        public const string CloseId = "AdvancedProcessing.Close";
        public const string DilateId = "AdvancedProcessing.Dilate";
        public const string DistanceId = "AdvancedProcessing.Distance";
        public const string ErodeId = "AdvancedProcessing.Erode";
        public const string GradientId = "AdvancedProcessing.Gradient";
        public const string HBasinId = "AdvancedProcessing.HBasin";
        public const string HDomeId = "AdvancedProcessing.HDome";
        public const string HolesId = "AdvancedProcessing.Holes";
        public const string InvertId = "AdvancedProcessing.Invert";
        public const string OpenCloseId = "AdvancedProcessing.OpenClose";
        public const string OpenId = "AdvancedProcessing.Open";
        public const string RegionalMaxId = "AdvancedProcessing.RegionalMax";
        public const string RegionalMinId = "AdvancedProcessing.RegionalMin";
        public const string TopHatId = "AdvancedProcessing.TopHat";

        /// <summary>
        /// The three colour-separation ids differ only in their last three letters: Rgb, Hsl and
        /// Lab.
        /// </summary>
        public const string ColorSeparateRgbId = "AdvancedProcessing.ColorSeparateRgb";
        public const string ColorSeparateHslId = "AdvancedProcessing.ColorSeparateHsl";
        public const string ColorSeparateLabId = "AdvancedProcessing.ColorSeparateLab";
        /// <summary>
        /// GrowObjectsWithoutTouching begins with the text of GrowObjects, so only an exact
        /// comparison tells them apart.
        /// </summary>
        public const string GrowObjectsWithoutTouchingId = "AdvancedProcessing.GrowObjectsWithoutTouching";
        public const string GrowObjectsId = "AdvancedProcessing.GrowObjects";
        public const string ShrinkObjectsId = "AdvancedProcessing.ShrinkObjects";
        public const string KeepMarkedObjectsId = "AdvancedProcessing.KeepMarkedObjects";
        public const string RemoveMarkedObjectsId = "AdvancedProcessing.RemoveMarkedObjects";
        public const string RemoveBorderObjectsId = "AdvancedProcessing.RemoveBorderObjects";
        public const string FillObjectHolesId = "AdvancedProcessing.FillObjectHoles";
        public const string ObjectsLogicalProcessingId = "AdvancedProcessing.ObjectsLogicalProcessing";
        public const string ObjectsInvertId = "AdvancedProcessing.ObjectsInvert";
        public const string FindBlobsId = "AdvancedProcessing.FindBlobs";
        public const string AutoFindBlobsId = "AdvancedProcessing.AutoFindBlobs";
        public const string FindRoundObjectsId = "AdvancedProcessing.FindRoundObjects";
        public const string AdaptiveThresholdId = "AdvancedProcessing.AdaptiveThreshold";
        /// <summary>
        /// Unlike its neighbours, this value keeps the Id suffix: it is
        /// AdvancedProcessing.WatershedId, and that full text is what must be matched.
        /// </summary>
        public const string WatershedId = "AdvancedProcessing.WatershedId";

        public const string FindFibersId = "AdvancedProcessing.FindFibers";

        public const string GraphCutBinarizationId = "AdvancedProcessing.GraphCutBinarization";

        /// <summary>
        /// The suppression covers only this constant, whose name keeps the mixed-case LoG spelling
        /// that the CA1709 casing rule would flag.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
        public const string LoGFilterId = "AdvancedProcessing.LoGFilter";
        public const string AverageFilterId = "AdvancedProcessing.AverageFilter";
        public const string GaussianFilterId = "AdvancedProcessing.GaussianFilter";

        // Image Arithmetic transforms
        public const string AddImagesId = "ImageArithmetic.Add";
        /// <summary>
        /// Image arithmetic ids use the ImageArithmetic prefix, and the two-image ones drop Images
        /// from the value, so AddImagesId is ImageArithmetic.Add while AddConstantId keeps
        /// Constant.
        /// </summary>
        public const string AddConstantId = "ImageArithmetic.AddConstant";
        public const string SubtractImagesId = "ImageArithmetic.Subtract";
        public const string MultiplyImagesId = "ImageArithmetic.Multiply";
        public const string MultiplyConstantId = "ImageArithmetic.MultiplyConstant";
        public const string DivideImagesId = "ImageArithmetic.Divide";
        public const string MinimumImagesId = "ImageArithmetic.Minimum";
        public const string MaximumImagesId = "ImageArithmetic.Maximum";
    }
}
