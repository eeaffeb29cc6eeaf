using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Media;



using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;



namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// Processing tool abstract base
    /// </summary>
    public abstract class TransformBase : ITransformFunction
    {
        #region built-in names
        /// <summary>
        /// Gets the default source image display name.
        /// </summary>
        public static string DefaultSourceImageName
        {
            get
            {
                return UserStrings.SingleInputImageSourceDisplayName;
            }
        }

        /// <summary>
        /// Gets the default result image display name.
        /// </summary>
        public static string DefaultResultImageName
        {
            get
            {
                return UserStrings.SingleOutputImageResultDisplayName;
            }
        }

        /// <summary>
        /// Gets the default source mask display name.
        /// </summary>
        public static string DefaultSourceMaskName
        {
            get
            {
                return UserStrings.SingleInputMaskSourceDisplayName;
            }
        }

        /// <summary>
        /// Gets the default result mask display name.
        /// </summary>
        public static string DefaultResultMaskName
        {
            get
            {
                return UserStrings.SingleOutputMaskResultDisplayName;
            }
        }
        #endregion built-in names

        #region Transform Initialization (called after default instance creation, but before Run)
        /// <summary>
        /// Initialize for use (may be called only once)
        /// </summary>
        /// <param name="transformCatalog">catalog of available transforms</param>
        /// <param name="exceptionReporter">exception reporter</param>
        public virtual void Initialize(ITransformCatalog transformCatalog, IExceptionReporter exceptionReporter)
        {
            // Initialization is one-shot: a second call throws rather than silently swapping the
            // reporter and catalog, so anything captured from the first call stays valid.
            if (this._isInitialized)
            {
                throw new TransformFunctionException("Transform has been initialized already");
            }
            this.ExceptionReporter = exceptionReporter;
            this.Catalog = transformCatalog;
            this._isInitialized = true;
        }

        /// <summary>
        /// Gets exception reporter.
        /// </summary>
        protected IExceptionReporter ExceptionReporter { get; private set; }

        /// <summary>
        /// catalog of available transforms
        /// </summary>
        protected ITransformCatalog Catalog { get; private set; }

        #endregion Transform Initialization

        #region Required autoregistration identification attributes

        /// <summary>
        /// unique id for this transform (lowercased invariant naming convention "transform._name_.._subname_")
        /// </summary>
        public string UniqueId
        {
            get { return this._uniqueId; }
        }

        /// <summary>
        /// Version of this transform implementation
        /// </summary>
        public int Version
        {
            get { return this._version; }
        }

        #endregion Required autoregistration identification attributes


        #region overrideable region

        /// <summary>Gets properties.</summary>
        public TransformBaseProperties Properties { get; protected set; }

        /// <summary>
        /// Create a parameter object containing this transform's parameters
        /// !!! Caller must dispose of return !!!
        /// </summary>
        /// <returns>this transforms parameters</returns>
        public virtual TransformParameters CreateDefaultParameterList()
        {
            // The base keeps the initialize-before-use rule and returns null; overrides call this
            // first for the check and then build their own list.
            if (!this._isInitialized)
            {
                throw new TransformFunctionException("Transform has not been initialized");
            }
            return null;
        }
        
        /// <summary>
        /// Run this transform.
        /// </summary>
        /// <param name="parameters">transform parameters</param>
        /// <param name="sourceData">Data source adapter to obtain pixels and produce measurements</param>
        /// <param name="resultData">where to place pixels result and measurements</param>
        public virtual void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            // Checks run in a fixed order: licensing first, then initialization, then null
            // arguments, so an unlicensed transform is refused before anything else is looked at.
            if (!this.IsLicensed)
            {
                throw new TransformFunctionException("Attempt made to use unlicensed transform: " + this.UniqueId);
            }

            if (!this._isInitialized)
            {
                throw new TransformFunctionException("Transform has not been initialized");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            if (sourceData == null)
            {
                throw new ArgumentNullException("sourceData");
            }

            if (resultData == null)
            {
                throw new ArgumentNullException("resultData");
            }

            // Parameter limits are checked before any column is registered, so an out-of-range
            // value throws without leaving column names behind in the data source.
            this._ValidateParameters(parameters.InputParameters);

            // Column names are registered on the data source, not the sink, so derived transforms
            // that call base.Run get their columns added before they produce any measurements.
            this._CreateColumnNames(parameters, sourceData);
        }

        /// <summary>Gets a value indicating whether is licensed.</summary>
        public virtual bool IsLicensed
        {
            get
            {
                return true;
            }
        }
        #endregion


        #region Protected common to all transforms

        /// <summary>
        /// Gets the ordered object measurement column names.
        /// </summary>
        /// <param name="parameters">this transform's settings.</param>
        /// <param name="dataSource">available image data.</param>
        /// <returns>Ordered measurement names or null.</returns>
        /// <remarks>default implementation provides the transform properties measurement names</remarks>
        protected virtual IEnumerable<string> GetOrderedMeasurementColumnNames(
            TransformParameters parameters, IDataSource dataSource)
        {
            // With no Properties set, no default measurement columns are registered; null here
            // means add nothing.
            if (this.Properties != null)
            {
                return this.Properties.DefaultObjectMeasurementColumnNames;
            }

            return null;
        }

        /// <summary>
        /// Gets the ordered classification column names.
        /// </summary>
        /// <param name="parameters">this transform's settings.</param>
        /// <returns>Ordered classification names or null.</returns>
        /// <remarks>default implementation does not add any additional classifications</remarks>
        protected virtual IEnumerable<string> GetOrderedClassificationColumnNames(TransformParameters parameters)
        {
            // Null means no classification columns; overrides may return an empty sequence with
            // the same effect.
            return null;
        }

        /// <summary>
        /// Add returned measurement column names to the results sink
        /// </summary>
        /// <param name="parameters">transform parameters</param>
        /// <param name="dataSource">source data</param>
        private void _CreateColumnNames(TransformParameters parameters, IDataSource dataSource)
        {
            // The worker object column names - if any
            IEnumerable<string> sourceNames = this.GetOrderedMeasurementColumnNames(parameters, dataSource);
            // Names are added in the order the sequence yields them, which fixes the column order;
            // duplicates are passed through as given.
            if (sourceNames != null)
            {
                foreach (string name in sourceNames)
                {
                    dataSource.AddMeasurementColumnName(name);
                }
            }

            // The worker classification column names - if any
            IEnumerable<string> classificationNames = this.GetOrderedClassificationColumnNames(parameters);
            if (classificationNames != null)
            {
                foreach (string name in classificationNames)
                {
                    dataSource.AddClassificationColumnName(name);
                }
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="id">unique transform id (same for all running instances)</param>
        /// <param name="version">Version of this transform implementation</param>
        protected TransformBase(string id, int version)
        {
            // The id and version are fixed here and never change afterwards; UniqueId and Version
            // just return them.
            this._uniqueId = id;
            this._version = version;
        }

        #endregion Protected common to all transforms

        #region private data

        /// <summary>System generated unique id set in constructor XYZ-invariantName.GUID</summary>
        private readonly string _uniqueId;

        /// <summary>Transform version</summary>
        private readonly int _version;

        /// <summary>Has this instance been initialized</summary>
        private bool _isInitialized;

        #endregion

        /// <summary>
        /// private default constructor makes it impossible to leave unintialized.
        /// </summary>
        private TransformBase()
        {
        }

        /// <summary>
        /// Validate the input parameters
        /// throw on error
        /// </summary>
        private void _ValidateParameters(IEnumerable<IParameterBase> parameters)
        {
            // Parameters that are not ValueParameter become null through the "as" cast and are
            // filtered out in the next query, so only value-based parameters are limit-checked.
            var valueBasedParameters = from v in parameters
                                       let p = v as ValueParameter
                                       select p;
            var limited = from p in valueBasedParameters where p != null && !p.IsValueWithinLimits() select p;
            // The first parameter outside its limits throws, with its display name as the
            // exception's parameter name; later ones are not reported.
            foreach (var lp in limited)
            {
                throw new ArgumentOutOfRangeException(lp.DisplayName);
            }
        }
        #region utilities

        /// <summary>Obtain a reference to pixels from the source data in a specified location, assured 16-bit </summary>
        /// <param name="dataSource">data source</param>
        /// <param name="imageName">Source image name.</param>
        /// <param name="pixels">Image pixels.</param>
        /// <param name="metadata">Metadata for the image.</param>
        [CLSCompliant(false)]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        protected void ObtainSourceDataAs16Bit(IDataSource dataSource, string imageName, out Pixels16 pixels, out PlaneMetadata metadata)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }

            if (imageName == null)
            {
                throw new ArgumentNullException("imageName");
            }

            // fetch and convert the pixels
            Pixels sourcePixels; // the original source image
            // The return value saying whether the image was found is ignored; a missing image
            // shows up as the conversion below failing to produce Pixels16.
            dataSource.GetSourcePixelsData(imageName, out sourcePixels, out metadata);
            // Any source bit depth is converted to 16-bit; a result that is not Pixels16 counts as
            // unconvertible and throws.
            pixels = BelleRo.Utilities.Image.Arithmetic.PixelOperations.ConvertAnyBitPixelsTo16BitPixels(sourcePixels) as Pixels16;
            if (pixels == null)
            {
                throw new TransformFunctionException("Source image must be convertible to a 16-bit image");
            }

            // Take ownership of this instance.  We are responsible for freeing it - in the calling routine.
            // This object is also presented to the results sink so it should NOT be freed till the sink 
            // is discarded - an indeterminate amount of time.
            pixels.Hold();
        }

        /// <summary>Add cell data results to results sink.</summary>
        /// <param name="resultSink">The result sink.</param>
        /// <param name="cellDataResults">The cell data results.</param>
        protected void AddCellDataResults(IDataSink resultSink, IEnumerable<double[]> cellDataResults)
        {
            // Every row goes to the same all-zero location, so measurements from different planes
            // are not told apart here.
            var location = new SinglePlaneLocation(0, 0, 0, 0);

            // each item in moment result has format:
            // "CELL#, AREA, LEFT, TOP, RIGHT, BOTTOM, ECCEN, ELLONG, VAR, STD, SKEW, KURT, XCEN, YCEN, " + 
            //    "XFIRST, YFIRST, XLAST, YLAST, PIX, SUM, MIN, MAX, RATIO, HOLES
            foreach (double[] row in cellDataResults)
            {
                // Column 0 holds the cell number; it is truncated to int and used as the object
                // number, while the full row, including column 0, is stored as the values.
                resultSink.AddResultMeasurements(location, (int)row[0], row);
            }
        }

        /// <summary>Create segmentation and add cell map and result image into it.</summary>
        /// <param name="result">The result image.</param>
        /// <param name="cellMap">The cell map.</param>
        /// <param name="featureColorMapping">Feature to color mapping.</param>
        /// <returns>plane segmentaion.</returns>
        protected PlaneSegmentation CreatePlaneSegmentation(Pixels result, Pixels cellMap, Dictionary<int, Color> featureColorMapping)
        {
            PlaneSegmentation segmentation;
            // The result image takes precedence for sizing; the cell map sets the size only when
            // there is no result image. The two are not checked against each other.
            if (result != null)
            {
                // The color mapping is required only when a result image is given, because only
                // the feature map uses it.
                if (featureColorMapping == null)
                {
                    throw new ArgumentNullException("featureColorMapping");
                }

                segmentation = PlaneSegmentation.Create(result.Width, result.Height);
            }
            else if (cellMap != null)
            {
                segmentation = PlaneSegmentation.Create(cellMap.Width, cellMap.Height);
            }
            else
            {
                throw new TransformFunctionException("Both cell map and result data are null");
            }

            try
            {
                if (result != null)
                {
                    segmentation.SetFeatureMap(result, featureColorMapping);
                }

                if (cellMap != null)
                {
                    segmentation.AddCellMap(cellMap);
                }
            }
            catch (PixelsUtilitiesFailureException ex)
            {
                // The reporter may be null, for example when Initialize was given null, so
                // reporting is skipped and only the wrapped exception is thrown.
                if (this.ExceptionReporter != null)
                {
                    this.ExceptionReporter.HandleException(ex, ExceptionStatus.Unexpected);
                }

                // Only PixelsUtilitiesFailureException is wrapped; other exceptions pass through
                // unchanged.
                throw new TransformFunctionException(
                    "An error occurred while trying to create plane segmentation information", ex);
            }

            return segmentation;
        }

        /// <summary>Add cell map and result image into results sink.</summary>
        /// <param name="resultData">The result Data.</param>
        /// <param name="resultMaskName">Name of the segmentatation result mask.</param>
        /// <param name="planeSegmentation">The plane segmentation.</param>
        /// <param name="sourceMetadata">The metadata to use.</param>
        protected void AddResultSegmentationData(IDataSink resultData, string resultMaskName, PlaneSegmentation planeSegmentation, PlaneMetadata sourceMetadata)
        {
            try
            {
                // Failures adding to the sink are reported and rethrown as
                // TransformFunctionException, so callers get the same exception type as
                // CreatePlaneSegmentation throws.
                resultData.AddResultSegmentationData(resultMaskName, planeSegmentation, sourceMetadata);
            }
            catch (PixelsUtilitiesFailureException ex)
            {
                if (this.ExceptionReporter != null)
                {
                    this.ExceptionReporter.HandleException(ex, ExceptionStatus.Unexpected);
                }

                throw new TransformFunctionException(
                    "An error occurred while trying to create plane segmentation information", ex);
            }
        }
        #endregion utilities
    }
}
