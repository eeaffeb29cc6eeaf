/*
 * Buffers measurement rows, named segmentations and an error message produced for a cropped image
 * region, then replays them into another sink. The Add methods and SetError fill two private lists
 * and a string field. CopyToUncroppedSink must run after them and forwards everything in one pass.
 * The error goes first, then measurements unchanged, then each segmentation after
 * ResizeSegmentationData is called on it with the full-size width, height and region offset. Pixel
 * data cannot be added and throws.
 */
namespace BelleRo.ImageAnalysis.Transforms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;

    /// <summary>
    /// Implements IDataSink as an intermediate store, so results are only forwarded when
    /// CopyToUncroppedSink is called.
    /// </summary>
    internal class CroppedDataSink : IDataSink
    {
        private readonly List<SegmentationDataInfo> _resultSegmentationData;
        private readonly List<MeasurementDataInfo> _objectMeasurementResults;
        /// <summary>
        /// Null means no error has been reported; the last SetError call wins.
        /// </summary>
        private string _error;

        public CroppedDataSink()
        {
            this._objectMeasurementResults = new List<MeasurementDataInfo>();
            this._resultSegmentationData = new List<SegmentationDataInfo>();
        }

        /// <summary>
        /// The error is forwarded only when one was set, and measurement rows pass through with
        /// their locations as stored. Each stored segmentation object has ResizeSegmentationData
        /// called on it and that same object is then handed to the target sink. Calling this twice
        /// therefore calls ResizeSegmentationData twice on the same objects.
        /// </summary>
        public void CopyToUncroppedSink(
            IDataSink uncroppedDataSink,
            int newWidth,
            int newHeight,
            int xRegionPosition,
            int yRegionPosition)
        {
            if (this._error != null)
            {
                uncroppedDataSink.SetError(this._error);
            }

            foreach (var result in this._objectMeasurementResults)
            {
                uncroppedDataSink.AddResultMeasurements(result.Location, result.ObjectNumber, result.RowValues);
            }

            foreach (var result in this._resultSegmentationData)
            {
                result.PlaneSegmentation.ResizeSegmentationData(
                    newWidth,
                    newHeight,
                    xRegionPosition,
                    yRegionPosition);

                uncroppedDataSink.AddResultSegmentationData(result.Name, result.PlaneSegmentation, result.Metadata);
            }
        }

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

            // Names are compared with ordinal string equality, so "Nuclei" and "nuclei" count as
            // different entries.
            if (this._resultSegmentationData.Any(info => info.Name == name))
            {
                throw new ArgumentException("Result segmentation with the specified name already exists", "name");
            }

            this._resultSegmentationData.Add(new SegmentationDataInfo(name, segmentation, metadata));
            // Hold is reached only after every check has passed and the entry is stored, so a
            // rejected call never holds the segmentation.
            segmentation.Hold();
        }

        public void AddResultMeasurements(SinglePlaneLocation location, int objectNumber, double[] rowValues)
        {
            if (location == null)
            {
                throw new ArgumentNullException("location");
            }

            if (rowValues == null)
            {
                throw new ArgumentNullException("rowValues");
            }

            // Duplicate object numbers are accepted, and the caller's array reference is stored,
            // so later changes to it show up when the rows are copied.
            this._objectMeasurementResults.Add(new MeasurementDataInfo(location, objectNumber, rowValues));
        }

        public void AddResultPixelsData(string name, Pixels pixels, PlaneMetadata metadata)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Replaces any earlier message; passing null makes CopyToUncroppedSink forward no error.
        /// </summary>
        public void SetError(string theError)
        {
            this._error = theError;
        }

        private class SegmentationDataInfo
        {
            public string Name { get; private set; }

            public PlaneSegmentation PlaneSegmentation { get; private set; }

            public PlaneMetadata Metadata { get; private set; }

            public SegmentationDataInfo(string name, PlaneSegmentation planeSegmentation, PlaneMetadata metadata)
            {
                this.Name = name;
                this.PlaneSegmentation = planeSegmentation;
                this.Metadata = metadata;
            }
        }

        private class MeasurementDataInfo
        {
            public SinglePlaneLocation Location { get; private set; }

            public int ObjectNumber { get; private set; }

            public double[] RowValues { get; private set; }

            public MeasurementDataInfo(SinglePlaneLocation location, int objectNumber, double[] rowValues)
            {
                this.Location = location;
                this.ObjectNumber = objectNumber;
                this.RowValues = rowValues;
            }
        }
    }
}
