using System;
using System.Runtime.CompilerServices;

using BelleRo.CacheManager;
using BelleRo.FileEngine;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// A trivial subclass of CacheableObject intended specifically for
	/// caching plane metadata.
	/// </summary>
	public class CacheableMetadata : CacheableObject<PlaneMetadata>
	{
		/// <summary>
		/// Constructs a new instance of CacheableMetadata.
		/// </summary>
		/// <param name="infoFileHandle">The origin of the metadata.</param>
		/// <param name="planeLocation">Plane location in t, z, w tuple format.</param>
		public CacheableMetadata(IInfoFile infoFileHandle, PlaneLocation planeLocation)
			: base(Cache.ReportCacheRequest)
		{
			if (infoFileHandle == null)
				throw new ArgumentNullException("infoFileHandle", "The relevant InfoFile must be provided when generating the CacheableMetadata object");
			if (ReferenceEquals(planeLocation, null))
				throw new ArgumentNullException("planeLocation", "The relevant PlaneTuple must be provided when generating the CacheableMetadata object");
			_infoFileHandle = infoFileHandle;
			// The location is converted to a tuple once, here, so every later load reads the same
			// plane even if the caller reuses the PlaneLocation.
			_planeTuple = planeLocation.ToTuple();
		}

		/// <summary>
		/// Invoked by the base class to load its data.
		/// </summary>
		/// <returns>The loaded data.</returns>
		protected override PlaneMetadata DataLoadOverride()
		{
			try {
				return new PlaneMetadata(_infoFileHandle.ReadPlaneMetadata(_planeTuple));
			}
			catch (UriFormatException ex) {
				// Each known failure is reported as retryable and then wrapped in
				// MetadataLoadFailedException, so callers need to catch only that one type.
				ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Retryable);
				throw new MetadataLoadFailedException("Error in creating the Uri for the file. Make sure that the path is absolute and not relative", ex);
			}
			catch (BadImageFormatException ex) {
				ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Retryable);
				throw new MetadataLoadFailedException("Error opening the image file.", ex);
			}
			catch (System.IO.FileFormatException ex) {
				ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Retryable);
				throw new MetadataLoadFailedException("Error opening the image file.", ex);
			}
			catch (FileEngineException ex) {
				ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Retryable);
				throw new MetadataLoadFailedException("Error loading image.", ex);
			}
			catch (ArgumentException ex) {
				ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Retryable);
				throw new MetadataLoadFailedException("Invalid plane location.", ex);
			}
			catch (Exception ex) {
				// Any other exception is reported without a status and rethrown unchanged, not
				// wrapped.
				ExceptionReporter.Reporter.HandleException(ex);
				throw;
			}
		}

		private readonly IInfoFile _infoFileHandle;
		private readonly PlaneTuple _planeTuple;
	}
}
