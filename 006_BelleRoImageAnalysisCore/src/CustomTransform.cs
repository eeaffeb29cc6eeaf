using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;


using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;


namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>Custom transform.</summary>
    /// <remarks>
    /// An object created from a custom transform defintion that can be executed.
    /// The custom transformation can be a series of steps where the outputs of one step
    /// can be inputs to subsequent steps.
    /// </remarks>
    public class CustomTransform : TransformBase
    {
        #region constructor

        /// <summary>The class version.</summary>
        private const int _version = 2;
        
        /// <summary>Gets the custom transform version.</summary>
        public static int ClassVersion
        {
            get { return CustomTransform._version; }
        }

        /// <summary>Create new transform with the specified inputs.</summary>
        /// <param name="numberOfInputs">The number Of Inputs.</param>
        /// <returns>The custom transform.</returns>
        public static CustomTransform CreateNewTransform(int numberOfInputs)
        {
            // Zero inputs is allowed; only a negative count is refused.
            if (numberOfInputs < 0)
            {
                throw new TransformFunctionException();
            }

            // A fresh Guid makes each new transform's id unique, for example
            // "Transform.CustomTransform-" followed by the Guid text.
            string transformName = string.Format(
                CultureInfo.InvariantCulture, "{0}-{1}",
                "Transform.CustomTransform",
                Guid.NewGuid());
            CustomTransform transform = new CustomTransform(transformName, numberOfInputs);
            return transform;
        }
        #endregion constructor


        #region public data

        /// <summary>
        /// Gets Transform settings.
        /// </summary>
        public CustomTransformDefinition Definition { get; private set; }

        /// <summary>
        /// Set transform definition.
        /// </summary>
        /// <param name="definition">transform definition</param>
        public void SetTransformDefinition(CustomTransformDefinition definition)
        {
           // The definition is copied into the existing object instead of being replaced, so
           // Properties, which points at Definition.Properties, stays in step. The version check
           // comes after the copy, so when it throws the incompatible definition has already been
           // copied in.
           this.Definition.Clone(definition);
            if (CustomTransform._version != this.Properties.Version.GetValue())
            {
                throw new TransformFunctionException(UserStrings.ExceptionCustomMeasurementIncompatibleVersion);
            }
        }

        #endregion

        #region flow

        /// <summary>
        /// Default constructor.
        /// </summary>
        private CustomTransform(string uniqueTransformId, int numberOfInputs)
            : base(uniqueTransformId, CustomTransform._version)
        {
            // Properties must be set from the new definition here, because SetTransformDefinition
            // compares against Properties.Version later.
            this.Definition = new CustomTransformDefinition(CustomTransform._version, numberOfInputs);
            this.Properties = this.Definition.Properties;

            // Initialize runs with a null catalog and reporter, so ExceptionReporter is null and
            // the helpers skip reporting. Calling Initialize again on this instance throws, since
            // it is one-shot.
            this.Initialize(null, null);
        }
        #endregion flow

        #region public things

        /// <summary>Create a new clone of this custom definition.</summary>
        /// <returns>A clone of this CustomTransform.</returns>
        public CustomTransform Clone()
        {
            // Cloning goes through an XML round trip, so the copy shares no objects with this
            // definition.
            StringBuilder sb = new StringBuilder();
            using (XmlWriter xw = XmlWriter.Create(sb))
            {
                this.Definition.ToXml(xw);
            }

            // The copy is sized from this definition's input image count before its XML is loaded.
            CustomTransform custom = CreateNewTransform(this.Definition.TransformInputImageNames.Count);
            custom.Definition.FromXml(XElement.Parse(sb.ToString()));
            
            return custom;
        }

        /// <summary>
        /// Get the number of steps for this transformation.
        /// </summary>
        public int NumberOfSteps
        {
            get { return this.Definition.Steps.Count; }
        }

        /// <summary>
        /// Get the custom transform step at the specified position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns>A custom transform step.</returns>
        public CustomTransformStep GetStep(int position)
        {
            if (position >= 0 && position < this.Definition.Steps.Count)
            {
                return this.Definition.Steps[position];
            }

            throw new ArgumentOutOfRangeException("position");
        }

        /// <summary>
        /// Gets the names of transform source input images.
        /// </summary>
        public Collection<string> TransformSourceInputImages
        {
            get
            {
                Collection<string> names = new Collection<string>();
                foreach (var name in this.Definition.TransformInputImageNames)
                {
                    names.Add(name.GetValue());
                }

                return names;
            }
        }

        /// <summary>Get the list of open image names.</summary>
        /// <param name="stepNumber">The running step number.</param>
        /// <returns>Collection of open image names.</returns>
        public Collection<string> GetAvailableInputImages(int stepNumber)
        {
            Collection<string> names = new Collection<string>();
            foreach (var name in this.Definition.TransformInputImageNames)
            {
                names.Add(name.GetValue());
            }

            // Only outputs of steps before stepNumber are offered as inputs, so a step can only
            // read images made earlier; stepNumber 0 gives just the transform inputs. A stepNumber
            // above Steps.Count throws on the index.
            for (int i = 0; i < stepNumber; ++i)
            {
                foreach (var name in this.Definition.Steps[i].StepSettings.OutputImageNames)
                {
                    names.Add(name.GetValue());
                }
            }

            return names;
        }

        /// <summary>Get the list of open mask names.</summary>
        /// <param name="stepNumber">The running step number.</param>
        /// <returns>Collection of open mask names.</returns>
        public Collection<string> GetAvailableInputMasks(int stepNumber)
        {
            Collection<string> names = new Collection<string>();
            foreach (var name in this.Definition.TransformInputMaskNames)
            {
                names.Add(name.GetValue());
            }

            // Same rule as for images: only masks output by earlier steps are offered.
            for (int i = 0; i < stepNumber; ++i)
            {
                foreach (var name in this.Definition.Steps[i].StepSettings.OutputMaskNames)
                {
                    names.Add(name.GetValue());
                }
            }

            return names;
        }

        #endregion public things

        #region TransformBase overrides

        /// <summary>
        /// Create a parameter object containing this transform's parameters
        /// !!! Caller must dispose of return !!!
        /// </summary>
        /// <returns>this transforms parameters</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // The base call is made only for its initialization check; its null result is
            // discarded.
            base.CreateDefaultParameterList();

            TransformParameters managed = new TransformParameters(
                "Setup",
                this.UniqueId,
                CustomTransform._version,
                new CustomTransformInputParameters(),
                new InputImageNames(),
                new InputMaskNames(),
                new OutputImageNames(),
                new OutputMaskNames(),
                null);

            // Parameter names are 1-based, for example "inputImage1" and "inputImage2" for two
            // inputs, and each default value and display name is the definition's own input name.
            for (int img = 0; img < Definition.TransformInputImageNames.Count; ++img )
            {
                managed.InputImageNames.AddName(
                    "inputImage" + (img + 1),
                    this.Definition.TransformInputImageNames[img].GetValue(),
                    this.Definition.TransformInputImageNames[img].GetValue(),
                    this.Definition.Properties.DisplayName);
            }

            for (int msk = 0; msk < Definition.TransformInputMaskNames.Count; ++msk)
            {
                managed.InputMaskNames.AddName(
                    "inputMask" + (msk + 1),
                    this.Definition.TransformInputMaskNames[msk].GetValue(),
                    this.Definition.TransformInputMaskNames[msk].GetValue(),
                    this.Definition.Properties.DisplayName);
            }

            return managed;
        }

        /// <summary>
        /// Verify the parameters meet the constraints of this implementation
        /// </summary>
        /// <param name="parameters">transform parameters</param>
        private void _VerifyRunInputs(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            if (parameters == null) { throw new ArgumentNullException("parameters"); }
            if (sourceData == null) { throw new ArgumentNullException("sourceData"); }
            if (resultData == null) { throw new ArgumentNullException("resultData"); }

            // Only the image count is checked; the mask count is not compared against the
            // definition.
            if (parameters.InputImageNames.Count != this.Definition.TransformInputImageNames.Count)
            {
                throw new ArgumentException("incorrect number of input image names");
            }
        }

        /// <summary>
        /// Run this transform.
        /// </summary>
        /// <param name="parameters">transform parameters</param>
        /// <param name="sourceData">images to segment</param>
        /// <param name="resultData">result of segmentation</param>
        public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            // Run does not call base.Run, so the licensing check, parameter-limit validation and
            // column registration in TransformBase are not applied to the custom transform itself;
            // each step's own Run does them.
            this._VerifyRunInputs(parameters, sourceData, resultData);
            CustomTransformSourceSink sourceSink = new CustomTransformSourceSink(sourceData);

            // populate inputs and all outputs with passed in inputs
            for (int inputIndex = 0; inputIndex < parameters.InputImageNames.Count; ++inputIndex)
            {
                string overrideImageName = parameters.InputImageNames[inputIndex].GetValue();
                Pixels pixels;
                PlaneMetadata metadata;
                // A missing image is not detected here; its pixels go into the sink as they came
                // back.
                sourceData.GetSourcePixelsData(overrideImageName, out pixels, out metadata);
                SinglePlaneLocation location = sourceData.GetSourcePixelsLocation(overrideImageName);
                // !!! kind of unclear why we are going back to the override to populate the sink with the override
                sourceSink.AddResultPixelsData(this.Definition.TransformInputImageNames[inputIndex].GetValue(), pixels, metadata, location);
            }

            for (int maskIndex = 0; maskIndex < parameters.InputMaskNames.Count && maskIndex < this.Definition.TransformInputMaskNames.Count; ++maskIndex)
            {
                string overrideMaskName = parameters.InputMaskNames[maskIndex].GetValue();
                PlaneSegmentation segmentation;
                PlaneMetadata maskMetadata;
                if (sourceData.GetSourceSegmentationData(overrideMaskName, out segmentation, out maskMetadata))
                {
                    sourceSink.AddResultSegmentationData(this.Definition.TransformInputMaskNames[maskIndex].GetValue(), segmentation, maskMetadata);
                }
            }

            for (int s = 0; s < this.Definition.Steps.Count; ++s)
            {
                CustomTransformStep step = this.GetStep(s);
                // Earlier steps write into the shared in-memory sink so later steps can read their
                // outputs; only the last step writes to the caller's sink. With no steps, nothing
                // reaches resultData.
                this._RunStep(step, sourceSink, s == this.Definition.Steps.Count - 1 ? resultData : sourceSink);
            }
        }

        /// <summary>
        /// Run this step of the custome transform.
        /// </summary>
        private void _RunStep(CustomTransformStep step, IDataSource dataSource, IDataSink dataSink)
        {
            // get the transform
            string transformId = step.UniqueTransformId;

            // Steps are looked up in the global TransformCatalog.Catalog, not the Catalog
            // property, which this instance leaves null.
            ITransformFunction transform = TransformCatalog.Catalog.GetTransformByUniqueId(transformId);

            // the runtime instance will be copying this to avoid threading issues
            transform.Run(step.StepSettings, dataSource, dataSink);
        }
        #endregion TransformBase overrides

        #region inner class CustomTransformInputParameters

        /// <summary>
        /// The transform input parameters.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class CustomTransformInputParameters : InputParametersBase
        {
            public CustomTransformInputParameters()
                : base()
            {
            }
        }
        #endregion inner class CustomTransformInputParameters

        #region inner class CustomTransformSourceSink

        /// <summary>
        /// Custom transform source sink.
        /// </summary>
        private class CustomTransformSourceSink : AutoDisposable, IDataSource, IDataSink
        {
            /// <summary>
            /// The pipeline's view: reads go to the caller's source first and fall back to outputs
            /// from earlier steps; all writes stay in memory.
            /// </summary>
            private readonly IDataSource _innerSource;

            private readonly MemoryDataSink _innerSink;

            private bool _alreadyDisposed;

            #region constructor & destructor

            /// <summary>
            /// Custom transform source sink.
            /// </summary>
            public CustomTransformSourceSink(IDataSource source)
                : base()
            {
                this._innerSource = source;
                this._innerSink = new MemoryDataSink();
            }

            #endregion constructor & destructor

            #region IDataSource Members

            /// <summary>Get pixels and metadata for named image.</summary>
            /// <param name="name">Name of the image.</param>
            /// <param name="pixels">Destination to hold the returned pixels.</param>
            /// <param name="metadata">Destination to hold the returned plane metadata.</param>
            /// <returns>True if returned pixels are good.</returns>
            [SuppressMessage(
                "Microsoft.Design",
                "CA1021:AvoidOutParameters",
                MessageId = "3#")]
            [SuppressMessage(
                "Microsoft.Design",
                "CA1021:AvoidOutParameters",
                MessageId = "2#")]
            public bool GetSourcePixelsData(string name, out Pixels pixels, out PlaneMetadata metadata)
            {
                bool found = this._innerSource.GetSourcePixelsData(name, out pixels, out metadata);

                // if not found in source look in sink until finder discipline exists in data sources
                if (found == false)
                {
                    found = this._innerSink.GetResultPixelsData(name, out pixels, out metadata);
                    if (found)
                    {
                        // sink will dispose of this item so we should use a clone
                        metadata = PlaneMetadata.ClonePlaneMetadata(metadata);
                    }
                }

                return found;
            }

            /// <summary>Get pixels and metadata for named image.</summary>
            /// <param name="name">Name of the image.</param>
            /// <param name="planeSpecifier">The plane to retrieve.</param>
            /// <param name="pixels">Destination to hold the returned pixels.</param>
            /// <param name="metadata">Destination to hold the returned plane metadata.</param>
            /// <returns>True if returned pixels are good.</returns>
            [SuppressMessage(
                "Microsoft.Design",
                "CA1021:AvoidOutParameters",
                MessageId = "3#")]
            [SuppressMessage(
                "Microsoft.Design",
                "CA1021:AvoidOutParameters",
                MessageId = "2#")]
            public bool GetSourceDatasetPixelsData(string name, SinglePlaneLocation planeSpecifier, out Pixels pixels, out PlaneMetadata metadata)
            {
                if (String.IsNullOrEmpty(name))
                {
                    throw new ArgumentException("name parameter cannot be null or empty", "name");
                }

                bool found = this._innerSource.GetSourceDatasetPixelsData(name, planeSpecifier, out pixels, out metadata);

                return found;
            }

            /// <summary>Gets the source pixels location.</summary>
            /// <param name="name">Name of the image.</param>
            /// <returns>Pixels location specifier.</returns>
            public SinglePlaneLocation GetSourcePixelsLocation(string name)
            {
                // The caller's source wins; the sink is asked only when the source returns null.
                return this._innerSource.GetSourcePixelsLocation(name) ?? this._innerSink.GetResultPixelsLocation(name);
            }

            /// <summary>Get pixels and metadata for named image.</summary>
            /// <param name="index">Index to the image anywhere in the source dataset.</param>
            /// <param name="pixels">Destination to hold the returned pixels.</param>
            /// <param name="metadata">Destination to hold the returned plane metadata.</param>
            /// <returns>True if returned pixels are good.</returns>
            [SuppressMessage(
                "Microsoft.Design",
                "CA1021:AvoidOutParameters",
                MessageId = "2#")]
            [SuppressMessage(
              "Microsoft.Design",
              "CA1021:AvoidOutParameters",
              MessageId = "3#")]
            public bool GetSourcePixelsDataByIndex(int index, out Pixels pixels, out PlaneMetadata metadata)
            {
                // Index lookup and the count below cover only the caller's source, never images
                // made by steps.
                return this._innerSource.GetSourcePixelsDataByIndex(index, out pixels, out metadata);
            }

            /// <summary>Gets the number of pixel sets.</summary>
            public int SourcePixelsCount
            {
                get { return this._innerSource.SourcePixelsCount; }
            }

            /// <summary>
            /// Get a segmantation indicated by name
            /// </summary>
            /// <param name="name">seg name</param>
            /// <param name="segmentation">segmentation information</param>
            /// <param name="metadata">source image metadata</param>
            /// <returns>indication of success</returns>
            public bool GetSourceSegmentationData(string name, out PlaneSegmentation segmentation, out PlaneMetadata metadata)
            {
                bool found = this._innerSource.GetSourceSegmentationData(name, out segmentation, out metadata);

                // if not found in source look in sink until finder discipline exists in data sources
                if (found == false)
                {
                    found = this._innerSink.GetResultSegmentationData(name, out segmentation, out metadata);
                    if (found)
                    {
                        // sink will dispose of this item so we should use a clone
                        metadata = PlaneMetadata.ClonePlaneMetadata(metadata);
                    }
                }

                return found;
            }

            /// <summary>
            /// Does this column name exist in the source or the sink?
            /// </summary>
            /// <param name="columnName">column name to look for</param>
            /// <returns>true if the column name exists</returns>
            public bool ColumnNameExist(string columnName)
            {
                // have to include it in the source merely to get the columns properly ordered
                return this._innerSource.ColumnNameExist(columnName);
            }

            /// <summary>Add a column name for measurement storage.</summary>
            /// <param name="columnName">Name of the column.</param>
            public void AddMeasurementColumnName(string columnName)
            {
                // have to include it in the source merely to get the columns properly ordered
                this._innerSource.AddMeasurementColumnName(columnName);
            }

            /// <summary>Add a column name for classification storage.</summary>
            /// <param name="columnName">Name of the column.</param>
            public void AddClassificationColumnName(string columnName)
            {
                // have to include it in the source merely to get the columns properly ordered
                this._innerSource.AddClassificationColumnName(columnName);
            }

            #endregion IDataSource Members
            #region IDataSink Members

            /// <summary>
            /// Add a segmantation indicated by name
            /// </summary>
            /// <param name="name">seg name</param>
            /// <param name="segmentation">segmentation information</param>
            /// <param name="metadata">source image metadata</param>
            /// <remarks>If a segmentation exists it is replaced</remarks>
            public void AddResultSegmentationData(string name, PlaneSegmentation segmentation, PlaneMetadata metadata)
            {
                // an issue here - but may not exist in future - is that a customized transformation when opened
                // may indeed have some intermediate images that have been asked to be ignored resulting in a condition
                // that a missing image might result but not be an error
                this._innerSink.AddResultSegmentationData(name, segmentation, metadata);
            }


            /// <summary>Add multiple measurement columns for one object/cell to results table.</summary>
            /// <param name="location">Identifies the location (well and tile).</param>
            /// <param name="objectNumber">Object (cell) number.</param>
            /// <param name="rowValues">Values to add (no assumptions about ordering)variance, slope, intercept).</param>
            public void AddResultMeasurements(SinglePlaneLocation location, int objectNumber, double[] rowValues)
            {
                // Measurements from intermediate steps stay in the in-memory sink and are not
                // forwarded to the caller's sink.
                this._innerSink.AddResultMeasurements(location, objectNumber, rowValues);
            }

            /// <summary>Add transformed pixels to the results.</summary>
            /// <param name="name">Name of the image (used to reference later).</param>
            /// <param name="pixels">Results image pixels.</param>
            /// <param name="metadata">Metadata about the pixels.</param>
            /// <remarks>If an image exists it is replaced</remarks>
            public void AddResultPixelsData(string name, Pixels pixels, PlaneMetadata metadata)
            {
                this._innerSink.AddResultPixelsData(name, pixels, metadata);
            }

            /// <summary>Add transformed pixels to the results.</summary>
            /// <param name="name">Name of the image (used to reference later).</param>
            /// <param name="pixels">Results image pixels.</param>
            /// <param name="metadata">Metadata about the pixels.</param>
            /// <param name="location">The location to associate with these results.</param>
            /// <remarks>If an image exists it is replaced</remarks>
            public void AddResultPixelsData(string name, Pixels pixels, PlaneMetadata metadata, SinglePlaneLocation location)
            {
                this._innerSink.AddResultPixelsData(name, pixels, metadata, location);
            }

            /// <summary>Create a cropped datasource.</summary>
            /// <param name="areaX">Region x 0 position.</param>
            /// <param name="areaY">Region y 0 position.</param>
            /// <param name="areaWidth">Region width.</param>
            /// <param name="areaHeight">Region height.</param>
            /// <returns>The cropped IDataSource presenting the subset of the available pixels in a different debit.</returns>
            public IDataSource CreateCroppedDataSource(int areaX, int areaY, int areaWidth, int areaHeight)
            {
                // Cropping uses only the caller's source, so images made by earlier steps are not
                // in the cropped view.
                return this._innerSource.CreateCroppedDataSource(areaX, areaY, areaWidth, areaHeight);
            }

            /// <summary>
            /// Fails transform.
            /// </summary>
            /// <param name="theError">Error.</param>
            public void SetError(string theError)
            {
                this._innerSink.SetError(theError);
            }
            #endregion IDataSink Members

            #region IDisposable Members

            /// <summary>Releases resources.</summary>
            /// <param name="isDisposing">If true, release all resources.</param>
            protected override void Dispose(bool isDisposing)
            {
                // The lock and flag make a second Dispose do nothing; the inner sink, which owns
                // the step outputs, is freed only on an explicit Dispose.
                lock (this)
                {
                    if (this._alreadyDisposed)
                    {
                        return;
                    }

                    if (isDisposing)
                    {
                        this._innerSink.Dispose();
                    }

                    this._alreadyDisposed = true;
                }
            }
            #endregion IDisposable Members

            /// <summary>
            /// Gets RunTime Input Parameters.
            /// </summary>
            public TransformParameters InputParameters
            {
                // for this flavor - no override
                get { return null; }
            }
        }
        #endregion inner class CustomTransformSourceSink
    }
}
