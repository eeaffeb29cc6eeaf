using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using BelleRo.StatusOutput;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image.Arithmetic;

namespace BelleRo.Utilities.Image
{
    /// <summary>
    /// This class holds the segmentation data. There should be 0 or more SegmentationType(s)
    /// per segmentation. Each SegmentationType has a list of segmentation objects. Each segmentation
    /// object has list of PixelRun(s).  Factory method of ObjectSegmentation will return null if there is 
    /// no data for an object ID. 
    /// </summary>
    [System.CLSCompliant(true)]
    public class PlaneSegmentation : AutoDisposable, IMemoryConsumer
    {
        #region  Constants

        /// <summary>
        /// The xml tag for the bounding rectangle.
        /// </summary>
        private const string _PlaneSegmentationXmlBoundingRectangleName = "BoundingRectangle";

        /// <summary>
        /// The xml tag for the plane segmentation object.
        /// </summary>
        private const string _PlaneSegmentationXmlClassName = "PlaneSegmentation";

        /// <summary>
        /// The xml tag for the height.
        /// </summary>
        private const string _PlaneSegmentationXmlHeightName = "Height";

        /// <summary>
        /// The xml tag for the width.
        /// </summary>
        private const string _PlaneSegmentationXmlWidthName = "Width";

        /// <summary>
        /// The xml tag for the object id.
        /// </summary>
        private const string _PlaneSegmentationXmlObjectIdName = "Id";

        /// <summary>
        /// The xml tag for the object.
        /// </summary>
        private const string _PlaneSegmentationXmlObjectName = "Object";

        /// <summary>
        /// The xml tag for the pixel run.
        /// </summary>
        private const string _PlaneSegmentationXmlPixelRunName = "Run";

        /// <summary>
        /// The xml tag for the length.
        /// </summary>
        private const string _PlaneSegmentationXmlRunLengthName = "L";

        /// <summary>
        /// The xml tag for the run list.
        /// </summary>
        private const string _PlaneSegmentationXmlRunListName = "RunList";

        /// <summary>
        /// The xml tag for the x coordinate.
        /// </summary>
        private const string _PlaneSegmentationXmlRunXName = "X";

        /// <summary>
        /// The xml tag for the y coordinate.
        /// </summary>
        private const string _PlaneSegmentationXmlRunYName = "Y";

        /// <summary>
        /// The xml tag for the segmentation type.
        /// </summary>
        private const string _PlaneSegmentationXmlSegmentationTypeName = "SegmentationType";

        /// <summary>
        /// The xml tag for the type.
        /// </summary>
        private const string _PlaneSegmentationXmlTypeName = "Type";

        /// <summary>
        ///  The xml tag for the major number. 
        /// </summary>
        private const string _PlaneSegmentationXmlVersionMajorName = "Major";

        /// <summary>
        /// The xml tag for the minor number. 
        /// </summary>
        private const string _PlaneSegmentationXmlVersionMinorName = "Minor";

        /// <summary>
        /// The xml tag for the version number.
        /// </summary>
        private const string _PlaneSegmentationXmlVersionName = "Version";

        /// <summary>
        /// The xml tag for the feature name.
        /// </summary>
        private const string _PlaneSegmentationFeatureNameTag = "featureName";

        /// <summary>
        /// The xml tag for the color red.
        /// </summary>
        private const string _PlaneSegmentationColorRTag = "colorR";

        /// <summary>
        /// The xml tag for the color green.
        /// </summary>
        private const string _PlaneSegmentationColorGTag = "colorG";

        /// <summary>
        /// The xml tag for the color blue.
        /// </summary>
        private const string _PlaneSegmentationColorBTag = "colorB";

        /// <summary>
        /// The xml tag for the color alpha.
        /// </summary>
        private const string _PlaneSegmentationColorATag = "colorA";

        /// <summary>
        /// The xml major number for the version.
        /// </summary>
        private const int _PlaneSegmentationXmlVersionNumberMajor = 1;

        /// <summary>
        /// The xml minor number for the version.
        /// </summary>
        private const int _PlaneSegmentationXmlVersionNumberMinor = 1;

        #endregion

        #region Data

        /// <summary>
        /// Holds data about the segmentation plane dimension and regions.
        /// </summary>
        private Rect _planeBoundingRect;

        /// <summary>
        /// Holds the segmentation pixel data
        /// </summary>
        private ISegmentationPixels _segmentationPixels;

        /// <summary>
        /// Indicates whether this object has already been disposed.
        /// </summary>
        private bool _alreadyDisposed;

        /// <summary>
        /// A dictionary to hold the segmentation objects. Key is Id of the object.
        /// </summary>
        private Dictionary<int, ObjectSegmentation> _objectSegmentations;

        /// <summary>
        /// A dictionary which holds the overlapping objects.
        /// </summary>
        private readonly Dictionary<ObjectSegmentation, List<ObjectSegmentation>> _objectOverlappingDictionary = new Dictionary<ObjectSegmentation, List<ObjectSegmentation>>();

        // The fields below are used only if the result is created by calling the overloads of AddCellMap() or AddBinaryCellMask().

        /// <summary>
        /// This is the reference to the actual pixels for the recipe.
        /// This will be non null only if explicitly set either by setting the CellMap property or 
        /// by calling AddCellMap or AddBinaryCellMask method. It will also be non null  
        /// if allowObjectsWithinObjects = false and the datamember _objectSegmentations are null.
        /// </summary>
        private Pixels16 _cellMap;

        /// <summary>
        /// // Number of columns in the cell mask.
        /// </summary>
        private int _cellMapWidth;

        /// <summary>
        /// Number of rows in the cell mask.
        /// </summary>
        private int _cellMapHeight;

        /// <summary>
        /// Should be set to true only if the CellMap field was explicitly set to hold the binary mask
        /// </summary>
        private bool _isCellMapBinaryMask;

        /// <summary>
        /// Feature Map
        /// </summary>
        private Pixels _featureMap;

        /// <summary>
        /// Color Dictionary
        /// </summary>
        private Dictionary<int, Color> _featureColorMapping;

        /// <summary>
        /// Indicates whether the objects can be within the objects
        /// </summary>
        private bool _allowObjectsWithinObjects;

        /// <summary>
        /// Indicates whether the holes in the objects can be filled
        /// </summary>
        private bool _fillHoles;

        /// <summary>
        /// Indicates whether the objects included in the binary image can touch the border of the image
        /// </summary>
        private bool _excludeBorderObjects;

        /// <summary>
        /// Holds the size of the mask.
        /// </summary>
        private readonly Rect _roi;

        /// <summary>
        /// Indicates whether the holes will be returned as a segmentation object
        /// </summary>
        private bool _returnHoleSegmentation;

        /// <summary>
        /// Holds the count for the largest number of object that can be returned.
        /// </summary>
        private int _maxObjectCount;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaneSegmentation" /> class.
        /// </summary>
        /// <param name="width">Width of the segmentation data.</param>
        /// <param name="height">Height of the segmentation data.</param>
        private PlaneSegmentation(int width, int height)
        {
            // The ROI is sized one less than the plane in each direction; for a 640 x 480 plane
            // this gives Rect(0, 0, 639, 479). Only the binary-mask path in GetSegmentationObjects
            // reads it.
            _roi = new Rect(0, 0, width - 1, height - 1);
            _Initialize(width, height);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaneSegmentation" /> class.
        /// </summary>
        /// <param name="width">Width of the segmentation data.</param>
        /// <param name="height">Height of the segmentation data.</param>
        /// <param name="roi">Roi for the segmentation.</param>
        private PlaneSegmentation(int width, int height, Rect roi)
        {
            _roi = roi;
            _Initialize(width, height);
        }

        /// <summary>
        /// Intializes the flat segmentation object. 
        /// </summary>
        /// <param name="width">Width value that specifies the width of the planar segmentation.</param>
        /// <param name="height">Height value that specifies the height of the planar segmentation.</param>
        private void _Initialize(int width, int height)
        {
            // Both sizes must be at least 1. Create(XElement) depends on this and starts from a 1
            // x 1 placeholder, because zero would be rejected here.
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("width or height of the segmentation data should not be less or equal to 0");
            }

            _planeBoundingRect = new Rect(0, 0, width, height);
            _cellMapWidth = width;
            _cellMapHeight = height;
            _objectSegmentations = null;
            // The overlap dictionary is readonly, so it is cleared rather than replaced.
            _objectOverlappingDictionary.Clear();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Object IDs of the currently selected objects
        /// </summary>
        /// <value>List of currently selected Object IDs</value>
        public IEnumerable<int> ListOfSelectedObjectIds
        {
            get
            {
                // GetSegmentationObjects may build the objects lazily from a cell map, binary mask
                // or feature map the first time this is read.
                IEnumerable<int> result = from selectedObject in GetSegmentationObjects()
                                          where selectedObject.Value.IsSelected
                                          select selectedObject.Value.ObjectId;
                // The query is copied to an array, so later selection changes do not alter a
                // result the caller already holds.
                return result.ToArray();
            }
        }

        /// <summary>
        /// Gets the bounding rectangle for the plane segmentation data. The bounding rect list 
        /// the X and Y coordinates of the bounding box and the Width and Height of it.
        /// </summary>
        /// <value>The bounding rectangle for the plane segmentation data.</value>
        public Rect Bounds { get { return _planeBoundingRect; } }

        /// <summary>
        /// Gets the total memory used by this object.
        /// </summary>
        /// <value>The total memory in bytes used by this object.</value>
        public unsafe long MemoryConsumptionInBytes
        {
            get
            {
                long memoryConsumed = 0;

                // Rect is four doubles, so this adds 32 bytes for the bounding rectangle.
                memoryConsumed += sizeof(Rect);

                if (_objectSegmentations != null)
                {
                    foreach (var currentObject in _objectSegmentations)
                    {
                        memoryConsumed += currentObject.Value.MemoryConsumptionInBytes;

                        //// 32 bits for dictionary overhead
                        memoryConsumed += 32 / 8;
                    }
                }

                if (_cellMap != null)
                {
                    memoryConsumed += _cellMap.MemoryConsumptionInBytes;
                }

                if (_segmentationPixels != null && _segmentationPixels.Pixels != null)
                {
                    memoryConsumed += _segmentationPixels.Pixels.MemoryConsumptionInBytes;
                }

                return memoryConsumed;
            }
        }

        #endregion

        /// <summary>
        /// Creates the segmentation data from XML input.
        /// </summary>
        /// <param name="xmlElementInput">XML input data that describes the segmentation data.</param>
        /// <returns>The constructed object.</returns>
        public static PlaneSegmentation Create(XElement xmlElementInput)
        {
            if (xmlElementInput == null)
            {
                throw new ArgumentNullException("xmlElementInput");
            }

            // A 1 x 1 placeholder satisfies _Initialize. _ReadXml then replaces the bounds with
            // the values stored in the XML.
            var segmentation = new PlaneSegmentation(1, 1);

            try
            {
                segmentation._ReadXml(xmlElementInput);
            }
            catch (FileFormatException ex)
            {
                ComponentManager.ExceptionReporter.HandleException(ex, ExceptionStatus.LogicError);
                throw new PixelsUtilitiesFailureException("Could not load the PlaneSegmentation object from XML", ex);
            }

            return segmentation;
        }

        /// <summary>
        /// Creates the segmentation data from parameters.
        /// </summary>
        /// <param name="width">Width of the segmentation data.</param>
        /// <param name="height">Height of the segmentation data.</param>
        /// <returns>The constructed object.</returns>
        public static PlaneSegmentation Create(int width, int height)
        {
            return new PlaneSegmentation(width, height);
        }

        /// <summary>
        /// Creates the segmentation data from parameters.
        /// </summary>
        /// <param name="width">Width of the segmentation data.</param>
        /// <param name="height">Height of the segmentation data.</param>
        /// <param name="roi">Roi rectangle.</param>
        /// <returns>The constructed object.</returns>
        public static PlaneSegmentation Create(int width, int height, Rect roi)
        {
            return new PlaneSegmentation(width, height, roi);
        }

        /// <summary>
        /// Clones this PlaneSegmentation by creating a new one of the same size that holds 
        /// all the ObjectSegmentations of this one.
        /// </summary>
        /// <returns>The cloned PlaneSegmentation.</returns>
        public PlaneSegmentation Clone()
        {
            // The clone always gets the default full-plane ROI, not this instance's ROI. It
            // receives the same ObjectSegmentation instances, not copies, so selection and filter
            // flags are shared between the two.
            PlaneSegmentation clone = Create((int)_planeBoundingRect.Width, (int)_planeBoundingRect.Height);

            foreach (KeyValuePair<int, ObjectSegmentation> kvp in GetSegmentationObjects())
            {
                clone.AddObject(kvp.Value);
            }

            return clone;
        }

        /// <summary>
        /// Gets the number of segmentation objects included
        /// in this segmentation. This value is zero if there were
        /// no segmentations
        /// </summary>
        public int TotalNumberOfObjects
        {
            get
            {
                return GetSegmentationObjects().Count;
            }
        }

        /// <summary>
        /// This method is used to set the _cellMap member with a reference to a user provided CellMask.
        /// If an object id in the cell mask is zero, it would considered as background; if an id is non-zero, 
        /// it would be treated as a distinct object. 
        /// </summary>
        /// <param name="cellMap">The cell mask that distinguishes the the separate objects.</param>
        public void AddCellMap(Pixels cellMap)
        {
            if (cellMap == null)
            {
                throw new ArgumentNullException("cellMap");
            }

            // The cell map must match the plane exactly. Bounds is a Rect of doubles, so the
            // comparison is done in double.
            if (cellMap.Width != _planeBoundingRect.Width || cellMap.Height != _planeBoundingRect.Height)
            {
                throw new ArgumentException("Cell map width and height need to match with the plane segmentation width and height");
            }

            // The hold keeps the caller's pixels alive during the call. The _CellMap setter,
            // reached through _SetCellMap, takes its own hold, which outlives the Release below.
            cellMap.Hold();
            this._cellMapWidth = (int)_planeBoundingRect.Width;
            this._cellMapHeight = (int)_planeBoundingRect.Height;
            // Clearing the cache makes the next GetSegmentationObjects rebuild the objects from
            // the new map.
            _objectSegmentations = null;
            // A Pixels that is not a Pixels16 becomes null here, and _SetCellMapPixels then throws
            // ArgumentNullException.
            this._SetCellMap(cellMap as Pixels16);
            cellMap.Release();
        }

        /// <summary>
        /// This method is used to set the _cellMasks member with a reference to a user provided BinaryMask.
        /// Optionally, indicates whether the objects can be within the objects, specifies whether the holes
        /// inside the binary image can be filled and indicates whether the objects which touch the border of the 
        /// image be ignored.
        /// </summary>
        /// <param name="binaryMask">The Binary Mask.</param>
        /// <param name="allowObjectsWithinObjects">if set to <c>true</c> [allow objects within objects].</param>
        /// <param name="fillHoles">if set to <c>true</c> [fill holes].</param>
        /// <param name="excludeBorderObjects">if set to <c>true</c> [detect border objects].</param>
        /// <param name="returnHoleSegmentation">if set to <c>true</c> [return hole segmentation].</param>
        /// <param name="maxObjectCount">The maximum count of desired objects to be returned.</param>
        public void AddBinaryCellMask(Pixels binaryMask, bool allowObjectsWithinObjects, bool fillHoles, bool excludeBorderObjects, bool returnHoleSegmentation, int maxObjectCount)
        {
            if (binaryMask == null)
            {
                throw new ArgumentNullException("binaryMask", "Value cannot be null");
            }

            binaryMask.Hold();

            if (binaryMask.Width != _planeBoundingRect.Width || binaryMask.Height != _planeBoundingRect.Height)
            {
                throw new ArgumentException("Binary Mask width and height need to match with the plane segmentation width and height");
            }

            this._cellMapWidth = (int)_planeBoundingRect.Width;
            this._cellMapHeight = (int)_planeBoundingRect.Height;
            // Cached objects are dropped so the mask is labelled again on the next
            // GetSegmentationObjects call.
            _objectSegmentations = null;
            // A mask that is not a Pixels16 becomes null here, and _SetCellMapPixels then throws
            // ArgumentNullException.
            this._SetBinaryMask(binaryMask as Pixels16, allowObjectsWithinObjects, fillHoles, excludeBorderObjects, returnHoleSegmentation, maxObjectCount);
            binaryMask.Release();
        }

        /// <summary>
        /// This method is used to set the _cellMasks member with a reference to a user provided BinaryMask.
        /// Optionally, indicates whether the objects can be within the objects, specifies whether the holes
        /// inside the binary image can be filled and indicates whether the objects which touch the border of the 
        /// image be ignored.
        /// </summary>
        /// <param name="binaryMask">The Binary Mask.</param>
        /// <param name="allowObjectsWithinObjects">if set to <c>true</c> [allow objects within objects].</param>
        /// <param name="fillHoles">if set to <c>true</c> [fill holes].</param>
        /// <param name="excludeBorderObjects">if set to <c>true</c> [detect border objects].</param>
        /// <param name="returnHoleSegmentation">if set to <c>true</c> [return hole segmentation].</param>
        public void AddBinaryCellMask(Pixels binaryMask, bool allowObjectsWithinObjects, bool fillHoles, bool excludeBorderObjects, bool returnHoleSegmentation)
        {
            // Int32.MaxValue passes no practical cap on the number of objects.
            AddBinaryCellMask(binaryMask, allowObjectsWithinObjects, fillHoles, excludeBorderObjects, returnHoleSegmentation, Int32.MaxValue);
        }

        /// <summary>
        /// This method is used to set the _cellMasks member with a reference to a user provided BinaryMask.
        /// </summary>
        /// <param name="binaryMask">The Binary Mask.</param>
        public void AddBinaryCellMask(Pixels binaryMask)
        {
            // This overload keeps nested objects out, leaves holes unfilled, keeps border objects
            // and returns no hole objects.
            AddBinaryCellMask(binaryMask, false, false, false, false);
        }

        /// <summary>
        /// Gets the cell map with each pixel containing the object ID.
        /// </summary>
        /// <returns>The cell map </returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Not a property")]
        public Pixels GetCellMap()
        {
            // If no cell map is stored, the _CellMap getter builds one from the current objects
            // and keeps it.
            return _CellMap;
        }

        /// <summary>
        /// Gets the Binary mask which distiguishes the object and background from each other.
        /// </summary>
        /// <returns>Binary Mask </returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Not a property")]
        public Pixels GetBinaryMask()
        {
            Pixels16 cellMask = _CellMap;
            // A stored binary mask is returned as it is. A missing map yields null.
            if (_isCellMapBinaryMask || cellMask == null) return cellMask;

            // The labelled map is binarized on a copy, so the stored object IDs stay intact.
            Pixels16 binaryMask = new Pixels16(_cellMap);
            PixelOperations.BinarizeImage(binaryMask);

            return binaryMask;
        }

        /// <summary>
        /// Gets the id of the object which encloses the specified pixel.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>Object Id which encloses the specified pixel; if no object encloses the specified pixel, 0 would be returned.</returns>
        public int GetIdOfObjectFromPixel(int x, int y)
        {
            int objectId = 0;
            // Distances from 0 up to 1000 pick the nearest object. A pixel 1000 or more away from
            // every object returns 0. With no objects at all, the result is also 0.
            double minimumDistance = 1000;

            foreach (var objSeg in GetSegmentationObjects())
            {
                var distnace = objSeg.Value.IsPixelInSegmentation(x, y);
                // A distance of exactly 0 means the pixel lies inside the object. The first such
                // object in dictionary order wins, even when objects overlap.
                if (distnace.Equals(0)) return objSeg.Key;
                // If the pixel is not part of any object, the id of the nearest object is returned
                // instead.
                if (distnace < minimumDistance) // if the pixel is not part of any object then we return the id of the nearest object
                {
                    objectId = objSeg.Key;
                    minimumDistance = distnace;
                }
            }

            return objectId;
        }

        /// <summary>
        /// Gets the bounding rect of the specified object.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        /// <returns>Bounding rect of the specified object</returns>
        /// <exception cref="ArgumentOutOfRangeException">Throws out of range exception if the object id is not found</exception>
        public Rect BoundingRectangleFromObjectId(int objectId)
        {
            ObjectSegmentation objs;
            // This goes through GetSegmentationObjects, so the objects may be built from the maps
            // here.
            if (!GetSegmentationObjects().TryGetValue(objectId, out objs))
            {
                throw new ArgumentOutOfRangeException("objectId", "Object ID not found");
            }
            return objs.BoundingRectangle;
        }

        /// <summary>
        /// Removes all features with the specified SegmentationType from all the ObjectSegmentations in this plane segmentation.  
        /// </summary>
        /// <param name="segmentationType">The type of feature to remove.</param>
        public void RemoveFeatureByType(SegmentationType segmentationType)
        {
            //Removes all features of the given SegmentationType from all the ObjectSegmentations in this PlaneSegmentation.  
            //The ObjectSegmentations do not need to be regenerated from the cell map, 
            //because they all already have the features to be removed stored in their features dictionary.

            var featureKeyOfTypeToRemove = segmentationType.ToString();
            // Feature keys are the enum names, so a feature stored under a different string is not
            // removed.
            IEnumerable<ObjectSegmentation> allObjects = from p in GetSegmentationObjects() select p.Value;
            foreach (ObjectSegmentation o in allObjects)
            {
                o.Features.Remove(featureKeyOfTypeToRemove);
            }
        }

        /// <summary>
        /// Reads the XML.
        /// </summary>
        /// <param name="xmlElementInput">The XML element input.</param>
        private void _ReadXml(XElement xmlElementInput)
        {
            if (xmlElementInput == null)
            {
                throw new ArgumentNullException("xmlElementInput");
            }

            // The root element must be named PlaneSegmentation; any other root is rejected as a
            // format error.
            if (xmlElementInput.Name != _PlaneSegmentationXmlClassName)
            {
                throw new FileFormatException("The XML file does not contain a PlaneSegmentation object");
            }

            XElement versionXmlElement = xmlElementInput.Element(_PlaneSegmentationXmlVersionName);
            if (versionXmlElement == null)
            {
                throw new FileFormatException("Version not found in XML file");
            }

            XAttribute versionXmlAttribute = versionXmlElement.Attribute(_PlaneSegmentationXmlVersionMajorName);
            if (versionXmlAttribute == null)
            {
                throw new FileFormatException("Version:Major not found in XML file");
            }

            var versionMajor = XmlConvert.ToInt32(versionXmlAttribute.Value);
            // A higher major version is rejected. A lower major version is accepted whatever its
            // minor number.
            if (versionMajor > _PlaneSegmentationXmlVersionNumberMajor)
            {
                throw new FileFormatException("The PlaneSegmentation XML is newer version than expected. Cannot load.");
            }

            versionXmlAttribute = versionXmlElement.Attribute(_PlaneSegmentationXmlVersionMinorName);
            if (versionXmlAttribute == null)
            {
                throw new FileFormatException("Version:Minor not found in XML file");
            }

            var versionMinor = XmlConvert.ToInt32(versionXmlAttribute.Value);
            // With an equal major version, the minor number decides. Against 1.1, a file marked
            // 1.2 is rejected, while 1.0 and 0.9 load.
            if (versionMajor == _PlaneSegmentationXmlVersionNumberMajor && versionMinor > _PlaneSegmentationXmlVersionNumberMinor)
            {
                throw new FileFormatException("The PlaneSegmentation XML is newer version than expected. Cannot load.");
            }

            XElement boundingRectXmlElement = xmlElementInput.Element(_PlaneSegmentationXmlBoundingRectangleName);
            if (boundingRectXmlElement == null)
            {
                throw new FileFormatException("BoundingRectangle not found in XML file");
            }

            XAttribute widthXmlAttribute = boundingRectXmlElement.Attribute(_PlaneSegmentationXmlWidthName);
            if (widthXmlAttribute == null)
            {
                throw new FileFormatException("Width not found in XML file");
            }

            // XmlConvert.ToInt32 accepts only integer text, so a saved value such as "640.5" fails
            // here.
            var width = XmlConvert.ToInt32(widthXmlAttribute.Value);

            XAttribute heightXmlAttribute = boundingRectXmlElement.Attribute(_PlaneSegmentationXmlHeightName);
            if (heightXmlAttribute == null)
            {
                throw new FileFormatException("Height not found in XML file");
            }

            var height = XmlConvert.ToInt32(heightXmlAttribute.Value);

            try
            {
                // A negative width or height makes the Rect constructor throw ArgumentException,
                // which is reported as a format error. Zero is accepted here and is not checked by
                // _Initialize.
                _planeBoundingRect = new Rect(0, 0, width, height);
                _cellMapWidth = (int)_planeBoundingRect.Width;
                _cellMapHeight = (int)_planeBoundingRect.Height;
                // Clearing the cache makes AddFeature start a fresh dictionary for the objects
                // read below.
                _objectSegmentations = null;
            }
            catch (ArgumentException ex)
            {
                ComponentManager.ExceptionReporter.HandleException(ex, ExceptionStatus.LogicError);
                throw new FileFormatException("The _planeBoundingRect width and height in the XML must be greater than 0", ex);
            }

            // Both levels are flattened, so the loop variable is actually each Object element. The
            // Type attribute of SegmentationType is never read, and objects from several
            // SegmentationType elements are merged.
            foreach (XElement segmentationXmlElement in
                from segmentationXmlElement in xmlElementInput.Elements(_PlaneSegmentationXmlSegmentationTypeName)
                from objXmlElement in segmentationXmlElement.Elements(_PlaneSegmentationXmlObjectName)
                select objXmlElement)
            {
                XAttribute objectIdXmlAttribute = segmentationXmlElement.Attribute(_PlaneSegmentationXmlObjectIdName);
                if (objectIdXmlAttribute == null)
                {
                    throw new FileFormatException("Idnot found in XML file for the Object");
                }

                var objectId = XmlConvert.ToInt32(objectIdXmlAttribute.Value);

                // IDs must be unique across the whole file, even across different SegmentationType
                // elements.
                if (GetSegmentationObjects().ContainsKey(objectId))
                {
                    throw new FileFormatException("Duplicate Object:Id attribute found in XML file (" + objectId + ")");
                }

                // Every object needs at least one RunList. A RunList with no Run children is still
                // accepted.
                if (!segmentationXmlElement.Elements(_PlaneSegmentationXmlRunListName).Any())
                {
                    throw new FileFormatException("RunList not found in XML file");
                }

                foreach (XElement runListXmlElement in segmentationXmlElement.Elements(_PlaneSegmentationXmlRunListName))
                {
                    if (runListXmlElement == null)
                    {
                        throw new FileFormatException("runListXmlElement not found in XML file");
                    }

                    XAttribute featureNameXAttribute = runListXmlElement.Attribute(_PlaneSegmentationFeatureNameTag);
                    // A RunList without a featureName attribute is loaded as the cell-area feature
                    // in the cell-area color, so files that lack these attributes still load.
                    var featureName = SegmentationType.ShapeCellArea.ToString();
                    Color color = FeatureColor.CellArea;
                    if (featureNameXAttribute != null)
                    {
                        featureName = featureNameXAttribute.Value;

                        XAttribute colorR = runListXmlElement.Attribute(_PlaneSegmentationColorRTag);
                        XAttribute colorG = runListXmlElement.Attribute(_PlaneSegmentationColorGTag);
                        XAttribute colorB = runListXmlElement.Attribute(_PlaneSegmentationColorBTag);
                        XAttribute colorA = runListXmlElement.Attribute(_PlaneSegmentationColorATag);
                        // A color is used only when R, G and B are all present. A partial set
                        // falls back to the default color.
                        if (colorR != null && colorG != null && colorB != null)
                        {
                            // The byte cast keeps only the low 8 bits in an unchecked context, so
                            // an attribute of 256 becomes 0.
                            byte r = (byte)XmlConvert.ToInt32(colorR.Value);
                            byte g = (byte)XmlConvert.ToInt32(colorG.Value);
                            byte b = (byte)XmlConvert.ToInt32(colorB.Value);

                            // The alpha component is optional.  If it is not found we assume it is 255.
                            byte a = 255;
                            if (colorA != null)
                            {
                                a = (byte)XmlConvert.ToInt32(colorA.Value);
                            }
                            color = Color.FromArgb(a, r, g, b);
                        }
                    }

                    var runList = new List<PixelRun>();
                    foreach (XElement runXmlElement in runListXmlElement.Elements(_PlaneSegmentationXmlPixelRunName))
                    {
                        XAttribute xcoordXmlAttribute = runXmlElement.Attribute(_PlaneSegmentationXmlRunXName);
                        if (xcoordXmlAttribute == null)
                        {
                            throw new FileFormatException("X not found in XML file for the Run");
                        }

                        var x = XmlConvert.ToInt32(xcoordXmlAttribute.Value);

                        XAttribute ycoordXmlAttribute = runXmlElement.Attribute(_PlaneSegmentationXmlRunYName);
                        if (ycoordXmlAttribute == null)
                        {
                            throw new FileFormatException("Y not found in XML file for the Run");
                        }

                        var y = XmlConvert.ToInt32(ycoordXmlAttribute.Value);

                        XAttribute lengthXmlAttribute = runXmlElement.Attribute(_PlaneSegmentationXmlRunLengthName);
                        if (lengthXmlAttribute == null)
                        {
                            throw new FileFormatException("L not found in XML file for the Run");
                        }

                        var length = XmlConvert.ToInt32(lengthXmlAttribute.Value);

                        try
                        {
                            // The last pixel of a run must lie left of Right. On a 640-wide plane,
                            // X 630 with L 10 ends at 639 and passes, while L 11 ends at 640 and
                            // fails. Negative X or Y is not rejected here.
                            if (x + length - 1 >= _planeBoundingRect.Right || y >= _planeBoundingRect.Bottom)
                            {
                                throw new FileFormatException("X coordinates are out of bounds");
                            }

                            var run = new PixelRun(x, y, length);

                            runList.Add(run);
                        }
                        catch (ArgumentOutOfRangeException ex)
                        {
                            ComponentManager.ExceptionReporter.HandleException(ex, ExceptionStatus.LogicError);
                            throw new FileFormatException("Invalid run data read from XML file");
                        }
                    }

                    try
                    {
                        // Offsets are zero, so the runs are stored exactly as read. Several
                        // RunLists with the same ID are merged into one object as separate
                        // features.
                        AddFeature(objectId, featureName, color, runList, 0, 0);
                    }
                    catch (PixelsUtilitiesFailureException ex)
                    {
                        ComponentManager.ExceptionReporter.HandleException(ex, ExceptionStatus.LogicError);
                        throw new FileFormatException("Unable to load an object segmentation from the XML", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Serializes the container object into the specified XML element.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement(_PlaneSegmentationXmlClassName);

            writer.WriteStartElement(_PlaneSegmentationXmlVersionName);
            writer.WriteAttributeString(_PlaneSegmentationXmlVersionMajorName, XmlConvert.ToString(_PlaneSegmentationXmlVersionNumberMajor));
            writer.WriteAttributeString(_PlaneSegmentationXmlVersionMinorName, XmlConvert.ToString(_PlaneSegmentationXmlVersionNumberMinor));
            writer.WriteEndElement();

            writer.WriteStartElement(_PlaneSegmentationXmlBoundingRectangleName);
            // Width and height are written from doubles. Whole values such as 640 come out as
            // integer text, which is what _ReadXml needs for its ToInt32.
            writer.WriteAttributeString(_PlaneSegmentationXmlWidthName, XmlConvert.ToString(_planeBoundingRect.Width));
            writer.WriteAttributeString(_PlaneSegmentationXmlHeightName, XmlConvert.ToString(_planeBoundingRect.Height));
            writer.WriteEndElement();

            writer.WriteStartElement(_PlaneSegmentationXmlSegmentationTypeName);
            // All objects are written under a single SegmentationType element with type
            // AbstractlyBound, and _ReadXml ignores this type.
            writer.WriteAttributeString(_PlaneSegmentationXmlTypeName, XmlConvert.ToString((int)SegmentationType.AbstractlyBound));

            // A plane with no objects still writes an empty SegmentationType element, which loads
            // back as an empty plane.
            if (GetSegmentationObjects().Count > 0)
            {
                foreach (ObjectSegmentation segmentationObject in GetSegmentationObjects().Values)
                {
                    writer.WriteStartElement(_PlaneSegmentationXmlObjectName);
                    writer.WriteAttributeString(_PlaneSegmentationXmlObjectIdName, XmlConvert.ToString(segmentationObject.ObjectId));

                    // Each feature is written as its own RunList carrying its name and all four
                    // color components, so a reload restores both.
                    foreach (var featurepair in segmentationObject.Features)
                    {
                        writer.WriteStartElement(_PlaneSegmentationXmlRunListName);

                        writer.WriteAttributeString(_PlaneSegmentationFeatureNameTag, featurepair.Key);
                        writer.WriteAttributeString(_PlaneSegmentationColorRTag, XmlConvert.ToString(featurepair.Value.Color.R));
                        writer.WriteAttributeString(_PlaneSegmentationColorGTag, XmlConvert.ToString(featurepair.Value.Color.G));
                        writer.WriteAttributeString(_PlaneSegmentationColorBTag, XmlConvert.ToString(featurepair.Value.Color.B));
                        writer.WriteAttributeString(_PlaneSegmentationColorATag, XmlConvert.ToString(featurepair.Value.Color.A));

                        foreach (PixelRun run in featurepair.Value.RunList)
                        {
                            writer.WriteStartElement(_PlaneSegmentationXmlPixelRunName);
                            writer.WriteAttributeString(_PlaneSegmentationXmlRunXName, XmlConvert.ToString(run.X));
                            writer.WriteAttributeString(_PlaneSegmentationXmlRunYName, XmlConvert.ToString(run.Y));
                            writer.WriteAttributeString(_PlaneSegmentationXmlRunLengthName, XmlConvert.ToString(run.Length));
                            writer.WriteEndElement();
                        }

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }
            }

            // The first end closes SegmentationType and the second closes PlaneSegmentation.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// If the object is in the list of valid objects, returns the object
        /// </summary>
        /// <param name="objectId">Object ID to get</param>
        /// <returns>The requested object segmentation</returns>
        private ObjectSegmentation _GetValidObjectSegmentation(int objectId)
        {
            // An unknown ID yields null instead of throwing, so the selection methods can silently
            // skip it.
            ObjectSegmentation obj;
            if (!GetSegmentationObjects().TryGetValue(objectId, out obj))
            {
                return null;
            }

            return obj;
        }

        /// <summary>
        /// Returns a list objects from a list of object IDs. Any object in the list of IDs
        /// that is not valid will be excluded from this list.
        /// </summary>
        /// <param name="objectIds">Object IDs to get</param>
        /// <returns>A list of real objects</returns>
        private IEnumerable<ObjectSegmentation> _GetValidObjectSegmentations(IEnumerable<int> objectIds)
        {
            // check for null input to avoid errors
            if (objectIds == null)
            {
                // A null list is treated as empty, so the callers clear or deselect without adding
                // anything.
                return Enumerable.Empty<ObjectSegmentation>();
            }

            // The result is copied to a list in input order. Unknown IDs are dropped and repeated
            // IDs are kept.
            return (from objectId in objectIds
                    select _GetValidObjectSegmentation(objectId)
                    into obj
                    where obj != null
                    select obj).ToList();
        }

        /// <summary>
        /// Gets the segmentation display pixels.
        /// </summary>
        /// <returns>The pixels for display</returns>
        [CLSCompliant(false)]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Not a property")]
        public Pixels GetSegmentationDisplayPixels()
        {
            // Painting happens lazily on first request.
            if (_segmentationPixels == null)
            {
                _PaintObjects();
            }

            // This stays null only if SegmentationPixels.Factory returned null.
            if (_segmentationPixels == null)
            {
                return null;
            }

            // Return the pointer to the underlying Pixels object, rather than the 
            // .Pixels object, which is always a new object
            return _segmentationPixels.Pixels;
        }

        /// <summary>
        /// Performs a selection update. If the clearPreviousSelections is set to true, the 
        /// previous selections are cleared first. The object specified by objectID parameter
        /// is added to the currently selected objects. If OR-ing facility is currently active, 
        /// the currently selected objects are themselves auto-updated with any objects overlapping
        /// with the selected objects.
        /// 
        /// This call to this method also updates curPlanarSegmetationObject. Hence, 
        /// the curPlanarSegmetationObject will point to the object that was selected. However, 
        /// this mechanism will not work if the user makes multiple selections within one call to this method 
        /// e.g. if ORing is on, and the user selects a number of objects.
        /// </summary>
        /// <param name="objectID">The ID of the Object to be selected</param>
        /// <param name="shouldClearPreviousSelections">if set to <c>true</c> [clear previous selections].</param>
        public void InvertObjectSelectionState(int objectID, bool shouldClearPreviousSelections)
        {
            // Clearing happens before the lookup, so an unknown or filtered-out ID with the flag
            // set still deselects everything.
            if (shouldClearPreviousSelections)
            {
                _DeselectAllObjects();
            }

            ObjectSegmentation objectSegmentation = _GetValidObjectSegmentation(objectID);

            if (objectSegmentation == null)
            {
                return;
            }

            // Objects that fail the filter can be neither selected nor deselected through this
            // method.
            if (!objectSegmentation.IsPassingFilter)
            {
                return;
            }

            if (objectSegmentation.IsSelected)
            {
                // Removing the selection also repaints the object's former overlap partners.
                _RemoveSelection(objectSegmentation);

                // After a deselection, the Sholl circle feature of every object still selected is
                // repainted.
                _ForcePaintSelectedObjectsShollCircleFeature();
            }
            else
            {
                _AddSelection(objectSegmentation);
            }

            // This runs after the flags and overlap lists are updated, so the refresh sees the
            // final state.
            _PaintObjects();
        }

        /// <summary>
        /// Forces the paint selected objects holl circle feature.
        /// </summary>
        private void _ForcePaintSelectedObjectsShollCircleFeature()
        {
            // The selected objects are filtered lazily while the loop runs.
            var selectedObjsets = GetSegmentationObjects().Values.Where(o => o.IsSelected);
            foreach (var obs in selectedObjsets)
            {
                obs.ForceRepaint(SegmentationType.ShapeNeuriteShollCircle);
            }
        }

        /// <summary>
        /// This method is called to paint the objects. 
        /// </summary>
        private void _PaintObjects()
        {
            // The display pixels are created once for this plane and afterwards only refreshed.
            // ResizeSegmentationData and Dispose drop them.
            if (_segmentationPixels == null)
            {
                _segmentationPixels = SegmentationPixels.Factory(this);
            }

            // Update the pixels
            _segmentationPixels.Refresh();
        }

        /// <summary>
        /// Selects the specified objects. This method is used by the auto-cell tool.
        /// </summary>
        /// <param name="selectedObjectIds">The object IDs of the selected objects</param>
        public void SetSelection(IEnumerable<int> selectedObjectIds)
        {
            // The full deselect also empties the overlap dictionary, so overlaps are rebuilt only
            // among the new selection.
            _DeselectAllObjects();

            // Unknown IDs are dropped. Objects that fail the filter are skipped by the Where
            // below.
            IEnumerable<ObjectSegmentation> realObjects = _GetValidObjectSegmentations(selectedObjectIds);

            // Select the new ones
            foreach (ObjectSegmentation obj in realObjects.Where(o => o.IsPassingFilter))
            {
                _AddSelection(obj);
            }

            _PaintObjects();
        }

        /// <summary>
        /// Updates the specified objects as being selected. This method is used by the auto-cell tool.
        /// </summary>
        /// <param name="addToSelection">The objects IDs of the objects to add to the list of selected objects</param>
        /// <param name="removeFromSelection">The objects IDs of the objects to remove from the list of selected objects</param>
        /// <param name="clearAllSelections">if set to <c>true</c> [clear all selections].</param>
        public void UpdateSelectionList(IEnumerable<int> addToSelection, IEnumerable<int> removeFromSelection, bool clearAllSelections)
        {
            //Get the objects corresponding to the lists supplied.  Then call the internal methods to add or remove them from the selection.
            //This method is only used by the Auto-Cell tool, but the other tools are still opertating with curSegmentationObject.

            //Get the objects corresponding to the id's for the items to remove.  If clearAllSelections is true, then iterate through all the objects.
            IEnumerable<ObjectSegmentation> objectsToRemove = clearAllSelections ? GetSegmentationObjects().Values : _GetValidObjectSegmentations(removeFromSelection);

            //Remove all the selected objects from the list of selected objects and unhighlight the whole object.
            foreach (ObjectSegmentation obj in objectsToRemove.Where(o => o.IsSelected))
            {
                _RemoveSelection(obj);
            }

            // This runs after the removals and before the additions, so only objects that were
            // already selected get the Sholl repaint.
            _ForcePaintSelectedObjectsShollCircleFeature();

            // Add new objects to the selection
            IEnumerable<ObjectSegmentation> objectsToAdd = _GetValidObjectSegmentations(addToSelection);
            // Objects already selected or failing the filter are skipped, so _AddSelection never
            // sees them here.
            foreach (ObjectSegmentation obj in objectsToAdd.Where(o => !o.IsSelected && o.IsPassingFilter))
            {
                _AddSelection(obj);
            }

            _PaintObjects();
        }

        /// <summary>
        /// Sets one or more objects as passing the filter
        /// </summary>
        /// <param name="passingObjectIds">The list of object IDs that are passing the filter</param>
        public void SetPassingFilterObjectIds(IEnumerable<int> passingObjectIds)
        {
            // Default all objects as not passing the filter
            foreach (var objectKeypair in GetSegmentationObjects())
            {
                // Every object is reset first, so IDs missing from the list end up not passing. A
                // null list leaves all objects failing. Their selection flags are not changed
                // here.
                objectKeypair.Value.IsPassingFilter = false;
            }

            IEnumerable<ObjectSegmentation> currentPassingObjects = _GetValidObjectSegmentations(passingObjectIds);
            foreach (ObjectSegmentation realObject in currentPassingObjects)
            {
                // Update IsPassingFilter
                realObject.IsPassingFilter = true;
            }

            // The display is refreshed once after all flags are set.
            _PaintObjects();
        }

        /// <summary>
        /// Adds a new object to the current selection. Figures out if the new object overlaps with the objects in 
        /// current selection and updates overlapping list + highlighting of corresponding object as well.
        /// </summary>
        /// <param name="objectToAdd">New object to add</param>
        private void _AddSelection(ObjectSegmentation objectToAdd)
        {
            // Check if object is already selected
            if (objectToAdd.IsSelected)
            {
                // Returning early keeps a selected object from being paired with itself, because
                // it would otherwise match its own bounding rectangle.
                return;
            }

            // Update Overlap Information
            IEnumerable<ObjectSegmentation> overlappingObjects = from p in GetSegmentationObjects() select p.Value into o where o.IsSelected && objectToAdd.BoundingRectangle.IntersectsWith(o.BoundingRectangle) select o;

            // Update Highlighting + Overlap Info (regardless of whether managed to select new object or not)
            foreach (ObjectSegmentation o in overlappingObjects)
            {
                // Entries are stored in both directions, so removing either object can later find
                // and update the other.
                _AddObjectToOverlappingDictionary(o, objectToAdd);
                // Entries in both directions let _RemoveObjectFromOverlappingDictionary reach
                // every partner.
                _AddObjectToOverlappingDictionary(objectToAdd, o);
            }

            // Add it to selected objects + update highlighting
            objectToAdd.IsSelected = true;
        }

        /// <summary>
        /// Removes an object from the current selection. Updates overlapping list + highlighting of 
        /// corresponding objects as well.
        /// </summary>
        /// <param name="obj">Object to remove.</param>
        private void _RemoveSelection(ObjectSegmentation obj)
        {
            if (obj.IsSelected)
            {
                // The overlap entries are removed before the flag is cleared.
                _RemoveObjectFromOverlappingDictionary(obj);
                obj.IsSelected = false;
            }
        }

        /// <summary>
        /// Removes all selections in the current segmentation
        /// </summary>
        private void _DeselectAllObjects()
        {
            IEnumerable<ObjectSegmentation> selectedObjects = from p in GetSegmentationObjects() select p.Value into o where o.IsSelected select o;
            foreach (ObjectSegmentation obj in selectedObjects)
            {
                // Here only the flags change and no per-object repaint is forced. The callers
                // refresh the display afterwards.
                obj.IsSelected = false;
            }

            // Clearing the overlap dictionary once replaces removing each object from it one by
            // one.
            _objectOverlappingDictionary.Clear();
        }

        /// <summary>
        /// Adds a new overlapping object to the specified key object.
        /// </summary>
        /// <param name="keyObject">Key object.</param>
        /// <param name="overlappingObject">New overlapping object.</param>
        private void _AddObjectToOverlappingDictionary(ObjectSegmentation keyObject, ObjectSegmentation overlappingObject)
        {
            List<ObjectSegmentation> objList;
            if (!_objectOverlappingDictionary.TryGetValue(keyObject, out objList))
            {
                objList = new List<ObjectSegmentation>();
                _objectOverlappingDictionary[keyObject] = objList;
            }

            // Each partner is kept at most once, no matter how often the pair is added.
            if (!objList.Contains(overlappingObject))
            {
                objList.Add(overlappingObject);
            }

            // Update Highlighting
            keyObject.ForceRepaint();
            overlappingObject.ForceRepaint();
        }

        /// <summary>
        /// Removes the specified object from nested list. Useful when an object is being
        /// removed from the selection.
        /// </summary>
        /// <param name="objectToRemove">Object to remove.</param>
        private void _RemoveObjectFromOverlappingDictionary(ObjectSegmentation objectToRemove)
        {
            List<ObjectSegmentation> objList;

            // If objectToRemove is a key, remove the key and value
            if (_objectOverlappingDictionary.TryGetValue(objectToRemove, out objList))
            {
                _objectOverlappingDictionary.Remove(objectToRemove);

                // And for each object in the objList, remove objectToRemove from it.
                foreach (List<ObjectSegmentation> lst in from obj in objList where _objectOverlappingDictionary.ContainsKey(obj) select _objectOverlappingDictionary[obj])
                {
                    lst.Remove(objectToRemove);
                }

                // Update Highlighting
                foreach (var obj in objList)
                {
                    // Former partners are repainted so their overlap highlighting is removed.
                    obj.ForceRepaint();
                }
            }

            //Update Highlighting of 'objectToRemove'
            objectToRemove.ForceRepaint();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="isDisposing">
        /// <c>true</c> to release both managed and unmanaged resources; 
        /// <c>false</c> to release only unmanaged resources.
        /// </param>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Turn back on when walkthough.")]
        protected override void Dispose(bool isDisposing)
        {
            // The lock makes a second or concurrent Dispose a no-op.
            lock (this)
            {
                if (_alreadyDisposed)
                {
                    return;
                }

                if (isDisposing)
                {
                    if (_segmentationPixels != null)
                    {
                        _segmentationPixels.Dispose();
                        _segmentationPixels = null;
                    }

                    // The setter releases this instance's hold on the cell map.
                    _CellMap = null;

                    if (_featureMap != null)
                    {
                        _featureMap.Release();
                        _featureMap = null;
                    }
                }

                _alreadyDisposed = true;
            }
        }

        /// <summary>
        /// Resizes the internal data structure depending on the given width and height
        /// and the xOffset and yOffset provided. 
        /// 
        /// For now, we assume that the data is moved by the offsets provided
        /// </summary>
        /// <param name="newWidth">Width component of the new size.</param>
        /// <param name="newHeight">Height component of the new size.</param>
        /// <param name="xOffset">x component of the offset to move the data by</param>
        /// <param name="yOffset">y component of the offset to move the data by</param>
        public void ResizeSegmentationData(int newWidth, int newHeight, int xOffset, int yOffset)
        {
            // The plane can only grow or stay the same size in each direction.
            if (newWidth < _planeBoundingRect.Width)
            {
                throw new ArgumentOutOfRangeException("newWidth", "New segmentation width cannot be smaller");
            }

            if (newHeight < _planeBoundingRect.Height)
            {
                throw new ArgumentOutOfRangeException("newHeight", "New segmentation height cannot be smaller");
            }

            this._cellMapHeight = newHeight;
            this._cellMapWidth = newWidth;
            // _planeBoundingRect is a field holding a struct, so these assignments change the
            // stored value in place.
            this._planeBoundingRect.Width = newWidth;
            this._planeBoundingRect.Height = newHeight;

            // Adjust positions of new regions
            foreach (var objsg in GetSegmentationObjects().Values)
            {
                // Every run is shifted by the offsets. Objects are not checked against the new
                // bounds.
                objsg.AdjustPositions(xOffset, yOffset);
            }

            // Flush painted existing objects to force a repaint is all painted objects -- this is unoptional
            if (_segmentationPixels != null)
            {
                // The painted pixels were sized for the old plane and are rebuilt on next request.
                _segmentationPixels.Dispose();
                _segmentationPixels = null;
            }

            // Flush cell map to force regeneration
            _CellMap = null;

            if (_featureMap != null)
            {
                // The feature map keeps the old size, so it is released and dropped. The objects
                // already built from it are kept.
                _featureMap.Release();
                _featureMap = null;
            }

            if (_featureColorMapping != null)
            {
                _featureColorMapping.Clear();
            }

            // Set object overlapping list to empty.
            if (_objectOverlappingDictionary != null)
            {
                // Selection flags survive the resize, but their overlap pairings do not.
                _objectOverlappingDictionary.Clear();
            }
        }

        /// <summary>
        ///  Assigns classification to each object in the specified list.
        /// </summary>
        /// <param name="idArray">Object Ids to classify</param>
        /// <param name="classificationArray">classification to assign</param>
        /// <param name="classificationColorDictionary">dictionary of classifications and their correspondong colors</param>
        /// <param name="classificationTypeDictionary">dictionary of classifications and their corresponding segmentation types</param>
        public void SetObjectsClassification(int[] idArray, int[] classificationArray, IDictionary<int, Color> classificationColorDictionary, IDictionary<int, SegmentationType> classificationTypeDictionary)
        {
            if (idArray == null)
            {
                throw new ArgumentNullException("idArray");
            }

            if (classificationArray == null)
            {
                throw new ArgumentNullException("classificationArray");
            }

            if (classificationColorDictionary == null)
            {
                throw new ArgumentNullException("classificationColorDictionary");
            }

            if (classificationTypeDictionary == null)
            {
                throw new ArgumentNullException("classificationTypeDictionary");
            }

            // The two arrays are paired by position. idArray[i] gets classificationArray[i], so
            // the lengths must match.
            if (idArray.Count() != classificationArray.Count())
            {
                throw new PixelsUtilitiesFailureException("The count of objectIdArray should match with objectClassificationArray");
            }

            // Declare Dictionary for Segmentation Objects.
            var segmentationObjects = GetSegmentationObjects();

            int i = 0;
            foreach (var objId in idArray)
            {
                var currentClassification = classificationArray[i];

                SegmentationType segmentationType;
                // A classification missing from either dictionary, or an unknown ID, throws
                // mid-loop. Objects already processed keep their new classification.
                if (!classificationTypeDictionary.TryGetValue(currentClassification, out segmentationType))
                {
                    throw new PixelsUtilitiesFailureException("Could not find the classification key in classificationTypeDictionary");
                }

                Color classificationColor;
                if (!classificationColorDictionary.TryGetValue(currentClassification, out classificationColor))
                {
                    throw new PixelsUtilitiesFailureException("Could not find the classification key in classificationColorDictionary");
                }

                ObjectSegmentation segmentationObject;
                if (!segmentationObjects.TryGetValue(objId, out segmentationObject))
                {
                    var error = string.Format(CultureInfo.InvariantCulture
                                              , "Unable to retrieve object segmentation with Id = {0}"
                                              , objId);
                    throw new PixelsUtilitiesFailureException(error);
                }

                segmentationObject.SetClassification(segmentationType, classificationColor);

                i++;
            }
        }

        /// <summary>
        /// Gets the segmentation objects.
        /// </summary>
        /// <returns>The segmentation objects in this segmentation layer</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Not a property")]
        public Dictionary<int, ObjectSegmentation> GetSegmentationObjects()
        {
            // Once built or added, the objects are cached until a new map or mask clears them.
            if (_objectSegmentations != null)
            {
                return _objectSegmentations;
            }

            if (_isCellMapBinaryMask)
            {
                // The stored parameters come from the last AddBinaryCellMask call. Objects are
                // labelled within _roi.
                _objectSegmentations = SegmentationDataUtilities.ObjectSegmentationsFromBinaryMask(_cellMap, _allowObjectsWithinObjects, _fillHoles, _excludeBorderObjects, _returnHoleSegmentation, _roi, _maxObjectCount);

                if (_featureMap != null)
                {
                    // With both a mask and a feature map, a labelled cell map is first rebuilt
                    // from the mask objects so that the features can be combined with it.
                    Pixels16 cellMap = SegmentationDataUtilities.CellMapFromObjectSegmentations(_cellMapWidth, _cellMapHeight, _objectSegmentations);

                    if (cellMap != null)
                    {
                        // A null intermediate map keeps the plain mask objects.
                        _objectSegmentations = SegmentationDataUtilities.ObjectSegmentationsFromFeaturesAndCellMap(cellMap, _featureMap as Pixels16, _featureColorMapping, FeatureColor.CellArea);
                    }
                }
            }
            else
            {
                // If the user has added a feature map and a cell map do a boolean OR of the two
                // images before extracting segmentation objects
                if (_featureMap != null && _cellMap != null)
                {
                    // Cells from a cell map combined with features get a transparent cell color,
                    // unlike the cell-area color used in the binary-mask path.
                    _objectSegmentations = SegmentationDataUtilities.ObjectSegmentationsFromFeaturesAndCellMap(_cellMap, _featureMap as Pixels16, _featureColorMapping, Colors.Transparent);
                }
                else if (_featureMap != null)
                {
                    _objectSegmentations = SegmentationDataUtilities.ObjectSegmentationsFromFeatures(_featureMap as Pixels16, _featureColorMapping);
                }
                else
                {
                    // This is also reached when no map was given at all, with _cellMap then null.
                    _objectSegmentations = SegmentationDataUtilities.ObjectSegmentationsFromCellMap(_cellMap, FeatureColor.CellArea);
                }
            }

            // When building yields null, a fresh empty dictionary is returned without being
            // cached, so anything added to it is lost.
            return _objectSegmentations ?? new Dictionary<int, ObjectSegmentation>();
        }

        /// <summary>
        /// Gets or sets the cell map with each pixel containing the object ID.
        /// </summary>
        /// <value>The cell map or null</value>
        private Pixels16 _CellMap
        {
            get
            {
                if (_cellMap != null)
                {
                    return _cellMap;
                }

                // Each rebuild takes its own hold, which the setter releases when the map is
                // replaced or cleared.
                _cellMap = SegmentationDataUtilities.CellMapFromObjectSegmentations(_cellMapWidth, _cellMapHeight, _objectSegmentations);
                _cellMap.Hold();
                return _cellMap;
            }

            set
            {
                // The old map's hold is released before the reference is replaced, so each stored
                // map carries exactly one hold.
                if (_cellMap != null)
                {
                    _cellMap.Release();
                }

                _cellMap = value;

                if (_cellMap != null)
                {
                    _cellMap.Hold();
                }
            }
        }

        /// <summary>
        /// This method is used to set the _featureMap member with a reference to a user provided CellMask. 
        /// </summary>
        /// <param name="featureMap">The feature map.</param>
        /// <param name="featureColorMapping">The feature color mapping.</param>
        public void SetFeatureMap(Pixels featureMap, Dictionary<int, Color> featureColorMapping)
        {
            if (featureMap == null)
            {
                throw new ArgumentNullException("featureMap");
            }

            if (featureColorMapping == null)
            {
                throw new ArgumentNullException("featureColorMapping");
            }

            if (featureMap.Width != _planeBoundingRect.Width || featureMap.Height != _planeBoundingRect.Height)
            {
                throw new ArgumentException("Binary Mask width and height need to match with the plane segmentation width and height");
            }

            // The map is kept with a hold, and the caller's color dictionary is kept by reference.
            // The object cache is not cleared here, so the feature map takes effect only when the
            // objects are next rebuilt.
            _featureMap = featureMap;
            featureMap.Hold();
            _featureColorMapping = featureColorMapping;
        }

        /// <summary>
        /// Sets the specified cell map.
        /// </summary>
        /// <param name="cellMap">The cell map.</param>
        private void _SetCellMap(Pixels16 cellMap)
        {
            _SetCellMapPixels(cellMap, false);
        }

        /// <summary>
        /// If the planar segmentation consists of cellMap pixels, sets the _cellMap field to the cellMask parameter. 
        /// If the pixels are binary images, sets the _binarymasks member to cellMask.
        /// </summary>
        /// <param name="cellMap">The cell map.</param>
        /// <param name="isBinaryMask">if set to <c>true</c> [is binary mask].</param>
        /// <exception cref="ArgumentException">Thrown when cellMap is null.</exception>
        private void _SetCellMapPixels(Pixels16 cellMap, bool isBinaryMask)
        {
            if (cellMap == null)
            {
                throw new ArgumentNullException("cellMap");
            }

            // The setter takes the hold on the new map and releases the old one.
            _CellMap = cellMap;

            _cellMapWidth = _cellMap.Width;
            _cellMapHeight = _cellMap.Height;
            // Dropping the cached objects forces them to be rebuilt from the new pixels.
            _objectSegmentations = null;
            // This flag decides whether GetSegmentationObjects labels the pixels as a mask or
            // reads them as object IDs.
            _isCellMapBinaryMask = isBinaryMask;
        }

        /// <summary>
        /// Adds the segmentationObject into the _planeSegmentationData.
        /// </summary>
        /// <param name="newObject">The new object.</param>
        public void AddObject(ObjectSegmentation newObject)
        {
            if (newObject == null)
            {
                throw new ArgumentNullException("newObject");
            }

            foreach (PixelRun run in from r in newObject.Features.Values
                                     from run in r.RunList
                                     select run)
            {
                // Every run must fit in the plane, with X + Length no more than Width. On a
                // 640-wide plane, X 630 with Length 10 fits. All runs are checked before anything
                // is stored.
                if (run.X < 0)
                {
                    throw new PixelsUtilitiesFailureException("The run X cannot be less than 0");
                }

                if (run.X + run.Length > _planeBoundingRect.Width)
                {
                    throw new PixelsUtilitiesFailureException("The run length extends beyond the _planeBoundingRect width");
                }

                if (run.Y < 0)
                {
                    throw new PixelsUtilitiesFailureException("The run Y cannot be less than 0");
                }

                if (run.Y >= _planeBoundingRect.Height)
                {
                    throw new PixelsUtilitiesFailureException("The run Y extends beyond the _planeBoundingRect height");
                }
            }

            // The cell map is dropped so it is rebuilt including the new object.
            _CellMap = null;

            if (_objectSegmentations == null)
            {
                _objectSegmentations = new Dictionary<int, ObjectSegmentation>();
            }

            // An object with an existing ID replaces the old one. The same instance is stored, not
            // a copy.
            _objectSegmentations[newObject.ObjectId] = newObject;
        }

        /// <summary>
        /// Adds the feature.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        /// <param name="featureName">Name of the feature.</param>
        /// <param name="color">The color.</param>
        /// <param name="runList">The run list.</param>
        /// <param name="offsetX">The offset x.</param>
        /// <param name="offsetY">The offset y.</param>
        public void AddFeature(int objectId, string featureName, Color color, IList<PixelRun> runList, int offsetX, int offsetY)
        {
            // An empty name also raises ArgumentNullException.
            if (string.IsNullOrEmpty(featureName))
            {
                throw new ArgumentNullException("featureName");
            }

            if (runList == null)
            {
                throw new ArgumentNullException("runList");
            }

            // Runs are not bounds-checked here, unlike AddObject.
            if (_objectSegmentations == null)
            {
                _objectSegmentations = new Dictionary<int, ObjectSegmentation>();
            }

            // The offsets are applied to the caller's PixelRun instances in place, so the caller's
            // list changes too.
            if (offsetX != 0 || offsetY != 0)
            {
                foreach (PixelRun run in runList)
                {
                    run.X += offsetX;
                    run.Y += offsetY;
                }
            }

            ObjectSegmentation obj;
            if (!_objectSegmentations.TryGetValue(objectId, out obj))
            {
                // The first feature creates the object. Later features with the same ID are added
                // to it.
                _objectSegmentations[objectId] = new ObjectSegmentation(objectId, featureName, color, runList);
            }
            else
            {
                _objectSegmentations[objectId].AddFeature(featureName, color, runList);
            }
        }

        /// <summary>
        /// If the planar segmentation consists of Binary Mask, sets the _cellMasks field to the cellMasks parameter. 
        /// </summary>
        /// <param name="binaryMask">The binary mask.</param>
        /// <param name="allowObjectsWithinObjects">if set to <c>true</c> [allow objects within objects].</param>
        /// <param name="fillHoles">if set to <c>true</c> [fill holes].</param>
        /// <param name="excludeBorderObjects">if set to <c>true</c> [exclude border objects].</param>
        /// <param name="returnHoleSegmentation">if set to <c>true</c> [return hole segmentation].</param>
        /// <param name="maxObjectCount">The maximum count of desired objects to be returned.</param>
        private void _SetBinaryMask(Pixels16 binaryMask, bool allowObjectsWithinObjects, bool fillHoles, bool excludeBorderObjects, bool returnHoleSegmentation, int maxObjectCount)
        {
            // The parameters are stored before _SetCellMapPixels, which clears the object cache,
            // so the next rebuild labels the mask with these values.
            _allowObjectsWithinObjects = allowObjectsWithinObjects;
            _excludeBorderObjects = excludeBorderObjects;
            _fillHoles = fillHoles;
            _returnHoleSegmentation = returnHoleSegmentation;
            _maxObjectCount = maxObjectCount;
            _SetCellMapPixels(binaryMask, true);
        }
    }
}
