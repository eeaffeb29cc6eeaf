using System;
using System.Collections.Generic;
using System.Windows;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
	/// <summary>
	/// A pulse runner that can set individual points and draw shapes and mosaics
	/// </summary>
	/// <include file='Acquisition/Acquisition.xml' path='//Class[@name="MaskPulseRunner"]/*' />
	public class MaskPulseRunner : FrapPulseRunnerBase
	{
		/// <summary>
		/// If this is true, only use MosaicTransferLatestMask parameter to transfer a mask, not turning on the lasers.
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='//Class[@name="MaskPulseRunner"]/Property[@name="IsMosaicWithoutScope"]/*' />
		public static bool IsMosaicWithoutScope { get; set; }

		/// <summary>
		/// The range is read from the device each time it is needed. Once set, the flag stays true
		/// even if a later read finds the parameters missing.
		/// </summary>
		private bool _isRangeInitialized;
		private double _deviceWidth;
		private double _deviceHeight;

		private void _RetrieveRange()
		{
			string deviceName = AcquisitionManager.Manager.Frap.DeviceName;
			CollectionParameter<AcquisitionClientParameter> deviceParameters =
					AcquisitionManager.Manager.GetDeviceParameterCollection(deviceName);

			// All three mask parameters must exist, otherwise the device cannot take a mask and
			// the call throws.
			if (deviceParameters.ContainsId("MicropointMosaicMask") &&
				deviceParameters.ContainsId("MicropointMosaicMaskWidth") &&
				deviceParameters.ContainsId("MicropointMosaicMaskHeight"))
			{
				_deviceWidth = (Int32)deviceParameters["MicropointMosaicMaskWidth"].Value;
				_deviceHeight = (Int32)deviceParameters["MicropointMosaicMaskHeight"].Value;
				_isRangeInitialized = true;
			}
			if (!_isRangeInitialized)
				throw new AcquisitionFailureException("Unable to retrieve device range for pulse runner");
		}

		/// <summary>
		/// The range that the MaskPulseRunner is allowed to operate in.
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='//Class[@name="MaskPulseRunner"]/Property[@name="DeviceRange"]/*' />
		protected override Rect DeviceRange
		{
			get
			{
				_RetrieveRange();
				return new Rect(0, 0, _deviceWidth, _deviceHeight);
			}
		}

		/// <summary>
		/// Pulse a single point with the given configuration.
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='//Class[@name="MaskPulseRunner"]/Method[@name="InternalSynchronousPulseSinglePoint"]/*' />
		protected override void InternalSynchronousPulseSinglePoint(FrapPulseSettings settings)
		{
			_PulseMask();
		}

		// Pulses the existing mask using the device
		private void _PulseMask()
		{
			string deviceName = AcquisitionManager.Manager.Frap.DeviceName;

			// The wait is queued before and after the pulse so it neither starts before earlier
			// peripheral moves finish nor returns before it has run. The final wait allows up to
			// 10000.
			DeviceQueueManager.PushWaitForAllPeripheralOperations();
			// In mosaic-without-scope mode the mask is only transferred and the lasers are not
			// fired.
			AcquisitionClientAction action = !IsMosaicWithoutScope
					? AcquisitionManager.Manager.TryGetDeviceFunction(deviceName,
																	  "MosaicPulseLatestMask")

					: AcquisitionManager.Manager.TryGetDeviceFunction(deviceName,
																	  "MosaicTransferLatestMask");

			if (action != null)
			{
				action.Execute(null);
			}
			else
			{
				throw new AcquisitionFailureException("Pulse current mask is not supported by the laser device");
			}

			DeviceQueueManager.PushWaitForAllPeripheralOperations();
			DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
		}

		/// <summary>
		/// Configure a single point.
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='//Class[@name="MaskPulseRunner"]/Method[@name="InternalApplyParameters"]/*' />
		protected override void InternalApplyParameters(FrapPulseSettings settings)
		{
		}

		/// <summary>
		/// The mask is a filled disc of value 255 on zero. The radius is 1% of the larger side,
		/// minimum 2. For example, 1024 wide gives radius 10, a 21x21 box, and pixels within
		/// distance 10 are set. Parts outside the mask are clipped.
		/// </summary>
		private static unsafe Pixels8 _CreatePointMask(int width, int height, int pointX, int pointY)
		{
			Pixels8 mask = _CreateZeroFilledPixelMask(width, height);

			// Integer division truncates, so sides under 200 give 0 or 1, which the next line
			// raises to 2.
			int radius = Math.Max(mask.Width, mask.Height)/100;  // Just do this so we get a visually recognizable size.
			radius = Math.Max(2, radius);   // Smallest radius is 2 pixels.
			int level = radius*radius;
			int left = pointX - radius;
			int top = pointY - radius;
			for (int y = top; y < top + (radius*2 + 1); y++)
			{
				if (y >= 0 && y < mask.Height)
				{
					for (int x = left; x < left + (radius*2 + 1); x++)
					{
						// Calculate. Check if the x,y is within x2+y2 <= r2
						if (x >= 0 && x < mask.Width && Math.Pow(pointX - x, 2) + Math.Pow(pointY - y, 2) <= level)
							mask[y][x] = 255;
					}
				}
			}

			return mask;
		}

		private static Pixels8 _CreateZeroFilledPixelMask(int width, int height)
		{
			Pixels8 pixels = new Pixels8(width, height, IntPtr.Zero);
			PixelOperations.ZeroPixels(pixels);
			return pixels;
		}

		/// <summary>
		/// Sets the position of the pulsed point.
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='//Class[@name="MaskPulseRunner"]/Method[@name="InternalSetSinglePointPosition"]/*' />
		protected override void InternalSetSinglePointPosition(double xDeviceUnits, double yDeviceUnits)
		{
			// If we're doing a mosaic, we need to change the mask.
			// Configure the mask with the details.
			_RetrieveRange();

			string deviceName = AcquisitionManager.Manager.Frap.DeviceName;
			CollectionParameter<AcquisitionClientParameter> deviceParameters =
				AcquisitionManager.Manager.GetDeviceParameterCollection(deviceName);

			// Device units are truncated to integer pixel positions in a mask the size of the
			// device range.
			Pixels8 mask = _CreatePointMask((int)(_deviceWidth), (int)(_deviceHeight), (int)xDeviceUnits,
												(int)yDeviceUnits);

			AcquisitionClientParameter maskProperty = deviceParameters["MicropointMosaicMask"];
			maskProperty.Value = mask;
		}

		/// <summary>
		/// Setup shapes of lists of points.
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='//Class[@name="MaskPulseRunner"]/Method[@name="InternalSetupShapes"]/*' />
		protected override void InternalSetupShapes(IEnumerable<IEnumerable<Point>> polygonPoints, IEnumerable<IEnumerable<Point>> polylinePoints)
		{
			string deviceName = AcquisitionManager.Manager.Frap.DeviceName;
			CollectionParameter<AcquisitionClientParameter> deviceParameters =
				AcquisitionManager.Manager.GetDeviceParameterCollection(deviceName);

			AcquisitionClientParameter maskWidthParam = _GetParameter(deviceParameters, "MicropointMosaicMaskWidth");
			AcquisitionClientParameter maskHeightParam = _GetParameter(deviceParameters, "MicropointMosaicMaskHeight");
			AcquisitionClientParameter maskParam = _GetParameter(deviceParameters, "MicropointMosaicMask");

			if (maskWidthParam == null || maskHeightParam == null || maskParam == null)
				throw new AcquisitionFailureException("Device is missing a required parameter for SetupShapes operation");

			// Unlike the point mask, the shape mask size comes straight from the device parameters
			// without caching.
			Pixels8 pixels = RunListUtilities.PointListsToMask((int)maskWidthParam.Value, (int)maskHeightParam.Value,
				polygonPoints, polylinePoints);
			maskParam.Value = pixels;
		}

		private AcquisitionClientParameter _GetParameter(CollectionParameter<AcquisitionClientParameter> parameters, string parameterId)
		{
			if (parameters.ContainsId(parameterId))
				return parameters[parameterId];
			return null;
		}

		/// <summary>
		/// Synchronously pulses the shape setup by SetupShapes.
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='//Class[@name="MaskPulseRunner"]/Method[@name="InternalSynchronousPulseShape"]/*' />
		protected override void InternalSynchronousPulseShape()
		{
			_PulseMask();
		}
	}
}
