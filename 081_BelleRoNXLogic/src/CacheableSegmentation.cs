/*
 * Lazily produces the segmentation for a single plane by calling a callback supplied at
 * construction with a copy of the plane location and the currently selected measurement set id.
 * The base class receives Cache.ReportCacheRequest and is asked to drop its data whenever the id
 * changes, so the next load uses the new id. DataLoadOverride prepares display pixels on the
 * result and turns argument and measurement failures into MetadataLoadFailedException after
 * reporting them as warnings.
 */
using System;
using System.ComponentModel.Composition;
using BelleRo.CacheManager;
using BelleRo.ExperimentManager;
using BelleRo.Globals;
using BelleRo.Measurement;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace BelleRo.NX.Logic
{
    class CacheableSegmentation : CacheableObject<PlaneSegmentation>
    {
        private readonly SinglePlaneLocation _location;
        /// <summary>
        /// Stays 0 until UpdateSelectedMeasurementSetId is first called, so an early load passes 0
        /// to the callback.
        /// </summary>
        private int _selectedMeasurementSetId;
        private readonly Func<PlaneLocation, int,  PlaneSegmentation> _planeSegmentationCallback;

        public CacheableSegmentation(PlaneLocation location, Func<PlaneLocation, int, PlaneSegmentation> planeSegmentationCallback)
            : base(Cache.ReportCacheRequest)
        {
            if (location == null)
                throw new ArgumentNullException("location");

            if (!location.IsSingle)
                throw new ArgumentException("The plane location has to correspond to a single plane", "location");

            if (planeSegmentationCallback == null)
                throw new ArgumentNullException("planeSegmentationCallback");

            // Stores the result of Clone rather than the caller's instance; the cast depends on
            // the IsSingle check above.
            _location = (SinglePlaneLocation)location.Clone();
            _planeSegmentationCallback = planeSegmentationCallback;
        }


        public void UpdateSelectedMeasurementSetId(int newId)
        {
            _selectedMeasurementSetId = newId;
            // The id must be stored before invalidating, so that a reload triggered by the
            // invalidation already sees the new id.
            InvalidateData();
        }


        #region Cache Data Provider Implementation
        protected override PlaneSegmentation DataLoadOverride()
        {
            try
            {
                var ps = _planeSegmentationCallback(_location, _selectedMeasurementSetId);
                // A null result is returned as is; otherwise the display pixels are computed and
                // the return value discarded, so this work happens during the load.
                ps?.GetSegmentationDisplayPixels();
                return ps;
            }
            catch (ArgumentException ex)
            {
                // Reported only as a warning, then rethrown wrapped, with the original kept as the
                // inner exception.
                Utilities.ExceptionReporter.Reporter.HandleException(ex, Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new MetadataLoadFailedException("Error obtaining data manager for the Dataset.", ex);
            }
            catch (MeasurementFailureException ex)
            {
                Utilities.ExceptionReporter.Reporter.HandleException(ex, Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new MetadataLoadFailedException("Error obtaining the segmentation.", ex);
            }
            catch (Exception ex)
            {
                // The MetadataLoadFailedException thrown by the sibling catch blocks does not
                // reach this block; only other exception types are reported here, with the default
                // status, and rethrown by "throw;" so the stack trace is kept.
                Utilities.ExceptionReporter.Reporter.HandleException(ex);
                throw;
            }
        }
        #endregion
    }
}
