/*
 * Checks the imaging reader's transforms once they are composed into the static transform catalog
 * shared with the core tests, and the factory that turns segmentation training parameters into
 * setting suites. The runner is first initialized over an empty transforms folder, then the five
 * named transform types are composed into the catalog through a type catalog. The runner is shut
 * down in a finally block.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using BelleRo.ImageAnalysis.Core;
using Pellalin.Transforms;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The imaging plate reader's transforms as the program joins them: their assembly's MEF
    /// exports composed into the one static transform catalog, so these tests share the core
    /// tests' collection. Nothing here runs a segmentation.
    /// </summary>
    [Collection("ImageAnalysisCoreTests")]
    public class PellalinTransformsTests
    {
        /// <summary>
        /// The exported transform types. Other types of the assembly carry WPF colours, which do
        /// not load under Mono, so the catalog is given these types rather than the whole assembly.
        /// </summary>
        private static readonly string[] s_exportedTypeNames =
        {
            "Pellalin.Transforms.PellalinCountCells", "Pellalin.Transforms.SegmentationTransform", "Pellalin.Transforms.SimpleSegmentationTransform",
            "Pellalin.Transforms.TLCountCellsTransform", "Pellalin.Transforms.TLConfluenceTransform"
        };

        [Fact]
        public void TheCatalogHoldsEachTransformUnderItsId()
        {
            // The runner is initialized over an empty transforms folder before the catalog is
            // filled with this assembly's types.
            ImageAnalysisRunner.Initialize(ImageAnalysisCoreTests._EmptyTransformsFolder(), null);
            try
            {
                var assembly = typeof(UniqueMiniMaxTransformIds).Assembly;
                // Each name is resolved through the assembly's GetType, and the resulting types
                // form a MEF TypeCatalog, so only these five types are composed.
                TransformCatalog.Catalog.Initialize(new CompositionContainer(new TypeCatalog(s_exportedTypeNames.Select(assembly.GetType))), null);

                // Both sides are sorted ordinally, so the comparison does not depend on the order
                // the catalog holds its transforms in.
                var ids = TransformCatalog.Catalog.Transforms.Select(t => t.UniqueId).OrderBy(id => id, StringComparer.Ordinal).ToArray();
                Assert.Equal(
                    new[] { UniqueMiniMaxTransformIds.TLConfluency, UniqueMiniMaxTransformIds.TLCountCells, UniqueMiniMaxTransformIds.PellalinCountCells,
                            UniqueMiniMaxTransformIds.PellalinSegmentationTransform, UniqueMiniMaxTransformIds.SimpleSegmentation }
                        .OrderBy(id => id, StringComparer.Ordinal).ToArray(),
                    ids);

                var simple = TransformCatalog.Catalog.GetTransformByUniqueId(UniqueMiniMaxTransformIds.SimpleSegmentation);
                // The default parameter list's inputs are cast to the simple segmentation's own
                // parameter type so that its thresholds can be read.
                var inputs = (SimpleSegmentationTransformParameters)simple.CreateDefaultParameterList().InputParameters;
                Assert.Equal(0, inputs.LowThreshold.GetValue());
                Assert.Equal(200, inputs.HighThreshold.GetValue());
                Assert.True(inputs.Inclusive.GetValue());
            }
            finally
            {
                // Shutdown runs even when an assertion fails, because the catalog is static and
                // shared across the collection.
                ImageAnalysisRunner.Shutdown();
            }
        }

        [Fact]
        public void TrainingSettingsFollowTheTrainingParametersType()
        {
            // Cell counting maps to the cell count setting type, and confluence maps to the basic
            // one.
            Assert.Equal(SegmentationSettingType.CellCount, SegmentationTrainingSettingFactory.GetSettingTypeFromTransformId(UniqueMiniMaxTransformIds.TLCountCells));
            Assert.Equal(SegmentationSettingType.Basic, SegmentationTrainingSettingFactory.GetSettingTypeFromTransformId(UniqueMiniMaxTransformIds.TLConfluency));
            // A null parameter object gives no setting at all.
            Assert.Null(SegmentationTrainingSettingFactory.Create(null, true));

            // Plain training parameters give a basic setting whose parameters keep the model, grow
            // distance and wavelength as given.
            var basic = SegmentationTrainingSettingFactory.Create(new SegmentationTrainingParameters("model", 3, 460.0), false);
            var basicParameters = basic.GetSegmentationParameters();
            Assert.IsNotType<TLCountCellsSegmentationTrainingParameters>(basicParameters);
            Assert.Equal("model", basicParameters.SegmentationModel);
            Assert.Equal(3, basicParameters.ObjectGrowDistance);
            Assert.Equal(460.0, basicParameters.SegmentationWavelength);
            Assert.True(basicParameters.IsConfigurationValid);

            // The cell count parameters come back as their own type, with a default seed area of
            // -1.
            var cellCount = SegmentationTrainingSettingFactory.Create(new TLCountCellsSegmentationTrainingParameters(), true);
            var cellParameters = Assert.IsType<TLCountCellsSegmentationTrainingParameters>(cellCount.GetSegmentationParameters());
            Assert.Equal(-1, cellParameters.CellSeedAreaInPixels);
            // Without a trained model the configuration cannot be used.
            Assert.False(cellParameters.IsConfigurationValid);
        }

        [Fact]
        public void UnknownSettingTypesAreRefused()
        {
            Assert.IsType<SegmentationTrainingSettingSuite>(SegmentationTrainingSettingFactory.CreateDefaultSetting(SegmentationSettingType.Basic));
            // An enum value with no setting defined for it, here 99, is refused with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => SegmentationTrainingSettingFactory.CreateDefaultSetting((SegmentationSettingType)99));
        }
    }
}
