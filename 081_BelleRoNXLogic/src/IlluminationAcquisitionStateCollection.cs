namespace BelleRo.NX.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Acquisition;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Class which holds all the illumination acquisition states.
    /// </summary>
    public class IlluminationAcquisitionStateCollection : CollectionParameter<IlluminationAcquisitionState>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the IlluminationAcquisitionStateCollection class.
        /// </summary>
        /// <param name="statusTextCallback">The status text callback.</param>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public IlluminationAcquisitionStateCollection(StatusTextCallback statusTextCallback)
            : base(container: null, id: "IlluminationAcquisitionState", displayName: string.Empty, description: string.Empty)
        {
            this._StatusTextCallback = statusTextCallback;
        }

        #endregion

        #region Private Properties

        private StatusTextCallback _StatusTextCallback { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// notification Callback sent After the acquisition state change.
        /// </summary>
        /// <param name="illuminationSetting">The illumination setting for which state has changed.</param>
        /// <param name="state">The state.</param>
        public void AcquisitionStateChangeNotification(IlluminationSetting illuminationSetting, AcquisitionState state)
        {
            // A specific setting updates only its own entry; an unknown id is ignored without
            // error.
            if (illuminationSetting != null)
            {
                var acqState = this._FindAcquisitionStateById(illuminationSetting.ID);
                if (acqState != null)
                {
                    acqState.State = state;
                }
            }
            else
            {
                // A null setting means a global change: Pending locks every selection, and Idle
                // unlocks it again; other states leave it unchanged.
                switch (state)
                {
                    case AcquisitionState.Pending:
                        foreach (var acqState in this)
                        {
                            acqState.IsSelected.SetIsModifiable(false);
                        }

                        break;
                    case AcquisitionState.Idle:
                        foreach (var acqState in this)
                        {
                            acqState.IsSelected.SetIsModifiable(true);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Refreshes the status text of all.
        /// </summary>
        public void RefreshAllStatusText()
        {
            foreach (var acquisitionState in this)
            {
                acquisitionState.RefreshStatusText();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Find the AcquisitionState based on the id.
        /// </summary>
        /// <param name="id">The AcquisitionState id</param>
        /// <returns>The AcquisitionState whose id mathches, else null</returns>
        private IlluminationAcquisitionState _FindAcquisitionStateById(string id)
        {
            foreach (var item in this)
            {
                if (item.IlluminationId == id)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Clears the contents.
        /// </summary>
        private void _ClearContents()
        {
            // Handlers are detached before clearing, otherwise the old entries would stay
            // subscribed to the manager's collection.
            foreach (var items in this)
            {
                items.UnsubscribeFromEvents();
            }

            this.Clear();
        }

        /// <summary>
        /// Resets the contents by preserving the selected states and other illumination properties.
        /// </summary>
        /// <param name="illuminationSettings">The illumination settings.</param>
        private void _ResetContents(IEnumerable<IlluminationSetting> illuminationSettings)
        {
            this._ClearContents();

            foreach (var illuminationSetting in illuminationSettings)
            {
                IlluminationAcquisitionState illuminationState = new IlluminationAcquisitionState(illuminationSetting, this._StatusTextCallback);
                this.Add(illuminationState);
            }
        }

        /// <summary>
        /// Resets the contents.
        /// </summary>
        /// <param name="illuminationSettings">List of illumination settings</param>
        public void ResetContents(ICollection<IlluminationSetting> illuminationSettings)
        {
            // Selections are saved by id because the rebuild creates new instances that start
            // unselected.
            var currentSelectionIds = new Collection<string>();
            foreach (var illuDisplayState in this)
            {
                if (illuDisplayState.IsSelected.GetValue())
                {
                    currentSelectionIds.Add(illuDisplayState.IlluminationId);
                }
            }

            this._ResetContents(illuminationSettings);

            foreach (var illuDisplayState in this)
            {
                // Ids that no longer exist in the new settings are dropped, so only surviving
                // selections come back.
                if (currentSelectionIds.Contains(illuDisplayState.IlluminationId))
                {
                    illuDisplayState.IsSelected.SetValue(true);
                }
            }

            // The blacklist is reapplied because the new entries start visible.
            this._SyncWithBlackList();
        }

        /// <summary>
        /// Syncs the with black list.
        /// </summary>
        private void _SyncWithBlackList()
        {
            foreach (var illuDisplayState in this)
            {
                // Blacklisted entries are hidden, not removed, so they still receive state
                // notifications.
                illuDisplayState.IsSelected.SetIsVisible(!this._blackList.Contains(illuDisplayState.IlluminationId));
            }
        }
        #endregion

        /// <summary>
        /// Sets the blacklist.
        /// </summary>
        /// <param name="blacklist">List of Illumination Settings to hide from runtime UI.</param>
        public void SetBlacklist(ICollection<IlluminationSetting> blacklist)
        {
            // Replaces the list instead of merging with it; an empty collection makes every entry
            // visible again.
            this._blackList.Clear();
            foreach (var illuminationSetting in blacklist)
            {
                this._blackList.Add(illuminationSetting.ID);
            }

            this._SyncWithBlackList();
        }

        #region Private fields

        private readonly Collection<string> _blackList = new Collection<string>();

        #endregion
    }
}
