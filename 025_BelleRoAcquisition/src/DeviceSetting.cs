namespace BelleRo.Acquisition
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Xml.Linq;
    using BelleRo.Hardware;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// A collection of settings for a device.
    /// </summary>
    /// <typeparam name="TItemType">The type that represents the setting item for the device.</typeparam>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Reviewed. Suppression is OK here.")]
    public class DeviceSetting<TItemType> : ParameterSuite
        where TItemType : PositionSettingItem, new()
    {
        #region Private Fields

        private readonly CollectionParameter<TItemType> _items;

        #endregion Private Fields

        #region Internal Constructors

        /// <summary>
        /// The suite ID is a fresh GUID, so two settings with the same display name still stay
        /// distinct.
        /// </summary>
        internal DeviceSetting(string name)
            : base(Guid.NewGuid().ToString())
        {
            this.Name = ValueParameter<string>.Create(
                        this,
                        "SettingName",
                        UserStrings.DeviceSettingDisplayName,
                        UserStrings.DeviceSettingDescription,
                        Facets.Modifiable | Facets.GreaterThanZero | Facets.Available,
                        name,
                        null,
                        null);

            // "< None >" is a reserved placeholder setting that cannot be edited or renamed.
            this.IsModifiable = name != "< None >";

            this._items = CollectionParameter<TItemType>.Create(
                this,
                "HardwareSettingItems",
                "HardwareSettingItems",
                "HardwareSettingItems");

            this.AvailableItems = new ObservableCollection<TItemType>();
        }

        /// <summary>
        /// Without a name, the display name defaults to a GUID string, so it never equals "&lt;
        /// None &gt;".
        /// </summary>
        internal DeviceSetting()
            : this(Guid.NewGuid().ToString())
        {
        }

        #endregion Internal Constructors

        #region Public Properties

        /// <summary>
        ///  Gets the Name parameter for the setting.
        /// </summary>
        public ValueParameter<string> Name { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the specified setting can be modified.
        /// </summary>
        public bool IsModifiable { get; private set; }

        /// <summary>
        /// Gets the available setting items.
        /// </summary>
        public ObservableCollection<TItemType> AvailableItems { get; private set; }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Rebuilt in full from the stored items, so AvailableItems always mirrors the current
        /// IsAvailable flags.
        /// </summary>
        private void _UpdateAvailableItems()
        {
            this.AvailableItems.Clear();

            foreach (TItemType item in
                     this._items.Where(item => item.IsAvailable))
            {
                this.AvailableItems.Add(item);
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <inheritdoc/>
        public override string ToString()
        {
            return this.Name.GetValue();
        }

        /// <summary>
        /// Renames the setting.
        /// </summary>
        /// <param name="name">The new name for the setting.</param>
        public void Rename(string name)
        {
            if (name != null)
            {
                // Both directions are blocked so only one setting ever carries the reserved "<
                // None >" name.
                if (this.Name.GetValue() == "< None >")
                {
                    throw new AcquisitionFailureException("Cannot rename a None parameter");
                }

                if (name == "< None >")
                {
                    throw new AcquisitionFailureException("Cannot rename to a None parameter");
                }

                this.Name.Value = name;
            }
            else
            {
                throw new ArgumentNullException("name");
            }
        }

        /// <summary>
        /// Adds the specified setting item to the list of available items.
        /// </summary>
        /// <param name="setting">The setting item to be added.</param>
        public void AddSettingItem(TItemType setting)
        {
            if (setting == null)
            {
                throw new ArgumentNullException("setting");
            }

            this._items.Add(setting);
            this._UpdateAvailableItems();
        }

        /// <summary>
        /// Reset this device setting to be in 'new' state
        /// </summary>
        public void Reset()
        {
            // Both lists are cleared; clearing only the backing items would leave stale entries in
            // AvailableItems.
            this._items.Clear();
            this.AvailableItems.Clear();
        }

        /// <summary>
        /// Populates the fields in this object with the contents of the specified XML element.
        /// </summary>
        /// <param name="xmlElement">The XML element from which to read.</param>
        public override void FromXml(XElement xmlElement)
        {
            try
            {
                base.FromXml(xmlElement);

                // Recomputed after loading, because the stored name may be the placeholder.
                this.IsModifiable = this.Name.GetValue() != "< None >";

                this._UpdateAvailableItems();
            }
            catch (ArgumentException ex)
            {
                // Argument errors in malformed XML are reported and swallowed, which can leave the
                // setting partly loaded.
                ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.TechnicalDetails);
            }
        }

        /// <summary>
        /// Pushes these settings to the hardware queue.
        /// </summary>
        public virtual void AddToQueue()
        {
            // The wait is pushed only if at least one item was queued; an empty setting adds
            // nothing to the queue.
            int numberOfChangedSettings = 0;

            foreach (TItemType setting in this.AvailableItems)
            {
                numberOfChangedSettings++;
                setting.AddToQueue();
            }

            if (numberOfChangedSettings > 0)
            {
                DeviceQueueManager.PushWaitForAllPeripheralOperations();
            }
        }

        #endregion Public Methods

        /// <summary>
        /// Every item is relinked, including unavailable ones, then the available list is rebuilt
        /// because relinking may change availability.
        /// </summary>
        internal void RelinkSettingToDevices()
        {
            foreach (var item in this._items)
            {
                item.RelinkToDevice();
            }

            this._UpdateAvailableItems();
        }
    }
}
