using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Xml.Linq;
using BelleRo.ImageAnalysis.Core;
using BelleRo.ImageAnalysis.Transforms;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The transforms run as the programs join them: their assembly's MEF exports composed into
    /// the one static transform catalog, so these tests share the core tests' collection.
    /// </summary>
    [Collection(nameof(ImageAnalysisCoreTests))]
    public class ImageAnalysisTransformsTests : IDisposable
    {
        public ImageAnalysisTransformsTests()
        {
            ImageAnalysisRunner.Initialize(ImageAnalysisCoreTests._EmptyTransformsFolder(), null);
            TransformCatalog.Catalog.Initialize(new CompositionContainer(new AssemblyCatalog(typeof(SimpleThresholdTransform).Assembly)), null);
        }

        public void Dispose()
        {
            ImageAnalysisRunner.Shutdown();
        }

        /// <summary>
        /// The settings as the programs store them: the parameter item of the exported list.
        /// </summary>
        private static string _Configuration(TransformParameters parameters)
        {
            return ParameterSerialization.ExportParameterToStream(parameters).Element("TypeParameter").Element("parameterItem").ToString();
        }

        // The masks (PlaneSegmentation) carry WPF colours, which do not load under Mono, so the
        // transforms are tested up to the point where they would build a mask; the automatic
        // threshold beneath one is tested in ImageArithmeticTests.

        [Fact]
        public void TheCatalogHoldsTheExportedTransformsAndLeavesOutTheUnlicensedAutoFind()
        {
            var ids = TransformCatalog.Catalog.Transforms.Select(t => t.UniqueId).OrderBy(id => id, StringComparer.Ordinal).ToArray();
            Assert.Equal(
                new[] { "Measure Regions", "Measure Using Threshold", "Transform.AutoThreshold", "Transform.FilterMask",
                        "Transform.MaskToImage", "Transform.MeasureMask", "Transform.SelectImage", "Transform.SimpleThreshold" },
                ids);

            // Auto Find needs the "Measurements" licence feature, which no key grants here.
            Assert.False(new AutoFindTransform().IsLicensed);
        }

        [Fact]
        public void SimpleThresholdSettingsComeBackFromTheirConfiguration()
        {
            var transform = TransformCatalog.Catalog.GetTransformByUniqueId("Transform.SimpleThreshold");
            var parameters = transform.CreateDefaultParameterList();
            var inputs = (SimpleThresholdParameters)parameters.InputParameters;
            inputs.LowThreshold.SetValue(20);
            inputs.HighThreshold.SetValue(40);
            inputs.Inclusive.SetValue(false);
            parameters.InputImageNames[0].SetValue("DAPI");

            var configuration = _Configuration(parameters);
            Assert.Same(transform, ImageAnalysisRunner.GetTransformFromConfiguration(configuration));
            var restored = ImageAnalysisRunner.CreateParametersForTransform(transform, configuration);
            var restoredInputs = (SimpleThresholdParameters)restored.InputParameters;
            Assert.Equal(20, restoredInputs.LowThreshold.GetValue());
            Assert.Equal(40, restoredInputs.HighThreshold.GetValue());
            Assert.False(restoredInputs.Inclusive.GetValue());
            Assert.Equal("DAPI", restored.InputImageNames[0].GetValue());
        }

        [Fact]
        public void FilterMaskSettingsKeepTheirFiltersThroughTheConfiguration()
        {
            var transform = TransformCatalog.Catalog.GetTransformByUniqueId("Transform.FilterMask");
            var parameters = transform.CreateDefaultParameterList();
            var inputs = (FilterMaskInputParameters)parameters.InputParameters;
            Assert.Equal(MorphometryCalculations.ColumnNames, inputs.ColumnNames);
            Assert.All(inputs.ColumnInfo, column => Assert.Equal(ColumnSource.Measurement, column.Source));

            inputs.Filters.Add(new MinFilter<double>("ObjectArea", ColumnSource.Measurement, 5.0, true));
            inputs.Filters.Add(new NullDataFilter("Perimeter", ColumnSource.Measurement, false));

            var restored = (FilterMaskInputParameters)ImageAnalysisRunner.CreateParametersForTransform(transform, _Configuration(parameters)).InputParameters;
            var filters = restored.Filters.OfType<SimpleFilter>().ToList();
            Assert.Equal(new[] { ConfigureFilterType.RangeFilter, ConfigureFilterType.MinFilter, ConfigureFilterType.NullDataFilter }, filters.Select(f => f.FilterType).ToArray());
            Assert.Equal(new[] { inputs.ColumnInfo[1].Name, "ObjectArea", "Perimeter" }, filters.Select(f => f.ColumnName.GetValue()).ToArray());

            // The sample filter keeps its range.
            var sample = (RangeFilter<double>)filters[0];
            Assert.Equal(100.0, sample.MinValue.GetValue());
            Assert.Equal(200.0, sample.MaxValue.GetValue());
            Assert.True(sample.UseInclusiveRange.GetValue());
            Assert.False(((NullDataFilter)filters[2]).NonNullData.GetValue());
        }
    }
}
