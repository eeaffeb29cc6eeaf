/*
 * Gives each analysis module's private parameters one shared text key, so callers that set or read
 * a value on a containing transform use the same spelling instead of retyping literals. The class
 * holds only public const strings, grouped by module under short comments, with no state, no
 * methods and no required call order. Because these are const fields, the C# compiler copies each
 * value into every assembly that references it, so a changed value reaches callers only after they
 * are rebuilt. The values follow no single naming rule: many are camelCase with a module prefix,
 * while others are bare, capitalized or contain a space, so each must be matched exactly as
 * written rather than built from its identifier.
 */
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Utilities.Transforms
{
    /// <summary>
    /// A collection of string constants IDs that can be used to set/get module and UDO
    /// parameters from their containing transforms.  These string constants represent
    /// the value of the corresponding MMParamName property value for each private parameter.
    /// </summary>
    public static class TransformParameterIds
    {
        //envelope
        public const string RootAlgorithmTypeId = "RootAlgorithmType";

        //angiogenesis
        public const string AngiogenesisSegmentDetectionId = "SegmentDetection";
        /// <summary>
        /// This value contains the word Pits, which neither the identifier nor its two siblings
        /// contain. The identifier can be renamed without effect on stored parameters, but the
        /// literal is the key that has to match, so it must keep this exact text.
        /// </summary>
        public const string AngiogenesisParametersApproximateMinimumWidthId = "angiogenesisPitsMinimumWidth";
        public const string AngiogenesisParametersApproximateMaximumWidthId = "angiogenesisMaximumWidth";
        public const string AngiogenesisParametersIntensityId = "angiogenesisIntensity";

        //cell cycle
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dna")]
        public const string CellCycleDnaContentMinimumWidthId = "cellCycleDnaContentMinimumWidth";

        /// <summary>
        /// Each Dna-named identifier has its own SuppressMessage because the attribute applies only
        /// to the member it decorates. SuppressMessageAttribute is conditional on the CODE_ANALYSIS
        /// symbol, so it is kept in metadata only when that symbol is defined, and it never affects
        /// the constant's value.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dna")]
        public const string CellCycleDnaContentMaximumWidthId = "cellCycleDnaContentMaximumWidth";

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dna")]
        public const string CellCycleDnaContentIntensityId = "cellCycleDnaContentIntensity";
        /// <summary>
        /// Unlike the other cell-cycle keys, this value keeps the Id suffix inside the string
        /// itself. The text to match is therefore cellCycleBackgroundMethodId, including those last
        /// two letters.
        /// </summary>
        public const string CellCycleBackgroundMethodId = "cellCycleBackgroundMethodId";
        public const string CellCycleGrayLevelsId = "cellCycleGrayLevels";
        public const string CellCycleG0G1CutoffId = "cellCycleG0G1Cutoff";
        public const string CellCycleSG2CutoffId = "cellCycleSG2Cutoff";
        public const string CellCycleMitoticMethodId = "cellCycleMitoticMethod";
        public const string CellCycleMitoticIntensityId = "cellCycleMitoticIntensity";
        public const string CellCycleApoptoticMinimumWidthId = "cellCycleApoptoticMinimumWidth";
        public const string CellCycleApoptoticMaximumWidthId = "cellCycleApoptoticMaximumWidth";
        public const string CellCycleApoptoticIntensityId = "cellCycleApoptoticIntensity";
        public const string CellCycleApoptoticUseFeatureId = "cellCycleApoptoticUseFeature";
        public const string CellCycleApoptoticStainedAreaId = "cellCycleApoptoticStainedArea";

        //cell health
        public const string CellHealthAllNucleiMinimumWidthId = "cellCellHealthAllNucleiMinimumWidth";
        /// <summary>
        /// Most cell-health values repeat the word cell and begin with cellCellHealth, even though
        /// the identifiers begin with CellHealth. Lookups compare against the literal, so the
        /// doubled word is part of the key.
        /// </summary>
        public const string CellHealthAllNucleiMaximumWidthId = "cellCellHealthAllNucleiMaximumWidth";
        public const string CellHealthAllNucleiIntensityId = "cellCellHealthAllNucleiIntensity";
        public const string CellHealthApoptoticStainedAreaId = "cellCellHealthApoptoticStainedArea";
        public const string CellHealthApoptoticMinimumWidthId = "cellCellHealthApoptoticMinimumWidth";
        public const string CellHealthApoptoticMaximumWidthId = "cellCellHealthApoptoticMaximumWidth";
        public const string CellHealthApoptoticIntensityId = "cellCellHealthApoptoticIntensity";
        /// <summary>
        /// This is the one cell-health value that begins with cellHealth rather than
        /// cellCellHealth, so the group has no single shared prefix. Filtering these keys by a
        /// prefix would have to allow for both forms.
        /// </summary>
        public const string CellHealthDeadStainedAreaId = "cellHealthDeadStainedArea";
        public const string CellHealthDeadMinimumWidthId = "cellCellHealthDeadMinimumWidth";
        public const string CellHealthDeadMaximumWidthId = "cellCellHealthDeadMaximumWidth";
        public const string CellHealthDeadIntensityId = "cellCellHealthDeadIntensity";

        //cell scoring
        public const string CellScoringMarkerStainedAreaId = "MarkerStainedArea";
        /// <summary>
        /// The marker stained-area key above is the bare MarkerStainedArea, while these
        /// cell-scoring keys carry the cellScoring prefix. A module's keys can therefore mix
        /// prefixed and unprefixed text.
        /// </summary>
        public const string CellScoringNucleiMinimumWidthId = "cellScoringNucleiMinimumWidth";
        public const string CellScoringNucleiMaximumWidthId = "cellScoringNucleiMaximumWidth";
        public const string CellScoringNucleiIntensityId = "cellScoringNucleiIntensity";
        public const string CellScoringMarkerMinimumWidthId = "cellScoringMarkerMinimumWidth";
        public const string CellScoringMarkerMaximumWidthId = "cellScoringMarkerMaximumWidth";
        public const string CellScoringMarkerIntensityId = "cellScoringMarkerIntensity";

        //count nuclei
        public const string CountNucleiParametersIntensityId = "MinNucleusIntensity";
        /// <summary>
        /// The count-nuclei values have no module prefix and use the abbreviations Approx, Min and
        /// Max, while the identifiers spell out Approximate, Minimum and Maximum. Callers must use
        /// the short literal forms.
        /// </summary>
        public const string CountNucleiParametersApproximateMinimumWidthId = "ApproxMinWidth";
        public const string CountNucleiParametersApproximateMaximumWidthId = "ApproxMaxWidth";

        //granularity
        public const string GranularityGranulesMinimumWidthId = "granularityGranulesMinimumWidth";
        public const string GranularityGranulesMaximumWidthId = "granularityGranulesMaximumWidth";
        public const string GranularityGranulesIntensityId = "granularityGranulesIntensity";
        public const string GranularityNuclearMinimumWidthId = "granularityNuclearMinimumWidth";
        public const string GranularityNuclearMaximumWidthId = "granularityNuclearMaximumWidth";
        public const string GranularityNuclearIntensityId = "granularityNuclearIntensity";

        //live-dead
        public const string LiveDeadChannel1StainedAreaId = "liveDeadChannel1StainedArea";
        /// <summary>
        /// Channel 1 and channel 2 use the same six suffixes and differ only in the digit. For
        /// example, liveDeadChannel1SplitObjects pairs with liveDeadChannel2SplitObjects, so code
        /// handling a channel picks the constant whose name carries the matching digit.
        /// </summary>
        public const string LiveDeadChannel1StainedCellTypeId = "liveDeadChannel1StainedCellType";
        public const string LiveDeadChannel1MinimumWidthId = "liveDeadChannel1MinimumWidth";
        public const string LiveDeadChannel1MaximumWidthId = "liveDeadChannel1MaximumWidth";
        public const string LiveDeadChannel1IntensityId = "liveDeadChannel1Intensity";
        public const string LiveDeadChannel1SplitObjectsId = "liveDeadChannel1SplitObjects";
        public const string LiveDeadChannel2StainedAreaId = "liveDeadChannel2StainedArea";
        public const string LiveDeadChannel2StainedCellTypeId = "liveDeadChannel2StainedCellType";
        public const string LiveDeadChannel2MinimumWidthId = "liveDeadChannel2MinimumWidth";
        public const string LiveDeadChannel2MaximumWidthId = "liveDeadChannel2MaximumWidth";
        public const string LiveDeadChannel2IntensityId = "liveDeadChannel2Intensity";
        public const string LiveDeadChannel2SplitObjectsId = "liveDeadChannel2SplitObjects";

        //micronuclei
        public const string MicronucleiNucleiMinimumWidthId = "micronucleiNucleiMinimumWidth";
        public const string MicronucleiNucleiMaximumWidthId = "micronucleiNucleiMaximumWidth";                        
        public const string MicronucleiNucleiIntensityId = "micronucleiNucleiIntensity";
        public const string MicronucleiNucleiMaximumPolynucleatedDistanceId = "micronucleiNucleiMaximumPolynucleatedDistance";
        public const string MicronucleiNucleiMitoticMinimumIntensityId = "micronucleiNucleiMitoticMinimumIntensity";
        public const string MicronucleiNucleiMitoticMinimumCoverageId = "micronucleiNucleiMitoticMinimumCoverage";
        public const string MicronucleiMicronucleiMinimumWidthId = "micronucleiMicronucleiMinimumWidth";
        public const string MicronucleiMicronucleiMaximumWidthId = "micronucleiMicronucleiMaximumWidth";  
        public const string MicronucleiMicronucleiIntensityId = "micronucleiMicronucleiIntensity";
        public const string MicronucleiMicronucleiMinimumDistanceId = "micronucleiMicronucleiMinimumDistance";
        public const string MicronucleiMicronucleiMaximumDistanceId = "micronucleiMicronucleiMaximumDistance";
        public const string MicronucleiExcludeBorderNucleiId = "micronucleiExcludeBorderNuclei";
        public const string MicronucleiApoptoticUseFeatureId = "micronucleiApoptoticUseFeature";
        public const string MicronucleiApoptoticMinimumIntensityId = "micronucleiApoptoticMinimumIntensity";
        /// <summary>
        /// The identifier says MinimumCoverage, but the value ends in CoverageIntensity. The
        /// Necrotic, ProbeA and ProbeB coverage keys below follow the same pattern, so these four
        /// literals cannot be produced from their identifiers.
        /// </summary>
        public const string MicronucleiApoptoticMinimumCoverageId = "micronucleiApoptoticCoverageIntensity";
        public const string MicronucleiNecroticUseFeatureId = "micronucleiNecroticUseFeature";
        public const string MicronucleiNecroticMinimumIntensityId = "micronucleiNecroticMinimumIntensity";
        public const string MicronucleiNecroticMinimumCoverageId = "micronucleiNecroticCoverageIntensity";
        /// <summary>
        /// The ProbeA and ProbeB sets repeat the UseFeature, MinimumIntensity and coverage trio of
        /// the Apoptotic and Necrotic sets above, with only the category word changed in each
        /// value.
        /// </summary>
        public const string MicronucleiProbeAUseFeatureId = "micronucleiProbeAUseFeature";
        public const string MicronucleiProbeAMinimumIntensityId = "micronucleiProbeAMinimumIntensity";
        public const string MicronucleiProbeAMinimumCoverageId = "micronucleiProbeACoverageIntensity";
        public const string MicronucleiProbeBUseFeatureId = "micronucleiProbeBUseFeature";
        public const string MicronucleiProbeBMinimumIntensityId = "micronucleiProbeBMinimumIntensity";
        public const string MicronucleiProbeBMinimumCoverageId = "micronucleiProbeBCoverageIntensity";

        //mitotic index
        public const string MitoticIndexAllNucleiMinimumWidthId = "mitoticIndexAllNucleiMinimumWidth";
        public const string MitoticIndexAllNucleiMaximumWidthId = "mitoticIndexAllNucleiMaximumWidth";
        public const string MitoticIndexAllNucleiIntensityId = "mitoticIndexAllNucleiIntensity";
        /// <summary>
        /// This key has no AllNuclei segment and is separate from the all-nuclei intensity key
        /// above. The two values differ only by that segment, so choosing the wrong constant still
        /// yields a well-formed key.
        /// </summary>
        public const string MitoticIndexIntensityId = "mitoticIndexIntensity";

        //monopole-bipole
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dna")]
        public const string MonopoleDnaStructuresMinimumWidthId = "monopoleDnaStructuresMinimumWidth";

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dna")]
        public const string MonopoleDnaStructuresMaximumWidthId = "monopoleDnaStructuresMaximumWidth";

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dna")]
        public const string MonopoleDnaStructuresIntensityId = "monopoleDnaStructuresIntensity";
        /// <summary>
        /// The bipole and monopole cutoff keys carry no Dna word and so need no spelling
        /// suppression, unlike the three structure keys above them.
        /// </summary>
        public const string MonopoleBipoleCutoffId = "monopoleBipoleCutoff";
        public const string MonopoleMonopoleCutoffId = "monopoleMonopoleCutoff";

        //neurite outgrowth
        public const string NeuriteOutgrowthIlluminationId = "neuriteOutgrowthIllumination";
        /// <summary>
        /// Outgrowth cell bodies have keys for maximum width, intensity and minimum area but none
        /// for minimum width. The neurite-tracing cell bodies below have both widths and a
        /// roundness key instead of an area key.
        /// </summary>
        public const string NeuriteOutgrowthCellBodiesMaximumWidthId = "neuriteOutgrowthCellBodiesMaximumWidth";
        public const string NeuriteOutgrowthCellBodiesIntensityId = "neuriteOutgrowthCellBodiesIntensity";
        public const string NeuriteOutgrowthCellBodiesMinimumAreaId = "neuriteOutgrowthCellBodiesMinimumArea";
        public const string NeuriteOutgrowthNuclearStainUseFeatureId = "neuriteOutgrowthNuclearStainUseFeature";
        public const string NeuriteOutgrowthNuclearStainMinimumWidthId = "neuriteOutgrowthNuclearStainMinimumWidth";
        public const string NeuriteOutgrowthNuclearStainMaximumWidthId = "neuriteOutgrowthNuclearStainMaximumWidth";
        public const string NeuriteOutgrowthNuclearStainIntensityId = "neuriteOutgrowthNuclearStainIntensity";
        public const string NeuriteOutgrowthOutgrowthsMaximumWidthId = "neuriteOutgrowthOutgrowthsMaximumWidth";
        public const string NeuriteOutgrowthOutgrowthsIntensityId = "neuriteOutgrowthOutgrowthsIntensity";
        public const string NeuriteOutgrowthOutgrowthsMinimumCellGrowthId = "neuriteOutgrowthOutgrowthsMinimumCellGrowth";

        //neurite tracing
        public const string NeuriteTracingIlluminationId = "neuriteTracingIllumination";
        /// <summary>
        /// The value drops the Option word from the identifier and is simply
        /// neuriteTracingAlgorithm.
        /// </summary>
        public const string NeuriteTracingAlgorithmOptionId = "neuriteTracingAlgorithm";
        public const string NeuriteTracingCellBodiesMaximumWidthId = "neuriteTracingCellBodiesMaximumWidth";
        public const string NeuriteTracingCellBodiesMinimumWidthId = "neuriteTracingCellBodiesMinimumWidth";
        public const string NeuriteTracingCellBodiesIntensityId = "neuriteTracingCellBodiesIntensity";
        public const string NeuriteTracingCellBodiesRoundnessId = "neuriteTracingCellBodiesRoundness";
        public const string NeuriteTracingNuclearStainUseFeatureId = "neuriteTracingNuclearStainUseFeature";
        public const string NeuriteTracingNuclearStainMinimumWidthId = "neuriteTracingNuclearStainMinimumWidth";
        public const string NeuriteTracingNuclearStainMaximumWidthId = "neuriteTracingNuclearStainMaximumWidth";
        public const string NeuriteTracingNuclearStainIntensityId = "neuriteTracingNuclearStainIntensity";
        public const string NeuriteTracingOutgrowthsMaximumWidthId = "neuriteTracingOutgrowthsMaximumWidth";
        public const string NeuriteTracingOutgrowthsMinimumWidthId = "neuriteTracingOutgrowthsMinimumWidth";
        public const string NeuriteTracingOutgrowthsIntensityId = "neuriteTracingOutgrowthsIntensity";
        public const string NeuriteTracingOutgrowthDetectionSensitivityId = "neuriteTracingOutgrowthDetectionSensitivity";
        /// <summary>
        /// This identifier has no Id suffix, and its value uses RemoveOrphanOutgrowth rather than
        /// the identifier's wording. The literal is the key to match.
        /// </summary>
        public const string NeuriteTracingRemoveOutgrowthNotConnectedCellBody = "neuriteTracingRemoveOrphanOutgrowth";
        public const string NeuriteTracingForceConnectProcessToCellBodyId = "neuriteTracingForceConnectProcessToCellBody";
        public const string NeuriteTracingConnectProcessUseDefaultId = "neuriteTracingConnectProcessUseDefault";
        /// <summary>
        /// The identifier says MaximumSpanGap, but the value ends in MaximumGap. The fiber-tracing
        /// key below follows the same pattern.
        /// </summary>
        public const string NeuriteTracingMaximumSpanGapId = "neuriteTracingMaximumGap";

        /// <summary>
        /// Each Sholl-named identifier carries its own suppression, because the attribute covers
        /// only the constant directly beneath it.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sholl")]
        public const string NeuriteTracingShollAnalysisUseId = "neuriteTracingShollAnalysisUseFeature";

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sholl")]
        public const string NeuriteTracingShollRadiusIncrementId = "neuriteTracingShollRadiusIncrement";

        /// <summary>
        /// This identifier also has no Id suffix, and its value reverses the wording to
        /// ShollRingNumber.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sholl")]
        public const string NeuriteTracingShollNumberOfRings = "neuriteTracingShollRingNumber";
        public const string NeuriteTracingSpineFeatureUseId = "neuriteTracingSpineUseFeature";
        /// <summary>
        /// The spine keys use the abbreviations Min and Max in both the identifier and the value,
        /// unlike the MinimumWidth and MaximumWidth form that other groups use in their values.
        /// </summary>
        public const string NeuriteTracingSpineMinWidthId = "neuriteTracingSpineMinWidth";
        public const string NeuriteTracingSpineMaxWidthId = "neuriteTracingSpineMaxWidth";
        public const string NeuriteTracingSpineIntensityId = "neuriteTracingSpineIntensity";
        public const string NeuriteTracingSpineRoundnessId = "neuriteTracingSpineRoundness";
        /// <summary>
        /// This identifier has no Id suffix and abbreviates Max, while its value spells out
        /// MaximumDistanceFromDendrite.
        /// </summary>
        public const string NeuriteTracingSpineMaxDistanceFromDendrite = "neuriteTracingSpineMaximumDistanceFromDendrite";

        //fiber tracing
        public const string FiberTracingIlluminationId = "fiberTracingIllumination";
        /// <summary>
        /// This value starts with a capital letter and has no camelCase module prefix, unlike the
        /// neurite-tracing algorithm key above. Its text is FiberTracingAlgorithm exactly as
        /// written.
        /// </summary>
        public const string FiberTracingAlgorithmId = "FiberTracingAlgorithm";
        /// <summary>
        /// The width and intensity values leave out the second Fiber word in the identifiers. For
        /// example, FiberTracingFiberMaximumWidthId maps to fiberTracingMaximumWidth.
        /// </summary>
        public const string FiberTracingFiberMaximumWidthId = "fiberTracingMaximumWidth";
        public const string FiberTracingFiberMinimumWidthId = "fiberTracingMinimumWidth";
        public const string FiberTracingFiberIntensityId = "fiberTracingIntensity";
        public const string FiberTracingMinimumFiberLengthId = "fiberTracingMinimumLength";
        public const string FiberTracingFiberDetectionSensitivityId = "fiberTracingDetectionSensitivity";
        public const string FiberTracingIntersectionId = "fiberTracingIntersection";
        /// <summary>
        /// The value shortens Bending to Bend.
        /// </summary>
        public const string FiberTracingMaximumBendingId = "fiberTracingMaximumBend";
        public const string FiberTracingForceConnectFibersId = "fiberTracingForceConnectFibers";
        /// <summary>
        /// The identifier speaks of specifying a fiber connection, but the value is
        /// fiberTracingConnectProcessUseDefault. It follows the neurite-tracing
        /// ConnectProcessUseDefault key with the fiber prefix substituted.
        /// </summary>
        public const string FiberTracingSpecifyFiberConnectionId = "fiberTracingConnectProcessUseDefault";
        public const string FiberTracingMaximumSpanGapId = "fiberTracingMaximumGap";

        //transfluor
        public const string TransfluorPitsUseFeatureId = "transfluorPitsUseFeature";
        public const string TransfluorPitsMinimumWidthId = "transfluorPitsMinimumWidth";
        public const string TransfluorPitsMaximumWidthId = "transfluorPitsMaximumWidth";
        public const string TransfluorPitsIntensityId = "transfluorPitsIntensity";
        public const string TransfluorVesiclesUseFeatureId = "transfluorVesiclesUseFeature";
        public const string TransfluorVesiclesMinimumWidthId = "transfluorVesiclesMinimumWidth";
        public const string TransfluorVesiclesMaximumWidthId = "transfluorVesiclesMaximumWidth";
        public const string TransfluorVesiclesIntensityId = "transfluorVesiclesIntensity";
        public const string TransfluorNuclearMinimumWidthId = "transfluorNuclearMinimumWidth";
        public const string TransfluorNuclearMaximumWidthId = "transfluorNuclearMaximumWidth";        
        public const string TransfluorNuclearIntensityId = "transfluorNuclearIntensity";

        //translocation
        public const string TranslocationCompartmentsMaximumWidthId = "translocationCompartmentsMaximumWidth";
        public const string TranslocationCompartmentsIntensityId = "translocationCompartmentsIntensity";
        /// <summary>
        /// This identifier and its value use the singular Compartment, while the surrounding
        /// translocation keys use Compartments.
        /// </summary>
        public const string TranslocationCompartmentMaximumIntensityId = "translocationCompartmentMaximumIntensity";
        public const string TranslocationCompartmentsMinimumAreaId = "translocationCompartmentsMinimumArea";
        public const string TranslocationCompartmentsMaximumAreaId = "translocationCompartmentsMaximumArea";
        public const string TranslocationCompartmentsAutoSeparateId = "translocationCompartmentsAutoSeparate";
        public const string TranslocationRegionsInnerDistanceId = "translocationRegionsInnerDistance";
        public const string TranslocationRegionsOuterDistanceId = "translocationRegionsOuterDistance";
        public const string TranslocationRegionsOuterWidthId = "translocationRegionsOuterWidth";
        public const string TranslocationProbeBackgroundMethodId = "translocationProbeBackgroundMethod";
        public const string TranslocationProbeBackgroundIntensityId = "translocationProbeBackgroundIntensity";
        public const string TranslocationProbeClassifyMethodId = "translocationProbeClassifyMethod";
        public const string TranslocationProbeClassifyRelationId = "translocationProbeClassifyRelation";
        public const string TranslocationProbeClassifyConstantId = "translocationProbeClassifyConstant";

        //count cells
        public const string CountCellIntensityId = "Intensity";
        /// <summary>
        /// The count-cells values are bare, contain a space and carry no module prefix: Min Width,
        /// Max Width, and Intensity above. The space is part of the key and must be kept. The
        /// intensity identifier says CountCell while these two say CountCells.
        /// </summary>
        public const string CountCellsMinimumWidthId = "Min Width";
        public const string CountCellsMaximumWidthId = "Max Width";
    }//TransformParameterIds

}//BelleRo.Utilities.Transforms
