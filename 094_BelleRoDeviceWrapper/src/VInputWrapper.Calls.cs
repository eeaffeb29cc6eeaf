/*
 * Wraps one camera driver library. Load joins the folder and file name, loads the library with
 * LoadLibraryW, creates the driver's VInput object from the library handle and registers the
 * camera callback; Open then asks the driver to open. Each instance member other than Load first
 * calls CheckDeviceDriverPointer and then forwards to Module1 with the stored _vinput pointer,
 * turning managed enums into ints and back and copying ref arguments through locals so the native
 * call gets plain pointers. Strings come back through TakeBSTR and go out through a WrappedBSTR
 * disposed right after the call. GetCameraDisplayNameFromVinFile is static and reads only the
 * file, so it needs no loaded driver.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// VInput Device Driver Wrapper: loading the driver library and the calls into the driver.
    /// </summary>
    public sealed unsafe partial class VInputWrapper
    {
        /// <summary>
        /// Loads the driver library, creates its VInput object and hands it the camera callback.
        /// </summary>
        /// <param name="driverDirectoryName">The folder that holds the driver.</param>
        /// <param name="driverFileName">The driver file name (.vin).</param>
        public void Load(string driverDirectoryName, string driverFileName)
        {
            // Path.Combine drops the folder when driverFileName is itself rooted; otherwise a
            // folder "drivers" and a file "cam.vin" give "drivers\cam.vin" on Windows.
            string driverPath = Path.Combine(driverDirectoryName, driverFileName);
            // Pinning the string yields a pointer to its null-terminated UTF-16 characters, the
            // form the wide-character LoadLibraryW takes. The pointer is valid only inside this
            // block, so the handle is stored in the field before the block ends.
            fixed (char* path = driverPath)
            {
                _vinputLibraryHandle = Module1.LoadLibraryW(path);
            }
            // A null handle means the load failed, and the message carries the combined path so
            // the caller can see which file was tried.
            if (null == _vinputLibraryHandle)
            {
                throw new DeviceWrapperFailureException(string.Format(CultureInfo.InvariantCulture, "Could not load the vinput device driver {0}.", driverPath));
            }
            // From here on the library is ours to free on unload.
            _isUnloadLibraryRequired = true;
            // Both flags are set before the create call, so a failure at the next check throws
            // with both already true.
            _isLoaded = true;
            // The VInput object is made from the library handle, not from the path.
            _vinput = Module1.CamCreateVInput(_vinputLibraryHandle);
            if (null == _vinput)
            {
                throw new DeviceWrapperFailureException(string.Format(CultureInfo.InvariantCulture, "Could not create the vinput device driver {0}.", driverPath));
            }
            // The callback is registered on the library handle rather than on _vinput, and only
            // after the VInput object has been created.
            Module1.CamSetCallback(_vinputLibraryHandle, VInputCallbackWrapper.VICallback);
        }

        /// <summary>
        /// Closes the driver.
        /// </summary>
        public void Close()
        {
            CheckDeviceDriverPointer();
            Module1.CamClose(_vinput);
            // _isOpen is cleared only after CamClose has returned.
            _isOpen = false;
        }

        /// <summary>
        /// Sets a pointer-valued camera parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The pointer.</param>
        public void CamSetParameterPtr(CameraParameter parameter, void* value)
        {
            CheckDeviceDriverPointer();
            // The pointer is handed over as it is; nothing here copies or frees what it points to.
            Module1.CamSetParameterPtr(_vinput, (int)parameter, value);
        }

        /// <summary>
        /// Opens the driver.
        /// </summary>
        public void Open()
        {
            CheckDeviceDriverPointer();
            // CamOpen reports failure as false, which becomes an exception here, so _isOpen is set
            // only when the open succeeds.
            if (!Module1.CamOpen(_vinput))
            {
                throw new DeviceWrapperFailureException("Could not open the vinput device driver.");
            }
            _isOpen = true;
        }

        /// <summary>
        /// Gets the display name that a driver file carries in its version resource (the file
        /// description), or an empty string when it has none.
        /// </summary>
        /// <param name="directoryName">The folder of the driver.</param>
        /// <param name="fileName">The driver file name (.vin).</param>
        public static string GetCameraDisplayNameFromVinFile(string directoryName, string fileName)
        {
            // GetVersionInfo throws when the file does not exist. A file whose version resource
            // has no description gives null, which becomes an empty string.
            return FileVersionInfo.GetVersionInfo(Path.Combine(directoryName, fileName)).FileDescription ?? string.Empty;
        }

        #region Driver information

        /// <summary>
        /// Gets a value indicating whether the camera is in live mode.
        /// </summary>
        public bool IsInLiveMode
        {
            get
            {
                CheckDeviceDriverPointer();
                return Module1.CamIsInLiveMode(_vinput);
            }
        }

        public string GetCameraName()
        {
            CheckDeviceDriverPointer();
            return Module1.TakeBSTR(Module1.CamGetCameraName(_vinput));
        }

        /// <summary>Gets whether the driver offers an option.</summary>
        public bool OptionAvailable(VInputOption option)
        {
            CheckDeviceDriverPointer();
            return Module1.CamOptionAvailable(_vinput, (int)option);
        }

        /// <summary>Runs a driver option; the result is the driver's own.</summary>
        public long ExecuteOption(VInputOption option, int arg1, int arg2, int arg3, int arg4)
        {
            CheckDeviceDriverPointer();
            // The four arguments are passed through unchecked; what they mean depends on the
            // option.
            return Module1.CamExecuteOption(_vinput, (int)option, arg1, arg2, arg3, arg4);
        }

        #endregion

        #region Channels

        public ushort GetChannelCount()
        {
            CheckDeviceDriverPointer();
            return Module1.CamGetChannelCount(_vinput);
        }

        /// <summary>Gets the current channel (counted from 1).</summary>
        public ushort GetChannel()
        {
            CheckDeviceDriverPointer();
            return Module1.CamGetChannel(_vinput);
        }

        /// <summary>Sets the current channel (counted from 1).</summary>
        public void SetChannel(ushort channel)
        {
            CheckDeviceDriverPointer();
            // The channel is not checked against GetChannelCount here; the driver gets whatever
            // number the caller passes.
            Module1.CamSetChannel(_vinput, channel);
        }

        public ChannelType GetChannelType(ushort channel)
        {
            CheckDeviceDriverPointer();
            // Casting the driver's int to ChannelType does not check it against the defined
            // members, so an unknown value comes back as an unnamed enum value.
            return (ChannelType)Module1.CamGetChannelType(_vinput, channel);
        }

        public string GetChannelName(ushort channel)
        {
            CheckDeviceDriverPointer();
            return Module1.TakeBSTR(Module1.CamGetChannelName(_vinput, channel));
        }

        #endregion

        #region Frames

        public bool FrameAvailable(int frame)
        {
            CheckDeviceDriverPointer();
            return Module1.CamFrameAvailable(_vinput, frame);
        }

        public ushort GetMaxFrameWidth(int frame)
        {
            CheckDeviceDriverPointer();
            return Module1.CamGetMaxFrameWidth(_vinput, frame);
        }

        public ushort GetMaxFrameHeight(int frame)
        {
            CheckDeviceDriverPointer();
            return Module1.CamGetMaxFrameHeight(_vinput, frame);
        }

        public ushort GetFrameWidth(int frame)
        {
            CheckDeviceDriverPointer();
            return Module1.CamGetFrameWidth(_vinput, frame);
        }

        public ushort GetFrameHeight(int frame)
        {
            CheckDeviceDriverPointer();
            return Module1.CamGetFrameHeight(_vinput, frame);
        }

        public ushort GetFrameDepth(int frame)
        {
            CheckDeviceDriverPointer();
            return Module1.CamGetFrameDepth(_vinput, frame);
        }

        /// <summary>Gets the identifier the driver gave the frame's image.</summary>
        public uint GetFrameSeed(int frame)
        {
            CheckDeviceDriverPointer();
            return Module1.CamGetFrameSeed(_vinput, frame);
        }

        /// <summary>Gets the time of a frame as a Julian day and the milliseconds into that day.</summary>
        public void GetFrameTime(int frame, ref uint julianDay, ref uint millisecondsThisDay)
        {
            CheckDeviceDriverPointer();
            // The address of a ref argument cannot be taken without pinning, so the values are
            // copied into locals whose addresses the driver can write to, and then copied back.
            // The incoming values go in first, so a value the driver leaves alone comes back
            // unchanged. For example, if the caller passes julianDay 5 and the driver writes 7,
            // julianDay ends as 7; if the driver writes nothing, it stays 5.
            uint day = julianDay;
            uint milliseconds = millisecondsThisDay;
            Module1.CamGetFrameTime(_vinput, frame, &day, &milliseconds);
            julianDay = day;
            millisecondsThisDay = milliseconds;
        }

        /// <summary>
        /// Copies a row of a frame into the caller's buffer at the given byte offset.
        /// </summary>
        public void ReadRow(int frame, short x, short y, ushort pixelLength, ushort bitDepth, IntPtr buffer, int bufferOffset)
        {
            CheckDeviceDriverPointer();
            // The offset is added in bytes. With bufferOffset 2048 the row is written starting
            // 2048 bytes past buffer. Nothing here checks that the buffer can hold pixelLength
            // pixels at bitDepth from that point.
            Module1.CamReadRow(_vinput, frame, x, y, pixelLength, bitDepth, (byte*)buffer.ToPointer() + bufferOffset);
        }

        #endregion

        #region Snap and sequence

        public int Snap(int frame)
        {
            CheckDeviceDriverPointer();
            return Module1.CamSnap(_vinput, frame);
        }

        public bool AsyncSnapStart(int frame)
        {
            CheckDeviceDriverPointer();
            return Module1.CamAsyncSnapStart(_vinput, frame);
        }

        public SnapStatus AsyncSnapStatus(int frame)
        {
            CheckDeviceDriverPointer();
            // As with the channel type, the driver's status is cast to SnapStatus without a range
            // check.
            return (SnapStatus)Module1.CamAsyncSnapStatus(_vinput, frame);
        }

        public bool AsyncSnapHalt()
        {
            CheckDeviceDriverPointer();
            return Module1.CamAsyncSnapHalt(_vinput);
        }

        public bool SetupSequence(int count)
        {
            CheckDeviceDriverPointer();
            return Module1.CamSetupSequence(_vinput, count);
        }

        public bool StartSequence()
        {
            CheckDeviceDriverPointer();
            return Module1.CamStartSequence(_vinput);
        }

        /// <summary>Gets whether the sequence is running, and the count of frames acquired so far.</summary>
        public bool SequenceStatus(ref int numberOfFramesAcquired)
        {
            CheckDeviceDriverPointer();
            int count = numberOfFramesAcquired;
            // The frame count goes in and out through the pointer, while the return value is only
            // the running flag.
            bool running = Module1.CamSequenceStatus(_vinput, &count);
            numberOfFramesAcquired = count;
            return running;
        }

        public bool HaltSequence()
        {
            CheckDeviceDriverPointer();
            return Module1.CamHaltSequence(_vinput);
        }

        public bool EndSequence()
        {
            CheckDeviceDriverPointer();
            return Module1.CamEndSequence(_vinput);
        }

        #endregion

        #region Region of interest

        public void GetRoi(bool live, ref short x, ref short y, ref ushort width, ref ushort height)
        {
            CheckDeviceDriverPointer();
            short left = x;
            short top = y;
            ushort w = width;
            ushort h = height;
            // The same copy-in and copy-out as in GetFrameTime applies to all four values, and
            // live is passed to the driver unchanged.
            Module1.CamGetRoi(_vinput, live, &left, &top, &w, &h);
            x = left;
            y = top;
            width = w;
            height = h;
        }

        public void SetRoi(bool live, short x, short y, ushort width, ushort height)
        {
            CheckDeviceDriverPointer();
            Module1.CamSetRoi(_vinput, live, x, y, width, height);
        }

        public bool GetRoiState()
        {
            CheckDeviceDriverPointer();
            return Module1.CamGetRoiState(_vinput);
        }

        public void EnableRoi(bool enable)
        {
            CheckDeviceDriverPointer();
            Module1.CamEnableRoi(_vinput, enable);
        }

        #endregion

        #region Parameters

        public ParameterAvailability CamParameterAvailable(CameraParameter parameter)
        {
            CheckDeviceDriverPointer();
            return (ParameterAvailability)Module1.CamParameterAvailable(_vinput, (int)parameter);
        }

        public ParameterType CamParameterType(CameraParameter parameter)
        {
            CheckDeviceDriverPointer();
            return (ParameterType)Module1.CamParameterType(_vinput, (int)parameter);
        }

        public void CamGetParameterRange(CameraParameter parameter, ref double minValue, ref double maxValue, ref CameraParameterRange range)
        {
            CheckDeviceDriverPointer();
            double min = minValue;
            double max = maxValue;
            // The range kind travels as an int because the native call writes an int. It is cast
            // back to CameraParameterRange afterwards, with no check against the defined members.
            int kind = (int)range;
            Module1.CamGetParameterRange(_vinput, (int)parameter, &min, &max, &kind);
            minValue = min;
            maxValue = max;
            range = (CameraParameterRange)kind;
        }

        public double CamGetParameter(CameraParameter parameter)
        {
            CheckDeviceDriverPointer();
            return Module1.CamGetParameter(_vinput, (int)parameter);
        }

        public void CamSetParameter(CameraParameter parameter, double value)
        {
            CheckDeviceDriverPointer();
            Module1.CamSetParameter(_vinput, (int)parameter, value);
        }

        public string CamGetStringParameter(CameraParameter parameter)
        {
            CheckDeviceDriverPointer();
            return Module1.TakeBSTR(Module1.CamGetStringParameter(_vinput, (int)parameter));
        }

        public void CamSetStringParameter(CameraParameter parameter, string value)
        {
            CheckDeviceDriverPointer();
            // The wrapper is disposed as soon as CamSetStringParameter returns, so the pointer
            // from GetBSTR is used only within that call.
            using (WrappedBSTR text = new WrappedBSTR(value))
            {
                Module1.CamSetStringParameter(_vinput, (int)parameter, text.GetBSTR());
            }
        }

        public void* CamGetParameterPtr(CameraParameter parameter)
        {
            CheckDeviceDriverPointer();
            // The driver's pointer is returned as it is; this method neither copies nor releases
            // what it points to.
            return Module1.CamGetParameterPtr(_vinput, (int)parameter);
        }

        /// <summary>
        /// Gets the value the driver would take for newValue, given the current oldValue.
        /// </summary>
        public double CamValidateParameter(CameraParameter parameter, double oldValue, double newValue)
        {
            CheckDeviceDriverPointer();
            // Only the driver's answer is returned; nothing here stores it or sets the parameter.
            return Module1.CamValidateParameter(_vinput, (int)parameter, oldValue, newValue);
        }

        public int CamGetParameterValueCount(CameraParameter parameter)
        {
            CheckDeviceDriverPointer();
            return Module1.CamGetParameterValueCount(_vinput, (int)parameter);
        }

        /// <summary>Gets the text of an enumerated parameter's value (counted from 1).</summary>
        public string CamGetParameterText(CameraParameter parameter, int value)
        {
            CheckDeviceDriverPointer();
            // The value number is not checked against CamGetParameterValueCount before it is
            // passed to the driver.
            return Module1.TakeBSTR(Module1.CamGetParameterText(_vinput, (int)parameter, value));
        }

        #endregion
    }
}
