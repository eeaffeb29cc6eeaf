using System;
using System.Linq;
using System.Xml.Linq;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using System.Windows.Input;

namespace BelleRo.NX.Logic
{
	/// <summary>Contains the settings for the keypad.</summary>
	[Scriptable]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class KeypadConfiguration : ParameterSuite
	{
		#region Fields
		private const string _AvailableKeyboardDevicesId = "AvailableKeyboardDevices";
		private const string _AvailableMouseDevicesId = "AvailableMouseDevices";
		private const string _BlockKeypadEventsId = "BlockKeypadEvents";
		private const string _IsInEditModeId = "IsInEditMode";
		private const string _IsSelectedKeyboardInputDeviceAvailableId = "IsSelectedKeyboardInputDeviceAvailable";
		private const string _IsSelectedMouseInputDeviceAvailableId = "IsSelectedMouseInputDeviceAvailable";
		private const string _KeypadConfigurationId = "KeypadConfiguration";
		private const string _SelectedKeyboardDeviceNameId = "SelectedKeyboardDeviceName";
		private const string _SelectedMouseDeviceNameId = "SelectedMouseDeviceName";

		/// <summary>
		/// The key used to clear the selected devices.
		/// </summary>
		public const System.Windows.Input.Key KeyToClearSelectedDevices = System.Windows.Input.Key.F12;
		#endregion

		#region Public Properties
		/// <summary>Gets an object that contains sub-objects that bind probes to the various hardware keypad buttons.  The names of child parameters of this parameter do not change, so
		/// this name can be used from data visualization code to update the probe displays on the keypad by binding them.</summary>
		[Scriptable]
		public CommandsBoundToKeypad CommandsBoundToKeypad { get; private set; }
		public KeypadMoveDevice MouseWheelCommand { get; private set; }
		public KeyBoundCommand MouseLeftClickCommand { get; private set; }
		public KeyBoundCommand MouseRightClickCommand { get; private set; }
		/// <summary>Gets the name of the keyboard device selected by the user in the keypad dialog.</summary>
		public ValueParameter<string> SelectedKeyboardDeviceName { get; private set; }
		/// <summary>Gets the name of the mouse device selected by the user in the keypad dialog.</summary>
		public ValueParameter<string> SelectedMouseDeviceName { get; private set; }
		/// <summary>Gets a Boolean that indicates whether the keypad events should be blocked for the current acquisition.</summary>
		public ValueParameter<bool> BlockKeypadEvents { get; private set; }
		/// <summary>Gets a Boolean indicating whether the selected keyboard device is available.</summary>
		public ValueParameter<bool> IsSelectedKeyboardDeviceAvailable { get; private set; }
		/// <summary>Gets a Boolean indicating whether the selected mouse device is available.</summary>
		public ValueParameter<bool> IsSelectedMouseDeviceAvailable { get; private set; }
		/// <summary>Gets a Boolean indicating whether we are in edit mode.</summary>
		public ValueParameter<bool> IsInEditMode { get; private set; }
		/// <summary>Gets the names of the current keyboard devices that are available.</summary>
		public SelectableCollectionParameter<RawInputDevice> AvailableKeyboardDevices
		{
			get { return _AvailableKeyboardDevices; }
		}
		/// <summary>Gets the names of the current mouse devices that are available.</summary>
		public SelectableCollectionParameter<RawInputDevice> AvailableMouseDevices
		{
			get { return _AvailableMouseDevices; }
		}
	
		/// <summary>Gets or sets a Boolean that indicates whether the application is learning the keypad device key to device name association.</summary>
		public bool IsInLearnMode
		{
			// This state lives in RawInputManager rather than in this object, so it is neither
			// persisted nor a parameter of the suite.
			get { return RawInputManager.IsInLearnMode; }
			set { RawInputManager.IsInLearnMode = value; }
		}
		#endregion

		#region Private and Protected Properties

		// Collections of available keyboards and mice.  It is important to note for these parameters, owner not set, as they are exported and imported via the SelectableCollectionParameter with the containing class.
		private SelectableCollectionParameter<RawInputDevice> _AvailableKeyboardDevices { get; set; }
		private SelectableCollectionParameter<RawInputDevice> _AvailableMouseDevices { get; set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a instance of the <see cref="KeypadConfiguration"/> class.
		/// </summary>
		internal KeypadConfiguration() : base(_KeypadConfigurationId)
		{
			// Load CommandsBoundToKeypad.
			CommandsBoundToKeypad = new CommandsBoundToKeypad();
			AddParameter(CommandsBoundToKeypad);

			// Offline, MouseWheelCommand is not needed.
			if (!ApplicationLogic.IsOffline)
			{
				MouseWheelCommand = new KeypadMoveDevice();
				AddParameter(MouseWheelCommand);
			}

			// Load special commands not associated with hardware keypad.
			MouseLeftClickCommand = new KeyBoundCommand("MouseLeftClick");
			AddParameter(MouseLeftClickCommand);

			MouseRightClickCommand = new KeyBoundCommand("MouseRightClick");
			AddParameter(MouseRightClickCommand);

			// Create the value parameters.
			SelectedKeyboardDeviceName = ValueParameter<string>.Create(this, _SelectedKeyboardDeviceNameId, UserStrings.KeypadDialogSelectedKeyboardDeviceDisplayName, UserStrings.KeypadDialogSelectedKeyboardDeviceDescription, "< None >");
			SelectedKeyboardDeviceName.SetIsPersistent(true);
			SelectedMouseDeviceName = ValueParameter<string>.Create(this, _SelectedMouseDeviceNameId, UserStrings.KeypadDialogSelectedMouseDeviceDisplayName, UserStrings.KeypadDialogSelectedMouseDeviceDescription, "< None >");
			SelectedMouseDeviceName.SetIsPersistent(true);
			// The owner is null here on purpose; the two device collections are exported and
			// imported through the SelectableCollectionParameter with the containing class rather
			// than being added as child parameters of this suite.
			_AvailableKeyboardDevices = SelectableCollectionParameter<RawInputDevice>.Create(null, _AvailableKeyboardDevicesId, UserStrings.KeypadDialogAvailableKeyboardDevicesDisplayName, UserStrings.KeypadDialogAvailableKeyboardDevicesDescription);
			_AvailableMouseDevices = SelectableCollectionParameter<RawInputDevice>.Create(null, _AvailableMouseDevicesId, UserStrings.KeypadDialogAvailableMouseDevicesDisplayName, UserStrings.KeypadDialogAvailableMouseDevicesDescription);

			IsInEditMode = ValueParameter<bool>.Create(null, _IsInEditModeId, UserStrings.KeypadCommandIsInEditModeDisplayName, UserStrings.KeypadCommandIsInEditModeDescription, false);
			BlockKeypadEvents = ValueParameter<bool>.Create(null, _BlockKeypadEventsId, string.Empty, string.Empty, false);
			IsSelectedKeyboardDeviceAvailable = ValueParameter<bool>.Create(null, _IsSelectedKeyboardInputDeviceAvailableId, string.Empty, string.Empty, false);
			// Each availability flag is recomputed whenever the matching selected name changes,
			// through the handler below.
			IsSelectedKeyboardDeviceAvailable.AddDependencyOn(SelectedKeyboardDeviceName, _HandleSelectedKeyboardInputDeviceNameChanged);
			IsSelectedMouseDeviceAvailable = ValueParameter<bool>.Create(null, _IsSelectedMouseInputDeviceAvailableId, string.Empty, string.Empty, false);
			IsSelectedMouseDeviceAvailable.AddDependencyOn(SelectedMouseDeviceName, _HandleSelectedMouseInputDeviceNameChanged);

			// Now that our low level parameters are loaded, we can initialize the available raw input devices.
			RawInputManager.InitializeRawInputDevices(_AvailableKeyboardDevices, _AvailableMouseDevices);
		}
		#endregion

		/// <summary>Initialize from the XML stored in the experiment file.</summary>
		public override void FromXml(XElement xmlElement)
		{
			base.FromXml(xmlElement);
			// The device names restored by base.FromXml drive availability, so both selections are
			// re-evaluated only after it has run; true also pushes the matching devices (or null)
			// into RawInputManager.
			_UpdateFromSelectedKeyboardDeviceChange(true);
			_UpdateFromSelectedMouseDeviceChange(true);
		}

		/// <summary>Initializes the current raw input devices.</summary>
		public void RefreshAvailableDevices()
		{
			RawInputManager.InitializeRawInputDevices(_AvailableKeyboardDevices, _AvailableMouseDevices);
			RaisePropertyChangedEvent(_AvailableKeyboardDevicesId);
			RaisePropertyChangedEvent(_AvailableMouseDevicesId);
			// Passing true also re-resolves the RawInputManager selection, since the refresh may
			// have added, removed or replaced the devices behind the selected names.
			_UpdateFromSelectedKeyboardDeviceChange(true);
			_UpdateFromSelectedMouseDeviceChange(true);
		}

		/// <summary>Gets an available keyboard input device for a given device name (the friendly name provided by the device).  Returns null if the requested device was not found or is no longer available.</summary>
		public RawInputDevice GetAvailableKeyboardDeviceByName(string deviceName)
		{
			// Returns the first device whose name matches exactly; with duplicate names the later
			// ones are never returned, and a null name matches only a device whose name is also
			// null.
			return _AvailableKeyboardDevices.FirstOrDefault(device => device.Name.GetValue() == deviceName);
		}

		/// <summary>Gets an available mouse input device for a given device name (the friendly name provided by the device).  Returns null if the requested device was not found or is no longer available.</summary>
		public RawInputDevice GetAvailableMouseDeviceByName(string deviceName)
		{
			return _AvailableMouseDevices.FirstOrDefault(device => device.Name.GetValue() == deviceName);
		}

		/// <summary>Handles the selected raw input updated event.</summary>
		private void _HandleSelectedKeyboardInputDeviceNameChanged(Facets facets)
		{
			// Only value changes re-resolve the device; changes to other facets of the name
			// parameter are ignored.
			if (facets == Facets.Value)
				_UpdateFromSelectedKeyboardDeviceChange(true);
		}

		/// <summary>Handles the selected raw input updated event.</summary>
		private void _HandleSelectedMouseInputDeviceNameChanged(Facets facets)
		{
			if (facets == Facets.Value)
				_UpdateFromSelectedMouseDeviceChange(true);
		}

		/// <summary>Updates the keyboard device available.</summary>
		private void _UpdateFromSelectedKeyboardDeviceChange(bool shouldSetRawInputSelectedDevice)
		{
			var selectedDevice = GetAvailableKeyboardDeviceByName(SelectedKeyboardDeviceName.GetValue());
			// A device whose own name is the "< None >" placeholder counts as unavailable, as does
			// a name with no match in the available list (the lookup returns null).
			bool isDeviceAvailable = selectedDevice != null && selectedDevice.Name.GetValue() != "< None >";
			IsSelectedKeyboardDeviceAvailable.SetValue(isDeviceAvailable);

			// When this is false, RawInputManager keeps its previous selection even if the device
			// was not found.
			if (shouldSetRawInputSelectedDevice)
				RawInputManager.SelectedKeyboard = selectedDevice;
		}

		/// <summary>Updates the mouse device available.</summary>
		private void _UpdateFromSelectedMouseDeviceChange(bool shouldSetRawInputSelectedDevice)
		{
			var selectedDevice = GetAvailableMouseDeviceByName(SelectedMouseDeviceName.GetValue());
			bool isDeviceAvailable = selectedDevice != null && selectedDevice.Name.GetValue() != "< None >";
			IsSelectedMouseDeviceAvailable.SetValue(isDeviceAvailable);

			if (shouldSetRawInputSelectedDevice)
				RawInputManager.SelectedMouse = selectedDevice;
		}
	}
}
