#region using statements

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

#endregion // using statements

namespace BelleRo.Measurement
{
    /// <summary>
    /// Represents an image transform implementation in BelleRo.  The implementation plugin module must create an "IDataSink" implementation to be passed to the transform
    /// implementation so it can retrieve information about the transform parameters as well as source pixel data and pass result pixel data back to BelleRo.
    /// </summary>
    public class PlaneMeasurementData : IDataSource, IDataSink
    {
        // Encapsulates information about a pixels object
        private class PixelDataInfo
        {
            public string Name { get; private set; }

            // The absolute location of the plane (not relative to the measurement area)
            public SinglePlaneLocation Location { get; private set; }

            public Pixels Pixels { get; private set; }

            public PlaneMetadata Metadata { get; private set; }

            public PixelDataInfo(string name, Pixels pixels, PlaneMetadata metadata, SinglePlaneLocation location)
            {
                Name = name;
                Pixels = pixels;
                Metadata = metadata;
                Location = location;
            }
        }

        // Encapsulates information about a result segmentation
        private class SegmentationDataInfo
        {
            public string Name { get; private set; }

            public PlaneSegmentation PlaneSegmentation { get; private set; }

            public PlaneMetadata Metadata { get; private set; }

            public SegmentationDataInfo(string name, PlaneSegmentation planeSegmentation, PlaneMetadata metadata)
            {
                Name = name;
                PlaneSegmentation = planeSegmentation;
                Metadata = metadata;
            }
        }

        // May be null
        private readonly Dictionary<string, int> _channelTranslation;

        // Cached property pairs for the currently loaded transform
        private readonly TransformBaseProperties _properties;

        private List<PixelDataInfo> _sourcePixelData;
        private readonly List<SegmentationDataInfo> _sourceSegmentationData;

        private readonly List<PixelDataInfo> _resultPixelData;
        private readonly List<SegmentationDataInfo> _resultSegmentationData;

        private readonly GetImageAndMetadata _planeObtainerCallback;

        /// <summary>
        /// Initializes a new instance of the PlaneMeasurementData class.
        /// </summary>
        /// <param name="channelTranslation">The order of the planes in the dataset</param>
        /// <param name="properties">The properties of the transform that will be executing</param>
        /// <param name="parameters">An object containing the user-selected transform input parameters</param>
        /// <param name="planeObtainerCallback">A callback for the operation used to obtain images from a dataset, specific to the context in which the source image was
        /// obtained (the source image may be an annotated scan, reagent scan, or complete dataset based scan)</param>
        /// <exception cref="ArgumentNullException">Occurs if either properties or parameters are null</exception>
        public PlaneMeasurementData(
            Dictionary<string, int> channelTranslation,
            TransformBaseProperties properties,
            TransformParameters parameters,
            GetImageAndMetadata planeObtainerCallback)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            _planeObtainerCallback = planeObtainerCallback;
            _channelTranslation = channelTranslation;
            _properties = properties;
            InputParameters = parameters;
            ObjectMeasurementLabels = new Collection<ObjectMeasurementHeader>();

            _sourcePixelData = new List<PixelDataInfo>();
            _sourceSegmentationData = new List<SegmentationDataInfo>();

            _resultPixelData = new List<PixelDataInfo>();
            _resultSegmentationData = new List<SegmentationDataInfo>();
        }

        /// <summary>
        /// Clears out all stored state.  This is here to release the temporary result pixel and segmentation images after the measurement is complete.  It is called when
        /// the result pixels and segmentations are determined to no longer be needed.
        /// </summary>
        public void CleanUp()
        {
            // Every held pixels and segmentation object is released, and then all four lists are
            // emptied. ObjectMeasurementResults and the column labels are kept.
            _ClearPixels(_sourcePixelData);
            _ClearPixels(_resultPixelData);

            _ClearSegmentations(_sourceSegmentationData);
            _ClearSegmentations(_resultSegmentationData);
        }

        /// <summary>
        /// Gets the TransformParameters object containing the user-selected input parameters the transform will operate with
        /// </summary>
        public TransformParameters InputParameters { get; private set; }

        /// <summary>
        /// Retrieves pixels and metadata corresponding to a given pixel sink name
        /// </summary>
        /// <param name="name">The name of the pixels object to retrieve</param>
        /// <param name="pixels">Outputs the pixels object</param>
        /// <param name="metadata">Outputs the metadata object</param>
        /// <returns>Returns true if the specified pixel sink was found and its pixels have been added</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        public bool GetResultPixelsData(string name, out Pixels pixels, out PlaneMetadata metadata)
        {
            // Names are unique in this list because AddResultPixelsData rejects duplicates, so the
            // first match is the only match.
            foreach (var info in _resultPixelData.Where(info => info.Name == name))
            {
                pixels = info.Pixels;
                metadata = info.Metadata;
                return true;
            }

            pixels = null;
            metadata = null;
            return false;
        }

        /// <summary>
        /// Retrieves segmentation and metadata corresponding to a given segmentation sink name
        /// </summary>
        /// <param name="name">The name of the segmentation sink</param>
        /// <param name="planeSegmentation">Outputs the PlaneSegmentation object</param>
        /// <param name="metadata">Outputs the metadata object</param>
        /// <returns>Returns true if the specified sink was found and its result has been added</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        public bool GetResultSegmentationData(string name, out PlaneSegmentation planeSegmentation, out PlaneMetadata metadata)
        {
            // AddResultSegmentationData rejects duplicate names, so at most one entry matches.
            foreach (var info in _resultSegmentationData.Where(info => info.Name == name))
            {
                planeSegmentation = info.PlaneSegmentation;
                metadata = info.Metadata;
                return true;
            }

            planeSegmentation = null;
            metadata = null;
            return false;
        }

        /// <summary>
        /// Gets the number of results pixels objects that were added
        /// </summary>
        public int ResultPixelsCount
        {
            get { return _resultPixelData.Count; }
        }

        /// <summary>
        /// Gets the results of an object measurement.  May be null if an IGetMeasurements plugin is not being used.
        /// </summary>
        public IList<double[]> ObjectMeasurementResults { get; private set; }
        
        /// <summary>
        /// Gets the column labels for the result measurements.
        /// </summary>
        public Collection<ObjectMeasurementHeader> ObjectMeasurementLabels { get; private set; }

        /// <summary>
        /// Gets a clone of all results segmentations
        /// </summary>
        public IEnumerable<PlaneSegmentation> ResultSegmentations
        {
            // A new list is built on each access. The segmentation objects themselves are shared,
            // not cloned, and the list carries no extra hold.
            get { return _resultSegmentationData.Select(info => info.PlaneSegmentation).ToList(); }
        }

        /// <summary>
        /// Retrieves pixels and metadata corresponding to a given pixel source name
        /// </summary>
        /// <param name="name">Name of the pixels object to retrieve</param>
        /// <param name="pixels">Outputs the pixels object</param>
        /// <param name="metadata">Outputs the metadata object</param>
        /// <returns>True if the specified pixel source was found and its pixels have been added</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        public bool GetSourcePixelsData(string name, out Pixels pixels, out PlaneMetadata metadata)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name parameter cannot be null or empty", "name");
            }

            // Source names may repeat, because SetSourcePlanes does not check them, so the first
            // entry with this name wins.
            var info = _sourcePixelData.Where(data => data.Name.Equals(name)).FirstOrDefault();
            if (info == null)
            {
                pixels = null;
                metadata = null;
                return false;
            }

            // Pixels are returned by reference with no extra hold. Only the metadata is cloned.
            pixels = info.Pixels;

            // Create cloned metadata to return to the caller, which allows the caller to modify the metadata without affecting
            // the internal stored data in the transform callback object
            metadata = PlaneMetadata.ClonePlaneMetadata(info.Metadata);
            return true;
        }

        /// <summary>
        /// Retrieves the location of the input plane
        /// </summary>
        /// <param name="name">The name of the plane</param>
        /// <returns>The plane location</returns>
        public SinglePlaneLocation GetSourcePixelsLocation(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name parameter cannot be null or empty", "name");
            }

            // Returns null both when the name is unknown and when the plane was set without a
            // location.
            var info = _sourcePixelData.Where(data => data.Name.Equals(name)).FirstOrDefault();
            if (info != null)
            {
                return info.Location;
            }

            return null;
        }

        /// <summary>
        /// Retrieves pixels and metadata corresponding to a given pixel source name, and a specific, absolute plane location in the dataset.  This call
        /// should only use the location index fields and channel index fields.
        /// </summary>
        /// <param name="name">Name of the pixels channel to retrieve</param>
        /// <param name="absoluteLocation">The absolute location of the plane in the dataset</param>
        /// <param name="pixels">Outputs the pixels object</param>
        /// <param name="metadata">Outputs the metadata object</param>
        /// <returns>True if the specified pixel source was found and its pixels have been added</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
        public bool GetSourceDatasetPixelsData(
            string name,
            SinglePlaneLocation absoluteLocation,
            out Pixels pixels,
            out PlaneMetadata metadata)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name parameter cannot be null or empty", "name");
            }

            int channel;
            // A name missing from the translation table, or a null table, falls back to channel 0
            // rather than failing.
            if (_channelTranslation == null || !_channelTranslation.TryGetValue(name, out channel))
            {
                channel = 0;
            }

            // The caller's location object is modified in place, so its ChannelStep changes after
            // this call. absoluteLocation must not be null.
            absoluteLocation.ChannelStep = channel;

            // The channel is written to the location before this check, so the caller's object is
            // changed even when the call throws.
            if (_planeObtainerCallback == null)
            {
                throw new MeasurementFailureException("GetSourceDatasetPixelsData called when a callback hasn't been set");
            }

            PlaneMetadata tempMetadata;
            _planeObtainerCallback(absoluteLocation, out pixels, out tempMetadata);

            // Need to return a cloned instance of the metadata to the transform to prevent the transform from modifying the original (passed by reference)
            // instance
            metadata = PlaneMetadata.ClonePlaneMetadata(tempMetadata);
            // Always true once the callback returns. A missing plane shows up only as whatever the
            // callback puts in pixels.
            return true;
        }

        /// <summary>
        /// Retrieves pixels and metadata corresponding to a specific plane
        /// </summary>
        /// <param name="index">The index of the plane being requested</param>
        /// <param name="pixels">Outputs the pixels object</param>
        /// <param name="metadata">Outputs the metadata object</param>
        /// <returns>Returns true if the specified pixel source was found and its pixels have been added</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        public bool GetSourcePixelsDataByIndex(int index, out Pixels pixels, out PlaneMetadata metadata)
        {
            // Only the upper bound is checked. A negative index throws from ElementAt instead of
            // returning false.
            if (index >= _sourcePixelData.Count)
            {
                pixels = null;
                metadata = null;
                return false;
            }

            pixels = _sourcePixelData.ElementAt(index).Pixels;
            metadata = PlaneMetadata.ClonePlaneMetadata(_sourcePixelData.ElementAt(index).Metadata);
            return true;
        }

        /// <summary>
        /// Gets the number of available pixel sources
        /// </summary>
        public int SourcePixelsCount
        {
            get { return _sourcePixelData.Count; }
        }

        /// <summary>
        /// Retrieves segmentation and metadata corresponding to a given segmentation source name
        /// </summary>
        /// <param name="name">The name of the segmentation source</param>
        /// <param name="segmentation">Outputs the segmentation object</param>
        /// <param name="metadata">Outputs the metadata object</param>
        /// <returns>True if the specified pixel source was found and its pixels have been added</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        public bool GetSourceSegmentationData(string name, out PlaneSegmentation segmentation, out PlaneMetadata metadata)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name parameter cannot be null or empty", "name");
            }

            var info = _sourceSegmentationData.Where(data => data.Name.Equals(name)).FirstOrDefault();
            if (info == null)
            {
                segmentation = null;
                metadata = null;
                return false;
            }

            segmentation = info.PlaneSegmentation;

            // Create cloned metadata to return to the caller, which allows the caller to modify the metadata without affecting
            // the internal stored data in the transform callback object
            metadata = PlaneMetadata.ClonePlaneMetadata(info.Metadata);
            return true;
        }

        /// <summary>
        /// Retrieves a pixels sink's PlaneMetadata object
        /// </summary>
        /// <param name="name">The name of the pixels sink as defined by the plugin module that processes the image</param>
        /// <returns>A reference to the PlaneMetadata object, or null if the sink did not exist</returns>
        public PlaneMetadata GetSourceMetadata(string name)
        {
            // Unlike the other source lookups, a null or empty name is not rejected here. It
            // simply finds no match and returns null.
            var sink = _sourcePixelData.Where(data => data.Name.Equals(name)).
                Select(data => data.Metadata).
                FirstOrDefault();

            if (sink == null)
            {
                return null;
            }

            // Create cloned metadata to return to the caller, which allows the caller to modify the metadata without affecting
            // the internal stored data in the transform callback object
            return PlaneMetadata.ClonePlaneMetadata(sink);
        }

        /// <summary>
        /// Check if a column name already exists
        /// </summary>
        /// <param name="columnName">The name of the column</param>
        /// <returns>Whether the column exists</returns>
        public bool ColumnNameExist(string columnName)
        {
            // Matching is case-sensitive and ordinal, so names differing only in case count as
            // separate columns.
            return ObjectMeasurementLabels.Any(columnLabel => columnLabel.MeasurementName.Equals(columnName));
        }

        /// <summary>
        /// Adds a source segmentation data set by the plugin.  You cannot reference a planeSegmentation once
        /// you've added it here.
        /// </summary>
        /// <param name="name">The name of the segmentation sink request</param>
        /// <param name="segmentation">The PlaneSegmentation object that was generated as a result of the plugin processing an image</param>
        /// <param name="metadata">The PlaneMetadata object that was generated as a result of the plugin processing an image</param>
        public void AddSourceSegmentationData(string name, PlaneSegmentation segmentation, PlaneMetadata metadata)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Null is caught just above, so this only rejects the empty string, with a different
            // exception type.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name parameter cannot be empty", "name");
            }

            if (segmentation == null)
            {
                throw new ArgumentNullException("segmentation");
            }

            if (metadata == null)
            {
                throw new ArgumentNullException("metadata");
            }

            // Source segmentations may share a name, unlike result segmentations. The hold taken
            // here is released by CleanUp or when a cropped copy is refused.
            segmentation.Hold();
            _sourceSegmentationData.Add(new SegmentationDataInfo(name, segmentation, metadata));
        }

        /// <summary>
        /// Adds a result name of a responder
        /// </summary>
        /// <param name="columnName">The name of the result column</param>
        public void AddClassificationColumnName(string columnName)
        {
            _AddColumnName(columnName, true);
        }

        /// <summary>
        /// Adds a result name of a measurement
        /// </summary>
        /// <param name="columnName">The name of the result column</param>
        public void AddMeasurementColumnName(string columnName)
        {
            _AddColumnName(columnName, false);
        }

        /// <summary>
        /// Add the column name
        /// </summary>
        /// <param name="columnName">The name of the column</param>
        /// <param name="isClassification">Whether the value is a classifier or measurement</param>
        private void _AddColumnName(string columnName, bool isClassification)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentException("Invalid column name ");
            }

            // A duplicate name is silently ignored, and the first header's classifier flag is kept
            // even if the second call asks for the other kind.
            if (!ColumnNameExist(columnName))
            {
                ObjectMeasurementLabels.Add(new ObjectMeasurementHeader(columnName, isClassification));
            }
        }

        /// <summary>
        /// Adds a result segmentation data set by the plugin.  You cannot reference a planeSegmentation once
        /// you've added it here.
        /// </summary>
        /// <param name="name">The name of the segmentation sink request</param>
        /// <param name="segmentation">The PlaneSegmentation object that was generated as a result of the plugin processing an image</param>
        /// <param name="metadata">The PlaneMetadata object that was generated as a result of the plugin processing an image</param>
        public void AddResultSegmentationData(string name, PlaneSegmentation segmentation, PlaneMetadata metadata)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name parameter cannot be null or empty", "name");
            }

            if (segmentation == null)
            {
                throw new ArgumentNullException("segmentation");
            }

            if (metadata == null)
            {
                throw new ArgumentNullException("metadata");
            }

            // Name matching is by exact string equality. The duplicate check runs before the hold,
            // so a rejected call takes no reference.
            if (_resultSegmentationData.Any(info => info.Name == name))
            {
                throw new ArgumentException("Result segmentation with the specified name already exists", name);
            }

            // Every result segmentation is held once here and released by _ClearSegmentations,
            // either in CleanUp or in the next SetSourcePlanes.
            _resultSegmentationData.Add(new SegmentationDataInfo(name, segmentation, metadata));
            segmentation.Hold();
        }

        /// <summary>
        /// Adds the results of an object measurement to the current list of measurements.  If this is not called for a IGetMeasurements based module then nothing will be saved.
        /// </summary>
        /// <param name="location">An object representing which plane the measurements apply to in the dataset</param>
        /// <param name="objectNumber">The object number (starts at 1).  You can leave this as zero is objectNumber is being tracked elsewhere.</param>
        /// <param name="rowValues">An array of measurements for the object.  The number of items in this array must match the size of ObjectMeasurementLabels.</param>
        public void AddResultMeasurements(SinglePlaneLocation location, int objectNumber, double[] rowValues)
        {
            // The location and object number are not stored, so rows must be added in object
            // order. Row length is not checked against ObjectMeasurementLabels.
            ObjectMeasurementResults.Add(rowValues);
        }

        /// <summary>
        /// Adds a result pixels sink
        /// </summary>
        /// <param name="name">The name of the pixels sink as defined by the plugin module that processes the image</param>
        /// <param name="pixels">The image data</param>
        /// <param name="metadata">The metadata for the pixels sink along with other properties about how the scaling, offsets, and colors should
        /// be interpreted in the context of display of the image in BelleRo.  This function assumes ownership of the input PlaneMetadata object,
        /// so it should no longer be accessed after calling this function.  To link multiple pixels objects with the same metadata, you can pass the
        /// same instance to multiple calls to AddResultPixelsSink.  The internal code will not free the object until its reference count reaches 0.</param>
        public void AddResultPixelsData(string name, Pixels pixels, PlaneMetadata metadata)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name parameter cannot be null or empty", "name");
            }

            if (pixels == null)
            {
                throw new ArgumentNullException("pixels");
            }

            if (metadata == null)
            {
                throw new ArgumentNullException("metadata");
            }

            if (_resultPixelData.Any(info => info.Name == name))
            {
                throw new ArgumentException("Result pixels with the specified name already exists", name);
            }

            // Result pixels have no plane location; GetSourcePixelsLocation only searches the
            // source list.
            _resultPixelData.Add(new PixelDataInfo(name, pixels, metadata, null));
            // The matching release happens only in CleanUp; SetSourcePlanes does not clear result
            // pixels.
            pixels.Hold();
        }

        /// <summary>
        /// Sets the source pixels to be included in step 1.  The number of the parameters must match the required inputs of the transform, or be greater (if plugin allows
        /// additional inputs)
        /// </summary>
        /// <param name="sourceNames">The names of the source pixels and metadata in order</param>
        /// <param name="sourcePixels">The pixels to be used as input</param>
        /// <param name="sourceMetadata">Metadata properties corresponding to the pixels</param>
        /// <param name="planeLocations">Optional list of locations for the planes being sent in</param>
        /// <exception cref="MeasurementFailureException">Occurs when the transform does not accept pixels as input, or if the three parameters to this function
        /// do no all have the same count</exception>
        /// <exception cref="ArgumentOutOfRangeException">Occurs when the number of items in the parameters does not match the number of inputs required by the
        /// transform, and the transform does not allow for a variable number of inputs</exception>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public void SetSourcePlanes(
            IList<string> sourceNames,
            IList<Pixels> sourcePixels,
            IList<PlaneMetadata> sourceMetadata,
            IList<SinglePlaneLocation> planeLocations)
        {
            // The old list is kept aside and released only at the end, so its pixels stay held if
            // any check below throws. When a check throws, the field is left as an empty list and
            // the old entries are never released.
            var oldLabels = _sourcePixelData;
            _sourcePixelData = new List<PixelDataInfo>();

            // This is a user error that should never happen through the GUI
            if (!_properties.AcceptsPixels.GetValue())
            {
                throw new MeasurementFailureException("Cannot set source planes because the transform does not require any");
            }

            bool allowAdditionalPlanes = _properties.AllowAdditionalPlanes.GetValue();

            // This is an internal logic error and should never happen, under any circumstances.
            if (sourceMetadata.Count != sourcePixels.Count || (sourceNames.Count != sourcePixels.Count && !allowAdditionalPlanes))
            {
                throw new MeasurementFailureException("The inputs to SetSourcePlanes must all contain the same number of items");
            }

            // Only inputs whose UI is available count toward the required number. A transform with
            // 3 names where 1 is unavailable expects exactly 2 pixels.
            List<ValueParameter<string>> enabledSources =
                InputParameters.InputImageNames.Cast<ValueParameter<string>>().Where(image => image.UiIsAvailable).ToList();
            if (!allowAdditionalPlanes && enabledSources.Count != sourcePixels.Count)
            {
                throw new ArgumentOutOfRangeException(
                    "sourcePixels",
                    "The number of inputs must match the number of items required by the transform");
            }

            for (int index = 0; index < sourcePixels.Count; index++)
            {
                // Sometimes there will be NULL placeholder pixels
                if (sourcePixels[index] != null)
                {
                    sourcePixels[index].Hold();
                }

                // In cases where the transform accepts a variable number of inputs, and a non-default number was used
                if (allowAdditionalPlanes && index >= InputParameters.InputImageNames.Count)
                {
                    InputParameters.InputImageNames.AddAdditionalInput();
                    sourceNames.Add(InputParameters.InputImageNames[index].GetValue());
                }

                // When planeLocations is given it must have at least as many items as
                // sourcePixels, or indexing throws.
                _sourcePixelData.Add(new PixelDataInfo(sourceNames[index], sourcePixels[index], sourceMetadata[index], planeLocations != null ? planeLocations[index] : null));
            }

            // Reset the cached cell results
            ObjectMeasurementResults = new List<double[]>();

            // Result segmentations from a previous run are released because they no longer match
            // the new sources. Result pixels are not cleared here.
            _ClearSegmentations(_resultSegmentationData);
            // The old sources are released only after the new ones have been held. A pixels object
            // passed in both sets never drops to a zero hold count in between.
            _ClearPixels(oldLabels);
        }

        /// <summary>
        /// Called by the transform if an unrecoverable error happens during processing.  It alerts the caller that the transform did not execute normally, so the transform can
        /// call AbortRuntime on the engine.
        /// </summary>
        /// <param name="theError">A description of the error</param>
        public void SetError(string theError)
        {
            // The message is fixed, so the text in theError does not reach the exception.
            throw new MeasurementFailureException("Exception during transform");
        }

        /// <summary>
        /// Releases the pixels held by the given entries and empties the collection.
        /// </summary>
        /// <param name="pixelTable">The list of source image objects</param>
        private void _ClearPixels(ICollection<PixelDataInfo> pixelTable)
        {
            // Each non-null entry gets exactly one release, balancing the single hold taken when
            // it was added. The list is cleared so a second call does nothing.
            foreach (var entry in pixelTable.Where(entry => entry.Pixels != null))
            {
                entry.Pixels.Release();
            }

            pixelTable.Clear();
        }

        /// <summary>
        /// Releases each non-null segmentation once and then empties the list, so calling it twice
        /// does not release anything twice.
        /// </summary>
        private void _ClearSegmentations(ICollection<SegmentationDataInfo> segmentationTable)
        {
            foreach (var segmentation in segmentationTable.Where(segmentation => segmentation.PlaneSegmentation != null))
            {
                segmentation.PlaneSegmentation.Release();
            }

            segmentationTable.Clear();
        }

        /// <summary>
        /// Creates a copy of this source data sink but with cropped input pixel sources
        /// </summary>
        /// <param name="areaX">X origin of the cropped area</param>
        /// <param name="areaY">Y origin of the cropped area</param>
        /// <param name="areaWidth">Width of the cropped area</param>
        /// <param name="areaHeight">Height of the cropped area</param>
        /// <returns>The copy of this IDataSource object, but with all input pixels objects cropped</returns>
        public IDataSource CreateCroppedDataSource(int areaX, int areaY, int areaWidth, int areaHeight)
        {
            // The copy carries only pixel sources. Source segmentations would need cropping too,
            // so their presence is refused outright.
            if (_sourceSegmentationData != null && _sourceSegmentationData.Count > 0)
            {
                throw new NotImplementedException("Cannot crop data source that contains segmentation data");
            }

            // The copy shares the channel table, properties, parameters and callback with this
            // instance. Its result lists and measurement rows start empty, and
            // ObjectMeasurementResults stays null until SetSourcePlanes is called on the copy.
            var cloned = new PlaneMeasurementData(_channelTranslation, _properties, InputParameters, _planeObtainerCallback);

            foreach (var entry in _sourcePixelData)
            {
                // Each crop is a separate pixels object that is never given a Hold here. Metadata
                // and location are shared uncloned with the original entry.
                IPixels tempPixels = PixelUtilities.Crop(
                    entry.Pixels,
                    areaX,
                    areaY,
                    areaWidth,
                    areaHeight);

                // If Crop returns an IPixels that is not a Pixels, the entry gets null pixels,
                // which the lookups return as is and the clear helpers skip.
                cloned._sourcePixelData.Add(new PixelDataInfo(entry.Name, tempPixels as Pixels, entry.Metadata, entry.Location));
            }

            // Add the output columns of the base, uncropped instance to the clone (if ObjectMeasurementLabels has been written to)
            if (ObjectMeasurementLabels != null)
            {
                // Header objects are shared, not copied. They are immutable, so sharing them is
                // harmless.
                foreach (var label in ObjectMeasurementLabels)
                {
                    cloned.ObjectMeasurementLabels.Add(label);
                }
            }

            return cloned;
        }
    }
}
