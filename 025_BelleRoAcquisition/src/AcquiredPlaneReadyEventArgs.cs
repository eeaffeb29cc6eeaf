using System;
using System.Linq;
using System.Windows;

using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Acquisition
{
	/// <summary>
	/// Represents an <see cref="EventArgs"/> for the <see cref="AcquisitionRunner.AcquiredPlaneReady"/> event
	/// that allows access to newly acquired data as well as carries meta-data for the new acquisition.
	/// </summary>
	[CLSCompliant(true)]
	[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
	public class AcquiredPlaneReadyEventArgs : AutoDisposableEventArgs
	{
		#region Public Constants

		/// <summary>
		/// Represents a predefined AcquisitionID identifying a snaped image.
		/// </summary>
		public const int SnappedImageAcquisitionID = 0;

		#endregion // Public Constants

		#region Private Members
		/// <summary>
		/// This protects data members used internally from images
		/// in the channel -- as they get saved locally.
		/// </summary>
		private AcquisitionData _imageData;
		private AcquisitionData _thumbnailData;
		private Boolean _alreadyDisposed = false;
		#endregion Private Members

		#region Constructor

		/// <summary>
		/// Creates a new instance of the <see cref="AcquiredPlaneReadyEventArgs"/> class.
		/// </summary>
		/// <param name="imageData">Acquired ImageData.</param>
		/// <param name="planeLocation">Z-axis location of acquired plane.</param>
		/// <param name="numberOfChannels">Number of channels acquired in plane</param>
		public AcquiredPlaneReadyEventArgs(AcquisitionData imageData, PlaneLocation planeLocation, int numberOfChannels)
		{
			// Both constructors start with empty file names; they are only filled in once the
			// plane has been written out to disk.
			SourceFileName = String.Empty;
			ThumbnailFileName = String.Empty;
			// Assigning through the property rather than the field makes the setter call Hold on
			// the incoming data, so this object holds a reference from the moment it is built.
			ImageData = imageData;
			ThumbnailData = null;
			// Planes built from raw image data always carry the snapped-image ID of 0, whatever
			// acquisition produced them.
			AcquisitionId = SnappedImageAcquisitionID;
			PlaneLocation = planeLocation;
			NumberOfChannels = numberOfChannels;
			// Only this second constructor resets the step-completed flags; here they are left at
			// their default of false.
			IsForDisplay = true; // When we create these new image data, we hope to use them to display on the screen.
		}

		/// <summary>
		/// Creates a new instance of the <see cref="AcquiredPlaneReadyEventArgs"/> class.
		/// </summary>
		/// <param name="acquisitionId">This uniquely identifies the details of the acquisition
		/// settings, including illumination, as well as last Z-axis and wavelength, if applicable.</param>
		/// <param name="location">Our location when this plane was recorded.</param>
		/// <param name="numberOfChannels">Number of channels acquired with this step.</param>
		public AcquiredPlaneReadyEventArgs(int acquisitionId, PlaneLocation location, int numberOfChannels)
		{
			SourceFileName = String.Empty;
			ThumbnailFileName = String.Empty;
			// Data is attached later through the internal setters, and each assignment runs the
			// Hold/Release bookkeeping in the setter.
			ImageData = null;
			ThumbnailData = null;
			AcquisitionId = acquisitionId;
			PlaneLocation = location;
			NumberOfChannels = numberOfChannels;
			TimeStepCompleted = false;
			StageStepCompleted = false;
			IsForDisplay = true; // When we create these new image data, we hope to use them to display on the screen.
		}

		#endregion Constructor

		#region Public Properties

		/// <summary>
		/// This is the source image file name as written to the instrument or Multi Dimensional Acquisition location
		/// when BelleRo is recording data.
		/// </summary>
		public String SourceFileName { get; internal set; }

		/// <summary>
		/// This is the thumbnail image file name as written to the instrument or Multi Dimensional Acquisition location
		/// when BelleRo is recording data.
		/// </summary>
		public String ThumbnailFileName { get; internal set; }

		/// <summary>
		/// This is the <see cref="AcquisitionData"/> associated with the recorded/acquired plane.
		/// </summary>
		public AcquisitionData ImageData 
		{
			get
			{
				return _imageData;
			}
			internal set
			{
				// Assigning the same instance again does nothing, so it never gets Release
				// followed by Hold and the hold count stays balanced.
				if (_imageData != value)
				{
					if (_imageData != null)
					{
						// Release the old data before storing the new value, so each instance this
						// object stops pointing at loses exactly one hold.
						_imageData.Release();
					}

					_imageData = value;

					if (_imageData != null)
					{
						_imageData.Hold();
					}
				}
			}
		}

		/// <summary>
		/// This is the <see cref="AcquisitionData"/> associated with the thumbnail image.
		/// </summary>
		public AcquisitionData ThumbnailData
		{
			get
			{
				return _thumbnailData;
			}
			internal set
			{
				// Same hold/release rule as ImageData: one Hold per stored instance, and one
				// Release when it is replaced or cleared.
				if (_thumbnailData != value)
				{
					if (_thumbnailData != null)
					{
						_thumbnailData.Release();
					}

					_thumbnailData = value;

					if (_thumbnailData != null)
					{
						_thumbnailData.Hold();
					}
				}
			}
		}

		/// <summary>
		/// This uniquely identifies a particular acquisition.  This includes such parameters as the camera
		/// configuration, as well as configurations that may influence the image including illumination, filter change,
		/// and z step/drive configurations.
		/// </summary>
		public Int32 AcquisitionId { get; private set; }

		/// <summary>
		/// This is the location (primarily in the X-Y plane specifying time and stage steps completed) for the
		/// acquired plane.
		/// </summary>
		public PlaneLocation PlaneLocation { get; private set; }

		/// <summary>
		/// This is the number of channels collected during this acquisition step.  This value is typically 1, but can be
		/// used along with <see cref="AcquisitionEngine.ChannelSettingsToCollectCollectionParameter"/> and
		/// <see cref="AcquisitionEngine.ChannelFocusModeCollectionParameter"/>
		/// to acquire more than one channels during a given acquisition step.
		/// </summary>
		public Int32 NumberOfChannels { get; private set; }

		/// <summary>
		/// Flag to indicate if a time step has completed.
		/// </summary>
		public Boolean TimeStepCompleted { get; internal set; }

		/// <summary>
		/// Flag to indicate if a stage step has completed.
		/// </summary>
		public Boolean StageStepCompleted { get; internal set; }

		/// <summary>
		/// Flag to indicate if this is for a display event.
		/// </summary>
		public Boolean IsForDisplay { get; internal set; }

		#endregion Public Properties

		#region Protected Methods

		/// <summary>
		/// Performs the required disposing routines for this class based on whether or not we should be disposing.
		/// </summary>
		/// <param name="isDisposing">True if we are currently disposing this object; otherwise false.</param>
		protected override void Dispose(Boolean isDisposing)
		{
			// The lock together with the flag makes sure the data is released only once, even if
			// Dispose is called twice or from two threads at the same time.
			lock (this)
			{
				if (  _alreadyDisposed == true )
				{
					return;
				}

				if ( isDisposing == true )
				{
					// NOTE: These data objects are really just passed around the system.
					// They are NOT disposed.  We simply set pointers to NULL in this dispose routine.
					this.ImageData = null;
					// Setting the properties to null goes through the setters, so each data object
					// gets Release and is never disposed directly.
					this.ThumbnailData = null;
				}
				// The flag is set even when isDisposing is false, so a later explicit Dispose will
				// no longer release the data.
				_alreadyDisposed = true;
			}
		}

		#endregion // Protected Methods
	}

	/// <summary>
	/// Pairs the device position, given as a 0..1 fraction, with the pixel position in the image
	/// where that pulse showed up; a set of these makes up a laser calibration.
	/// </summary>
	internal struct CalibrationPointPair
	{
		public Point DevicePositionAsFraction { get; set; }

		public Point ImagePosition { get; set; }
	}
}
