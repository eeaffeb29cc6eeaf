using System;
using System.Collections.Generic;
using System.Linq;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// SimpleDataSource defines a bare-bones data source class that maintains lists of pixels, their associated 
    /// metadata, and masks.
    /// </summary>
    public class SimpleDataSource : IDataSource
    {
        #region Group 1 -- Construction

        /// <summary>
        /// Creates a new instance of SimpleDataSource
        /// </summary>
        public SimpleDataSource()
        {
            // The pixel and metadata lists are filled in pairs, so an index refers to the same
            // plane in both; the index-based access relies on this.
            _pixelsList = new List<ListItem>();
            _metadataList = new List<ListItem>();
            _masksPixelsList = new List<ListItem>();
        }

        /// <summary>
        /// Creates a new instance of SimpleDataSource initialized with a pixels and meta data instance
        /// </summary>
        /// <param name="name">The name associated with the set of pixels</param>
        /// <param name="pixels">The pixels instance to use (will be held until CleanUp is called on the data source)</param>
        /// <param name="metadata">The plane metadata</param>
        public SimpleDataSource(string name, Pixels pixels, PlaneMetadata metadata)
            : this()
        {
            AddSourcePixels(name, pixels, metadata);
        }

        #endregion

        #region Group 2 -- Source Pixels

        /// <summary>
        /// Adds a pixels instance to the data source's list
        /// </summary>
        /// <param name="name">The name associated with the set of pixels</param>
        /// <param name="pixels">The pixels instance to use (will be held until CleanUp is called on the data source)</param>
        /// <param name="metadata">The plane metadata</param>
        public void AddSourcePixels(string name, Pixels pixels, PlaneMetadata metadata)
        {
            // Names must be unique among source pixels. Lookup uses string.Equals, so a null name
            // throws NullReferenceException once the list is not empty.
            if (GetSourcePixels(name) != null)
                throw new ArgumentException("name already exists in list");
            // Hold is called before the add and matched by Release in CleanUp; any pixels passed
            // in stay held until CleanUp is called.
            pixels.Hold();
            _pixelsList.Add(new ListItem {Name = name, Value = pixels});
            _metadataList.Add(new ListItem {Name = name, Value = metadata});
        }

        /// <summary>
        /// Adds several pixels instances to the data source's list
        /// </summary>
        /// <param name="names">A list of names associated with each set of pixels</param>
        /// <param name="pixels">A corresponding list of pixels instances to use (will be held until CleanUp is called on the data source)</param>
        /// <param name="metadata">A corresponding list metadata</param>
        public void AddSourcePixels(IList<string> names, IList<Pixels> pixels, IList<PlaneMetadata> metadata)
        {
            // names may be null only when the lists are empty; otherwise names[i] would throw in
            // the loop. On a duplicate name, items added before it stay added.
            if (metadata.Count != pixels.Count || (names != null && names.Count != metadata.Count))
                throw new ArgumentException("The inputs to AddSourcePixels must all contain the same number of items");
            
            for (var i = 0; i < metadata.Count; i++)
                AddSourcePixels(names[i], pixels[i], metadata[i]);
        }

        /// <summary>
        /// Adds a pixels instance to the data source's mask list
        /// </summary>
        /// <param name="name">The name associated with the set of pixels</param>
        /// <param name="pixels">The pixels instance to use (will be held until CleanUp is called on the data source)</param>
        /// <remarks>This method is not CLS-compliant</remarks>
        [CLSCompliant(false)]
        public void AddMaskPixels(string name, Pixels16 pixels)
        {
            // Mask names have their own namespace, separate from source pixel names.
            if (GetSourceMaskPixels(name) != null)
                throw new ArgumentException("name already exists in list");

            pixels.Hold();
            _masksPixelsList.Add(new ListItem { Name = name, Value = pixels });
        }

        /// <summary>
        /// Gets the pixels and meta data instances associated with the specified name
        /// </summary>
        /// <param name="name">The name of the pixels to retrieve</param>
        /// <param name="pixels">The pixels instance to return</param>
        /// <param name="metadata">The metadata instance to return</param>
        /// <returns>True, if the data was found</returns>
        public bool GetSourcePixelsData(string name, out Pixels pixels, out PlaneMetadata metadata)
        {
            // Returns false when the name is not found; pixels and metadata are then null.
            pixels = GetSourcePixels(name);
            metadata = GetSourceMetadata(name);
            // even if metadata doesn't exist, pixels are still valid
            return pixels != null;
        }

        /// <summary>
        /// Get a pixels instance from the current list of pixels instances
        /// </summary>
        /// <param name="name">The name of the pixels instance to retrieve</param>
        /// <returns>The pixels instance if it is found in list else null</returns>
        public Pixels GetSourcePixels(string name)
        {
            // Linear search by name, ordinal and case-sensitive. The first match wins, although
            // adding a duplicate is already blocked.
            return _pixelsList.Where(entry => entry.Name.Equals(name)).Select(entry => entry.Value).FirstOrDefault() as
                   Pixels;
        }

        /// <summary>
        /// Gets the meta data instance from the current list of plane metadata instances
        /// </summary>
        /// <param name="name">The name of the meta data instance to retrieve</param>
        /// <returns>The plane metadata instance if it is found in list else null</returns>
        public PlaneMetadata GetSourceMetadata(string name)
        {
            return _metadataList.Where(entry => entry.Name.Equals(name)).Select(entry => entry.Value).FirstOrDefault() as
                   PlaneMetadata;
        }

        /// <summary>
        /// Gets a pixels instance from the current list of mask pixels instances
        /// </summary>
        /// <param name="name">The name of the pixels instance to retrieve</param>
        /// <returns>The pixels instance if it is found in list else null</returns>
        [CLSCompliant(false)]
        public Pixels16 GetSourceMaskPixels(string name)
        {
            return _masksPixelsList.Where(entry => entry.Name.Equals(name)).Select(entry => entry.Value).FirstOrDefault() as
                   Pixels16;
        }

        #endregion

        #region Group 3 -- Combined Channels/Planes Container

        // Note: This class does not support this interface since it does not contain a way to associate multiple pixels
        // instances (channels) with one transform invocation and multiple invocations into one dataset, as many image file 
        // formats do.

        /// <summary>
        /// Not supported by this data source
        /// </summary>
        public bool GetSourceDatasetPixelsData(string name, SinglePlaneLocation absoluteLocation, out Pixels pixels, out PlaneMetadata metadata)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported by this data source
        /// </summary>
        public SinglePlaneLocation GetSourcePixelsLocation(string name)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Group 4 -- Source Object Segmentation

        /// <summary>
        /// Converts the mask whose name is specified to a PlaneSegmentation object
        /// </summary>
        /// <param name="name">Name of mask to convert to segmentation</param>
        /// <param name="segmentation">The value of the segmentation object from the current z stack and time index</param>
        /// <param name="metadata">The value of the plane metadata from the current z stack and time index</param>
        /// <returns>True, if the data was found and could be remapped into a PlaneSegmentation object</returns>
        public bool GetSourceSegmentationData(string name, out PlaneSegmentation segmentation, out PlaneMetadata metadata)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("name cannot be null or empty");

            var mask = GetSourceMaskPixels(name);
            if (mask == null)
                throw new ArgumentException("name does not match any mask");
            // The segmentation takes its size from the mask. The metadata is always empty because
            // masks are stored without metadata.
            segmentation = PlaneSegmentation.Create(mask.Width, mask.Height);
            segmentation.AddBinaryCellMask(mask);
            metadata = new PlaneMetadata(new Dictionary<string, object>());
            // even if metadata doesn't exist, the remapping is still valid
            return true;
        }

        #endregion

        #region Group 5 -- By-Index Data Access

        /// <summary>
        /// Gets the pixels and meta data instances associated with a zero-relative index value
        /// </summary>
        /// <param name="index">The zero-relative index value of the pixels to retrieve</param>
        /// <param name="pixels">The pixels instance to return</param>
        /// <param name="metadata">The metadata instance to return</param>
        /// <returns>True, if the data was found</returns>
        /// <remarks>This method is intended for quick iteration across all pixels and metadata</remarks>
        public bool GetSourcePixelsDataByIndex(int index, out Pixels pixels, out PlaneMetadata metadata)
        {
            if (index < 0)
                throw new ArgumentException("index cannot be negative");
            if (index >= _pixelsList.Count)
                throw new ArgumentException("index cannot be equal or greater than collection size");
            // Both lists are indexed together; this relies on the paired adds keeping them the
            // same length.
            pixels = _pixelsList[index].Value as Pixels;
            metadata = _metadataList[index].Value as PlaneMetadata;

            return true;
        }
        
        #endregion

        #region Group 6 -- Measurement and Classification Methods

        /// <summary>
        /// Returns true if the name of an input image to a transform exists in the data source.
        /// </summary>
        /// <param name="columnName">Name of a column</param>
        /// <returns></returns>
        public bool ColumnNameExist(string columnName)
        {
            // Always false: this source records no columns.
            return false;
        }

        /// <summary>
        /// Adds a column name for a measurement value to the data source.
        /// This method is used by the custom transform during transform definition creation phase.
        /// </summary>
        public void AddMeasurementColumnName(string columnName)
        {
            // No-op
        }

        /// <summary>
        /// Adds a column name for a classification value to the data source.
        /// This method is used by the custom transform during transform definition creation phase.
        /// </summary>
        public void AddClassificationColumnName(string columnName)
        {
            // No-op
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The number of pixels instances currently stored in the data source
        /// </summary>
        public int SourcePixelsCount
        {
            // The lists are readonly and set in the constructor, so the null checks never apply
            // here.
            get { return _pixelsList==null ? 0 : _pixelsList.Count; }
        }

        /// <summary>
        /// The number of plane metadata instances currently stored in the data source
        /// </summary>
        public int PlaneMetadataCount
        {
            get { return _metadataList == null ? 0 : _metadataList.Count; }
        }

        /// <summary>
        /// The number of mask pixels instances currently stored in the data source
        /// </summary>
        public int MaskPixelsCount
        {
            get { return _masksPixelsList == null ? 0 : _masksPixelsList.Count; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Releases all pixel and metadata instances held by the data source
        /// </summary>
        public void CleanUp()
        {
            // Each Hold from the add methods is released once. Calling CleanUp again finds empty
            // lists and releases nothing.
            foreach (var listItem in _pixelsList)
                ((Pixels) listItem.Value).Release();
            
            foreach (var listItem in _masksPixelsList)
                ((Pixels)listItem.Value).Release();
            _pixelsList.Clear();
            _masksPixelsList.Clear();
            _metadataList.Clear();
        }

        /// <summary>
        /// Gets a new data source that has been cropped as specified
        /// </summary>
        /// <param name="areaX">x-axis coordinate of the upper-left corner of the cropped region</param>
        /// <param name="areaY">y-axis coordinate of the upper-left corner of the cropped region</param>
        /// <param name="areaWidth">The number of pixels to the right of areaX that the cropped region will end</param>
        /// <param name="areaHeight">The number of pixels below areaY that the cropped region will end</param>
        /// <returns>The new data source</returns>
        public IDataSource CreateCroppedDataSource(int areaX, int areaY, int areaWidth, int areaHeight)
        {
            // The new source holds its own cropped pixels, so it needs its own CleanUp, separate
            // from this one.
            var source = new SimpleDataSource();
            // Crop the source pixels
            foreach (var listItem in _pixelsList)
            {
                // Metadata is reused as it is, so values that depend on the plane's geometry are
                // not adjusted for the crop.
                var oldMetadata = GetSourceMetadata(listItem.Name);
                var pixelsBaseReturn = PixelUtilities.Crop(
                    listItem.Value as IPixels, areaX, areaY, areaWidth, areaHeight);
                // If Crop returns a type other than Pixels, the as cast gives null and
                // AddSourcePixels fails when it calls Hold.
                source.AddSourcePixels(listItem.Name, pixelsBaseReturn as Pixels, oldMetadata);
            }
            // Crop the mask pixels
            foreach (var listItem in _masksPixelsList)
            {
                var maskPixelsBaseReturn = PixelUtilities.Crop(
                    listItem.Value as IPixels, areaX, areaY, areaWidth, areaHeight);
                source.AddMaskPixels(listItem.Name, maskPixelsBaseReturn as Pixels16);
            }
            return source;
        }

        #endregion
                
        #region Private Structures and Data

        /// <summary>
        /// The Name/Value pairs are kept in lists in insertion order, which is what makes index
        /// access possible.
        /// </summary>
        private struct ListItem
        {
            public string Name;
            public object Value;
        }
        private readonly List<ListItem> _pixelsList;
        private readonly List<ListItem> _metadataList;
        private readonly List<ListItem> _masksPixelsList;

        #endregion

        #region Custom Transform Parameters (Experimental)
        /// <summary>
        /// Gets the custom parameter values that were set in the host image analysis environment.
        /// This data source always returns null.
        /// This property is used during custom transform creation phase.
        /// </summary>
        public TransformParameters InputParameters
        {
            // Always null, so RunAnalysis builds the parameters from the configuration.
            get { return null; }
        }
        #endregion
    }
}
