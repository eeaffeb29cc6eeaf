using System;
using System.Collections.Generic;
using System.Linq;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// An implementation of a class that provides result generation from transforms in memory
    /// </summary>
    public class MemoryDataSink : AutoDisposable, IDataSink
    {
        /// <summary>
        /// A local implementation of pixels, metadata and locations
        /// </summary>
        private class PixelsInfo
        {
            /// <summary>
            /// Gets the pixels.
            /// </summary>
            public Pixels Pixels { get; private set; }

            /// <summary>
            /// Gets the plane metadata.
            /// </summary>
            public PlaneMetadata Metadata { get; private set; }

            /// <summary>
            /// Gets the location of the Pixels instance.
            /// </summary>
            public SinglePlaneLocation Location { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="MemoryDataSink.PixelsInfo"/> class.
            /// </summary>
            /// <param name="pixels">
            /// The pixel dats for an image.
            /// </param>
            /// <param name="metadata">
            /// The associated metadata for the pixels.
            /// </param>
            /// <param name="location">
            /// The original location of the pixel data.
            /// </param>
            public PixelsInfo(
                Pixels pixels,
                PlaneMetadata metadata,
                SinglePlaneLocation location)
            {
                // Stored as given; the sink places its hold on the pixels only after this entry is
                // in the dictionary.
                this.Pixels = pixels;
                this.Metadata = metadata;
                this.Location = location;
            }
        }

        /// <summary>
        /// A local implementation of segmentation, metadata
        /// </summary>
        private class SegmentationInfo
        {
            /// <summary>
            /// Gets the plane segmentation.
            /// </summary>
            public PlaneSegmentation PlaneSegmentation { get; private set; }

            /// <summary>
            /// Gets the plane metadata.
            /// </summary>
            public PlaneMetadata Metadata { get; private set; }
            
            /// <summary>
            /// Initializes a new instance of the <see cref="MemoryDataSink.SegmentationInfo"/> class.
            /// </summary>
            /// <param name="planeSegmentation">
            /// The segmentation.
            /// </param>
            /// <param name="metadata">
            /// The associated metadata.
            /// </param>
            public SegmentationInfo(PlaneSegmentation planeSegmentation, PlaneMetadata metadata)
            {
                // The segmentation is held by the sink before this entry is made and released on
                // dispose.
                this.PlaneSegmentation = planeSegmentation;
                this.Metadata = metadata;
            }
        }

        /// <summary>
        /// The local list of measurements
        /// </summary>
        private readonly IList<double[]> _measurements;

        /// <summary>
        /// The local collection of pixel datas
        /// </summary>
        private readonly Dictionary<string, PixelsInfo> _resultPixelAndMetadataCollection;

        /// <summary>
        /// The local list of segmentations
        /// </summary>
        private readonly Dictionary<string, SegmentationInfo> _resultSegmentations;

        /// <summary>
        /// Have we already been disposed
        /// </summary>
        private bool _alreadyDisposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryDataSink"/> class.
        /// </summary>
        public MemoryDataSink()
        {
            // Measurement rows are kept in arrival order, without the location or object number
            // they came with.
            this._measurements = new List<double[]>();
            // Names are compared with ordinal, case-sensitive string rules, so "Mask" and "mask"
            // are separate results.
            this._resultPixelAndMetadataCollection = new Dictionary<string, PixelsInfo>();
            this._resultSegmentations = new Dictionary<string, SegmentationInfo>();
        }

        /// <summary>
        /// Gets the error that occurred (if error)
        /// </summary>
        public string Error { get; private set; }

        /// <summary>
        /// Adds the result segmentation.
        /// </summary>
        /// <param name="name">
        /// The name of the pixels.
        /// </param>
        /// <param name="segmentation">
        /// The instance.
        /// </param>
        /// <param name="metadata">
        /// The associated metadata.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="name"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="name"/> is string.Empty.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="segmentation"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="metadata"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the <paramref name="name"/> is already in the collection.
        /// </exception>
        public void AddResultSegmentationData(string name, PlaneSegmentation segmentation, PlaneMetadata metadata)
        {
            // A null name is reported as ArgumentNullException, so the empty-name check below only
            // ever sees "".
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Parameter cannot be an empty string", "name");
            }

            if (segmentation == null)
            {
                throw new ArgumentNullException("segmentation");
            }

            if (metadata == null)
            {
                throw new ArgumentNullException("metadata");
            }

            // A duplicate name throws before Hold, so the stored segmentation keeps exactly one
            // hold from this sink; the exception's parameter name is set to the duplicate name
            // itself.
            if (this._resultSegmentations.ContainsKey(name))
            {
                throw new ArgumentException(
                    "Result segmentation with the specified name already exists", name);
            }

            // Grab a hold for the duration of it being stored away
            segmentation.Hold();

            // Store the info
            this._resultSegmentations[name] = new SegmentationInfo(segmentation, metadata);
        }

        /// <summary>
        /// Add a measurement result to the collection
        /// </summary>
        /// <param name="location">
        /// The location it was taken from.
        /// </param>
        /// <param name="objectNumber">
        /// The object ID of the object measured.
        /// </param>
        /// <param name="rowValues">
        /// The measurements.
        /// </param>
        public void AddResultMeasurements(
            SinglePlaneLocation location, int objectNumber, double[] rowValues)
        {
            // We don't delay measurement, just pass it back to the local list immediately.
            this._measurements.Add(rowValues);
        }

        /// <summary>
        /// Gets access to a pixel instance for the specified wavelength
        /// </summary>
        /// <param name="name">
        /// The result name
        /// </param>
        /// <param name="pixels">
        /// The returned pixel data
        /// </param>
        /// <param name="metadata">
        /// The metadata for the pixel data
        /// </param>
        /// <returns>
        /// <see langword="True" /> if the row exists, <see langword="false" /> otherwise
        /// </returns>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        public bool GetResultPixelsData(string name, out Pixels pixels, out PlaneMetadata metadata)
        {
            // Returns false with both outputs null on a miss; a null name makes the dictionary
            // throw ArgumentNullException.
            PixelsInfo info;
            bool result = this._resultPixelAndMetadataCollection.TryGetValue(name, out info);
            if (result)
            {
                pixels = info.Pixels;
                metadata = info.Metadata;
                return true;
            }
            else
            {
                pixels = null;
                metadata = null;
                return false;
            }
        }

        /// <summary>
        /// Gets the location the specified result pixels data came from
        /// </summary>
        /// <param name="name">
        /// The result name
        /// </param>
        /// <returns>
        /// The location the pixels data came from
        /// </returns>
        public SinglePlaneLocation GetResultPixelsLocation(string name)
        {
            // Both an unknown name and pixels stored without a location return null, so callers
            // cannot tell these apart from the result alone.
            PixelsInfo info;
            bool result = this._resultPixelAndMetadataCollection.TryGetValue(name, out info);
            if (!result)
            {
                return null;
            }

            return info.Location;
        }

        /// <summary>
        /// Gets access to a segmentation instance for the specified wavelength.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="segmentation">
        /// Will get the instance containing the segmentation.
        /// </param>
        /// <param name="metadata">
        /// The metadata describing the pixels.
        /// </param>
        /// <returns>
        /// Returns <see langword="true" /> if the row exists; otherwise it returns false.
        /// </returns>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        public bool GetResultSegmentationData(string name, out PlaneSegmentation segmentation, out PlaneMetadata metadata)
        {
            // Returns false with both outputs null on a miss; the segmentation is returned without
            // an extra hold, so it stays valid only while the sink holds it.
            SegmentationInfo info;
            bool result = this._resultSegmentations.TryGetValue(name, out info);
            if (result)
            {
                segmentation = info.PlaneSegmentation;
                metadata = info.Metadata;
                return true;
            }
            else
            {
                segmentation = null;
                metadata = null;
                return false;
            }
        }

        /// <summary>
        /// Gets the number of result pixels.
        /// </summary>
        internal int NumberOfResultPixels
        {
            get
            {
                // The dictionary is readonly and set in the constructor, so this branch never
                // runs; after Dispose the count is 0 because the dictionary was cleared.
                if (this._resultPixelAndMetadataCollection == null)
                {
                    return 0;
                }

                return this._resultPixelAndMetadataCollection.Count;
            }
        }

        /// <summary>
        /// Gets the number of result segmentations
        /// </summary>
        public int NumberOfResultSegmentations
        {
            get
            {
                if (this._resultSegmentations == null)
                {
                    return 0;
                }

                return this._resultSegmentations.Count;
            }
        }

        /// <summary>
        /// Provides access to a Pixels instance where results should be stored.
        /// </summary>
        /// <param name="name">
        /// The name of the wavelength.
        /// </param>
        /// <param name="pixels">
        /// The image pixels.
        /// </param>
        /// <param name="metadata">
        /// The metadata describing the pixels.
        /// </param>
        /// <param name="location">
        /// The location within the source data of the pixels instance.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Either parameter <paramref name="name"/> or <paramref name="metadata"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The parameter <paramref name="name"/> is an empty string.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The <paramref name="name"/> already exists.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="pixels"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="metadata"/> is <see langword="null"/>.
        /// </exception>
        public void AddResultPixelsData(string name, Pixels pixels, PlaneMetadata metadata, SinglePlaneLocation location)
        {
            // The location is the one argument allowed to be null; GetResultPixelsLocation then
            // returns null for this name.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Parameter cannot be an empty string", "name");
            }

            if (pixels == null)
            {
                throw new ArgumentNullException("pixels");
            }

            if (metadata == null)
            {
                throw new ArgumentNullException("metadata");
            }

            // Check for the presence of a result with the same name. If we have one then we have
            // a problem on our hands.
            if (this._resultPixelAndMetadataCollection.ContainsKey(name))
            {
                // A duplicate throws before anything is stored or held, leaving the earlier result
                // unchanged.
                throw new ArgumentException(
                    "Result pixels with the specified name already exists", name);
            }

            // Unlike segmentations, the entry is stored before Hold; if Hold throws, the entry
            // stays without a hold and Dispose still releases it.
            this._resultPixelAndMetadataCollection[name]
                = new PixelsInfo(pixels, metadata, location);
            pixels.Hold();
        }

        /// <summary>
        /// Provides access to a Pixels instance where results should be stored.
        /// </summary>
        /// <param name="name">
        /// The name of the wavelength.
        /// </param>
        /// <param name="pixels">
        /// The image pixels.
        /// </param>
        /// <param name="metadata">
        /// The metadata describing the pixels.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Either parameter <paramref name="name"/> or <paramref name="metadata"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The parameter <paramref name="name"/> is an empty string.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The <paramref name="name"/> already exists.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="pixels"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="metadata"/> is <see langword="null"/>.
        /// </exception>
        public void AddResultPixelsData(string name, Pixels pixels, PlaneMetadata metadata)
        {
            // Stores the result with no source location.
            this.AddResultPixelsData(name, pixels, metadata, null);
        }

        /// <summary>
        /// Gets the object measurement results.
        /// </summary>
        /// <remarks>Implements <see cref="T:BelleRo.ImageAnalysis.Core.IDataSink"/>.</remarks>
        public IList<double[]> ObjectMeasurementResults
        {
            get
            {
                // The live list is returned, so callers can add or remove rows and Dispose does
                // not clear it.
                return this._measurements;
            }
        }

        /// <summary>
        /// Used to return a string error
        /// </summary>
        /// <param name="theError">
        /// The error string to display
        /// </param>
        public void SetError(string theError)
        {
            // The message is kept in Error before the throw, so a caller catching the fixed
            // exception can still read it; this method never returns normally.
            this.Error = theError;
            throw new TransformCatalogException("MemoryDataSinkError");
        }

        /// <summary>
        /// Inherited or overridden. Performs application-defined tasks associated with
        /// freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="isDisposing">
        /// indicates if we should be running cleanup code for a dispose
        /// operation or an automatic garbage collection </param>
        /// <remarks>all plane datas in collections will be released,
        /// collections will be cleared</remarks>
        /// <remarks>Overrides <see cref="M:AutoDisposable.Dispose(bool)"/>.</remarks>
        protected override void Dispose(bool isDisposing)
        {
            // The lock and flag make Dispose run once; later or concurrent calls return without
            // releasing again.
            lock (this)
            {
                if (this._alreadyDisposed)
                {
                    return;
                }

                // Holds are released only on explicit dispose; on the finalizer path the
                // dictionaries are left as they are and only the flag is set.
                if (isDisposing)
                {
                    // Dump the segmentations
                    foreach (KeyValuePair<string, SegmentationInfo> keyValuePair 
                        in this._resultSegmentations
                           .Where(s => s.Value != null))
                    {
                        // Entries are never null when added, so each stored segmentation gets
                        // exactly one Release for its one Hold.
                        keyValuePair.Value.PlaneSegmentation.Release();
                    }

                    // Clear the segmentation dictionary
                    this._resultSegmentations.Clear();

                    // Dump the pixels
                    foreach (KeyValuePair<string, PixelsInfo> keyValuePair 
                        in this._resultPixelAndMetadataCollection
                        .Where(pair => (pair.Value != null
                        && pair.Value.Pixels != null)))
                    {
                        // Each Release matches the one Hold taken in AddResultPixelsData.
                        keyValuePair.Value.Pixels.Release();
                    }

                    // Clear the pixel dictionary
                    this._resultPixelAndMetadataCollection.Clear();
                }

                // Set on both paths, so a finalizer pass after an explicit dispose does nothing.
                this._alreadyDisposed = true;
            }
        }
    }
}
