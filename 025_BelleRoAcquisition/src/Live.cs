using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Hardware;
using BelleRo.PersistentStorage;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Acquisition
{
	/// <summary>
	/// Drives live mode for the active camera: it keeps the status monitor in step, switches
	/// shutters and attaches metadata to each live frame.
	/// </summary>
	public class Live
	{
		private readonly AcquisitionStatusMonitor _statusMonitor;

		/// <summary>
		/// Metadata for live frame acquire events.
		/// </summary>
		private readonly Dictionary<String, object> _metadata;

		/// <summary>
		/// Contructor itializes the state fields.
		/// </summary>
		public Live()
		{
			_statusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
			// The initial state is taken from the camera, so a camera already live when this is
			// constructed is reported as live.
			_SetLiveStatus(HardwareManager.ActiveCamera != null ? HardwareManager.ActiveCamera.IsInLiveMode : false);
			// Defaults used until the first metadata update: binning 1, bit depth 8, zero chip
			// offset.
			_metadata = new Dictionary<String, object>
			{
					{"CameraBinningX", 1},
					{"CameraBinningY", 1},
					{"CameraBitDepth", 8},
					{"CameraChipOffsetX", 0},
					{"CameraChipOffsetY", 0},
			};
		}

		private int _GetLiveBinning()
		{
			CollectionParameter<AcquisitionClientParameter> hardwareCollection = AcquisitionManager.Manager.GetCameraParameterCollection();

			AcquisitionClientParameter liveBinding = hardwareCollection["LiveBinning"];
			// The LiveBinning value is stored as a double. The cast assumes that boxed type, and
			// Convert rounds it to an int, for example 2.0 becomes 2.
			return Convert.ToInt32((double)liveBinding.Value);
		}

		private void _SetLiveStatus(bool liveStatus)
		{
			_statusMonitor.SetLiveModeStatus(liveStatus);

			Action<bool> raiseLiveMode = _RaiseLiveModeChangedEvent;
			// The event is posted to the UI context. The status monitor is updated synchronously
			// first, so it is already current when handlers run.
			AppContext.BeginInvoke(raiseLiveMode,liveStatus);
		}

		/// <summary>
		/// Execute part of the start live functionality that can safely be executed on the UI thread
		/// </summary>
		public void StartLive()
		{
			CameraDevice camera = HardwareManager.ActiveCamera;
			if (camera == null)
			{
				throw new AcquisitionFailureException("Cannot start live mode without an active camera");
			}

			AcquisitionManager m = AcquisitionManager.Manager;

			if (!m.AcquisitionStatusMonitor.IsDeviceControlAvailable)
			{
				throw new AcquisitionFailureException("Cannot start live mode when device control is blocked");
			}
			
			if (!_statusMonitor.IsInLiveMode)
			{
				// The channel setting is applied before the metadata is read, so the first frames
				// carry the channel's illumination and binning.
				m.ProtocolManager.ApplyActiveChannelSetting();
				lock (_metadata)
				{
					_UpdateMetaData();
				}

				IlluminationSetting ilSetting = m.IlluminationSettingCollection.SelectedParameter;
				// The status is set live before the shutters open and before the frame handler
				// subscribes. The IsInLiveMode check above therefore blocks a second start.
				_SetLiveStatus(true);
				//Open shutter before going to live
				ilSetting.OpenAllActiveShutters();

				HardwareManager.LiveFrameReady += _HandleLiveImageReadyEvent;

				DeviceQueueManager.PushStartLive();
			}
		}

		private void _UpdateMetaData()
		{
			CameraDevice camera = HardwareManager.ActiveCamera;
			if (camera == null)
			{
				throw new AcquisitionFailureException("Cannot start live mode without an active camera");
			}

			int roiX = camera.Roi.X;
			int roiY = camera.Roi.Y;
			int bitDepth = camera.CameraBitDepth;
			int binningX = _GetLiveBinning();

			_metadata["CameraBinningX"] = binningX;
			// Live binning is a single value, so the same value is stored for X and Y.
			_metadata["CameraBinningY"] = binningX;
			_metadata["CameraBitDepth"] = bitDepth;
			_metadata["CameraChipOffsetX"] = roiX;
			_metadata["CameraChipOffsetY"] = roiY;

			IlluminationSetting illSetting = AcquisitionManager.Manager.IlluminationSettingCollection.SelectedParameter;
			_metadata["Wavelength"] = illSetting.Wavelength.GetValue();
			_metadata["IlluminationSettingName"] = illSetting.Name.GetValue();

			var devParams = AcquisitionSnap.GetMetadataDeviceParameters();
			foreach (var devParam in devParams)
			{
				// Each entry maps a parameter to its metadata key. A key that matches one of the
				// fixed keys above overwrites it.
				_metadata[devParam.Value] = devParam.Key.GetValueAsObject();
			}

			{
				MagnificationSetting magSetting = AcquisitionManager.Manager.MagnificationSettingCollection.SelectedParameter;
				// Calibration is scaled by binning. For example, 0.5 per pixel at binning 2 gives
				// 1.0 per binned pixel.
				_metadata["SpatialCalibrationX"] = (double)magSetting.CalibrationValue.Value * binningX;
				_metadata["SpatialCalibrationY"] = (double)magSetting.CalibrationValue.Value * binningX;
			}
		}

		/// <summary>
		/// 	Execute part of the stop live functionality that can safely be executed on the UI thread
		/// </summary>
		public void StopLive()
		{
			if (HardwareManager.ActiveCamera == null)
			{
				throw new AcquisitionFailureException("Cannot stop live mode without an active camera");
			}

			if (!AcquisitionManager.Manager.AcquisitionStatusMonitor.IsDeviceControlAvailable)
			{
				throw new AcquisitionFailureException("Cannot stop live mode when device control is blocked");
			}

			if (_statusMonitor.IsInLiveMode)
			{
				IlluminationSetting illSetting = AcquisitionManager.Manager.IlluminationSettingCollection.SelectedParameter;

				_SetLiveStatus(false);
				// The handler is unsubscribed before the shutters close, so frames that arrive
				// while stopping are not forwarded.
				HardwareManager.LiveFrameReady -= _HandleLiveImageReadyEvent;

				//Close all shutters before stopping live
				illSetting.CloseAllActiveShutters();

				DeviceQueueManager.PushStopLive();
			}
		}

		/// <summary>
		/// Execute the stop live functionality but leave the shutter open because we are setting the camera to snap and we want
		/// the shutter open as soon as possible
		/// </summary>
		internal void StopLiveButLeaveShutterOpen()
		{
			if (HardwareManager.ActiveCamera == null)
			{
				throw new AcquisitionFailureException("Cannot stop live mode without an active camera");
			}

			// This path skips the device-control check and the shutter close that StopLive
			// performs.
			if (_statusMonitor.IsInLiveMode)
			{
				_SetLiveStatus(false);
				HardwareManager.LiveFrameReady -= _HandleLiveImageReadyEvent;

				DeviceQueueManager.PushStopLive();
			}
		}

		/// <summary>
		/// Event to allow the abstract core to model live mode changed events.
		/// </summary>
		public event EventHandler<LiveModeChangedEventArgs> LiveModeChange;
		private void _RaiseLiveModeChangedEvent(bool liveMode)
		{
			EventHandler<LiveModeChangedEventArgs> hanlder = LiveModeChange;
			if (hanlder != null)
			{
				hanlder(this, new LiveModeChangedEventArgs(liveMode));
			}
		}

		/// <summary>
		/// Event to allow an external class to receive live frames
		/// </summary>
		public event EventHandler<LiveFrameAcquiredEventArgs> LiveFrameAcquired;
		private void _RaiseLiveFrameReadyEvent(LiveFrameReadyEventArgs e)
		{
			// A copy of the metadata dictionary is passed, since later frames update it again.
			Dictionary<String, object> metadata;
			lock (_metadata)
			{
				metadata = new Dictionary<String, object>(_metadata);
			}
			var args = new LiveFrameAcquiredEventArgs(e.FrameId, e.LivePixels, metadata);
			// Hold and Release bracket the synchronous handlers. A handler that keeps the frame
			// past its return would need its own hold.
			args.Hold();

			var handler = LiveFrameAcquired;
			if (handler != null)
			{
				handler(this, args);
			}

			args.Release();
		}

		private void _HandleLiveImageReadyEvent(object sender, LiveFrameReadyEventArgs e)
		{
			// Metadata is refreshed on the frame thread for every frame, before the event is
			// posted to the UI context.
			lock (_metadata)
			{
				_UpdateMetaData();
			}

			Action<LiveFrameReadyEventArgs> handleLiveFrameReady = _RaiseLiveFrameReadyEvent;
			AppContext.BeginInvoke(handleLiveFrameReady, e);
		}
	}

	[SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
	public class LiveModeChangedEventArgs : EventArgs
	{
		public LiveModeChangedEventArgs(bool live)
		{
			IsLiveMode = live;
		}

		public bool IsLiveMode { get; private set; }
	}
}
