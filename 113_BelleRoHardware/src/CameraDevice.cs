using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

using BelleRo.DeviceWrapper;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.Hardware
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1501:StatementMustNotBeOnSingleLine", 
        Justification = "Reviewed. Suppression is OK here.")]
    /// <summary>
    /// Represents a device facade onto the VInput interfaces of camera-like hardware.
    /// </summary>
    /// <remarks>
    /// <para>This class provides access to cameras represented by VInput interfaces in a language-safe way 
    /// by wrapping calls to them in a C# object.</para>
    /// <para>This is a stateful device - it has internal information that can be queried.</para>
    /// </remarks>
    internal class CameraDevice : DeviceBase, ICameraDevice
    {
        #region priv

        #region static

        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(CameraDevice));

        #endregion

        private const string _resourceFacilityName = "CameraDevice";

        private static readonly NotificationHelper s_notification = new NotificationHelper(CameraDevice._resourceFacilityName);

        // The client synchronization context is used to keep track of events fired when 
        // background operations are used (like AsyncSnap).
        private readonly SynchronizationContext _clientSynchronizationContext;

        // Name of directory containing our facilities (DLLs, CFGs, etc.)
        private readonly string _directoryName = "Unknown";

        // Name of the CFG file to load for this facility
        private readonly string _fileName = "Unknown";

        private readonly string _resetAlarmName = UserStrings.ResetAlarmButtonDisplayName;
        private readonly string _resetProtectionName = UserStrings.ResetProtectionButtonDisplayName;
        private bool _alreadyDisposed;
        private double _binning;
        private int _channel;
        private double _exposure;
        private bool _isLiveBinningModifiable;
        private bool _isOpen;
        private double _liveBinning;

        private string _zallevelBackgroundFilePath = String.Empty;

        /// The managed wrapper from which should be used to access virtual input plugins/DLLs. 
        private VInputWrapper _wrapper;

        #endregion priv

        #region ICameraDevice Members

        /// <summary>
        /// Initializes a new CameraDevice instance.
        /// </summary>
        /// <param name="directoryName">The directory name containing this device's VInput plugin/DLL.</param>
        /// <param name="fileName">The name of the configuration file for this device.</param>
        /// <param name="name">The desired name of this device.</param>
        public CameraDevice(string directoryName, string fileName, string name)
            : base(null, null, name, 0)
        {
            _fileName = fileName;
            _directoryName = directoryName;

            // The context captured here is the one on which every event below is posted. Handlers
            // therefore run there rather than on the thread that changed the camera.
            _clientSynchronizationContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// Gets the device category.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Reviewed. Suppression is OK here.")]
        public override DeviceCategory Category
        {
            get
            {
                return DeviceCategory.ImageAcquisition;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the device is currently open.
        /// </summary>
        public override bool IsOpen
        {
            get
            {
                return _isOpen;
            }
        }

        /// <summary>
        /// Gets the usage.
        /// </summary>
        public override DeviceUsage Usage
        {
            get
            {
                return DeviceUsage.Camera;
            }
        }

        /// <summary>
        /// Gets the bit depth of this camera.
        /// </summary>
        public int CameraBitDepth
        {
            get
            {
                _CheckVInputExists();
                return (int)_wrapper.CamGetParameter(CameraParameter.BitDepth);
            }
        }

        /// <summary>
        /// Gets the most recent live frame data, without making a copy.
        /// </summary>
        public Pixels LivePixels { get; private set; }

        /// <summary>
        /// Gets a driver (as opposed to device) friendly name of the code providing the device's functionality. 
        /// </summary>
        public string DriverName
        {
            get
            {
                return _directoryName;
            }
        }

        /// <summary>
        /// Runs a function exported by this VInput device/DLL attached to this device.
        /// </summary>
        /// <param name="theOption">The option.</param>
        /// <param name="arg1">Arg1.</param>
        /// <param name="arg2">Arg2.</param>
        /// <param name="arg3">Arg3.</param>
        /// <param name="arg4">Arg4.</param>
        /// <returns>
        /// A int.
        /// </returns>
        public int ExecuteOption(VInputOption theOption, int arg1, int arg2, int arg3, int arg4)
        {
            return (int)_wrapper.ExecuteOption(theOption, arg1, arg2, arg3, arg4);
        }

        /// <summary>
        /// Determines if this device is snapping continuously in the background as quickly possible.
        /// </summary>
        /// <value>
        /// <c>true</c> if in live mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsInLiveMode
        {
            get
            {
                _CheckVInputExists();
                return _wrapper.IsInLiveMode;
            }
        }

        /// <summary>
        /// Determines if a virtual input function exported by this VInput device is available.
        /// </summary>
        /// <param name="theOption">The option.</param>
        /// <returns>
        /// A bool.
        /// </returns>
        public bool IsOptionAvailable(VInputOption theOption)
        {
            _CheckVInputExists();
            return _wrapper.OptionAvailable(theOption);
        }

        /// <summary>
        /// Gets the camera's name.
        /// </summary>
        public string CameraName
        {
            get
            {
                _CheckVInputExists();
                return _wrapper.GetCameraName();
            }
        }

        /// <summary>
        /// Determines if a single frame is available that can be obtained by a call to ReadRow.
        /// </summary>
        /// <param name="frame"></param>
        /// <returns>True if valid frame entry has been specified or received; otherwise false.</returns>
        public bool IsFrameAvailable(int frame)
        {
            _CheckVInputExists();
            return _wrapper.FrameAvailable(frame);
        }

        /// <summary>
        /// Gets the maximum width of our pixels. That is, the width of the sensor.
        /// </summary>
        public int MaxPixelWidth
        {
            get
            {
                _CheckVInputExists();
                return _wrapper.GetMaxFrameWidth((int)DataFrame.Current);
            }
        }

        /// <summary>
        /// Gets the max height of our pixels. That is, the height of the sensor.
        /// </summary>
        public int MaxPixelHeight
        {
            get
            {
                _CheckVInputExists();
                return _wrapper.GetMaxFrameHeight((int)DataFrame.Current);
            }
        }

        /// <summary>
        /// Gets the pixel width of our pixels (like the width of an ROI).
        /// </summary>
        public int PixelWidth
        {
            get
            {
                _CheckVInputExists();
                return _wrapper.GetFrameWidth((int)DataFrame.Current);
            }
        }

        /// <summary>
        /// Gets the pixel height of our pixels (like the height of an ROI).
        /// </summary>
        public int PixelHeight
        {
            get
            {
                _CheckVInputExists();
                return _wrapper.GetFrameHeight((int)DataFrame.Current);
            }
        }

        /// <summary>
        /// Gets the bit depth of the camera.
        /// </summary>
        public int BitDepth
        {
            get
            {
                _CheckVInputExists();
                return _wrapper.GetFrameDepth((int)DataFrame.Current);
            }
        }

        /// <summary>
        /// Returns the sequence count of the specified frame (identifies the position in the sequence when the frame was snapped). 
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        public int GetFrameSeed(int frame)
        {
            _CheckVInputExists();
            return (int)_wrapper.GetFrameSeed(frame);
        }

        /// <summary>
        /// Returns the time at which the most recent complete snapped frame was acquired.
        /// </summary>
        public DateTime GetFrameTime(int frame)
        {
            _CheckVInputExists();
            
            uint julianDay = 0;
            uint msecThisDay = 0;
            _wrapper.GetFrameTime(frame, ref julianDay, ref msecThisDay);

            DateTime result = new DateTime(1900, 1, 1);
            
            // A zero day number means the driver supplied no time, and the method then returns
            // 1900-01-01 unchanged.
            if (julianDay != 0)
            {
                try
                {
                    // The driver reports a Julian day number, and 2415020 is the day number this
                    // code treats as 1900-01-01, the base of result. For example, julianDay
                    // 2415021 with msecThisDay 3600000 gives 1900-01-02 01:00:00. The subtraction
                    // is done in long arithmetic because a uint is mixed with an int literal, so a
                    // day number below 2415020 moves the date back before 1900 instead of
                    // wrapping.
                    result = result.AddDays(julianDay - 2415020);
                    result = result.AddMilliseconds(msecThisDay);
                }
                catch (ArgumentOutOfRangeException exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.NonCritical);
                    s_notification.Post(6000, NotificationSeverity.Warning);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the number of channels in the camera.
        /// </summary>
        public int ChannelCount
        {
            get
            {
                _CheckVInputExists();
                return _wrapper.GetChannelCount();
            }
        }

        /// <summary>
        /// Gets or changes the current channel of the camera (must be between 0 and ChannelCount - 1).
        /// </summary>
        public int Channel
        {
            get
            {
                _CheckVInputExists();
                // The driver numbers channels from 1, while this facade numbers them from 0. Every
                // call across that boundary adds or subtracts one.
                return _wrapper.GetChannel() - 1;
            }

            // The setter is internal, so channel changes come from inside the assembly.
            internal set
            {
                // Out-of-range values are ignored silently rather than rejected. A change of
                // channel rebuilds the whole parameter suite, because the set of available
                // parameters can differ per channel.
                if (value >= 0 && value < _wrapper.GetChannelCount())
                {
                    _channel = value;
                    _wrapper.SetChannel((ushort)(_channel + 1));
                    _RecreateParameters();
                }
            }
        }

        /// <summary>
        /// Gets the type of the given channel.
        /// </summary>
        public ChannelType GetChannelType(int channel)
        {
            _CheckVInputExists();
            if (channel < 0 || channel >= ChannelCount)
            {
                throw new ArgumentOutOfRangeException("channel");
            }

            return _wrapper.GetChannelType((ushort)(channel + 1));
        }
        
        /// <summary>
        /// Returns the meaningful name of the specified channel.
        /// </summary>
        public string GetChannelName(int channel)
        {
            _CheckVInputExists();
            if (channel < 0 || channel >= ChannelCount)
            {
                throw new ArgumentOutOfRangeException("channel");
            }

            return _wrapper.GetChannelName((ushort)(channel + 1));
        }

        /// <summary>
        /// Gets the parameter's type.
        /// </summary>
        public ParameterType GetParameterType(CameraParameter parameter)
        {
            _CheckVInputExists();
            return _wrapper.CamParameterType(parameter);
        }

        /// <summary>
        /// Returns the availability status of the specified camera parameter.
        /// </summary>
        public ParameterAvailability GetParameterAvailability(CameraParameter parameter)
        {
            _CheckVInputExists();
            return _wrapper.CamParameterAvailable(parameter);
        }

        /// <summary>
        /// Returns the current range of the specified camera parameter.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <param name="range"></param>
        public void GetParameterRange(CameraParameter parameter, out double minValue, out double maxValue, out CameraParameterRange range)
        {
            _CheckVInputExists();
            minValue = 0.0;
            maxValue = 0.0;
            range = CameraParameterRange.NoRange;
            _wrapper.CamGetParameterRange(parameter, ref minValue, ref maxValue, ref range);
        }

        /// <summary>
        /// Returns the current value of the specified camera parameter.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        public void GetParameter(CameraParameter parameter, out double value)
        {
            _CheckVInputExists();
            value = _wrapper.CamGetParameter(parameter);
        }

        /// <summary>
        /// The specified string parameter is retrieved.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        public void GetParameter(CameraParameter parameter, out string value)
        {
            _CheckVInputExists();
            value = _wrapper.CamGetStringParameter(parameter);
        }

        /// <summary>
        /// The specified pointer parameter is retrieved.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        [SuppressMessage("Microsoft.Portability", "CA1901:PInvokeDeclarationsShouldBePortable", Justification = "Reviewed. Suppression is OK here.")]
        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "nint")]
        public unsafe void GetParameter(CameraParameter parameter, out IntPtr value)
        {
            _CheckVInputExists();
            value = new IntPtr(_wrapper.CamGetParameterPtr(parameter));
        }

        /// <summary>
        /// The specified pointer parameter is assigned.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        [SuppressMessage("Microsoft.Portability", "CA1901:PInvokeDeclarationsShouldBePortable", Justification = "Reviewed. Suppression is OK here.")]
        public unsafe void SetParameter(CameraParameter parameter, IntPtr value)
        {
            _CheckVInputExists();

            // Only the pointer values are compared, not the data they point to. Dependent
            // notifications are therefore raised only when the driver ends up holding a different
            // address.
            IntPtr oldData = new IntPtr(_wrapper.CamGetParameterPtr(parameter));
            _wrapper.CamSetParameterPtr(parameter, value.ToPointer());
            IntPtr newData = new IntPtr(_wrapper.CamGetParameterPtr(parameter)); 

            if (oldData != newData)
            {
                _AfterSetParameter(parameter);
            }
        }

        /// <summary>
        /// The specified double parameter is assigned.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        public void SetParameter(CameraParameter parameter, double value)
        {
            _CheckVInputExists();

            if (_wrapper.CamParameterAvailable(parameter) == ParameterAvailability.Unavailable)
            {
                return;
            }
            
            // The value is read both before and after the write because the driver may coerce or
            // reject it. Two separate decisions follow from those reads.
            double oldValue = _wrapper.CamGetParameter(parameter);
            _wrapper.CamSetParameter(parameter, value);
            double newValue = _wrapper.CamGetParameter(parameter);

            // The driver stored something other than what the caller asked for, such as a value
            // clamped to its range. Listeners are told the value that is actually in effect.
            if (value.CompareTo(newValue) != 0)
            {
                _RaiseCameraParameterChangeEvent(this.Name, parameter, newValue);
            }

            // Dependent availability, range and value notifications are raised only when the
            // driver's value really changed, not merely when a set was attempted.
            if (oldValue != newValue)
            {
                _AfterSetParameter(parameter);
            }
        }

        /// <summary>
        /// The specified string parameter is assigned.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        public void SetParameter(CameraParameter parameter, string value)
        {
            _CheckVInputExists();

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (_wrapper.CamParameterAvailable(parameter) == ParameterAvailability.Unavailable)
            {
                return;
            }

            // Unlike the double overload, this path always runs the dependent notifications, even
            // when the driver value did not change.
            _wrapper.CamSetStringParameter(parameter, value);

            string newValue = _wrapper.CamGetStringParameter(parameter);
            // A change event is posted only when the driver altered the string on the way in, so
            // that the UI can show the stored value.
            if (newValue != value)
            {
                _clientSynchronizationContext.Post(_RaiseCameraParameterChangeEvent, new CameraParameterChangeEventArgs(this.Name, parameter, newValue));
            }

            _AfterSetParameter(parameter);
        }

        /// <summary>
        /// Checks if the given value is a valid value for the parameter. If it is, the same value is returned; if it isn't, another value that is close (how close is up to the implementation) is returned.
        /// </summary>
        public double ValidateParameter(CameraParameter parameter, double oldValue, double newValue)
        {
            _CheckVInputExists();
            return _wrapper.CamValidateParameter(parameter, oldValue, newValue);
        }

        /// <summary>
        /// Returns the number of entries in the specified enumerated camera setting.
        /// </summary>
        public int GetEnumParameterValueCount(CameraParameter parameter)
        {
            _CheckVInputExists();
            return _wrapper.CamGetParameterValueCount(parameter);
        }

        /// <summary>
        /// Returns the specified string from the specified enumerated camera parameter. 
        /// </summary>
        public string GetEnumParameterText(CameraParameter parameter, int value)
        {
            _CheckVInputExists();
            // Enumerated values are 0-based here but 1-based in the driver, where 0 means "not
            // available". The checked addition turns int.MaxValue into an OverflowException
            // instead of a wrapped negative index.
            value = checked(value + 1);
            return _wrapper.CamGetParameterText(parameter, value);
        }

        /// <summary>
        /// Commands an image grab (snap) and block until the acquisition is complete. 
        /// Returns information about the frames.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Reviewed. Suppression is OK here.")]
        public int Snap()
        {
            _CheckVInputExists();

            // A snap cannot run while live mode is streaming, so live mode is stopped first. It is
            // not restarted afterwards.
            if (IsInLiveMode)
            {
                StopLive();
            }

            // The current binning is pushed to the driver before every snap. Live mode or another
            // client may have left a different binning in the driver.
            _SetBinning(_binning);

            return _wrapper.Snap((int)DataFrame.Current);
        }

        /// <summary>
        /// Commands an asynchronous image grab (Snap), returning immediately. 
        /// </summary>
        public bool StartAsyncSnap(int frame)
        {
            _CheckVInputExists();
            if (IsInLiveMode)
            {
                StopLive();
            }

            _SetBinning(_binning);

            return _wrapper.AsyncSnapStart(frame);
        }

        /// <summary>
        /// Checks the status of the image grabbing started via StartAsyncSnap method.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Reviewed. Suppression is OK here.")]
        public SnapStatus GetAsyncSnapStatus(int frame)
        {
            _CheckVInputExists();
            return _wrapper.AsyncSnapStatus(frame);
        }

        /// <summary>
        /// Halts the asynchronous image grab in progress. After this call, getting status will return "Completed."
        /// </summary>
        public bool HaltAsyncSnap()
        {
            _CheckVInputExists();
            return _wrapper.AsyncSnapHalt();
        }

        /// <summary>
        /// Extracts one row of image data from camera data.
        /// </summary>
        public void ReadRow(int frame, int xPosition, int yPosition, int pixelLength, int bitDepth, IntPtr buffer, int bufferOffset)
        {
            _CheckVInputExists();
            _wrapper.ReadRow(frame, (short)xPosition, (short)yPosition, (ushort)pixelLength, (ushort)bitDepth, buffer, bufferOffset);
        }

        /// <summary>
        /// Gets (or sets) the ROI of the camera (in terms of four correctly ordered integers).
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Suppression OK here.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1506:ElementMustNotBeOnSingleLine", Justification = "Suppression OK here.")]
        public Rectangle Roi
        {
            get
            {
                short xPosition = 0;
                short yPosition  = 0;
                ushort width = 0;
                ushort height = 0;
                _CheckVInputExists();
                _wrapper.GetRoi(false, ref xPosition, ref yPosition, ref width, ref height);
                return new Rectangle(xPosition, yPosition, width, height);
            }

            set
            {
                _CheckVInputExists();

                // The driver is not given a new ROI while it is streaming. Live mode is stopped
                // around the change and restarted afterwards, which also reallocates LivePixels at
                // the new frame size.
                bool isInLiveMode = this.IsInLiveMode; // when changing ROIs, we must restart in live mode
                if (isInLiveMode)
                {
                    this.StopLive();
                }

                // The casts truncate silently. X and Y must fit a short, and Width and Height must
                // fit a ushort.
                _wrapper.SetRoi(false, (short)value.X, (short)value.Y, (ushort)value.Width, (ushort)value.Height); 

                short x = 0;
                short y = 0;
                ushort width = 0;
                ushort height = 0;
                // The ROI is read back because the driver may round or clamp it. Listeners hear
                // about the ROI that is actually in effect only when it differs from the request.
                _wrapper.GetRoi(false, ref x, ref y, ref width, ref height);
                Rectangle roi = new Rectangle(x, y, width, height);
                
                if (!value.Equals(roi))
                { 
                    _clientSynchronizationContext.Post(_RaiseCameraRoiChangeEvent, new CameraRoiChangeEventArgs(this.Name, roi));
                }

                if (isInLiveMode)
                {
                    this.StartLive();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether an ROI is in effect.
		/// </summary>
        public bool IsRoiEnabled
        {
            get
            {
                _CheckVInputExists();
				return _wrapper.GetRoiState();
            }

            set
            {
                _CheckVInputExists();
				_wrapper.EnableRoi(value);
            }
        }

        /// <summary>
        /// Enables setup of an image grab which will capture the specified number of frames.
        /// </summary>
        public bool SetupSequence(int count)
        {
            _CheckVInputExists();

            // The sequence is set up with the normal, non-live binning.
            _SetBinning(_binning);

            return _wrapper.SetupSequence(count);
        }
        
        /// <summary>
        /// Starts a previously SetupSequenced frame acquisition.
        /// </summary>
        public bool StartSequence()
        {
            _CheckVInputExists();
            return _wrapper.StartSequence();
        }
        
        /// <summary>
        /// Specifies the number of frames acquired so far in the sequence.
        /// </summary>
        public bool SequenceStatus(ref int numberOfFramesAcquired)
        {
            _CheckVInputExists();
            return _wrapper.SequenceStatus(ref numberOfFramesAcquired);
        }

        /// <summary>
        /// Stops a sequenced frame acquisition.
        /// </summary>
        public bool HaltSequence()
        {
            s_log.DebugFormat(CultureInfo.CurrentCulture,"CameraDevice.HaltSequence");
            _CheckVInputExists();
            return _wrapper.HaltSequence();
        }

        /// <summary>
        /// End a sequenced frame acquisition.
        /// </summary>
        public bool EndSequence()
        {
            s_log.DebugFormat(CultureInfo.CurrentCulture, "CameraDevice.EndSequence");
            _CheckVInputExists();
            return _wrapper.EndSequence();
        }

        /// <summary>
        /// Commands the acquisition of a continuous stream of images. After this method is called,
        /// the IsInLiveMode property will return true until StopLive is called.
        /// </summary>
        public void StartLive()
        {
            if (!IsInLiveMode)
            {
                if (_IsBinningModifiable())
                {
                    // Only the binning parameter is checked for writability here. When the driver
                    // lacks a separate LiveBinning parameter, this sync writes the live value into
                    // the shared Binning/HBinning parameter. The change stays in effect until
                    // StopLive restores it.
                    double syncedBinning = _SyncBinningParameter(true, _liveBinning);
                    if (syncedBinning != _liveBinning)
                    {
                        _liveBinning = syncedBinning;
                        _clientSynchronizationContext.Post(_RaiseCameraDeviceFacadeParameterChangeEvent, new CameraDeviceFacadeParameterChangeEventArgs(this.Name, "LiveBinning", syncedBinning));
                    }
                }

                // The frame size and depth are read after the live binning is applied, because
                // binning changes the dimensions of a live frame.
                ushort width = _wrapper.GetFrameWidth((int)DataFrame.Live);
                ushort height = _wrapper.GetFrameHeight((int)DataFrame.Live);
                ushort depth = _wrapper.GetFrameDepth((int)DataFrame.Live);

                // The previous live buffer is released before it is replaced, which balances the
                // Hold taken when it was created.
                if (this.LivePixels != null)
                {
                    this.LivePixels.Release();
                }

                // Only 8, 16, 24 and 48 bits are handled. For any other depth LivePixels remains
                // null, and that null is what is passed to StartLiveMode.
                switch (depth)
                {
                case 8:
                    this.LivePixels = new Pixels8(width, height);
                    break;

                case 16:
                    this.LivePixels = new Pixels16(width, height);
                    break;

                case 24:
                    this.LivePixels = new Pixels24(width, height);
                    break;

                case 48:
                    this.LivePixels = new Pixels48(width, height);
                    break;
                }

                if (this.LivePixels != null)
                {
                    // Hold keeps the buffer alive while the driver fills it. StopLive, or
                    // disposal, releases it.
                    this.LivePixels.Hold();
                }

                // The exposure must be adjusted before live mode starts, so that the first live
                // frames already use the scaled exposure.
                _AdjustExposureForLiveBinning();

                _wrapper.StartLiveMode(this.LivePixels);
            }
        }

        /// <summary>
        /// Ends an acquisition of images started with StartLive. After this method returns, 
        /// the isInLiveMode property will return false until StartLive is called. 
        /// </summary>
        public void StopLive()
        {
            if (IsInLiveMode)
            {
                // The driver is stopped before its frame buffer is released, so it can no longer
                // write into LivePixels after the release.
                _wrapper.StopLiveMode();

                if (this.LivePixels != null)
                {
                    this.LivePixels.Release();
                }

                this.LivePixels = null;

                // Live mode wrote a scaled exposure to the driver, so the user's unscaled exposure
                // is restored here. When live binning shares the normal binning parameter, that
                // parameter is also restored to the normal binning value.
                _SetExposure(_exposure);

                if (!_isLiveBinningModifiable)
                {
                    _SetBinning(_binning);
                }
            }
        }

        #endregion ICameraDevice Members

        #region private methods

        private void _CheckVInputExists()
        {
            if (_wrapper == null)
            {
                throw new CameraDeviceException("Cannot access an uninitialized CameraDevice");
            }
        }

        /// <summary>
        /// Some parameters exist only because another parameter can make them available. They are
        /// added here so they are present before that dependency switches on.
        /// </summary>
        private void _AddParametersWithAvailabilityAffected()
        {
            Array values = Enum.GetValues(typeof(CameraParameter));
            foreach (object theParameterAsObject in values)
            {
                try
                {
                    CameraParameter parameter = (CameraParameter)theParameterAsObject;

                    if (CameraDeviceParameterInfo.IsCameraParameterAllowed(parameter) &&
                        !CameraDeviceParameterInfo.IsCameraParameterDeprecated(this, parameter))
                    {
                        CameraParameter[] parametersWithAvailabilityAffectedBy = CameraDeviceParameterDependencyInfo.GetParametersWithAvailabilityAffectedBy(parameter);
                        if (parametersWithAvailabilityAffectedBy != null)
                        {
                            foreach (CameraParameter parameterAvailabilityAffected in parametersWithAvailabilityAffectedBy)
                            {
                                if (CameraDeviceParameterInfo.IsCameraParameterAllowed(parameterAvailabilityAffected) &&
                                    !CameraDeviceParameterInfo.IsCameraParameterDeprecated(this, parameterAvailabilityAffected))
                                {
                                    IDeviceParameter additionalParameter = CameraDeviceParameterUtilities.CreateCameraParameter(this, parameterAvailabilityAffected, true);
                                    // Parameters reached through dependencies are created with the
                                    // extra flag set to true. They are added only if no parameter
                                    // with the same name exists yet, so shared dependencies are
                                    // not duplicated.
                                    if (additionalParameter != null && !Parameters.ContainsKey(additionalParameter.Name))
                                    {
                                        Parameters.Add(additionalParameter);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (ArgumentException exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Critical);
                    throw new HardwareFailureException(
                        string.Format(
                            CultureInfo.InvariantCulture, 
                            "Resource missing for camera parameter '{0}'.", 
                            theParameterAsObject), 
                        exception);
                }
            }
        }

        /// <summary>
        /// Initializes this device for operation as configured via its configuration file.
        /// </summary>
        public sealed override void Open()
        {
            s_log.DebugFormat(CultureInfo.CurrentCulture, "Entering CameraDevice.Open: IsOpen {0}", IsOpen);

            if (!IsOpen)
            {
                try
                {
                    s_log.DebugFormat(CultureInfo.CurrentCulture, "CameraDevice.Open: {0}, {1}", _directoryName, Name);

                    // The wrapper is created only once. A wrapper left over from an earlier Open,
                    // or created by Configure, is reused and only opened again.
                    if (_wrapper == null)
                    {
                        _wrapper = VInputFactory.CreateAndLoad(HardwareManager.CameraConfigurationFolderPath, _directoryName, _fileName);
                    }

                    _wrapper.Open();

                    // Since SetDefaultCameraChannel allows specifying a channel, *after* the camera's been opened and the driver's been 
                    // given an opportunity to set the default channel for us, we honor that channel with an explicit SetChannel call.
                    // Furthermore, this guarantees that the driver's notion of Current Channel is well-defined to us as well.
                    if (_channel < 0 || _channel >= _wrapper.GetChannelCount())
                    {
                        _channel = 0;
                    }

                    _wrapper.SetChannel((ushort)(_channel + 1));
                    // The channel is read back so that _channel follows what the driver actually
                    // selected.
                    _channel = _wrapper.GetChannel() - 1;
                }
                catch (DeviceWrapperFailureException exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Critical);
                    throw new HardwareFailureException("Error opening camera: " + this.Name, exception);
                }

                // The parameters are built after the channel is fixed, because which camera
                // parameters exist can depend on the channel.
                _CreateParameters();
            }
        }

        private void _RecreateParameters()
        {
            _DeleteParameters();
            _CreateParameters();
        }

        /// <summary>
        /// Each button is added only if the driver supports its option at the time the suite is
        /// built. A channel change rebuilds the suite and re-checks the options.
        /// </summary>
        private void _AddZallevelProcessingExecuteOptions(DeviceParameterSuite parameters)
        {
            if (_CanCreateZallevelProcessingInterface())
            {
                parameters.Add(
                    new CameraDeviceFacadeParameter<bool>(
                        this,
                        "CreateZallevelProcessingInterface", 
                        String.Empty,
                        String.Empty,
                        this._CanCreateZallevelProcessingInterface,
                        _AlwaysFalse,
                        this._CanCreateZallevelProcessingInterface,
                        this._CreateZallevelProcessingInterface,
                        this._CanCreateZallevelProcessingInterface));
            }

            if (_CanLoadZallevelCalibrationFile())
            {
                parameters.Add(
                    new CameraDeviceFacadeParameter<bool>(
                        this, 
                        VInputOption.OptionZallevelProcessingLoadAlignmentCalibrationFile.ToString(),
                        String.Empty,
                        String.Empty,
                        this._CanLoadZallevelCalibrationFile,
                        _AlwaysFalse,
                        this._CanLoadZallevelCalibrationFile,
                        this._LoadZallevelCalibrationFile,
                        this._CanLoadZallevelCalibrationFile));
            }

            if (_CanSaveZallevelCalibrationFile())
            {
                parameters.Add(
                    new CameraDeviceFacadeParameter<bool>(
                        this, 
                        VInputOption.OptionZallevelProcessingSaveAlignmentCalibrationFile.ToString(),
                        String.Empty,
                        String.Empty,
                        this._CanSaveZallevelCalibrationFile,
                        _AlwaysFalse,
                        this._CanSaveZallevelCalibrationFile,
                        this._SaveZallevelCalibrationFile,
                        this._CanSaveZallevelCalibrationFile));
            }

            if (_CanLoadZallevelBackgroundCorrectionFile())
            {
                parameters.Add(
                    new CameraDeviceFacadeParameter<string>(
                        this, 
                        "ZallevelProcessingSetBackgroundCorrectionFilePath",
                        String.Empty,
                        String.Empty,
                        this._CanLoadZallevelBackgroundCorrectionFile,
                        _AlwaysFalse,
                        this._CanLoadZallevelBackgroundCorrectionFile,
                        this._LoadZallevelBackgroundCorrectionFile,
                        this._GetZallevelBackgroundCorrectionFile));
            }

            if (_CanSaveZallevelBackgroundCorrectionFile())
            {
                parameters.Add(
                    new CameraDeviceFacadeParameter<bool>(
                        this, 
                        VInputOption.OptionZallevelProcessingSaveBackgroundCorrectionFile.ToString(),
                        String.Empty,
                        String.Empty,
                        this._CanSaveZallevelBackgroundCorrectionFile,
                        _AlwaysFalse,
                        this._CanSaveZallevelBackgroundCorrectionFile,
                        this._SaveZallevelBackgroundCorrectionFile,
                        this._CanSaveZallevelBackgroundCorrectionFile));
            }

            if (_CanStartCalibration())
            {
                parameters.Add(new CameraDeviceFacadeParameter<bool>(
                        this, 
                        VInputOption.IL_START_INCREMENTAL_CALIBRATE_READ_NOISE.ToString(),
                        String.Empty,
                        String.Empty,
                        this._CanStartCalibration,
                        _AlwaysFalse,
                        this._CanStartCalibration,
                        this._StartCalibration,
                        this._CanStartCalibration));
            }

            if (_CanStopCalibration())
            {
                parameters.Add(
                    new CameraDeviceFacadeParameter<bool>(
                        this, 
                        VInputOption.IL_STOP_INCREMENTAL_CALIBRATE_READ_NOISE.ToString(),
                        String.Empty,
                        String.Empty,
                        this._CanStopCalibration,
                        _AlwaysFalse,
                        this._CanStopCalibration,
                        this._StopCalibration,
                        this._CanStopCalibration));
            }
        }

        /// <summary>
        /// Create our list of controllable parameters
        /// </summary>
        private void _CreateParameters()
        {
            // Create all the standard camera API parameters
            Parameters = new DeviceParameterSuite(Name, UniqueID);

            Array values = Enum.GetValues(typeof(CameraParameter));
            foreach (object theParameterAsObject in values)
            {
                try
                {
                    CameraParameter parameter = (CameraParameter)theParameterAsObject;

                    if (CameraDeviceParameterInfo.IsCameraParameterAllowed(parameter) && 
                        !CameraDeviceParameterInfo.IsCameraParameterDeprecated(this, parameter))
                    {
                        IDeviceParameter newParameter = CameraDeviceParameterUtilities.CreateCameraParameter(this, parameter, false);
                        if (newParameter != null)
                        {
                            // Two camera parameters must never map to the same name. A clash
                            // aborts the whole open rather than hiding one of them.
                            if (Parameters.ContainsKey(newParameter.Name))
                            {
                                throw new HardwareFailureException("Duplicate camera parameter id");
                            }

                            Parameters.Add(newParameter);
                        }
                    }
                }
                catch (ArgumentException exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Critical);
                    throw new HardwareFailureException(
                        string.Format(
                            CultureInfo.InvariantCulture, 
                            "Resource missing for camera parameter '{0}'.", 
                            theParameterAsObject), 
                        exception);
                }
            }

            // This runs after the main loop, so a parameter already added there is skipped instead
            // of raising the duplicate error.
            _AddParametersWithAvailabilityAffected();

            // Create additional parameters necessary for behaviors we need that do not lend themselves to just wrapping all
            // the standard camera parameter API values, but rather need additional "wrapper" parameters in order to implement 
            // the necessary behaviors.

            // First, create the Binning wrapper parameter.
            Parameters.Add(
                new CameraDeviceFacadeParameter<double>(
                    this, 
                    "Binning", 
                    "Binning",
                    "Camera binning value",
                    _IsBinningAvailable, 
                    _IsBinningModifiable,
                    _IsBinningVisible,
                    _SetBinning, 
                    _GetBinning));

            // Next, create the LiveBinning wrapper parameter.
            Parameters.Add(
                new CameraDeviceFacadeParameter<double>(
                    this, 
                    "LiveBinning",
                    "Live Binning",
                    "Live mode binning value",
                    _IsBinningAvailable, 
                    _IsBinningModifiable,
                    _IsBinningVisible,
                    _SetLiveBinning, 
                    _GetLiveBinning));

            // Reset EM Gain Protection/Reset Alarm feature if present
            String resetParameterName = String.Empty;
            String resetParameterDescription = String.Empty;

            // The reset alarm option takes priority over reset protection, in both the label
            // chosen here and the action taken by _ResetEMGainProtection. When neither option is
            // present, the parameter gets empty texts and is reported as unavailable.
            if (_IsResetAlarmAvailable())
            {
                resetParameterName = this._resetAlarmName;
                resetParameterDescription = UserStrings.ResetAlarmButtonDescription;
            }
            else if (_IsResetOptionAvailable())
            {
                resetParameterName = this._resetProtectionName;
                resetParameterDescription = UserStrings.ResetProtectionButtonDescription;
            }

            Parameters.Add(
                new CameraDeviceFacadeParameter<bool>(
                    this, 
                    "ResetEMGainProtection",
                    resetParameterName,
                    resetParameterDescription,
                    this._IsResetOptionAvailable,
                    _AlwaysFalse,
                    this._IsResetOptionAvailable,
                    this._ResetEMGainProtection,
                    this._GetAlarm));

            // Add Zallevel Processing specific button
            this._AddZallevelProcessingExecuteOptions(this.Parameters);

            // 1.0 is the fallback when the camera has no binning parameter at all. The facade then
            // still reports a sensible binning.
            _binning = 1.0;
            _liveBinning = 1.0;

            // if user can adjust live binning, assume a default live binning value of 1, otherwise use 
            // a default of user-adjustable binning
            _isLiveBinningModifiable = _IsLiveBinningModifiable();

            if (_IsBinningAvailable())
            {
                _binning = _GetBinningValueFromWrapper(false);
                // Without a separate LiveBinning parameter, live mode starts with the same binning
                // as normal acquisition.
                _liveBinning = _isLiveBinningModifiable ? _GetBinningValueFromWrapper(true) : _binning;
            }
            else
            {
                s_log.DebugFormat(CultureInfo.CurrentCulture, "Open: Binning parameter is not available: {0}", _GetBinningParameterAvailability());
            }

            // Create the Exposure Time wrapper parameter.
            Parameters.Add(
                new CameraDeviceFacadeParameter<double>(
                    this, 
                    "Exposure",
                    "Exposure", 
                    "Current exposure time in milliseconds",
                    _IsExposureAvailable, 
                    _IsExposureModifiable,
                    _IsExposureVisible,
                    _SetExposure, 
                    _GetExposure));

            // Note that we need to force this to initialize to something until 
            // it actually gets set to something when RecreateParameters is called in the future. 
            // This is important for hardware configurations that do not provide an exposure parameter.
            _exposure = 100d;

            if (_IsExposureAvailable())
            {
                _exposure = _wrapper.CamGetParameter(CameraParameter.ExposureTimeInMsec);
            }

            // Create the RoiX wrapper parameter.
            Parameters.Add(
                new CameraDeviceFacadeParameter<int>(
                    this, 
                    "RoiX",
                    "ROI X",
                    "Camera ROI X Offset",
                    _AlwaysTrue, 
                    _AlwaysFalse,
                    _AlwaysTrue,
                    _SetIgnore,
                    _GetRoiX));

            // Create the RoiY wrapper parameter.
            Parameters.Add(
                new CameraDeviceFacadeParameter<int>(
                    this,
                    "RoiY",
                    "ROI Y",
                    "Camera ROI Y Offset",
                    _AlwaysTrue, 
                    _AlwaysFalse,
                    _AlwaysTrue,
                    _SetIgnore,
                    _GetRoiY));

            // Create the RoiWidth wrapper parameter.
            Parameters.Add(
                new CameraDeviceFacadeParameter<int>(
                    this, 
                    "RoiWidth",
                    "ROI Width",
                    "Camera ROI Width",
                    _AlwaysTrue, 
                    _AlwaysFalse,
                    _AlwaysTrue,
                    _SetIgnore,
                    _GetRoiWidth));

            // Create the RoiHeight wrapper parameter.
            Parameters.Add(
                new CameraDeviceFacadeParameter<int>(
                    this, 
                    "RoiHeight",
                    "ROI Height",
                    "Camera ROI Height",
                    _AlwaysTrue, 
                    _AlwaysFalse,
                    _AlwaysTrue,
                    _SetIgnore,
                    _GetRoiHeight));

            // Create the MaxPixelWidth wrapper parameter.
            Parameters.Add(
                new CameraDeviceFacadeParameter<int>(
                    this, 
                    "MaxPixelWidth",
                    "Max Pixel Width",
                    "Camera Max Pixel Width",
                    _AlwaysTrue, 
                    _AlwaysFalse,
                    _AlwaysTrue,
                    _SetIgnore,
                    _GetMaxPixelWidth));

            // Create the MaxPixelHeight wrapper parameter.
            Parameters.Add(
                new CameraDeviceFacadeParameter<int>(
                    this, 
                    "MaxPixelHeight",
                    "Max Pixel Height",
                    "Camera Max Pixel Height",
                    _AlwaysTrue, 
                    _AlwaysFalse,
                    _AlwaysTrue,
                    _SetIgnore,
                    _GetMaxPixelHeight));

            // Create the ShowCameraInformation wrapper parameter.
            Parameters.Add(
                new CameraDeviceFacadeParameter<bool>(
                    this, 
                    "ShowCameraInformation",
                    UserStrings.ShowCameraInformationButtonDisplayName,
                    UserStrings.ShowCameraInformationButtonDescription,
                    _IsShowCameraInformationAvailable, 
                    _AlwaysFalse,
                    _IsShowCameraInformationAvailable,
                    _ShowCameraInformation,
                    _IsShowCameraInformationAvailable));

            // IsOpen becomes true only once every parameter has been created. The channel setter
            // also reaches this line through _RecreateParameters.
            _isOpen = true;
        }

        /// <summary>
        /// Returns list of channel names.
        /// </summary>
        public List<string> GetChannelNames()
        {
            List<string> channelNames = new List<string>();
            ushort numChannel = _wrapper.GetChannelCount();
            // Driver channel numbers run from 1 to the channel count inclusive. The list is
            // 0-based, so entry i holds channel i + 1.
            for (int i = 1; i <= numChannel; i++)
            {
                channelNames.Add(_wrapper.GetChannelName((ushort)i));
            }

            return channelNames;
        }

        #region Wrapper Parameter methods

        private double _GetLiveBinning()
        {
            return _liveBinning;
        }

        private void _SetLiveBinning(double newLiveBinningValue)
        {
            if (_IsBinningModifiable())
            {
                double oldLiveBinningValue = _liveBinning;
                _liveBinning = newLiveBinningValue;

                // Live binning cannot be changed while streaming, so live mode is restarted.
                // StartLive applies the new value and rescales the exposure.
                if (IsInLiveMode)
                {
                    StopLive();

                    // When live and normal binning share one driver parameter, that parameter is
                    // set back to the previous live value after StopLive. StartLive then sees a
                    // difference and writes the new value.
                    if (!_isLiveBinningModifiable)
                    {
                        _SyncBinningParameter(false, oldLiveBinningValue);
                    }

                    StartLive();
                }
                else
                {
                    // Outside live mode the value is still written to the driver, and the caller
                    // is told if the driver coerced it.
                    double syncedBinning = _SyncBinningParameter(true, _liveBinning);
                    if (_liveBinning != syncedBinning)
                    {
                        _liveBinning = syncedBinning;
                        _clientSynchronizationContext.Post(_RaiseCameraDeviceFacadeParameterChangeEvent, new CameraDeviceFacadeParameterChangeEventArgs(this.Name, "LiveBinning", syncedBinning));
                    }
                }
            }
            else
            {
                s_log.DebugFormat(CultureInfo.CurrentCulture, "_SetLiveBinning: Binning parameter is not writable: {0}", _GetBinningParameterAvailability());
            }
        }

        private double _GetBinning()
        {
            return _binning;
        }

        private void _SetBinning(double newBinningValue)
        {
            if (_IsBinningModifiable())
            {
                _binning = newBinningValue;

                // In live mode the driver's binning is left alone and only the exposure scale
                // changes. The new binning reaches the driver at the next StopLive, snap or
                // sequence setup.
                if (IsInLiveMode)
                {
                    _AdjustExposureForLiveBinning();
                }
                else
                {
                    double syncedBinning = _SyncBinningParameter(false, _binning);
                    if (_binning != syncedBinning)
                    {
                        _binning = syncedBinning;
                        _clientSynchronizationContext.Post(_RaiseCameraDeviceFacadeParameterChangeEvent, new CameraDeviceFacadeParameterChangeEventArgs(this.Name, "Binning", syncedBinning));
                    }
                }
            }
            else
            {
                s_log.DebugFormat(CultureInfo.CurrentCulture, "_SetBinning: Binning parameter is not writable: {0}", _GetBinningParameterAvailability());
            }
        }

        private double _GetExposure()
        {
            return _exposure;
        }

        /// <summary>
        /// We don't support turning the parameter off, so check that the exposure is > 0.
        /// </summary>
        /// <param name="newExposure">In Milli-seconds</param>
        private void _SetExposure(double newExposure)
        {
            if (_IsExposureModifiable())
            {
                double oldExposure = _exposure;
                _exposure = newExposure;

                // A negative exposure is refused: the old value is kept and a change event is
                // posted so that the UI reverts. Zero is accepted.
                if (newExposure < 0.0)
                {
                    _exposure = oldExposure;
                    _clientSynchronizationContext.Post(_RaiseCameraDeviceFacadeParameterChangeEvent, new CameraDeviceFacadeParameterChangeEventArgs(this.Name, "Exposure", _exposure));
                }
                else
                {
                    if (IsInLiveMode)
                    {
                        _AdjustExposureForLiveBinning();
                    }
                    else
                    {
                        double syncedExposure = _SyncDoubleParameter(CameraParameter.ExposureTimeInMsec, _exposure);
                        if (_exposure != syncedExposure)
                        {
                            _exposure = syncedExposure;
                            _clientSynchronizationContext.Post(
                                _RaiseCameraDeviceFacadeParameterChangeEvent, 
                                new CameraDeviceFacadeParameterChangeEventArgs(this.Name, "Exposure", syncedExposure));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Syncs new double parameter value with what the driver thinks is current.
        /// </summary>
        private double _SyncDoubleParameter(CameraParameter parameterID, double value)
        {
            _CheckVInputExists();
            // A parameter that is not writable is not touched, and the requested value is returned
            // unchanged.
            if (_wrapper.CamParameterAvailable(parameterID) == ParameterAvailability.ReadWrite)
            {
                if (value != _wrapper.CamGetParameter(parameterID))
                {
                    _wrapper.CamSetParameter(parameterID, value);

                    double newValue = _wrapper.CamGetParameter(parameterID);
                    if (newValue != value)
                    {
                        value = newValue;
                    }
                }
            }

            // The return value is what the driver holds after the write. Callers compare it with
            // their request to detect coercion.
            return value;
        }

        /// <summary>
        /// Syncs new binning parameter value with what the driver thinks is current. Checks which parameter
        /// needs to be changed (e.g. Binning, HBinning, VBinning).
        /// </summary>
        private double _SyncBinningParameter(bool isLiveBinning, double value)
        {
            _CheckVInputExists();
            // When binning is not writable, the requested value is returned as if it had been
            // accepted.
            if (_GetBinningParameterAvailability() != ParameterAvailability.ReadWrite)
            {
                s_log.DebugFormat(
                    CultureInfo.CurrentCulture, 
                    "_SyncBinningParameter: Binning parameter is not writable: {0}",
                    _GetBinningParameterAvailability());

                return value;
            }

            if (value != _GetBinningValueFromWrapper(isLiveBinning))
            {
                _SetBinningValueInWrapper(isLiveBinning, value);

                double newValue = _GetBinningValueFromWrapper(isLiveBinning);
                s_log.DebugFormat(
                    CultureInfo.CurrentCulture,
                    "_SyncBinningParameter: Binning value set to {0}, returned value {1}", value, newValue);

                if (newValue != value)
                {
                    value = newValue;
                }
            }

            return value;
        }

        /// <summary>
        /// Checks which parameter is available to set camera binning (e.g. newer L3 cameras do not
        /// use Binning parameter, they use HBinning and VBinning parameters).
        /// </summary>
        /// <param name="isBinningParameter">returns true if regular Binning parameter is available
        /// returns false if HBinning is available.</param>
        /// <returns></returns>
        private ParameterAvailability _GetBinningParameterAvailability(out bool isBinningParameter)
        {
            // Cameras expose either a single Binning parameter or separate HBinning and VBinning
            // ones. Binning is preferred when both exist, and HBinning stands for the pair. The
            // out flag tells the caller which one was chosen.
            ParameterAvailability binningParameterAvailability = this.GetParameterAvailability(CameraParameter.Binning);
            if (binningParameterAvailability != ParameterAvailability.Unavailable)
            {
                isBinningParameter = true;
                return binningParameterAvailability;
            }

            binningParameterAvailability = this.GetParameterAvailability(CameraParameter.HBin);
            if (binningParameterAvailability != ParameterAvailability.Unavailable)
            {
                isBinningParameter = false;
                return binningParameterAvailability;
            }

            isBinningParameter = false;
            return ParameterAvailability.Unavailable;
        }

        /// <summary>
        /// Checks which parameter is available to set camera binning (e.g. newer L3 cameras do not
        /// use Binning parameter, they use HBinning and VBinning parameters).
        /// </summary>
        /// <returns></returns>
        private ParameterAvailability _GetBinningParameterAvailability()
        {
            bool isBinning;
            return _GetBinningParameterAvailability(out isBinning);
        }

        /// <summary>
        /// Checks which parameter is available to set camera binning (e.g. newer L3 cameras do not
        /// use Binning parameter, they use HBinning and VBinning parameters).
        /// </summary>
        /// <returns>True if there is no HBinning parameter (only Binning), false if
        /// there is HBinning parameter (HBinning).</returns>
        private bool _IsBinningParameterBinningInsteadOfHBin()
        {
            bool isBinning;
            _GetBinningParameterAvailability(out isBinning);
            return isBinning;
        }

        private double _GetBinningValueFromWrapper(bool isLiveBinning)
        {
            _CheckVInputExists();
            // The separate LiveBinning parameter is used only when it is writable. Otherwise live
            // reads and writes go to the shared binning parameter.
            if (isLiveBinning && this._isLiveBinningModifiable)
            {
                return _wrapper.CamGetParameter(CameraParameter.LiveBinning);
            }
            else
            {
                ParameterAvailability makePreviewSelection = this._GetBinningParameterAvailability();
                if (makePreviewSelection == ParameterAvailability.ReadOnly || makePreviewSelection == ParameterAvailability.ReadWrite)
                {
                    return _wrapper.CamGetParameter(this._IsBinningParameterBinningInsteadOfHBin() ? CameraParameter.Binning : CameraParameter.HBin);
                }
            }

            // 1.0 is returned when no binning parameter is readable.
            return 1.0;
        }

        private void _SetBinningValueInWrapper(bool isLiveBinning, double value)
        {
            _CheckVInputExists();
            if (isLiveBinning && this._isLiveBinningModifiable)
            {
                _wrapper.CamSetParameter(CameraParameter.LiveBinning, value);
            }
            else
            {
                bool isBinningParameter;
                ParameterAvailability availability = this._GetBinningParameterAvailability(out isBinningParameter);
                if (availability == ParameterAvailability.ReadWrite)
                {
                    if (isBinningParameter)
                    {
                        _wrapper.CamSetParameter(CameraParameter.Binning, value);
                    }
                    else
                    {
                        // The facade keeps one binning value, so horizontal and vertical binning
                        // are kept equal. VBinning is set only when it is writable.
                        _wrapper.CamSetParameter(CameraParameter.HBin, value);

                        // Bug #5832 - must set vertical binning if it is available
                        ParameterAvailability vBinningAvailability = this.GetParameterAvailability(CameraParameter.VBin);
                        if (vBinningAvailability == ParameterAvailability.ReadWrite)
                        {
                            _wrapper.CamSetParameter(CameraParameter.VBin, value);
                        }
                    }
                }
            }
        }

        private bool _IsBinningAvailable()
        {
            return _GetBinningParameterAvailability() != ParameterAvailability.Unavailable;
        }

        private bool _IsLiveBinningModifiable()
        {
            ParameterAvailability liveBinningAvailability = this.GetParameterAvailability(CameraParameter.LiveBinning);
            return liveBinningAvailability == ParameterAvailability.ReadWrite;
        }

        private bool _IsBinningVisible()
        {
            ParameterAvailability binningAvailability = _GetBinningParameterAvailability();
            return binningAvailability == ParameterAvailability.ReadWrite || binningAvailability == ParameterAvailability.ReadOnly;
        }

        private bool _IsBinningModifiable()
        {
            return _GetBinningParameterAvailability() == ParameterAvailability.ReadWrite;
        }

        private bool _IsExposureAvailable()
        {
            return GetParameterAvailability(CameraParameter.ExposureTimeInMsec) != ParameterAvailability.Unavailable;
        }

        private bool _IsExposureVisible()
        {
            ParameterAvailability exposureAvailability = this.GetParameterAvailability(CameraParameter.ExposureTimeInMsec);
            return exposureAvailability == ParameterAvailability.ReadWrite || exposureAvailability == ParameterAvailability.ReadOnly;
        }

        private bool _IsExposureModifiable()
        {
            return GetParameterAvailability(CameraParameter.ExposureTimeInMsec) == ParameterAvailability.ReadWrite;
        }

        private static bool _AlwaysTrue()
        {
            return true;
        }

        private static bool _AlwaysFalse()
        {
            return false;
        }

        private static void _SetIgnore(int ignoredValue)
        {
        }

        private int _GetRoiX()
        {
            return Roi.X;
        }

        private int _GetRoiY()
        {
            return Roi.Y;
        }

        private int _GetRoiWidth()
        {
            return Roi.Width;
        }

        private int _GetRoiHeight()
        {
            return Roi.Height;
        }

        private int _GetMaxPixelWidth()
        {
            return MaxPixelWidth;
        }

        private int _GetMaxPixelHeight()
        {
            return MaxPixelHeight;
        }

        #endregion Wrapper Parameter methods

        /// <summary>
        /// DeInitializes this device.
        /// </summary>
        public override void Close()
        {
            s_log.DebugFormat(CultureInfo.CurrentCulture, "Entering CameraDevice.Close: IsOpen {0}", IsOpen);

            if (IsOpen)
            {
                if (IsInLiveMode)
                {
                    StopLive();
                }

                _DeleteParameters();

                _isOpen = false;
            }

            // The wrapper is closed and dropped even when the device was never opened, for example
            // after a failed Open. The next Open or Configure then loads it afresh.
            if (_wrapper != null)
            {
                _wrapper.Close();
                _wrapper.Dispose();
                _wrapper = null;
            }
        }

        private void _DeleteParameters()
        {
            // Parameters is null afterwards. _CreateParameters must run again before anything that
            // reads Parameters.
            Parameters.Clear();
            Parameters.Dispose();
            Parameters = null;
        }

        private bool _GetAlarm()
        {
            return this._IsResetAlarmAvailable();
        }

        /// <summary>
        /// Turns off protection
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Reviewed. Suppression is OK here.")]
        private void _ResetEMGainProtection(bool obj)
        {
            // The alarm reset is tried first. A camera that offers both options gets only the
            // alarm reset.
            if (_IsResetAlarmAvailable())
            {
                _wrapper.ExecuteOption(VInputOption.OptionResetAlarm, 0, 0, 0, 0);
            }
            else if (_IsResetProtectionAvailable())
            {
                _wrapper.ExecuteOption(VInputOption.OptionResetProtection, 0, 0, 0, 0);
            }
        }

        private bool _IsResetOptionAvailable()
        {
            return this._IsResetAlarmAvailable() || this._IsResetProtectionAvailable();
        }

        private bool _IsResetAlarmAvailable()
        {
            return _wrapper.OptionAvailable(VInputOption.OptionResetAlarm);
        }

        private bool _IsResetProtectionAvailable()
        {
            return _wrapper.OptionAvailable(VInputOption.OptionResetProtection);
        }

        /// <summary>
        /// Create Processing Interface button.
        /// </summary>
        private bool _CanCreateZallevelProcessingInterface()
        {
            return _wrapper.OptionAvailable(VInputOption.OptionCreateZallevelProcessingInterface);
        }

        private void _CreateZallevelProcessingInterface(bool obj)
        {
            if (this._CanCreateZallevelProcessingInterface())
            {
                // Installing the processing interface can add channels. The counts before and
                // after are compared so listeners hear about any change.
                ushort oldChannelCount = _wrapper.GetChannelCount();
                _wrapper.ExecuteOption(VInputOption.OptionCreateZallevelProcessingInterface, 0, 0, 0, 0);
                ushort newChannelCount = _wrapper.GetChannelCount();

                if (oldChannelCount != newChannelCount)
                {
                    _clientSynchronizationContext.Post(_RaiseCameraChannelCountChangeEvent, new CameraChannelCountChangeEventArgs(this.Name, oldChannelCount, newChannelCount));
                }
            }
        }

        /// <summary>
        /// Load Calibration File button.
        /// </summary>
        private bool _CanLoadZallevelCalibrationFile()
        {
            return _wrapper.OptionAvailable(VInputOption.OptionZallevelProcessingLoadAlignmentCalibrationFile);
        }

        private void _LoadZallevelCalibrationFile(bool obj)
        {
            if (this._CanLoadZallevelCalibrationFile())
            {
                // A non-zero return from the driver means the file loaded. Only then are listeners
                // told about the parameter values the calibration affects.
                if (_wrapper.ExecuteOption(VInputOption.OptionZallevelProcessingLoadAlignmentCalibrationFile, 0, 0, 0, 0) != 0)
                {
                    this._AfterExecuteOption(VInputOption.OptionZallevelProcessingLoadAlignmentCalibrationFile);
                }
                else
                {
                    throw new CameraDeviceException("Calibration file could not be loaded.");
                }
            }
            else
            {
                throw new InvalidOperationException("Calibration file loading is not supported.");
            }
        }

        /// <summary>
        /// Save Calibration File button.
        /// </summary>
        private bool _CanSaveZallevelCalibrationFile()
        {
            return _wrapper.OptionAvailable(VInputOption.OptionZallevelProcessingSaveAlignmentCalibrationFile);
        }

        private void _SaveZallevelCalibrationFile(bool obj)
        {
            if (this._CanSaveZallevelCalibrationFile())
            {
                // Zero from the driver means the export failed.
                if (_wrapper.ExecuteOption(VInputOption.OptionZallevelProcessingSaveAlignmentCalibrationFile, 0, 0, 0, 0) == 0)
                {
                    throw new CameraDeviceException("Calibration file could not be saved.");
                }
            }
            else
            {
                throw new InvalidOperationException("Calibration file saving is not supported.");
            }
        }

        /// <summary>
        /// Start Incremental Calibrate Read Noise button.
        /// </summary>
        private bool _CanStartCalibration()
        {
            return _wrapper.OptionAvailable(VInputOption.IL_START_INCREMENTAL_CALIBRATE_READ_NOISE);
        }

        private void _StartCalibration(bool obj)
        {
            if (this._CanStartCalibration())
            {
                _wrapper.ExecuteOption(VInputOption.IL_START_INCREMENTAL_CALIBRATE_READ_NOISE, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Stop Incremental Calibrate Read Noise button.
        /// </summary>
        private bool _CanStopCalibration()
        {
            return _wrapper.OptionAvailable(VInputOption.IL_STOP_INCREMENTAL_CALIBRATE_READ_NOISE);
        }

        private void _StopCalibration(bool obj)
        {
            if (this._CanStopCalibration())
            {
                _wrapper.ExecuteOption(VInputOption.IL_STOP_INCREMENTAL_CALIBRATE_READ_NOISE, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Set Background Correction Calibration File Path text box.
        /// </summary>
        private bool _CanLoadZallevelBackgroundCorrectionFile()
        {
            return _wrapper.OptionAvailable(VInputOption.OptionZallevelProcessingLoadBackgroundCorrectionFile);
        }

        private void _LoadZallevelBackgroundCorrectionFile(string obj)
        {
            if (this._CanLoadZallevelBackgroundCorrectionFile())
            {
                // The path is cached here because the facade's getter returns this cached value
                // rather than reading it back from the driver.
                _zallevelBackgroundFilePath = obj;

                _wrapper.CamSetStringParameter(CameraParameter.ZallevelProcessingBackgroundCorrectionFilePath, obj);
                // The path must be stored in the driver parameter before the load option runs,
                // because the option takes no path argument.
                _wrapper.ExecuteOption(VInputOption.OptionZallevelProcessingLoadBackgroundCorrectionFile, 1 /* unused */, 0, 0, 0);
            }
        }

        private string _GetZallevelBackgroundCorrectionFile()
        {
            return _zallevelBackgroundFilePath;
        }

        /// <summary>
        /// Export Background Correction button.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Reviewed. Suppression is OK here.")]
        private bool _CanSaveZallevelBackgroundCorrectionFile()
        {
            return (_wrapper.OptionAvailable(VInputOption.OptionZallevelProcessingDefineBackgroundCorrection) &&
                    _wrapper.OptionAvailable(VInputOption.OptionZallevelProcessingSaveBackgroundCorrectionFile));
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Reviewed. Suppression is OK here.")]
        private void _SaveZallevelBackgroundCorrectionFile(bool obj)
        {
            if (this._CanSaveZallevelBackgroundCorrectionFile())
            {
                // The background image is exported before the correction. Both options must be
                // present for this button to be offered.
                _wrapper.ExecuteOption(VInputOption.OptionZallevelProcessingDefineBackgroundCorrection, 0, 0, 0, 0);
                _wrapper.ExecuteOption(VInputOption.OptionZallevelProcessingSaveBackgroundCorrectionFile, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Show Camera Information button.
        /// </summary>
        private bool _IsShowCameraInformationAvailable()
        {
            return _wrapper.CamParameterAvailable(CameraParameter.CameraInformation) != ParameterAvailability.Unavailable;
        }

        private void _ShowCameraInformation(bool obj)
        {
            if (this._IsShowCameraInformationAvailable())
            {
                // Writing 1 acts as a button press. The parameter's value is not meaningful state.
                _wrapper.CamSetParameter(CameraParameter.CameraInformation, 1);
            }
        }

        [DebuggerNonUserCode]
        private void _RaiseCameraParameterRangeChangeEvent(string cameraName, CameraParameter cameraParameter)
        {
            _clientSynchronizationContext.Post(_RaiseCameraParameterRangeChangeEvent, new CameraParameterRangeChangeEventArgs(cameraName, cameraParameter));
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Reviewed. Suppression is OK here.")]
        private void _RaiseCameraParameterChangeEvent(string cameraName, CameraParameter cameraParameter, double parameterValue)
        {
            // For enumerated camera parameters, return index values. Enums use zero as not available so
            // need to subtract one when converting to index, zero index indicates first entry is current.
            if (_wrapper.CamParameterType(cameraParameter) == ParameterType.EnumerationType)
            {
                // Enumerated driver values use 0 for "not available", so 1 is subtracted to give
                // listeners a 0-based index. For example, a driver value of 3 is reported as index
                // 2, the third entry.
                parameterValue -= 1;
            }

            _clientSynchronizationContext.Post(
                _RaiseCameraParameterChangeEvent, 
                new CameraParameterChangeEventArgs(cameraName, cameraParameter, parameterValue));
        }

        /// <summary>
        /// Raises the parameter availability change events for wrapper parameters affected by the given camera parameter.
        /// </summary>
        /// <param name="parameter">
        /// The camera parameter.
        /// </param>
        private void _UpdateParametersWithAvailabilityAffectedBy(CameraParameter parameter)
        {
            CameraParameter[] affectedParameters = CameraDeviceParameterDependencyInfo.GetParametersWithAvailabilityAffectedBy(parameter);

            if (affectedParameters != null)
            {
                foreach (CameraParameter affectedParameter in affectedParameters)
                {
                    _clientSynchronizationContext.Post(_RaiseCameraParameterAvailabilityChangeEvent, new CameraParameterAvailabilityChangeEventArgs(this.Name, affectedParameter));
                }
            }
        }

        /// <summary>
        /// Raises the parameter range change events for wrapper parameters affected by the given camera parameter.
        /// </summary>
        /// <param name="parameter">
        /// The camera parameter.
        /// </param>
        private void _UpdateParametersWithRangeAffectedBy(CameraParameter parameter)
        {
            CameraParameter[] affectedParameters = CameraDeviceParameterDependencyInfo.GetParametersWithRangeAffectedBy(parameter);

            if (affectedParameters != null)
            {
                // Range events are raised only for dependent parameters the camera actually has.
                foreach (CameraParameter affectedParameter in from affectedParameter in affectedParameters
                                                              where _wrapper.CamParameterAvailable(affectedParameter) != ParameterAvailability.Unavailable
                                                              select affectedParameter)
                {
                    _RaiseCameraParameterRangeChangeEvent(this.Name, affectedParameter);
                }
            }
        }

        private void _RaiseCameraParameterValueChangeEvents(IEnumerable<CameraParameter> affectedParameters)
        {
            if (affectedParameters != null)
            {
                foreach (
                    CameraParameter affectedParameter in
                        affectedParameters.Where(
                            affectedParameter => _wrapper.CamParameterAvailable(affectedParameter) != ParameterAvailability.Unavailable))
                {
                    // Each dependent parameter is reported with the current driver value,
                    // converted to a 0-based index for enumerated types.
                    this._RaiseCameraParameterChangeEvent(this.Name, affectedParameter, _wrapper.CamGetParameter(affectedParameter));
                }
            }
        }

        private void _UpdateParametersWithValuesAffectedBy(CameraParameter parameter)
        {
            _RaiseCameraParameterValueChangeEvents(CameraDeviceParameterDependencyInfo.GetParametersWithValuesAffectedBy(parameter));
        }

        private void _UpdateParametersWithValuesAffectedBy(VInputOption option)
        {
            _RaiseCameraParameterValueChangeEvents(CameraDeviceParameterDependencyInfo.GetParametersWithValuesAffectedBy(option));
        }

        /// <summary>
        /// Performs additional actions after setting a camera parameter.
        /// </summary>
        /// <param name="parameter">The parameter that was just set.</param>
        private void _AfterSetParameter(CameraParameter parameter)
        {
            // Listeners are notified in a fixed order: availability first, then range, then value.
            // Listeners can then re-query range and value knowing whether the parameter exists.
            this._UpdateParametersWithAvailabilityAffectedBy(parameter);
            this._UpdateParametersWithRangeAffectedBy(parameter);
            this._UpdateParametersWithValuesAffectedBy(parameter);
        }

        /// <summary>
        /// Performs additional actions after executing a VInput option.
        /// </summary>
        /// <param name="option">The option that was just executed.</param>
        private void _AfterExecuteOption(VInputOption option)
        {
            this._UpdateParametersWithValuesAffectedBy(option);
        }

        /// <summary>
        /// Use this to set the channel to be used while opening the camera. Needs to be used *before* calling Open.
        /// </summary>
        /// <param name="channel"></param>
        public void SetDefaultCameraChannel(int channel)
        {
            // Only the lower bound is checked here. Open replaces a channel at or above the
            // channel count with 0.
            if (channel < 0)
            {
                throw new ArgumentException("Channel must be at least zero");
            }

            _channel = channel;
        }

        /// <summary>
        /// Live mode may use a different binning from normal acquisition. The exposure is scaled by
        /// the square of the binning ratio, because binning combines pixels in both directions. For
        /// example, with _binning 2, _liveBinning 1 and _exposure 100 ms, the scale is 2 and the
        /// driver receives 400 ms. With _binning 1 and _liveBinning 2, it receives 25 ms. A
        /// non-positive binning on either side leaves the scale at 1.
        /// </summary>
        private void _AdjustExposureForLiveBinning()
        {
            double exposureScale = 1.0;

            if (_binning > 0 && _liveBinning > 0)
            {
                exposureScale = _binning / _liveBinning;
            }

            double adjustedExposure = _exposure * exposureScale * exposureScale;
            // Only the driver's exposure is changed here. _exposure keeps the unscaled value so
            // that StopLive can put it back.
            _SyncDoubleParameter(CameraParameter.ExposureTimeInMsec, adjustedExposure);
        }

        /// <summary>
        /// Disposes of the resources (other than memory) used by the object, which may include its 
        /// device driver instances.
        /// </summary>
        /// <param name="isDisposing">True if called by the IDisposable.Dispose() method; otherwise, false if being called by the 
        /// garbage collector's runtime finalizer.</param>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_wrapper", Justification = "The wrapper is disposed of in the Close() method.")]
        protected override void Dispose(bool isDisposing)
        {
            // Dispose may be called more than once, and only the first call does any work.
            if(_alreadyDisposed)
            {
                return;
            }

            // Close releases the live buffer, the parameters and the native plugin in that order.
            // Once it has run, _wrapper is null.
            if (isDisposing)
            {
                // release anything being held by this class's local resources (device handles first and then DLL-based ...)
                Close();

                // if we Dispose() of our camera, that guarantees that the native plugin will deterministically 
                // Unload in an orderly, timely fashion. This is very important when combining with our other devices
                // that DLLs that, at inconvenient times in the 
                // execution of MM's acquisition code, can cause the process to crash.
                if (_wrapper != null)
                {
                    _wrapper.Dispose();
                }

                // release our hold on any live data.
                if (this.LivePixels != null)
                {
                    this.LivePixels.Release();
                }
            }

            // note that we've been disposed, so redundant calls to Dispose cause no problem.
            _alreadyDisposed = true;
        }

        /// <summary>
        /// Configuration for CameraDevice
        /// </summary>
        public void Configure()
        {
            // The open and live state is captured before Close wipes it, so it can be restored
            // after configuration.
            bool wasWasOpen = this.IsOpen;
            bool wasInLiveMode = wasWasOpen && this.IsInLiveMode;

            this.Close();

            // Configuration always runs on a newly loaded plugin. Open then reuses that wrapper
            // instead of creating another.
            _wrapper = VInputFactory.CreateAndLoad(HardwareManager.CameraConfigurationFolderPath, _directoryName, _fileName);
            _wrapper.Configure();

            if (wasWasOpen)
            {
                this.Open();
            }

            if (wasInLiveMode)
            {
                this.StartLive();
            }
        }


        /// <summary>
        /// These events are static and shared by every camera instance. The sender is always null,
        /// and listeners tell cameras apart by the name carried in the event arguments.
        /// </summary>
        public static event EventHandler<CameraDeviceFacadeParameterChangeEventArgs> CameraDeviceFacadeParameterChange;

        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Reviewed. Suppression is OK here.")]
        private static void _RaiseCameraDeviceFacadeParameterChangeEvent(object e)
        {
            // The delegate is copied first so that a handler unsubscribing concurrently cannot
            // cause a null invocation.
            EventHandler<CameraDeviceFacadeParameterChangeEventArgs> handlers = CameraDeviceFacadeParameterChange;
            if (handlers != null)
            {
                handlers(null, (CameraDeviceFacadeParameterChangeEventArgs)e);
            }
        }

        public static event EventHandler<CameraParameterChangeEventArgs> CameraParameterChange;

        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Reviewed. Suppression is OK here.")]
        private static void _RaiseCameraParameterChangeEvent(object e)
        {
            EventHandler<CameraParameterChangeEventArgs> handlers = CameraParameterChange;
            if (handlers != null)
            {
                handlers(null, (CameraParameterChangeEventArgs)e);
            }
        }

        public static event EventHandler<CameraParameterAvailabilityChangeEventArgs> CameraParameterAvailabilityChange;

        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Reviewed. Suppression is OK here.")]
        private static void _RaiseCameraParameterAvailabilityChangeEvent(object e)
        {
            EventHandler<CameraParameterAvailabilityChangeEventArgs> handlers = CameraParameterAvailabilityChange;
            if (handlers != null)
            {
                handlers(null, (CameraParameterAvailabilityChangeEventArgs)e);
            }
        }

        public static event EventHandler<CameraParameterRangeChangeEventArgs> CameraParameterRangeChange;

        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Reviewed. Suppression is OK here.")]
        private static void _RaiseCameraParameterRangeChangeEvent(object e)
        {
            EventHandler<CameraParameterRangeChangeEventArgs> handlers = CameraParameterRangeChange;
            if (handlers != null)
            {
                handlers(null, (CameraParameterRangeChangeEventArgs)e);
            }
        }

        public static event EventHandler<CameraRoiChangeEventArgs> CameraRoiChange;

        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Reviewed. Suppression is OK here.")]
        private static void _RaiseCameraRoiChangeEvent(object e)
        {
            EventHandler<CameraRoiChangeEventArgs> handlers = CameraRoiChange;
            if (handlers != null)
            {
                handlers(null, (CameraRoiChangeEventArgs)e);
            }
        }

        public static event EventHandler<CameraChannelCountChangeEventArgs> CameraChannelCountChange;

        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Reviewed. Suppression is OK here.")]
        private static void _RaiseCameraChannelCountChangeEvent(object e)
        {
            EventHandler<CameraChannelCountChangeEventArgs> handlers = CameraChannelCountChange;
            if (handlers != null)
            {
                handlers(null, (CameraChannelCountChangeEventArgs)e);
            }
        }

        #endregion private methods
    }
}
