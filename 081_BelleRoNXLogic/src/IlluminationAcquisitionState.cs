namespace BelleRo.NX.Logic
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using BelleRo.Acquisition;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Contains information and parameters related to illumination properties, acquisition properties handled in runtime.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class IlluminationAcquisitionState : ParameterSuite
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the IlluminationAcquisitionState class; WARNING
        /// this ctor is only to be used in AppConfigFileGenerator
        /// </summary>
        public IlluminationAcquisitionState()
            : base(Guid.NewGuid().ToString())
        {
            // With no setting, the id stays null and Label, StatusText and State are never filled
            // in, so this instance matches no illumination and has an empty label.
            this._Initialize(null);
        }

        /// <summary>
        /// Initializes a new instance of the IlluminationAcquisitionState class.
        /// </summary>
        /// <param name="illuminationSetting">The illumination setting.</param>
        /// <param name="statusTextCallback">The status text callback.</param>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        internal IlluminationAcquisitionState(DeviceSetting<IlluminationSettingItem> illuminationSetting, StatusTextCallback statusTextCallback) :
            base(Guid.NewGuid().ToString())
        {
            // Stored before initializing because setting State inside the initializer already
            // calls the callback to build the first status text.
            this._statusTextCallback = statusTextCallback;

            this._Initialize(illuminationSetting);

            // Subscribes only after the id and label are set, so a name change can never reach a
            // half-built instance.
            this._SubscribeToEvents(illuminationSetting);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The Label parameter
        /// </summary>
        public ValueParameter<string> Label { get; private set; }

        /// <summary>
        /// The IsSelected parameter
        /// </summary>
        public ValueParameter<bool> IsSelected { get; private set; }

        /// <summary>
        /// The StatusText parameter
        /// </summary>
        public ValueParameter<string> StatusText { get; private set; }

        /// <summary>
        /// Gets the current state of the illumination.
        /// </summary>
        /// <value>The state.</value>
        public AcquisitionState State
        {
            get
            {
                return this._acquisitionState;
            }

            // Every assignment rebuilds the status text, even when the value has not changed.
            set
            {
                this._acquisitionState = value;
                this._UpdateStatusTextValue();
            }
        }

        /// <summary>
        /// Gets the illumination setting.
        /// </summary>
        /// <value>The illumination setting.</value>
        public BelleRo.Acquisition.DeviceSetting<IlluminationSettingItem> IlluminationSetting
        {
            get
            {
                // Looked up fresh on every access, so it returns null once the setting has been
                // removed from the manager's collection or when no manager exists.
                return ((AcquisitionManager.Manager == null) || (AcquisitionManager.Manager.IlluminationSettingCollection == null)) ?
                    null :
                    AcquisitionManager.Manager.IlluminationSettingCollection.FirstOrDefault(setting => setting.ID == this.IlluminationId);
            }
        }

        #endregion

        #region Internal Properties

        internal string IlluminationId { get; private set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handles the IlluminationSettingCollectionChanged event of the IlluminationSettingCollection.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
#pragma warning disable 168
        private void _HandleIlluminationSettingCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only removals matter here; adds, replaces and resets are ignored, so a Reset of the
            // collection leaves the handlers attached.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                // Only the removed setting with this instance's id detaches the handlers; removing
                // other settings leaves the subscription in place.
                foreach (var setting in e.OldItems.Cast<IlluminationSetting>().Where(item => item.ID == this.IlluminationId))
                {
                    this._UnsubscribeFromEvents(setting);
                }
            }
        }
#pragma warning restore 168

        /// <summary>
        /// Handles the name changed event of the IlluminationSetting.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void _HandleIlluminationSettingNameChanged(object sender, PropertyChangedEventArgs args)
        {
            // The label goes first because the status text callback may read the new name through
            // the setting.
            this._UpdateLabelValue();
            this._UpdateStatusTextValue();
        }

        /// <summary>
        /// Subscribes to the needful events.
        /// </summary>
        /// <param name="illuminationSetting">The illumination setting whose events need to be subscribed.</param>
        private void _SubscribeToEvents(DeviceSetting<IlluminationSettingItem> illuminationSetting)
        {
            illuminationSetting.Name.PropertyChanged += new PropertyChangedEventHandler(this._HandleIlluminationSettingNameChanged);
            AcquisitionManager.Manager.IlluminationSettingCollection.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this._HandleIlluminationSettingCollectionChanged);
        }

        /// <summary>
        /// Unsubscribes to the needful events.
        /// </summary>
        /// <param name="setting">The illumination setting whose events need to be unsubscribed.</param>
        private void _UnsubscribeFromEvents(DeviceSetting<IlluminationSettingItem> setting)
        {
            if (setting != null)
            {
                // Without this, the removed setting keeps a reference to this instance through its
                // name event and keeps updating it.
                setting.Name.PropertyChanged -= new PropertyChangedEventHandler(this._HandleIlluminationSettingNameChanged);
            }

            // Detached even when the setting is null, so the collection handler never outlives an
            // explicit unsubscribe.
            AcquisitionManager.Manager.IlluminationSettingCollection.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this._HandleIlluminationSettingCollectionChanged);
        }

        #endregion

        #region Internal methods
        /// <summary>
        /// Unsubscribes from all the events.
        /// </summary>
        internal void UnsubscribeFromEvents()
        {
            // If the setting is already gone from the manager, only the collection handler is
            // removed; the name handler was removed when the setting was removed.
            this._UnsubscribeFromEvents(this.IlluminationSetting);
        }

        /// <summary>
        /// Updates the status text.
        /// </summary>
        internal void RefreshStatusText()
        {
            this._UpdateStatusTextValue();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Updates the label value.
        /// </summary>
        private void _UpdateLabelValue()
        {
            var setting = this.IlluminationSetting;
            if (setting != null)
            {
                this.Label.Value = setting.Name.GetValue();
            }
            else
            {
                // Reached when the id no longer resolves, for example when a name change arrives
                // after the setting was removed from the collection.
                throw new InvalidOperationException("Illumination setting not found");
            }
        }

        /// <summary>
        /// Updates the status text value.
        /// </summary>
        private void _UpdateStatusTextValue()
        {
            var illuminationSetting = this.IlluminationSetting;
            string state = string.Empty;
            if (this._statusTextCallback != null)
            {
                // A non-empty callback result takes priority over the built-in localized texts.
                state = this._statusTextCallback(this.State, illuminationSetting);
            }

            // Any state not listed below leaves the text empty.
            if (string.IsNullOrEmpty(state))
            {
                switch (this.State)
                {
                    case AcquisitionState.Idle:
                        state = UserStrings.AcquisitionStateIdle;
                        break;
                    case AcquisitionState.Pending:
                        {
                            state = UserStrings.AcquisitionStatePending;
                            break;
                        }

                    case AcquisitionState.Acquiring:
                        {
                            state = UserStrings.AcquisitionStateAcquiring;
                            break;
                        }

                    case AcquisitionState.Completed:
                        {
                            state = UserStrings.AcquisitionStateComplete;
                            break;
                        }
                }
            }

            this.StatusText.SetValue(state);
        }

        /// <summary>
        /// Initialises all the parameters.
        /// </summary>
        /// <param name="illuminationSetting">The illumination setting.</param>
        private void _Initialize(IParameterBase illuminationSetting)
        {
            this.Label = ValueParameter<string>.Create(this, _LabelID, UserStrings.IlluminationAcquisitionStateLabelDisplayName, UserStrings.IlluminationAcquisitionStateDescription, Facets.DefaultFlags | Facets.Experiment, string.Empty);
            this.IsSelected = ValueParameter<bool>.Create(this, _IsSelectedID, UserStrings.IlluminationAcquisitionStateIsSelectedDisplayName, UserStrings.IlluminationAcquisitionStateIsSelectedDescription, Facets.DefaultFlags | Facets.Experiment, false);
            this.StatusText = ValueParameter<string>.Create(this, _StatusTextID, UserStrings.IlluminationAcquisitionStateStatusTextDisplayName, UserStrings.IlluminationAcquisitionStateStatusTextDescription, Facets.DefaultFlags | Facets.Experiment, string.Empty);

            // The following lines subscribe to the facets changes done on these parameters to refresh the Status text
            this.StatusText.AddDependencyOn(ApplicationLogic.Acquisition.Binning, this._HandleBinningChanged);

            // The parameters exist even without a setting, so Label, IsSelected and StatusText are
            // never null after construction.
            if (illuminationSetting != null)
            {
                this.IlluminationId = illuminationSetting.ID;
                this._UpdateLabelValue();
                // Goes through the property setter so the status text is built straight away.
                this.State = AcquisitionState.Idle;
            }
        }

        /// <summary>
        /// A binning change can alter what the callback reports, so the status text is rebuilt.
        /// </summary>
        private void _HandleBinningChanged(Facets obj)
        {
            this.RefreshStatusText();
        }

        #endregion

        #region Private Fields

        private const string _LabelID = "Label";
        private const string _IsSelectedID = "IsSelected";
        private const string _StatusTextID = "StatusText";

        private readonly StatusTextCallback _statusTextCallback;

        private AcquisitionState _acquisitionState;

        #endregion
    }
}
