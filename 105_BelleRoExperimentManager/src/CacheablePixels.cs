/*
 * Wraps the reading of one plane's pixels from an info file as a cacheable item. The constructor
 * checks and stores the file handle and the plane location as a tuple, and the base class calls
 * DataLoadOverride to read the pixels when it needs them. Any failure during the read is passed to
 * the exception reporter and thrown again as a CacheableItemLoadFailureException through the
 * shared _ReportLoadError helper, with a message chosen by the exception type.
 */
using System;
using System.Runtime.CompilerServices;

using BelleRo.CacheManager;
using BelleRo.FileEngine;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// A trivial subclass of CacheableObject intended specifically for
	/// caching pixel data.
	/// </summary>
	public class CacheablePixels : CacheableObject<Pixels>
	{
		/// <summary>
		/// Constructs a new instance of CacheablePixels.
		/// </summary>
		/// <param name="infoFileHandle">The origin of the pixel data.</param>
		/// <param name="pixelsPlaneTuple">Plane location of the pixel data.</param>
		public CacheablePixels(IInfoFile infoFileHandle, PlaneLocation pixelsPlaneTuple)
			: base(Cache.ReportCacheRequest)
		{
			if (infoFileHandle == null)
				throw new ArgumentNullException("infoFileHandle", "The relevant InfoFile must be provided when generating the CacheablePixels object");
			if (ReferenceEquals(pixelsPlaneTuple, null))
				throw new ArgumentNullException("pixelsPlaneTuple", "The relevant PlaneTuple must be provided when generating the CacheablePixels object");
			_infoFileHandle = infoFileHandle;
			// Stored as a tuple because the read call takes a PlaneTuple rather than the
			// PlaneLocation.
			_pixelsPlaneTuple = pixelsPlaneTuple.ToTuple();
		}

		/// <summary>
		/// Reports the exception as Retryable and then always throws, keeping the original
		/// exception as the inner one, so control never returns to the catch block that called it.
		/// </summary>
		private static void _ReportLoadError(Exception ex, string message)
		{
			ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Retryable);
			throw new CacheableItemLoadFailureException(message, ex);
		}

		/// <summary>
		/// Invoked by the base class to load its data.
		/// </summary>
		/// <returns>The loaded data.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
			Justification = "The general Exception should be caught here since this runs in the cache thread and will not propagate to the application anyway.")]
		protected override Pixels DataLoadOverride()
		{
			// Each catch ends in _ReportLoadError, which always throws, so the final return is
			// reached only after a successful read and then yields the pixels that were read.
			Pixels returnValue = null;
			try {
				s_log.Debug("CacheablePixels, before ReadPlanePixels");
				Pixels pixels = _infoFileHandle.ReadPlanePixels(_pixelsPlaneTuple);
				s_log.Debug("CacheablePixels, after ReadPlanePixels");
				returnValue = pixels;
			}
			catch (UriFormatException ex) {
				ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.NonStandard);
				_ReportLoadError(ex, "Error in creating the Uri for the file. Make sure that the path is absolute and not relative");
			}
			catch (BadImageFormatException ex) {
				ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.NonStandard);
				_ReportLoadError(ex, "Error opening the image file.");
			}
			catch (System.IO.FileFormatException ex) {
				ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.NonStandard);
				_ReportLoadError(ex, "Error opening the image file.");
			}
			catch (FileEngineException ex) {
				ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.NonStandard);
				_ReportLoadError(ex, "Error loading image.");
			}
			catch (ExperimentManagerFailureException ex) {
				ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.NonStandard);
				_ReportLoadError(ex, "Error loading image.");
			}
			catch (ArgumentException ex) {
				ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.NonStandard);
				_ReportLoadError(ex, "Invalid plane location.");
			}
			catch (Exception ex) {
				// Catches are tried from top to bottom, so the specific types must stay above this
				// one; any other failure gets the generic loading message.
				ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.NonStandard);
				_ReportLoadError(ex, "Error loading image.");
			}
			return returnValue;
		}

		private readonly IInfoFile _infoFileHandle;
		private readonly PlaneTuple _pixelsPlaneTuple;

		private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(CacheablePixels));
	}
}
