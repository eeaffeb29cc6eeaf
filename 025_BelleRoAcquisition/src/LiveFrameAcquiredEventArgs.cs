/*
 * Carries one acquired frame's id, pixel buffer and metadata dictionary to event handlers. The
 * constructor calls Hold on the pixels, and the first Dispose with isDisposing true calls the
 * matching Release, so handlers can use LivePixels until the arguments are disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.Acquisition
{
    // This class is a container to store frameid, Pixels, metadata.
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [CLSCompliant(true)]
    public class LiveFrameAcquiredEventArgs : AutoDisposableEventArgs
    {
        #region Fields
        
        /// <summary>
        /// Set after the first Dispose, so later calls return early and Release is not called
        /// twice.
        /// </summary>
        private bool _alreadyDisposed;
        
        #endregion

        #region Constructors
        
        internal LiveFrameAcquiredEventArgs(int frameId, Pixels livePixels, Dictionary<string, object> metadata)
        {
            FrameId = frameId;
            LivePixels = livePixels;
            // Runs after the assignment, so a null livePixels throws here.
            LivePixels.Hold();
            Metadata = metadata;
        }
        
        #endregion

        #region Properties
        
        public int FrameId { get; private set; }

        public Pixels LivePixels { get; private set; }

        public Dictionary<string, object> Metadata { get; private set; }
        
        #endregion

        #region Methods

        //// ReSharper disable InconsistentNaming
        /// <summary>Releases resources </summary>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        protected override void Dispose(bool isDisposing)
        {
            // Locking makes the flag check and set atomic when Dispose is called from several
            // threads.
            lock (this)
            {
                if (_alreadyDisposed)
                {
                    return;
                }

                // When isDisposing is false, the pixels are not released, but the flag is still
                // set.
                if (isDisposing)
                {
                    LivePixels.Release();
                }

                _alreadyDisposed = true;
            }
        }
        //// ReSharper restore InconsistentNaming
        #endregion
    }
}
