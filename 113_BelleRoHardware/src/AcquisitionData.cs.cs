using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.Hardware
{
    /// <summary>
    /// Struct that encapsulates the data from an acquisition including the pixel data and the metadata
    /// </summary>
    public class AcquisitionData : AutoDisposable
    {
        #region Fields
        /// <summary>
        /// Guards against releasing the pixel hold twice when Dispose runs more than once.
        /// </summary>
        private bool _alreadyDisposed;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the pixel data
        /// </summary>
        public Pixels Pixels { get; private set; }

        /// <summary>
        /// Gets the metadata
        /// </summary>
        public Dictionary<string, object> Metadata { get; private set; }
        #endregion

        #region Construction
        /// <summary>
        /// Constructs an AcquisitionData object
        /// </summary>
        /// <param name="pixels">The underlying pixel data</param>
        /// <param name="metadata">The metadata</param>
        public AcquisitionData(Pixels pixels, Dictionary<string, object> metadata)
        {
            Pixels = pixels;
            if (Pixels != null)
            {
                // Takes a hold on the pixels for the lifetime of this object; the matching Release
                // happens in Dispose, so the caller keeps ownership of its own reference.
                Pixels.Hold();
            }

            Metadata = metadata;
        }
        #endregion

        #region Protected
        /// <summary>
        /// Releases the underlying resources
        /// </summary>
        /// <param name="isDisposing">true if called while disposing managed resources</param>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        protected override void Dispose(bool isDisposing)
        {
            // Locks so that two concurrent Dispose calls cannot both release the pixels.
            lock (this)
            {
                if (_alreadyDisposed)
                {
                    return;
                }

                // The pixel hold is released only on an explicit dispose, not from the finalizer
                // path, but the object is marked disposed in both cases.
                if (isDisposing)
                {
                    if (Pixels != null)
                    {
                        Pixels.Release();
                    }
                }
                _alreadyDisposed = true;
            }

        }
        #endregion
    }
}
