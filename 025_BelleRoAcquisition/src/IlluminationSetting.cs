namespace BelleRo.Acquisition
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using BelleRo.Hardware;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// A collection of settings for an illumination device.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Reviewed. Suppression is OK here.")]
    public class IlluminationSetting : DeviceSetting<IlluminationSettingItem>
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the IlluminationSetting class.
        /// </summary>
        /// <param name="name">The name of the setting.</param>
        public IlluminationSetting(string name)
            : base(name)
        {
            // Wavelength defaults to 0 and has no limit object.
            this.Wavelength = ValueParameter<int>.Create(
                this,
                "Wavelength",
                UserStrings.WavelengthDisplayName,
                UserStrings.WaveLengthDescription,
                Facets.Modifiable | Facets.GreaterThanZero | Facets.Available,
                0,
                null,
                null);
        }

        #endregion Public Constructors

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the IlluminationSetting class.
        /// </summary>
        public IlluminationSetting()
            : this(Guid.NewGuid().ToString())
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets the wavelegnth of the setting.
        /// </summary>
        public ValueParameter<int> Wavelength { get; private set; }

        /// <summary>
        /// Gets a value indicating whether any shutter has been opened
        /// through call to method OpenAllActiveShutters.
        /// </summary>
        public static bool IsShutterOpen { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Push shutters first so that external cooling can be configured (if there is
        /// a lamp on, the external cooling won't be added to the device queue because the
        /// intensity is 0 at that point).
        /// </summary>
        public override void AddToQueue()
        {
            bool didAddToQueue = false;

            // set shutters to closed
            foreach (IlluminationSettingItem setting in this.AvailableItems)
            {
                // Phase one: a shutter whose stored value is not 1 is queued as 0, then its stored
                // value is put back so the setting itself stays unchanged.
                if (setting.Usage.GetValue() ==
                    IlluminationUsage.Shutter)
                {
                    object originalValue = setting.Value.GetValueAsObject();
                    if ((int)originalValue != 1)
                    {
                        setting.Value.Value = 0;
                        setting.AddToQueue();
                        setting.Value.Value = originalValue;
                        didAddToQueue = true;
                    }
                }
            }

            // Each phase ends with a wait so the hardware finishes it before the next phase is
            // queued.
            if (didAddToQueue)
            {
                DeviceQueueManager.PushWaitForAllPeripheralOperations();
            }

            didAddToQueue = false;

            // push non-shutter settings
            foreach (IlluminationSettingItem setting in
                     this.AvailableItems.Where(i => i.Usage.GetValue() != IlluminationUsage.Shutter))
            {
                setting.AddToQueue();
                didAddToQueue = true;
            }

            if (didAddToQueue)
            {
                DeviceQueueManager.PushWaitForAllPeripheralOperations();
            }

            didAddToQueue = false;

            // push shutters that are configured to be open.
            foreach (IlluminationSettingItem setting in
                     this.AvailableItems.Where(i =>
                                               i.Usage.GetValue() == IlluminationUsage.Shutter &&
                                               (int)i.Value.GetValueAsObject() == 1))
            {
                setting.AddToQueue();
                didAddToQueue = true;
            }

            if (didAddToQueue)
            {
                DeviceQueueManager.PushWaitForAllPeripheralOperations();
            }
        }

        /// <summary>
        /// This event is raised when the state of any shutter, changes - i.e. open/closed.
        /// </summary>
        public static event EventHandler<EventArgs> ShutterOpenStateChanged;

        /// <summary>
        /// Opens any active shutter (i.e. Wavelength enabled is set to true) in this setting
        /// to the IlluminationSettingItem's associated setting.
        /// </summary>
        public void OpenAllActiveShutters()
        {
            foreach (IlluminationSettingItem setting in this.AvailableItems)
            {
                if (setting.Usage.GetValue() ==
                    IlluminationUsage.Shutter)
                {
                    object originalValue = setting.Value.GetValueAsObject();
                    // Only shutters stored as 2 are opened, by queuing 1 and then putting 2 back;
                    // shutters with other values are left alone.
                    if ((int)originalValue == 2)
                    {
                        setting.Value.Value = 1;
                        setting.AddToQueue();
                        setting.Value.Value = originalValue;
                    }
                }
            }

            // The wait is queued even when no shutter changed.
            DeviceQueueManager.PushWaitForAllPeripheralOperations();

            // The event fires only when the shared flag actually flips, so repeated opens raise it
            // once.
            if (!IlluminationSetting.IsShutterOpen)
            {
                IlluminationSetting.IsShutterOpen = true;
                _RaiseShutterOpenStateChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Closes any active shutter (i.e. Wavelength enabled is set to true) in this setting
        /// to a 0 setting.
        /// </summary>
        public void CloseAllActiveShutters()
        {
            foreach (IlluminationSettingItem setting in this.AvailableItems)
            {
                if (setting.Usage.GetValue() == IlluminationUsage.Shutter)
                {
                    object originalValue = setting.Value.GetValueAsObject();
                    // Only shutters stored as 2 are queued as 0 here; shutters with other values
                    // are left untouched.
                    if ((int)originalValue == 2)
                    {
                        setting.Value.Value = 0;
                        setting.AddToQueue();
                        setting.Value.Value = originalValue;
                    }
                }
            }

            DeviceQueueManager.PushWaitForAllPeripheralOperations();

            if (IlluminationSetting.IsShutterOpen)
            {
                IlluminationSetting.IsShutterOpen = false;
                _RaiseShutterOpenStateChanged(new EventArgs());
            }
        }

        #endregion Public Methods

        #region Private Methods

        private static void _RaiseShutterOpenStateChanged(EventArgs e)
        {
            // Copying to a local before the null check avoids a race if the last handler
            // unsubscribes in between; the sender is null because the event is static.
            EventHandler<EventArgs> handler = IlluminationSetting.ShutterOpenStateChanged;
            if (handler != null)
            {
                handler(null, e);
            }
        }

        #endregion Private Methods
    }
}
