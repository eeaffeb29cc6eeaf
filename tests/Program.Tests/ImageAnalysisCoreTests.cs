/*
 * The catalog's transforms are two small test transforms exported as MEF parts, a threshold and a
 * mask measurement, composed through a TypeCatalog instead of being loaded from a folder.
 * ImageAnalysisRunner.Initialize is called on an empty folder first, and
 * TransformCatalog.Catalog.Initialize then adds the test parts. Every test undoes this with
 * ImageAnalysisRunner.Shutdown in a finally block, because the runner counts its initializations
 * and the last Shutdown empties the catalog. A configuration is the serialized parameter item of a
 * transform's parameter list. It is run against an IDataSource, and the results are read back from
 * a MemoryDataSink.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// ImageAnalysisTransformsTests joins this same collection, so no test of either class runs
    /// alongside another.
    /// </summary>
    [CollectionDefinition(nameof(ImageAnalysisCoreTests), DisableParallelization = true)]
    public class ImageAnalysisCoreTestsCollection
    {
    }

    /// <summary>
    /// The transform catalog is one static catalog for the whole process, so these tests run alone.
    /// </summary>
    [Collection(nameof(ImageAnalysisCoreTests))]
    public class ImageAnalysisCoreTests
    {
        /// <summary>
        /// A small thresholding transform, exported as a plug-in: pixels at or above the level become 1,
        /// the others 0.
        /// </summary>
        [Export(typeof(ITransformFunction))]
        private class CoreTestThresholdTransform : TransformBase
        {
            /// <summary>
            /// Registered under the unique id "Test.Threshold", which GetTransformByUniqueId looks
            /// up.
            /// </summary>
            public CoreTestThresholdTransform()
                : base("Test.Threshold", 1)
            {
                // "Test Threshold" is the display name, which also names the parameter lists built
                // below.
                Properties = new TransformBaseProperties("Test Threshold", 1, false, false, new string[0], true, true, false, false);
            }

            public override TransformParameters CreateDefaultParameterList()
            {
                // The base implementation is called first, then replaced by a list built here.
                base.CreateDefaultParameterList();
                var parameters = new TransformParameters(Properties.DisplayName, UniqueId, 1, new LevelParameters(), new InputImageNames(),
                                                         new InputMaskNames(), new OutputImageNames(), new OutputMaskNames());
                parameters.InputImageNames.AddName("inputImage1", "Source", Properties.DisplayName);
                // "Thresholded" is the output name; RunAnalysis results are read back from the
                // sink under it.
                parameters.OutputImageNames.AddName("outputImage1", "Result", "Thresholded", Properties.DisplayName);
                return parameters;
            }

            public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
            {
                base.Run(parameters, sourceData, resultData);
                Pixels pixels;
                PlaneMetadata metadata;
                // The plane is looked up by the name the input entry currently holds, for example
                // "DAPI", and the return value is not checked.
                sourceData.GetSourcePixelsData(parameters.InputImageNames[0].GetValue(), out pixels, out metadata);
                // The cast assumes a 16-bit source plane.
                var source = (Pixels16)pixels;
                int level = ((LevelParameters)parameters.InputParameters).Level.GetValue();
                var result = new Pixels16(source.Width, source.Height);
                for (int y = 0; y < source.Height; y++)
                    for (int x = 0; x < source.Width; x++)
                        result.SetPixelValue(x, y, (ushort)(source.GetPixelValue(x, y) >= level ? 1 : 0));
                // The result is stored under the configured output name with the source plane's
                // metadata.
                resultData.AddResultPixelsData(parameters.OutputImageNames[0].GetValue(), result, metadata);
            }

            public class LevelParameters : InputParametersBase
            {
                public LevelParameters()
                {
                    // The default level is 100, limited to 0 through 65535, the range of a 16-bit
                    // pixel.
                    Level = ValueParameter<int>.Create(this, "level", "Level", string.Empty, Facets.Modifiable | Facets.Visible | Facets.Available | Facets.Persistent, 100, new FixedLimitInt(0, 65535), null);
                }

                public ValueParameter<int> Level { get; private set; }
            }
        }

        /// <summary>
        /// The measuring step every custom transform ends with: one row holding object 1 and the count
        /// of non-zero pixels of its input.
        /// </summary>
        [Export(typeof(ITransformFunction))]
        private class CoreTestMeasureMaskTransform : TransformBase
        {
            /// <summary>
            /// The unique id "Transform.MeasureMask" is the id a newly created custom transform
            /// uses for its final step.
            /// </summary>
            public CoreTestMeasureMaskTransform()
                : base("Transform.MeasureMask", 1)
            {
                Properties = new TransformBaseProperties("Test Measure Mask", 1, false, false, new[] { "Area" }, true, false, false, false);
            }

            public override TransformParameters CreateDefaultParameterList()
            {
                base.CreateDefaultParameterList();
                var parameters = new TransformParameters(Properties.DisplayName, UniqueId, 1, new NoParameters(), new InputImageNames(),
                                                         new InputMaskNames(), new OutputImageNames(), new OutputMaskNames());
                // It declares an input image only, so it writes measurements and no image.
                parameters.InputImageNames.AddName("inputImage1", "Mask", Properties.DisplayName);
                return parameters;
            }

            public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
            {
                base.Run(parameters, sourceData, resultData);
                Pixels pixels;
                PlaneMetadata metadata;
                sourceData.GetSourcePixelsData(parameters.InputImageNames[0].GetValue(), out pixels, out metadata);
                var mask = (Pixels16)pixels;
                double area = 0;
                for (int y = 0; y < mask.Height; y++)
                    for (int x = 0; x < mask.Width; x++)
                        area += mask.GetPixelValue(x, y) != 0 ? 1 : 0;
                // The row is object number 1 followed by the area. For example, the mask 0, 1, 1,
                // 0, 1 gives the row [1, 3].
                resultData.AddResultMeasurements(new SinglePlaneLocation(0, 0, 0, 0), 1, new[] { 1, area });
            }

            private class NoParameters : InputParametersBase
            {
            }
        }

        /// <summary>
        /// A source of named planes that, unlike SimpleDataSource, gives each plane a location, as a
        /// custom transform needs.
        /// </summary>
        private class NamedPlanesSource : IDataSource
        {
            /// <summary>
            /// Holds exactly the one plane given to the constructor, under its name.
            /// </summary>
            private readonly Dictionary<string, Pixels> _planes = new Dictionary<string, Pixels>();
            /// <summary>
            /// A single empty metadata instance is handed out for every lookup, whether or not the
            /// name exists.
            /// </summary>
            private readonly PlaneMetadata _metadata = new PlaneMetadata(new Dictionary<string, object>());

            public NamedPlanesSource(string name, Pixels pixels) { _planes[name] = pixels; }
            public bool GetSourcePixelsData(string name, out Pixels pixels, out PlaneMetadata metadata)
            {
                metadata = _metadata;
                // An unknown name returns false with null pixels.
                return _planes.TryGetValue(name, out pixels);
            }
            public bool GetSourceDatasetPixelsData(string name, SinglePlaneLocation absoluteLocation, out Pixels pixels, out PlaneMetadata metadata) { return GetSourcePixelsData(name, out pixels, out metadata); }
            /// <summary>
            /// Known names get a zero location and unknown names get null.
            /// </summary>
            public SinglePlaneLocation GetSourcePixelsLocation(string name) { return _planes.ContainsKey(name) ? new SinglePlaneLocation(0, 0, 0, 0) : null; }
            /// <summary>
            /// Indexing follows the dictionary's key order, which is trivial with a single plane.
            /// </summary>
            public bool GetSourcePixelsDataByIndex(int index, out Pixels pixels, out PlaneMetadata metadata) { return GetSourcePixelsData(_planes.Keys.ElementAt(index), out pixels, out metadata); }
            public int SourcePixelsCount { get { return _planes.Count; } }
            public bool GetSourceSegmentationData(string name, out PlaneSegmentation segmentation, out PlaneMetadata metadata) { segmentation = null; metadata = null; return false; }
            public bool ColumnNameExist(string columnName) { return false; }
            public void AddMeasurementColumnName(string columnName) { }
            public void AddClassificationColumnName(string columnName) { }
            /// <summary>
            /// Cropping is not supported and throws.
            /// </summary>
            public IDataSource CreateCroppedDataSource(int areaX, int areaY, int areaWidth, int areaHeight) { throw new NotSupportedException(); }
            public TransformParameters InputParameters { get { return null; } }
        }

        /// <summary>
        /// Builds a one-row image, one pixel per value; each value is cast to ushort, so values
        /// above 65535 wrap.
        /// </summary>
        private static Pixels16 _Image(params int[] values)
        {
            var pixels = new Pixels16(values.Length, 1);
            for (int x = 0; x < values.Length; x++)
            {
                pixels.SetPixelValue(x, 0, (ushort)values[x]);
            }
            return pixels;
        }

        /// <summary>
        /// A fresh, empty folder per call, so ImageAnalysisRunner.Initialize finds no transform
        /// assemblies in it. It is internal so ImageAnalysisTransformsTests can use it too.
        /// </summary>
        internal static string _EmptyTransformsFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "transforms_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The two transforms above, as MEF parts. A transforms folder holding this test assembly
        /// would not do under Mono: MEF loads every type of it, and some have WPF-typed members.
        /// </summary>
        private static CompositionContainer _TestTransforms()
        {
            // The TypeCatalog is limited to the two named types, so no other type of this assembly
            // is composed.
            return new CompositionContainer(new TypeCatalog(typeof(CoreTestThresholdTransform), typeof(CoreTestMeasureMaskTransform)));
        }

        private static void _InitializeWithTestTransforms()
        {
            // The runner is initialized on an empty folder first, then the catalog is composed
            // with the test parts; callers pair this with one Shutdown.
            ImageAnalysisRunner.Initialize(_EmptyTransformsFolder(), null);
            TransformCatalog.Catalog.Initialize(_TestTransforms(), null);
        }

        [Fact]
        public void Initialize_ComposesTheTransformPlugInsIntoTheCatalogAndIsReferenceCounted()
        {
            var folder = _EmptyTransformsFolder();
            // Initializing twice raises the count to two, so one Shutdown leaves the runner
            // initialized.
            ImageAnalysisRunner.Initialize(folder, null);
            ImageAnalysisRunner.Initialize(folder, null);
            try
            {
                Assert.Empty(TransformCatalog.Catalog.Transforms);
                var resets = 0;
                EventHandler<TransformCatalogCollectionChangedEventArgs> onChanged = (sender, e) => resets++;
                TransformCatalog.Catalog.CatalogChanged += onChanged;
                // Composing the test parts raises CatalogChanged exactly once.
                TransformCatalog.Catalog.Initialize(_TestTransforms(), null);
                TransformCatalog.Catalog.CatalogChanged -= onChanged;
                Assert.Equal(1, resets);

                var catalog = TransformCatalog.Catalog;
                Assert.IsType<CoreTestThresholdTransform>(catalog.GetTransformByUniqueId("Test.Threshold"));
                Assert.Equal("Transform.MeasureMask", catalog.GetTransformByName("Test Measure Mask").UniqueId);
                Assert.Equal(2, catalog.Transforms.Count);
                // A second transform with an existing unique id is refused.
                Assert.Throws<TransformCatalogException>(() => catalog.AddTransform(new CoreTestThresholdTransform()));

                var custom = CustomTransform.CreateNewTransform(1);
                catalog.AddTransform(custom);
                Assert.Same(custom, catalog.GetTransformByUniqueId(custom.UniqueId));
                // While the custom transform is in the catalog, the suggested name for "Enhanced
                // Image" gets a " (1)" suffix.
                Assert.Equal("Enhanced Image (1)", catalog.CreateUniqueTransformName("Enhanced Image"));
                catalog.RemoveTransformByUniqueId(custom.UniqueId);
                Assert.Equal(2, catalog.Transforms.Count);

                // The first of the two Shutdowns only lowers the count, so the runner stays
                // initialized and the catalog keeps its transforms.
                ImageAnalysisRunner.Shutdown();
                Assert.True(ImageAnalysisRunner.IsInitialized);
                Assert.NotNull(catalog.GetTransformByUniqueId("Test.Threshold"));
            }
            finally
            {
                ImageAnalysisRunner.Shutdown();
            }
            // The second Shutdown ends the runner and empties the catalog; one more Shutdown then
            // throws NotSupportedException.
            Assert.False(ImageAnalysisRunner.IsInitialized);
            Assert.Empty(TransformCatalog.Catalog.Transforms);
            Assert.Throws<NotSupportedException>(() => ImageAnalysisRunner.Shutdown());

            // A missing folder throws DirectoryNotFoundException and leaves the runner
            // uninitialized.
            Assert.Throws<DirectoryNotFoundException>(() => ImageAnalysisRunner.Initialize(Path.Combine(folder, "missing"), null));
            Assert.False(ImageAnalysisRunner.IsInitialized);
        }

        [Fact]
        public void RunAnalysis_RunsAStandaloneTransformFromItsConfiguration()
        {
            _InitializeWithTestTransforms();
            try
            {
                var transform = TransformCatalog.Catalog.GetTransformByUniqueId("Test.Threshold");
                var parameters = transform.CreateDefaultParameterList();
                ((CoreTestThresholdTransform.LevelParameters)parameters.InputParameters).Level.SetValue(50);
                parameters.InputImageNames[0].SetValue("DAPI");
                // The configuration string is the transform's parameterItem element, with the
                // level of 50 and the input name "DAPI" in it.
                var configuration = ParameterSerialization.ExportParameterToStream(parameters).Element("TypeParameter").Element("parameterItem").ToString();

                var source = new SimpleDataSource("DAPI", _Image(10, 50, 90, 49), new PlaneMetadata(new Dictionary<string, object>()));
                using (var sink = new MemoryDataSink())
                {
                    // RunAnalysis finds the transform from the configuration, reads "DAPI" from
                    // the source and writes "Thresholded" to the sink.
                    ImageAnalysisRunner.RunAnalysis(configuration, source, sink);

                    Pixels result;
                    PlaneMetadata metadata;
                    Assert.True(sink.GetResultPixelsData("Thresholded", out result, out metadata));
                    var mask = (Pixels16)result;
                    Assert.Equal(new[] { 0, 1, 1, 0 }, Enumerable.Range(0, 4).Select(x => (int)mask.GetPixelValue(x, 0)));
                }

                // An id the catalog does not hold, or a document without a parameter item, throws
                // TransformFunctionException.
                Assert.Throws<TransformFunctionException>(() => ImageAnalysisRunner.GetTransformFromConfiguration("<parameterItem id=\"Test.Unknown\"/>"));
                Assert.Throws<TransformFunctionException>(() => ImageAnalysisRunner.GetTransformDefinition("<root/>"));
            }
            finally
            {
                ImageAnalysisRunner.Shutdown();
            }
        }

        [Fact]
        public void CustomTransform_RunsItsStepsInTurnAndOnlyTheLastWritesToTheSink()
        {
            _InitializeWithTestTransforms();
            try
            {
                // The new custom transform starts with a single step, the MeasureMask step, which
                // stays last.
                var chain = CustomTransform.CreateNewTransform(1);
                var threshold = new CustomTransformStep(TransformCatalog.Catalog.GetTransformByUniqueId("Test.Threshold"));
                ((CoreTestThresholdTransform.LevelParameters)threshold.StepSettings.InputParameters).Level.SetValue(20);
                // Inserting the threshold at index 0 gives two steps, with the measuring step at
                // index 1.
                chain.Definition.AddStep(threshold, 0);
                Assert.Equal(2, chain.NumberOfSteps);
                Assert.Equal("Transform.MeasureMask", chain.GetStep(1).UniqueTransformId);
                string input = chain.TransformSourceInputImages.Single();
                // The inserted step's input defaults to the custom transform's single source
                // image.
                Assert.Equal(input, threshold.StepSettings.InputImageNames[0].GetValue());
                string thresholded = threshold.StepSettings.OutputImageNames[0].GetValue();
                Assert.Contains(thresholded, chain.GetAvailableInputImages(1));
                // The measuring step is pointed at the threshold's output, which is offered as an
                // available input for step 1.
                chain.GetStep(1).StepSettings.InputImageNames[0].ForceSetValue(thresholded);
                // The test expects an ArgumentOutOfRangeException when step 1, the measuring step,
                // is removed.
                Assert.Throws<ArgumentOutOfRangeException>(() => chain.Definition.RemoveStep(1));

                var source = new NamedPlanesSource(input, _Image(5, 25, 30, 0, 21));
                using (var sink = new MemoryDataSink())
                {
                    // With a level of 20, the pixels 5, 25, 30, 0, 21 threshold to 0, 1, 1, 0, 1,
                    // so the measuring step reports object 1 with an area of 3.
                    chain.Run(chain.CreateDefaultParameterList(), source, sink);

                    Assert.Equal(new[] { 1.0, 3.0 }, sink.ObjectMeasurementResults.Single());
                    Pixels intermediate;
                    PlaneMetadata metadata;
                    // The intermediate thresholded image is passed between steps and never reaches
                    // the sink.
                    Assert.False(sink.GetResultPixelsData(thresholded, out intermediate, out metadata));
                }
            }
            finally
            {
                ImageAnalysisRunner.Shutdown();
            }
        }
    }
}
