/*
 * Turns camera queries into remote instrument commands sent over an ICmdConnector and waited on
 * until done. Each method sends a fresh command and parses its text reply after removing the "+ "
 * marker. Plate presence, plate height and barcode are parsed from that reply. The two can-read
 * flags are read by looking for "true" in the reply, and set by choosing between a TRUE and a
 * FALSE command. Instances can only be built through Generate, and the last parsed values are kept
 * in fields.
 */
using System;
using System.Globalization;
using System.Threading;
using Nordanix.ResourceReader;
using Apex.Device.Communication;
using Apex.Remoting;
namespace Apex.Device.Camera
{
	class AdvancedRemoteCameraOptions : IAdvancedCameraController
	{
		private readonly ICmdConnector mCmdConnector;
		private double mPlateHeight;
		private string mBarcode;
		private bool mIsInserted;
		/// <summary>
		/// The constructor is private, so this is the only way to build one, and it rejects a null
		/// connector before any command could be sent.
		/// </summary>
		public static IAdvancedCameraController Generate(ICmdConnector commandConnector)
		{
			if (commandConnector == null)
				throw new ArgumentNullException("commandConnector");
			return new AdvancedRemoteCameraOptions(commandConnector);

		}

		private AdvancedRemoteCameraOptions(ICmdConnector commandConnector)
		{
			mCmdConnector = commandConnector;
		}

		public void StartCamera()
		{
			
		}

		public void StopCamera()
		{
			
		}
		public bool IsPlateInserted()
		{
			string response = mCmdConnector.Send(new InstrCmd("REMOTE_ISPLATEINSERTED", 1, 25), true);
			// A reply such as "+ True" becomes "True" and parses to true; any reply that fails to
			// parse leaves the field false.
			Boolean.TryParse(response.Replace("+ ", ""), out mIsInserted);
			return mIsInserted;
		}

		public void ReadAll()
		{
			mCmdConnector.Send(new InstrCmd("REMOTE_READALL", 1, 25), true);
		}

		public double PlateHeight()
		{
			string response =
				mCmdConnector.Send(new InstrCmd("REMOTE_GETPLATEHEIGHT", 1, 25),true);
			// Only a decimal point is allowed and the invariant culture is used, so "+ 12.346"
			// parses to 12.346, while a sign, a thousands separator or a comma decimal fails and
			// yields 0.
			double.TryParse(response.Replace("+ ", ""), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out mPlateHeight);
			// Values above the maximum are returned as the maximum itself; any other value is
			// rounded to two decimals, so 12.346 becomes 12.35.
			mPlateHeight = mPlateHeight > FluoroGimli.MaximalPlateHeight ? FluoroGimli.MaximalPlateHeight : Math.Round(mPlateHeight, 2);
			return mPlateHeight;
		}


		public string Barcode()
		{
			mBarcode = mCmdConnector.Send(new InstrCmd("REMOTE_GETBARCODE", 1, 25), true);
			// The field keeps the raw reply with its marker, and only the returned copy is
			// stripped.
			return mBarcode.Replace("+ ", "");
		}

		public bool CanReadBarcode
		{
			get
			{
				// REMOTE_CANREADBARCODE => [State] + REMOTE_CANREADBARCODE\State\n
				return mCmdConnector.Send(new InstrCmd("REMOTE_CANREADBARCODE", 1, 15), true).ToLowerInvariant().Contains("true");
			}
			set
			{
				
				mCmdConnector.Send(new InstrCmd(value?"REMOTE_SETCANREADBARCODETRUE":"REMOTE_SETCANREADBARCODEFALSE", 1, 15), true).ToLowerInvariant().Contains("true");
			}
		}

		public bool CanReadPlateHeight
		{
			get
			{
				// The reply is lower-cased before the check, so "True" and "TRUE" both count.
				return mCmdConnector.Send(new InstrCmd("REMOTE_CANREADPLATEHEIGHT", 1, 15), true).ToLowerInvariant().Contains("true");
			}
			set
			{
				mCmdConnector.Send(new InstrCmd(value ? "REMOTE_SETCANREADPLATEHEIGHTTRUE" : "REMOTE_SETCANREADPLATEHEIGHTFALSE", 1, 15), true).ToLowerInvariant().Contains("true");
			}
		}


		public ManualResetEventSlim CameraLedIsOff { get; }
	}
}
