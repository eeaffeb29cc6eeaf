/*
 * Declares the contract for a camera device: option queries, frame and channel geometry, typed
 * parameter access, single and asynchronous snaps, row-wise pixel reads, a region of interest,
 * multi-frame sequences and live mode. Frames are addressed by integer index in the asynchronous
 * snap members, the frame queries and ReadRow.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.DeviceWrapper;
using BelleRo.Utilities;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Hardware
{
	public interface ICameraDevice 
	{
		bool IsOptionAvailable(VInputOption theOption);
		int ExecuteOption(VInputOption theOption, int arg1, int arg2, int arg3, int arg4);

        bool IsInLiveMode { get; }

		string CameraName { get; }

		bool IsFrameAvailable(int frame);

		int MaxPixelWidth { get; }
		int MaxPixelHeight { get; }

		int PixelWidth { get; }
		int PixelHeight { get; }
		int BitDepth { get; }

		int GetFrameSeed(int frame);
		DateTime GetFrameTime(int frame);

		int ChannelCount { get; }
		int Channel { get; }
		ChannelType GetChannelType(int channel);
		string GetChannelName(int channel);

		
		ParameterType GetParameterType(CameraParameter parameter);
		ParameterAvailability GetParameterAvailability(CameraParameter parameter);
        /// <summary>
        /// The range comes back through three out values. The SuppressMessage attributes here and
        /// on the GetParameter overloads only silence the out-parameter design rule for the listed
        /// argument positions.
        /// </summary>
        [SuppressMessage("Microsoft.Design","CA1021:AvoidOutParameters", MessageId="1#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
		void GetParameterRange(CameraParameter parameter, out double minValue, out double maxValue, out CameraParameterRange range);
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
		void GetParameter(CameraParameter parameter, out double value);
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
		void GetParameter(CameraParameter parameter, out string value);
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
		void GetParameter(CameraParameter parameter, out IntPtr value);
		void SetParameter(CameraParameter parameter, double value);
		void SetParameter(CameraParameter parameter, string value);
		void SetParameter(CameraParameter parameter, IntPtr value);
		double ValidateParameter(CameraParameter parameter, double oldValue, double newValue);
		int GetEnumParameterValueCount(CameraParameter parameter);
		string GetEnumParameterText(CameraParameter parameter, int value);

		/// <summary>
		/// Snap returns an int. StartAsyncSnap, GetAsyncSnapStatus and HaltAsyncSnap form a
		/// separate asynchronous path addressed by frame.
		/// </summary>
		int Snap();
		bool StartAsyncSnap(int frame);
        SnapStatus GetAsyncSnapStatus(int frame);
		bool HaltAsyncSnap();

		void ReadRow(int frame, int xPosition, int yPosition, int pixelLength, int bitDepth, IntPtr buffer, int bufferOffset);
        Rectangle Roi { get; set; }

		bool IsRoiEnabled { get; set; }

		/// <summary>
		/// The sequence members are declared as setup, start, status, halt and end, and the frame
		/// count is given only at setup.
		/// </summary>
		bool SetupSequence(int count);
		bool StartSequence();
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#")]
		bool SequenceStatus(ref int numberOfFramesAcquired);
		bool HaltSequence();
		bool EndSequence();

		void StartLive();
		void StopLive();
	}
}
