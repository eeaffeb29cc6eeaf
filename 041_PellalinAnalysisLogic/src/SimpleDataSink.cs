namespace Pellalin.Analysis.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;

    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;

    /// <summary>
    ///     A simple in-memory data sink that collects the pixels, segmentations and
    ///     measurements produced by an analysis.
    /// </summary>
    public class SimpleDataSink : IDataSink
    {
        /// <summary>
        ///     Initializes a new instance of the SimpleDataSink class.
        /// </summary>
        public SimpleDataSink()
        {
            // Pixels and segmentations are kept in insertion order so the integer getters can
            // address them by position; names are looked up by a linear scan.
            _pixelsList = new List<ListItem>();
            _measurements = new List<double[]>();
            _segmentationList = new List<ListItem>();
        }

        /// <summary>
        ///     This function will add a named segmentation data instance to the results collection.
        /// </summary>
        /// <param name="name">The name of the result data to store.</param>
        /// <param name="segmentation">The data to store in the results collection.</param>
        /// <param name="metadata">The image characteristics of the plane being segmented.</param>
        public void AddResultSegmentationData(string name, PlaneSegmentation segmentation, PlaneMetadata metadata)
        {
            // Checked before the add so a null never enters the list; CleanUp casts and releases
            // every entry and would fail on one.
            if (segmentation == null)
            {
                throw new ArgumentNullException("segmentation");
            }

            // Unlike pixels, duplicate segmentation names are accepted; the name lookup then
            // returns only the first one added.
            _segmentationList.Add(new ListItem { Name = name, Value = segmentation });
            // The sink takes a hold on every stored segmentation, and CleanUp is the only place
            // that releases it, so every add must be balanced by a CleanUp.
            segmentation.Hold();
        }

        /// <summary>
        ///     This function will add row of data into the specific class types of measurements.
        /// </summary>
        /// <param name="location">The location on which these measurements were calculated.</param>
        /// <param name="objectNumber">The number of the object to whom these measurements were calculated.</param>
        /// <param name="rowValues">The collection of measurement values.</param>
        public void AddResultMeasurements(SinglePlaneLocation location, int objectNumber, double[] rowValues)
        {
            // Location and object number are not stored, so a row carries no link back to its
            // object; rows are never cleared by CleanUp.
            _measurements.Add(rowValues);
        }

        /// <summary>
        ///     This function will add a named pixels data instance to the results collection.
        /// </summary>
        /// <param name="name">The name of the result data to store.</param>
        /// <param name="pixels">The data to store in the results collection.</param>
        /// <param name="metadata">The image characteristics of the plane being segmented.</param>
        public void AddResultPixelsData(string name, Pixels pixels, PlaneMetadata metadata)
        {
            // Names must be unique among pixels; the lookup runs before the add so a duplicate
            // throws and the existing entry keeps its single hold.
            Pixels existingPixels = GetResultPixels(name);
            if (existingPixels == null)
            {
                _pixelsList.Add(new ListItem { Name = name, Value = pixels });
                // Held only after a successful add, so a rejected duplicate never takes a hold
                // that CleanUp would not release.
                pixels.Hold();
            }
            else
            {
                string message = string.Format(CultureInfo.CurrentCulture, UserStrings.Error_PixelsExistFormat, name);
                throw new ArgumentException(message);
            }
        }
        /// <summary>
        ///     This function will return the pixels object at a given index.
        /// </summary>
        /// <param name="index">The index of the pixel object to retrieve.</param>
        /// <returns>The pixels instance with the given index.</returns>
        public Pixels GetResultPixels(int index)
        {
            // Only the upper bound is checked; a negative index reaches the list indexer and
            // throws instead of returning null.
            if (index >= _pixelsList.Count)
            {
                return null;
            }
            
            return _pixelsList[index].Value as Pixels;
        }

        /// <summary>
        ///     This property returns the number of pixels results that are known to the executor.
        /// </summary>
        public int NumberOfResultPixels
        {
            get
            {
                return _pixelsList.Count;
            }
        }

        /// <summary>
        ///     This property returns the number of segmentations that are known to the executor.
        /// </summary>
        public int NumberOfResultSegmentations
        {
            get
            {
                return _segmentationList.Count;
            }
        }

        /// <summary>
        ///     This property returns the number of measurements that are known to the executor.
        /// </summary>
        public int NumberOfResultMeasurements
        {
            get
            {
                return _measurements.Count;
            }
        }
        /// <summary>
        ///     This function will return the pixels object stored under the given name.
        /// </summary>
        /// <param name="name">The name of the pixels object to return.</param>
        /// <returns>The pixels object with the given name, or null if there is none.</returns>
        public Pixels GetResultPixels(string name)
        {
            // Equals is called on the stored name, so an entry stored with a null name throws
            // here; the comparison is ordinal and case-sensitive.
            return _pixelsList.Where(entry => entry.Name.Equals(name)).Select(entry => entry.Value).FirstOrDefault() as Pixels;
        }

        /// <summary>
        ///     This function will return the segmentation object stored under the given name.
        /// </summary>
        /// <param name="name">The name of the segmentation object to return.</param>
        /// <returns>The segmentation object with the given name, or null if there is none.</returns>
        public PlaneSegmentation GetResultSegmentation(string name)
        {
            return _segmentationList.Where(entry => entry.Name.Equals(name))
                .Select(entry => entry.Value)
                .FirstOrDefault() as PlaneSegmentation;
        }

        /// <summary>
        ///     This function will return the segmentation object stored at the given index.
        /// </summary>
        /// <param name="maskNumber">The index of the segmentation object to return.</param>
        /// <returns>The segmentation object stored at the given index.</returns>
        public PlaneSegmentation GetResultSegmentation(int maskNumber)
        {
            // As with pixels, a negative mask number is not caught here and throws from the list
            // indexer.
            if (_segmentationList.Count > maskNumber)
            {
                return _segmentationList[maskNumber].Value as PlaneSegmentation;
            }

            return null;
        }

        /// <summary>
        ///     This function will return the plane metadata object stored under the given name.
        /// </summary>
        /// <param name="name">The name of the plane metadata object to return.</param>
        /// <returns>Always null.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1801:ReviewUnusedParameters")]
        public PlaneMetadata GetResultMetadata(string name)
        {
            // Not supported.
            return null;
        }

        /// <summary>
        ///     This method returns collection of double arrays with results results collected while doing objecst measurement operations.
        /// </summary>
        public IList<double[]> ObjectMeasurementResults
        {
            get
            {
                // The live list is returned, so callers adding or removing rows change the sink's
                // own contents.
                return _measurements;
            }
        }

        /// <summary>
        ///     This function should be called if there was an error in the execution.
        /// </summary>
        /// <param name="theError">The text of the error.</param>
        public void SetError(string theError)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        ///     This function will clean up the result collections (after release
        ///     any held pixels data).
        /// </summary>
        public void CleanUp()
        {
            // Segmentations are released before pixels; each entry gets exactly one Release to
            // match the Hold taken when it was added.
            foreach (var entry in _segmentationList)
            {
                ((PlaneSegmentation)entry.Value).Release();
            }

            _segmentationList.Clear();

            foreach (var entry in _pixelsList)
            {
                ((Pixels)entry.Value).Release();
            }

            _pixelsList.Clear();
        }

        /// <summary>
        /// A struct describing an entry in either the pixel or segmentation data
        /// lists. This allows the items to have a key associated with them,
        /// which is the string name of the pixels value.
        /// </summary>
        private struct ListItem
        {
            /// <summary>
            /// A struct, so reading an entry from the list yields a copy of the name and reference;
            /// the stored object itself is shared.
            /// </summary>
            public string Name;
            public object Value;
        }

        private readonly List<double[]> _measurements;
        private readonly List<ListItem> _pixelsList;
        private readonly List<ListItem> _segmentationList;
    }
}
