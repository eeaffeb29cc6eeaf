using System;
using System.Xml;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;
using System.Xml.Linq;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Acquisition
{
	/// <summary>
	/// A generic holder to pass settings from MetaVue's acquisition core (that lives in BelleRo.Globals)
	/// to the acquisition client levels (that lives in other DLLS, and may or may not be the same as the core)
	/// without breaking DLL dependency rules.
	/// </summary>
	/// <typeparam name="T">Type of value that this holder stores. T must implement IComparable</typeparam>
	public class ClientParameterHolder<T> : ValueParameter<T> where T : IComparable
	{
		/// <summary>
		/// Constructor for the ClientParameterHolder
		/// </summary>
		/// <param name="container">Collection parameter that owns this parameter instance</param>
		/// <param name="id">Unique identifier for this parameter</param>
		/// <param name="displayName">Display name for this parameter</param>
		/// <param name="description">Description of this parameter</param>
		[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes",
			Justification = "FxCop complaints about this because it claims that the syntax is complicated for users of " +
			"this method. But we specifically want the user to specify the type explicitly, so we ignore this message.")]
		public static ClientParameterHolder<T> Create(ParameterSuite container, string id, string displayName, string description)
		{
			ClientParameterHolder<T> result = new ClientParameterHolder<T>(container, id, displayName, description);

			return result;
		}

		/// <summary>
		/// Constructor for the ClienParameterHolder
		/// </summary>
		/// <param name="container">Collection parameter that owns this parameter instance</param>
		/// <param name="id">Unique identifier for this parameter</param>
		/// <param name="displayName">Display name for this parameter</param>
		/// <param name="description">Description of this parameter</param>
		private ClientParameterHolder(ParameterSuite container, string id, string displayName, string description)
			: base(container, id, displayName, description, Facets.Available | Facets.Validity | Facets.Alert, default(T), null, null)
		{
			// Starts disconnected. The connected-state access parameter is a modifiable
			// dependency, so this holder reports itself as not modifiable until a connection sets
			// it modifiable.
			ClientParameter = null;
			ClientConnectedStateAccess = StateAccessParameter.Create(null, "ClientConnectedStateAccess", Facets.None);
			base.AddModifiableDependencyOn(ClientConnectedStateAccess);
		}

		public event EventHandler<ClientParameterConnectionChangedEventArgs> ClientParameterConnectionChanged;

		private void _RaiseClientParameterConnectionChangedEvent(ClientParameterConnectionChangedEventArgs args)
		{
			EventHandler<ClientParameterConnectionChangedEventArgs> handler = ClientParameterConnectionChanged;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		/// <summary>
		/// Uses the camera collection only when deviceName is the active camera name. Any other
		/// name is looked up as a device collection.
		/// </summary>
		private static CollectionParameter<AcquisitionClientParameter> _GetParameterCollection(string deviceName)
		{
			CollectionParameter<AcquisitionClientParameter> parameterCollection;

			// Assuming that there is only one camera at a time.
			if (AcquisitionManager.Manager.ActiveCameraName != deviceName)
			{
				parameterCollection = AcquisitionManager.Manager.GetDeviceParameterCollection(deviceName);
			}
			else
			{
				parameterCollection = AcquisitionManager.Manager.GetCameraParameterCollection();
			}

			return parameterCollection;
		}

		public bool IsClientParameterAvailable(string deviceName, string clientParameterName)
		{
			if (String.IsNullOrEmpty(deviceName))
			{
				throw new ArgumentNullException("deviceName");
			}

			if (String.IsNullOrEmpty(clientParameterName))
			{
				throw new ArgumentNullException("clientParameterName");
			}

			// Throws ArgumentNullException for a null or empty name. An unknown parameter name
			// returns false rather than throwing.
			CollectionParameter<AcquisitionClientParameter> parameterCollection = _GetParameterCollection(deviceName);
			return parameterCollection.ContainsId(clientParameterName);
		}

		public void ConnectToClientParameter(string deviceName, string clientParameterName)
		{
			if (String.IsNullOrEmpty(deviceName))
			{
				throw new ArgumentNullException("deviceName");
			}

			if (String.IsNullOrEmpty(clientParameterName))
			{
				throw new ArgumentNullException("clientParameterName");
			}

			// Dependencies on any earlier client parameter are removed before the new lookup. That
			// way a failed connect never leaves the holder subscribed to the old parameter.
			String previousDeviceName = DeviceName;
			if (ClientParameter != null)
			{
				base.RemoveModifiableDependencyOn(ClientParameter);
				base.RemoveDependencyOn(ClientParameter);
			}
			DeviceName = deviceName;
			_parameterName = clientParameterName;
			try
			{
				CollectionParameter<AcquisitionClientParameter> parameterCollection = _GetParameterCollection(DeviceName);

				if (parameterCollection.ContainsId(_parameterName))
				{
					// Subscribes both to change notifications and to modifiability. The connected
					// state is set modifiable only after both are in place.
					ClientParameter = parameterCollection[_parameterName];
					base.AddDependencyOn(ClientParameter, _HandleClientParameterChanged);
					base.AddModifiableDependencyOn(ClientParameter);
					ClientConnectedStateAccess.SetIsModifiable(true);
					_RaiseClientParameterConnectionChangedEvent(new ClientParameterConnectionChangedEventArgs(true, previousDeviceName, DeviceName));
				}
				else
				{
					// The cleanup here clears ClientParameter before the throw. The catch below
					// runs cleanup again, which then only resets the access state and the names.
					_CleanupOnFailure(previousDeviceName);
					throw new AcquisitionFailureException("Client parameter does not exist for the device");
				}
			}
			catch (AcquisitionFailureException agfe)
			{
				_CleanupOnFailure(previousDeviceName);

				ExceptionReporter.Reporter.HandleException(agfe, BelleRo.Utilities.BaseTypes.ExceptionStatus.Error);

				throw new AcquisitionFailureException("Cannot connect to the client parameter for the device", agfe);
			}
			catch (System.IO.FileFormatException ffe)
			{
				_CleanupOnFailure(previousDeviceName);

				ExceptionReporter.Reporter.HandleException(ffe, BelleRo.Utilities.BaseTypes.ExceptionStatus.Error);

				throw new AcquisitionFailureException("The device does not exist", ffe);
			}

			// Notify the client VM of parameter availability and validity changes
			AppContext.BeginInvoke(_DeferredNotifications);
		}

		private void _CleanupOnFailure(string previousDeviceName)
		{
			// The disconnect event is raised only if a parameter was attached. Its new device name
			// is still the one just tried, because DeviceName is cleared afterwards.
			ClientConnectedStateAccess.SetIsModifiable(false);
			if (ClientParameter != null)
			{
				base.RemoveModifiableDependencyOn(ClientParameter);
				base.RemoveDependencyOn(ClientParameter);
				ClientParameter = null;
				_RaiseClientParameterConnectionChangedEvent(new ClientParameterConnectionChangedEventArgs(false, previousDeviceName, DeviceName));
			}
			DeviceName = null;
			_parameterName = null;
		}

		private void _DeferredNotifications()
		{
			RaisePropertyChanged(Facets.Value);
			RaisePropertyChanged(Facets.Available);
			RaisePropertyChanged(Facets.Validity);
			RaisePropertyChanged(Facets.Alert);
		}

		public void DisconnectClientParameter()
		{
			// The names are cleared before the event is raised, so the event reports a null
			// NewDeviceName.
			String previousDeviceName = DeviceName;
			DeviceName = null;
			_parameterName = null;

			if (ClientParameter != null)
			{
				ClientConnectedStateAccess.SetIsModifiable(false);
				base.RemoveModifiableDependencyOn(ClientParameter);
				base.RemoveDependencyOn(ClientParameter);
				_RaiseClientParameterConnectionChangedEvent(new ClientParameterConnectionChangedEventArgs(false, previousDeviceName, DeviceName));
			}
			ClientParameter = null;

			// Notify the client VM of parameter availability and validity changes
			AppContext.BeginInvoke(_DeferredNotifications);
		}

		public String DeviceName { get; private set; }

		public AcquisitionClientParameter ClientParameter { get; private set; }

		internal StateAccessParameter ClientConnectedStateAccess { get; private set; }

		public bool IsConnected
		{
			get
			{
				return (null != ClientParameter);
			}
		}

		/// <summary>
		/// The name is kept only for the connection in progress. It is null whenever no parameter
		/// is connected.
		/// </summary>
		private String _parameterName;

		#region Persistence
		/// <summary>
		/// This holder is never persisted; values always come from the live client parameter. Every
		/// persistence entry point throws NotSupportedException.
		/// </summary>
		public override void ToXml(XmlWriter xmlWriter)
		{
			throw new NotSupportedException("ClientParameterHolder does not implement persistence, it expects to retrieve values at run time");
		}

		public override void FromXml(XElement xmlElement)
		{
			throw new NotSupportedException("ClientParameterHolder does not implement persistence, it expects to retrieve values at run time");
		}

		public override void FromXml(XElement xmlElement, String newID)
		{
			throw new NotSupportedException("ClientParameterHolder does not implement persistence, it expects to retrieve values at run time");
		}

		public override void CopyValuesFrom(IParameterBase sourceItem)
		{
			throw new NotSupportedException("ClientParameterHolder does not implement persistence, it expects to retrieve values at run time");
		}
		#endregion

		#region Generic Parameter

		/// <summary>
		/// Get/set the current value of this parameter
		/// </summary>
		/// <exception cref="AcquisitionFailureException">If value is invalid, or can't be set for some other reason</exception>
		public override object Value
		{
			get
			{
				// Returns null when disconnected, not default(T). Callers must handle null.
				if (IsConnected)
				{
					return ClientParameter.Value;
				}
				else
				{
					return null;
				}
			}
			set
			{
				if (!IsConnected)
				{
					throw new AcquisitionFailureException(DisplayName + ": No device is configured for this parameter");
				}
				// Modifiability depends on both the connected-state access and the client
				// parameter, because each is a modifiable dependency.
				if (!GetIsModifiable())
				{
					throw new AcquisitionFailureException(DisplayName + ": Parameter is not Modifiable");
				}
				ClientParameter.Value = value;
			}
		}

		public override bool GetIsAvailable()
		{
			return IsConnected && ClientParameter.GetIsAvailable();
		}

		public override bool GetIsVisible()
		{
			return IsConnected && ClientParameter.GetIsVisible();
		}

		public override bool GetIsPersistent()
		{
			return false; //do not write this parameter to xml settings files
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
		/// Does the current value conform to the current limits?
		/// </summary>
		/// <returns>True if the current value is within limits, false otherwise.</returns>
		public override bool IsValueWithinLimits()
		{
			// A disconnected holder counts as within limits, so it never reports a validity
			// failure.
			return (!IsConnected || (ClientParameter.IsValueWithinLimits()));
		}

		public override void ResetToDefault()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// If our value is limited, return a limiter.  Otherwise, return null;
		/// </summary>
		/// <returns>Limiter to apply, or null if none applies.</returns>
		public override IParameterLimit Limiter
		{
			get
			{
				if (!IsConnected)
				{
					return null;
				}
				return ClientParameter.Limiter;
			}
		}

		//We don't want to propagate the change of the underlying client parameter value so the immediate clients can take action appropriately
		private void _HandleClientParameterChanged(Facets facets)
		{
			if (facets == Facets.Value)
			{
				return;
			}

			RaisePropertyChanged(facets);
		}

		protected override void RaisePropertyChanged(Facets facet)
		{
			// Value is raised by property name so that bindings to the Value property refresh.
			if (facet == Facets.Value)
			{
				base.RaisePropertyChanged("Value");
			}
			else
			{
				base.RaisePropertyChanged(facet);
			}
		}

		#endregion Generic Parameter
	}

	public class ClientParameterConnectionChangedEventArgs : EventArgs
	{
		public ClientParameterConnectionChangedEventArgs(bool isConnected, String previousDeviceName, String newDeviceName)
		{
			IsClientParameterConnected = isConnected;
			PreviousDeviceName = previousDeviceName;
			NewDeviceName = newDeviceName;
		}

		public bool IsClientParameterConnected { get; private set; }
		public String PreviousDeviceName { get; private set; }
		public String NewDeviceName { get; private set; }
	}
}
