using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

using BelleRo.Globals;
using BelleRo.DeviceWrapper;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Hardware
{
	/// <summary>
	/// Abstracts a BelleRo binary device.
	/// </summary>
	internal class BinaryDevice : PeripheralDeviceBase
	{
		private SyledorCmpBinaryClass _wrapper;
		private bool _position;
		private bool _undefinedPosition = true;

		/// <summary>
		/// Constructs a new BinaryDevice object corresponding to a BelleRo binary device.
		/// </summary>
		/// <param name="context">The thread synchronization context.</param>
		/// <param name="dmsSession">The DeviceBelleRoSession that created this DeviceWrapper.</param>
		/// <param name="name">Name of the device.</param>
		/// <param name="componentID">The Universal Instrument Component (SYLEDOR) ID.</param>
		internal BinaryDevice(SynchronizationContext context, DmsSession dmsSession, string name, int componentID)
			: base(context, dmsSession, name, componentID, DeviceCategory.Binary)
		{
		}

		protected override ICmpClassInterface Wrapper
		{
			get { return _wrapper; }
		}

		protected override void SetWrapper(SyledorComponentClass device)
		{
			// A null device leaves _wrapper null.
			_wrapper = device != null ? device.ToBinary() : null;
		}

		protected override void CreateParameters()
		{
			// Put parameter creation in a scope so that parameter declarations do not
			//  clash with field declarations.
			{
				// Defaults used if either label read fails; the exception is reported but not
				// rethrown, so parameters are still created.
				string trueLabel = "1";
				string falseLabel = "0";

				try
				{
					_context.Send((_ => trueLabel = _wrapper.GetValueLabel(true)), this);
					_context.Send((_ => falseLabel = _wrapper.GetValueLabel(false)), this);
				}
				catch (System.Runtime.InteropServices.ExternalException ex)
				{
					ExceptionReporter.Reporter.HandleException(ex);
				}
				catch (DeviceWrapperFailureException ex)
				{
					ExceptionReporter.Reporter.HandleException(ex);
				}

				Parameters = new DeviceParameterSuite(Name, UniqueID, new IDeviceParameter[]
				{
					new PeripheralDeviceEnumParameter("position", "Position",
						"The device position", DeviceParameterPollingMode.ForcePoll, new Collection<string>() { falseLabel, trueLabel},
						_SetPosition, _GetPosition),
				});
			}

			Parameters.Add(new PeripheralDeviceParameter<bool>("PollingAllowed",
				"Is Polling Allowed",
				"Is polling allowed by acquisition state or has it been disabled",
				SetPollingAllowed,
				GetPollingAllowed));
		}

		// parameter logic for this device is more complicated because the enum parameter uses int instead of a bool
		//  as BelleRo offers more than 2 states.
		private static bool _ConvertIntToBool(int value)
		{
			// Any nonzero enum index maps to true, so an index such as 2 sets the device the same
			// as 1.
			return (value != 0);
		}

		private static int _ConvertBoolToInt(bool value)
		{
			return value ? 1 : 0;
		}

		private void _SetPosition(DeviceParameterId unusedId, int position)
		{
			CheckDeviceExists();

			try
			{
				// Send blocks until the wrapper call finishes on the device thread, so an
				// exception it raises reaches the catch below.
				_context.Send((obj) => ((BinaryDevice)obj)._wrapper.SetValue(_ConvertIntToBool(position), 3), this);
				// Cleared only after SetValue returns without throwing, so a failed set leaves
				// reads returning the default.
				_undefinedPosition = false;
			}
			catch (System.Runtime.InteropServices.ExternalException ex)
			{
				ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.HardwareError);
				throw new PeripheralDeviceException("Failed to set the value for the BinaryDevice", Name, ex);
			}
		}

		private int _GetPosition(DeviceParameterId unusedId)
		{
			CheckDeviceExists();

			// to stop an attempt to read the value before it has ever been set (this would raise an exception)
			if (_undefinedPosition)
				return _ConvertBoolToInt(true);
			
			try
			{
				// _GetValue writes _position on the context thread; Send returns only after that,
				// so the read below sees the new value.
				_context.Send(_GetValue, this);
			}
			catch (System.Runtime.InteropServices.ExternalException ex)
			{
				ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.HardwareError);
				throw new PeripheralDeviceException("Failed to get the value for the BinaryDevice", Name, ex);
			}
			return _ConvertBoolToInt(_position);
		}

		private void _GetValue(object obj)
		{
			_position = ((BinaryDevice)obj)._wrapper.GetValue();
		}
	}
}
