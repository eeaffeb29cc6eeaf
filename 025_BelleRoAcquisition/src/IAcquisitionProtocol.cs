using BelleRo.Utilities.Parameters;
namespace BelleRo.Acquisition
{
	/// <summary>
	/// An accessible component of the acquisition layer.
	/// </summary>
	public interface IAcquisitionProtocol : IXmlSerializable
	{
		/// <summary>
		/// Gets a ProtocolActionsSetting object, that contains information about the protocol actions.
		/// </summary>
		ProtocolActionsSetting ProtocolActionsSetting
		{
			get;
		}

		/// <summary>
		/// Gets a value which tells how many more seconds have to travel before the timeseries loop
		/// will run  again.  Usually zero.  A value of -1 indicates that there is no
		/// open channel.
		/// </summary>
		ValueParameter<double> SecondsUntilNextAcquisition
		{
			// A value of -1 means no channel is open, not a countdown, so callers must test for it
			// before using the value as a time.
			get;
		}

		/// <summary>
		/// Gets the active channel settings.
		/// </summary>
		ChannelSettings ActiveChannel
		{
			get;
		}

		/// <summary>
		/// Gets a reference to the channel series related to this protocol.
		/// </summary>
		ChannelSeries ChannelSeries
		{
			get;
		}

		/// <summary>
		/// Gets the StageSeries defined for this protocol.
		/// </summary>
		StageSeries StageSeries
		{
			get;
		}

		/// <summary>
		/// Gets the TimeSeries defined for this protocol.
		/// </summary>
		TimeSeries TimeSeries
		{
			get;
		}

		/// <summary>
		/// Gets the ZSeries defined for this protocol.
		/// </summary>
		ZSeries ZSeries
		{
			// The Z series takes this protocol in its constructor and moves the focus motor
			// through ProtocolQueue.
			get;
		}

		/// <summary>
		/// Gets the number of points in the acquisition.
		/// </summary>
		int NumberOfImagesToBeAcquired
		{
			get;
		}

		/// <summary>
		/// Gets the IAutofocusRunner object.
		/// </summary>
		IAutofocusRunner AutofocusRunner { get; }

		/// <summary>
		/// Gets the AcquisitionActionRunner.
		/// </summary>
		AcquisitionActionRunner AcquisitionActionRunner { get; }

		/// <summary>
		/// Gets the ProtocolAutofocusSetting object.
		/// </summary>
		ProtocolAutofocusSetting ProtocolAutofocusSetting { get; }

		/// <summary>
		/// Gets the ProtocolFocusStabilizerSetting object.
		/// </summary>
		ProtocolFocusStabilizerSetting ProtocolFocusStabilizerSetting { get; }

		/// <summary>
		/// Gets the IAutoExposeRunner object.
		/// </summary>
		IAutoExposeRunner AutoExposeRunner { get; }

		/// <summary>
		/// Gets the IFocusStabilizerRunner object.
		/// </summary>
		IFocusStabilizerRunner FocusStabilizerRunner { get; }

		/// <summary>
		/// Gets the acquisition protocol queue object.
		/// </summary>
		IProtocolQueue ProtocolQueue { get; }

		/// <summary>
		/// Gets the FRAP Pulse Settings object.
		/// </summary>
		FrapPulseSettings FrapPulseSettings
		{
			get;
		}

		/// <summary>
		/// Gets the AcquisitionRunningState object.
		/// </summary>
		AcquisitionRunningState AcquisitionRunningState
		{
			// The Z series sets IsAtStartOfZ and IsAtEndOfZ here while stepping.
			get;
		}

		/// <summary>
		/// Gets FrapAcquisitionMode that the user wants to use for this series (must still be supported).
		/// </summary>
		FixedEnumParameter<FrapMode> FrapAcquisitionMode { get; }

		/// <summary>
		/// Gets the number of acquisitions into the acquisition that the user wants to issue FRAP Pulses.
		/// </summary>
		ValueParameter<int> FrapPulseTimePoint { get; }

		/// <summary>
		/// Begins acquisition.
		/// </summary>
		void BeginAcquire(int acquisitionId);

		/// <summary>
		/// Registers acquisition layer event handlers and gets acquisition layer ready for acquire.
		/// </summary>
		void MakeProtocolActive();

		/// <summary>
		/// Unregisters acquisition layer event handlers and gets acquisition layer out of acquire.
		/// </summary>
		void MakeProtocolInactive();

		/// <summary>
		/// Force the acquisition layer to reconnect to the associated camera client.
		/// </summary>
		void RefreshCameraConnection();

		/// <summary>
		/// Send a notification that the camera acquisition connection has changed.
		/// </summary>
		void SetCameraChanged();

		/// <summary>
		/// Setup any series values that need to be set up before the acquisition is started.
		/// </summary>
		void PrepareForAcquire();

		/// <summary>
		/// Gets the standard file extension to use for this file type.
		/// </summary>
		string ProtocolFileExtension
		{
			get;
		}
		/// <summary>
		/// Gets the standard file filter to use for this file type.
		/// </summary>
		string ProtocolFileFilter
		{
			get;
		}
	}
}
