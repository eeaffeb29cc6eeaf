using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using System.Xml;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Acquisition
{
	/// <summary>
	/// Decides whether a queued action applies to a given plane from its time, Z and channel
	/// position.
	/// </summary>
	public class AcquisitionActionRunner
	{
		public int NumberOfTimeSteps { get; set; }

		internal bool IsActionAtTimeStep(PlaneLocation plane, TimeFrequency timeFrequency, int initialTimePoint, int timeFrequencyRate)
		{
			bool                     retVal = true;
			switch (timeFrequency)
			{
				case TimeFrequency.AllTimeSteps:
					break;
				case TimeFrequency.FirstTimeStep:
					if (plane.TimeStep != 0)
					{
						retVal = false;
					}
					break;
				case TimeFrequency.FirstAndLast:
					// The last step is NumberOfTimeSteps - 1; with NumberOfTimeSteps at 0 or 1,
					// only step 0 passes.
					if (plane.TimeStep != 0 && plane.TimeStep != NumberOfTimeSteps - 1)
					{
						retVal = false;
					}
					break;
				case TimeFrequency.Periodic:
					// With a rate of zero or less, Periodic fires only at initialTimePoint. With a
					// positive rate it fires at initialTimePoint and every rate steps after, never
					// before. Initial 2 and rate 3 give steps 2, 5, 8.
					if (!(plane.TimeStep == initialTimePoint && timeFrequencyRate <= 0) &&
					    !(plane.TimeStep >= initialTimePoint && timeFrequencyRate > 0 &&
					      (plane.TimeStep - initialTimePoint)%timeFrequencyRate == 0))
					{
						retVal = false;
					}
					break;
				case TimeFrequency.NoTimeSteps:
					retVal = false;
					break;
				default:
					throw new ArgumentOutOfRangeException("timeFrequency");
			}
			return retVal;
		}

		private static bool _IsActionAtZStep(PlaneLocation plane, ZFrequency zFrequency, int zStep)
		{
			bool                     retVal = true;
			switch (zFrequency)
			{
				case ZFrequency.TopPlane:
					// The top plane is any ZStep of zero or more; the bottom plane is any negative
					// ZStep.
					if (plane.ZStep < 0)
					{
						retVal = false;
					}
					break;
				case ZFrequency.BottomPlane:
					if(plane.ZStep >= 0)
					{
						retVal = false;
					}
					break;
				case ZFrequency.SpecificStep:
					if(plane.ZStep != zStep)
					{
						retVal = false;
					}
					break;
				case ZFrequency.NoZSteps:
					retVal = false;
					break;				
				case ZFrequency.AllZSteps:
					break;
				default:
					throw new ArgumentOutOfRangeException("zFrequency");
			}

			return retVal;
		}

		private static bool _IsActionAtChannelStep(PlaneLocation plane, ChannelFrequency channelFrequency, int channelStep)
		{
			bool retVal = true;
			switch (channelFrequency)
			{
				case ChannelFrequency.AllChannelSteps:
					break;
				case ChannelFrequency.SpecificStep:
					if(plane.ChannelStep != channelStep)
					{
						retVal = false;
					}
					break;
				default:
					throw new ArgumentOutOfRangeException("channelFrequency");
			}
			return retVal;
		}

		internal bool DoesActionOccurNow(PlaneLocation       plane,
		                                 TimeFrequency       timeFrequency, int  initialTimePoint, int timeFrequencyRate,
		                                 ZFrequency          zFrequency,    int  zStep,
		                                 ChannelFrequency    channelFrequency,  int channelStep)
		{
			// The filters run in time, Z, channel order and stop at the first false. An unknown Z
			// or channel frequency therefore throws only when the earlier checks pass.
			bool retVal = IsActionAtTimeStep(plane, timeFrequency, initialTimePoint, timeFrequencyRate);
			if (retVal)
			{
				retVal = _IsActionAtZStep(plane, zFrequency, zStep);
			}
			if (retVal)
			{
				retVal = _IsActionAtChannelStep(plane, channelFrequency, channelStep);
			}
			return retVal;
		}
	}	

	///This class is to be used by the clients that pushes simple actions to the queue manager,
	///It is also a parameter, hence it will be part of the UI module
	public class AcquisitionClientAction : ActionParameter
	{
		private readonly IDeviceParameter _deviceFunction;

		internal static AcquisitionClientAction Generate(
			int deviceID, string id, 
			string displayName, string description) 
		{
			IDeviceParameter deviceFunction = HardwareManager.LookupDeviceFunction(deviceID,id);
			// A missing device function yields null instead of an action; the constructor looks
			// the function up again.
			if (deviceFunction == null)
			{
				return null;
			}
			return new AcquisitionClientAction(deviceID, id, displayName, description);
		}
		
		public bool IsForInternalUseOnly { get; private set; }

		/// <summary>
		/// The base constructor needs the callback before the instance exists, so ActionCallback is
		/// static and gets the instance back from its argument.
		/// </summary>
		private AcquisitionClientAction(int deviceID, string id,
			string displayName, string description) :
				base(null, id, displayName, description, ActionCallback, 
				Facets.All)
		{
			_deviceFunction = HardwareManager.LookupDeviceFunction(deviceID, id);
			if (_deviceFunction != null)
			{
				IsForInternalUseOnly = _deviceFunction.IsForInternalUseOnly;
			}
		}

		public AcquisitionClientAction() :
			base(null, "Bad", string.Empty, string.Empty, ActionCallback, Facets.All)
		{
			// The base constructor has already run when this throws, so no usable instance is
			// produced.
			throw new NotSupportedException(
				"Empty constructor not supported in AcquisitionClientAction");
		}

		///Runs the action with itself as the argument, which is what ActionCallback expects.
		public void Execute()
		{
			Execute(this);
		}

		///Add the Action to the queue manager queue,
		///This method gets called after it has removed the first action
		private static void ActionCallback(object obj)
		{
			AcquisitionClientAction acquisitionClientAction = obj as AcquisitionClientAction;
			
			if ((acquisitionClientAction != null) &&
				(acquisitionClientAction._deviceFunction != null)
				)
			{
				DeviceQueueManager.PushExecuteFunction
					(acquisitionClientAction._deviceFunction);
			}
		}

		public override void Execute(object parameter)
		{
			// The argument is ignored, so the callback always receives this instance.
			base.Execute(this);
		}

		public override void CopyValuesFrom(IParameterBase sourceItem)
		{
		}

		public override void ToXml(XmlWriter xmlWriter)
		{
			throw new NotSupportedException
				("ToXml not supported in AcquisitionClientAction");
		}

		public override void FromXml(System.Xml.Linq.XElement xmlElement)
		{
			throw new NotSupportedException
				("FromXml not supported in AcquisitionClientAction");
		}

		public override void FromXml(System.Xml.Linq.XElement xmlElement, string newID)
		{
			throw new NotSupportedException
				("FromXml not supported in AcquisitionClientAction");			
		}

		public override bool GetIsModifiable()
		{
			return base.GetIsModifiable() && _deviceFunction.GetIsModifiable();
		}

		public override bool GetIsVisible()
		{
			return base.GetIsVisible() && _deviceFunction.GetIsVisible();
		}

		public override bool GetIsAvailable()
		{
			return base.GetIsAvailable() && _deviceFunction.GetIsAvailable();
		}		
		///Overrides to ensure that the facet changed occurs on the dispatcher thread			
		protected override void RaisePropertyChanged(Facets facet)
		{
			// The dispatched delegate calls the base implementation through a helper. Calling this
			// override from the delegate would dispatch again without end.
			Action action = () => _BaseRaisePropertyChanged(facet);					
			AppContext.BeginInvoke(action);
		}

		private void _BaseRaisePropertyChanged(Facets facet)
		{
			base.RaisePropertyChanged(facet);
		}
	}

	///This class is to be used by other clients as a parameter,
	///It is also a parameter, hence it will be part of the UI module.    
	///
	///Use case for parameters: 
	///
	///Case1: Client has to perform a push, get value or wait for queue idle 
	///synchronously because client action depends on this.
	///Client then will use Setvalue or relevant appropriate 
	///functionality to perform this.
	///
	///Case 2: Some other client sets the device setting
	///using the same parameters that was given to it using the GetDevices function.
	///Then, this client will use SetValueAsObject and this will result in the setvalue
	///function being called from the IValue interface in this class.
	///
	///Case3: Some other client updates the value of this parameter through a save-load mechanism
	///Then this client will use FromXml and this will result in the SetValueAsObject function
	///being called
	public class AcquisitionClientParameter : ValueParameter
	{
		private readonly IDeviceParameter              _deviceParameter;
		private readonly IDevice             _device;
		private object _value;
		private int _lastSetPositionQueueID;
		private readonly object _lastSetPositionQueueIDLock = new object();

		internal static AcquisitionClientParameter Generate(
			int deviceID, string id, 
			string displayName, string description) 
		{
			IDeviceParameter deviceParameter = HardwareManager.LookupDeviceParameter(deviceID, id);
			// Enum device parameters get the enum wrapper so names and indices are available;
			// everything else becomes a plain value parameter.
			if(deviceParameter == null)
			{
				return null;
			}
			IEnumParameter enumParameter = deviceParameter as IEnumParameter;
			if (enumParameter != null)
			{
				return new AcquisitionEnumParameter(deviceID, id, displayName, description);
			}
			return new AcquisitionValueParameter(deviceID, id, displayName, description);
		}

		public bool IsForInternalUseOnly { get; private set; }

		protected AcquisitionClientParameter(int deviceID, string id, string displayName, string description) :
			base(null, id, displayName, description, Facets.All)
		{
			_device = HardwareManager.LookupDevice(deviceID);
			_deviceParameter = HardwareManager.LookupDeviceParameter(deviceID, id);
			
			if(_deviceParameter != null)
			{
				// Starts from the device's current value so Value is meaningful before any set.
				_value = _deviceParameter.GetValueAsObject();
				IsForInternalUseOnly = _deviceParameter.IsForInternalUseOnly;
			}			
			// No position set is pending yet.
			_lastSetPositionQueueID = -1;
		}

		///The Empty constructor is needed for xml based create own parameters.
		///Currently this constructor is never used.
		///Throws a not supported exception.
		public AcquisitionClientParameter() :
			base(null, String.Empty, String.Empty, String.Empty)
		{
			throw new NotSupportedException("Empty constructor not supported in AcquisitionClientParameter");
		}

		public override void CopyValuesFrom(IParameterBase sourceItem)
		{
			throw new NotSupportedException();
		}


		public int DeviceId
		{
			get
			{
				return _device.UniqueID;
			}
		}

		///This ToXml is not supported since we do not want the client to use the Xml
		///to perform the IO
		public override void ToXml(XmlWriter xmlWriter)
		{
			throw new NotSupportedException
				("ToXml not supported in AcquisitionClientParameter");
		}

		///This FromXml is not supported since we do not want the client to use the Xml
		///to perform the IO
		public override void FromXml(System.Xml.Linq.XElement xmlElement)
		{
			throw new NotSupportedException
				("FromXml not supported in AcquisitionClientParameter");
		}

		///This FromXml is not supported since we do not want the client to use the Xml
		///to perform the IO
		public override void FromXml(System.Xml.Linq.XElement xmlElement, string newID)
		{
			throw new NotSupportedException
				("FromXml not supported in AcquisitionClientParameter");
		}		

		///This is to set the device parameter value.
		///The value gets associated with the parameter.
		///This will also present in other module if the same 
		///device is associated with it.
		///This value setting occurs in a thread-safe mechanism since 
		///this interacts with the device.
		///This method is used when the client needs a value 
		///pushed to the actual device, to get real-time action performed based 
		///on the current value in device.
		///
		///This also raises off the Value, DisplayText, IsModifiable, IsVisible, 
		///IsAvailable property changed events for the XAML to update this custom status.
		///An example scenario would be when the exposure time gets set, 
		///camera has to perform a potential change to its next frame exposure, 
		///meanwhile other parameter facets can also change when the Value has changed.
		public override object Value
		{
			get	{ return _value; }
			set
			{
				// Force the value to be of the type supported by the device
				try
				{
					// Enum values are always converted to int, since Index and GetValueAsString
					// cast Value to int.
					if (_deviceParameter is IEnumParameter)
					{
						value = Convert.ToInt32(value, CultureInfo.InvariantCulture);
					}
					else if (_deviceParameter is DeviceParameterBase<bool>)
					{
                        // For a null value, Convert yields false, 0, 0.0 or an empty string rather
                        // than throwing.
                        if (value == null || value.GetType() != typeof(bool))
						{
							value = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
						}
					}
					else if (_deviceParameter is DeviceParameterBase<int>)
					{
						if (value == null || value.GetType() != typeof(int))
						{
							value = Convert.ToInt32(value, CultureInfo.InvariantCulture);
						}
					}
					else if (_deviceParameter is DeviceParameterBase<double>)
					{
						if (value == null || value.GetType() != typeof(double))
						{
							value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						}
					}
					else if (_deviceParameter is DeviceParameterBase<string>)
					{
						if (value == null || value.GetType() != typeof(string))
						{
							value = Convert.ToString(value, CultureInfo.InvariantCulture);
						}
					}
					else if (_deviceParameter is DeviceParameterBase<DeviceIntPtr>)
					{
                        if (value == null)
                        {
                            value = IntPtr.Zero;
                        }
						else if (value.GetType() != typeof(IntPtr))
						{
							value = new IntPtr(Convert.ToInt64(value, CultureInfo.InvariantCulture));
						}
					}
					else if (!(_deviceParameter is DeviceParameterBase<Pixels8>))
					{
						throw new AcquisitionFailureException("Invalid device parameter type held by the client parameter");
					}
				}
				catch (InvalidCastException ice)
				{
					ExceptionReporter.Reporter.HandleException(ice, ExceptionStatus.Handled);
					throw new AcquisitionFailureException("Invalid type to set to client parameter");					
				}
				catch (FormatException fe)
				{
					ExceptionReporter.Reporter.HandleException(fe, ExceptionStatus.Handled);
					throw new AcquisitionFailureException("Invalid type to set to client parameter");
				}
				
				///If we are using a parameter for setPosition we must be
				///cognizent of the fact that there is no return value.
				///In that case we will keep this parameter stuck with the
				///most recently set position value.  We must use the queue
				///to help us figure that out.
				///
				///The core of the issue is that if we set a position and subsequent to that setting
				///request something else is set in this parameter that result in the position
				///parameter no longer being displayed, we need a way to reconsider what is displayed.
				///our approach is to track the queue record ID of the action.
				if(_deviceParameter.Name == "position")
				{
					// The lock is held across the push so that _SetPositionQueueIdAction, which
					// takes the same lock, cannot compare against the queue ID until the new one
					// is stored.
					lock (_lastSetPositionQueueIDLock)
					{
						_value = value;
						///Prepare to show updated values once setting is completed
						_lastSetPositionQueueID =
							DeviceQueueManager.PushSetPosition(_device, value, true,
							      _SetPositionQueueIdAction);
					}
				}
				else
				{				
					_value = value;
					DeviceQueueManager.PushSetParameter<object>(_deviceParameter, value);
				}
				// Runs for both branches after _value is updated, so listeners read the new value.
				_InternalSetHelper(Facets.Value);
			}
		}

        public object SynchronousGetValue(int waitForQueueIdleTimeoutInMS)
        {
            // Queued ahead of the read so the value reflects peripheral operations already pushed.
            DeviceQueueManager.PushWaitForAllPeripheralOperations();

            // A fresh object stands as the result. If the queue goes idle without the callback
            // running, this object is what gets stored and returned.
            object valueFromDevice = new object();

            Action<object> exposureAction = delegate(object value) { valueFromDevice = value; };
            DeviceQueueManager.PushGetParameter<object>(_deviceParameter, exposureAction);

            // On timeout, _value is left unchanged.
            if (!DeviceQueueManager.WaitForQueueIdle(waitForQueueIdleTimeoutInMS))
            {
                throw new AcquisitionFailureException("Reading device parameter timed out");
            }

            _value = valueFromDevice;
            return valueFromDevice;
        }
		public override object GetValueAsObject()
		{
			throw new NotSupportedException();
		}

		public override void SetValueAsObject(object newValue)
		{
			throw new NotSupportedException();			
		}

		/// <summary>
		/// No limits are checked at this level, and Limiter is null.
		/// </summary>
		public override bool IsValueWithinLimits()
		{
			return true;
		}

		public override void ResetToDefault()
		{
			throw new NotSupportedException();
		}

		public override IParameterLimit Limiter
		{
			get
			{
				return null;
			}
		}

		public override bool GetIsModifiable()
		{
			return base.GetIsModifiable() && _deviceParameter.GetIsModifiable();
		}

		public override bool GetIsVisible()
		{
			return base.GetIsVisible() && _deviceParameter.GetIsVisible();
		}

		public override bool GetIsAvailable()
		{
			return base.GetIsAvailable() && _deviceParameter.GetIsAvailable();
		}

		private void _InternalSetHelper(Facets facet)
		{
			// gets applied first on the dispatcher thread
			try
			{
				// UpdateWeakTies and the property change are queued in this order on the
				// dispatcher. RaisePropertyChanged queues once more, so the event reaches
				// listeners after the weak ties are updated.
				Action action = delegate { base.UpdateWeakTies(facet); };
				AppContext.BeginInvoke(action);
			}
			catch (TransactionFailedException tfe)
			{
				ExceptionReporter.Reporter.HandleException(tfe, ExceptionStatus.Warning);
			}
			// followed by this change via the entry point raise property changed
			// the queue event thread will wait for the dispatcher thread while we also
			// to ensure the state of the parameter is in place before raising the event
			// gets applied later on the dispatcher thread
			Action raiseEvents = delegate { RaisePropertyChanged(facet); };
			AppContext.BeginInvoke(raiseEvents);
		}		
				
		///Overrides to ensure that the facet changed occurs on the dispatcher thread
		protected override void RaisePropertyChanged(Facets facet)
		{
			if (facet == Facets.Value)
			{
				// The Value facet is raised by the property name "Value" rather than through the
				// facet overload.
				Action action = delegate { base.RaisePropertyChanged("Value"); };
				AppContext.BeginInvoke(action);
			}
			else
			{
				Action action = () => _BaseRaisePropertyChanged(facet);					
				AppContext.BeginInvoke(action);
			}
		}
		
		private void _BaseRaisePropertyChanged(Facets facet)
		{
			base.RaisePropertyChanged(facet);
		}

		///Forcing the raisePropertychanged to happen even if noting got 
		///modified.
		///Good to call when using this parameter in a custom experiment,
		///when the parameter is displayed in the Device creation dialog.
		///It forces the component that is showing this parameter to update its value.
		internal void ForceRaisePropertyChanged(Facets facet)
		{
			if (facet == Facets.Value)
			{
				lock(_lastSetPositionQueueIDLock)
				{
					// -1 means no position set is pending. While one is pending, the stored value
					// is the requested position, and a device read that may still hold the old
					// position does not overwrite it.
					if(-1 == _lastSetPositionQueueID)
					{
						_value = _deviceParameter.GetValueAsObject();
						_InternalSetHelper(Facets.Value);
					}
				}
			}
			else
			{
				RaisePropertyChanged(facet);
			}
		}

		private void _SetPositionQueueIdAction(int setActionID)
		{
			lock(_lastSetPositionQueueIDLock)
			{
				// Only the latest position request clears the marker; when an older request
				// completes, a newer pending ID stays in place.
				if(setActionID == _lastSetPositionQueueID)
				{
					_lastSetPositionQueueID = -1;
				}
			}
		}
	}

	///This class is to be used by other clients as a parameter,
	///It is also a parameter, hence it will be part of the UI module.    
	public class AcquisitionEnumParameter : AcquisitionClientParameter, IEnumParameter
	{
		private List<string> _enumValues;
		
		///This constructor is available only within the assembly.
		///This is not a public constructor, since the client should have no 
		///way of unwrapping the _deviceParameter object from enumParameter.
		internal AcquisitionEnumParameter(int deviceID, string id, string displayName, string description) :
			base(deviceID, id, displayName, description)
		{
			UpdateEnumNames();
		}

		public int Count
		{
			get
			{
				return _enumValues.Count;
			}
		}

		public string this[int position]
		{
			get
			{
				return _enumValues[position];
			}
		}

		public int this[string lookupName]
		{
			get
			{
				// Gives -1 for an unknown name. SetValue checks membership first, so -1 is never
				// assigned.
				return _enumValues.FindIndex(delegate(string str) { return lookupName == str; });
			}
		}

		public IList<string> EnumNames
		{
			get
			{
				// Returns a copy, so callers cannot change the held names.
				return new List<string>(_enumValues);
			}
		}

		public IList<string> EnumDisplayNames
		{
			get
			{
				return EnumNames;
			}
		}

		public int Index
		{
			get
			{
				// Returns -1 when the current value's name is not in the list.
				return _enumValues.IndexOf(GetValueAsString());
			}
			set
			{
				// Out-of-range indices are ignored without error.
				if (value >= 0 && value < Count)
				{
					SetValue(_enumValues[value]);
				}
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public string GetValueAsString()
		{
			return _enumValues[(int)Value];
		}

		public void SetValue(string value)
		{
			if (!_enumValues.Contains(value))
			{
				throw new ArgumentOutOfRangeException("value", "The supplied string is not part of this enumeration.");
			}
			Value = this[value];
		}

		///Response to being notified that the enum values may have changed
		/// because the acquisition service must load is up with spec file
		/// before this parameter is configured with the spec's description, etc.
		/// So this method is a hook up for that and wakes up the UI.
		public void UpdateEnumNames()
		{
			IDeviceParameter deviceParameter = HardwareManager.LookupDeviceParameter(DeviceId,ID);
			// If the parameter is missing or not an enum, the held names stay as they were.
			if (deviceParameter != null)
			{
				IEnumParameter enumParameter = deviceParameter as IEnumParameter;
				if(enumParameter != null)
				{
					_enumValues = new List<string>(enumParameter.EnumNames);
					// An empty list is rejected, since GetValueAsString indexes it with the
					// current value.
					if (_enumValues.Count == 0)
					{
						throw new ArgumentException("The enumValues must have at least one element");
					}
				}
			}
			// Raised on the dispatcher so bound views re-read the names.
			Action action = delegate { RaisePropertyChanged("EnumDisplayNames"); };
			AppContext.BeginInvoke(action);
		}
	}
}
