namespace SoftMaxPro.ViewController.ViewModel {
    /// <summary>
    /// View model used for handling GroupSectionRibbon
    /// </summary>
    public class GroupSectionRibbonViewModel : ViewModelControllerBase {
        #region Constructors

        /// <summary>
        /// Initializes the instance of GroupSectionRibbonViewModel.
        /// </summary>
        /// <param name="documentController">The controller of the current application.</param>
        public GroupSectionRibbonViewModel(DocumentController documentController)
            : base(documentController) {
        }

        #endregion Constructors

        #region Public

        /// <summary>
        /// Get the GroupSection currently selected by user
        /// </summary>
        public GroupSection SelectedGroup {
            get {
                // Returns null when no section or more than one section is selected, or when the
                // single selection is not a GroupSection. Callers must handle null.
                return DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as GroupSection;
            }
        }


        /// <summary>
        /// Check if command to Show All Hidden Columns can be executed otherwise not.
        /// </summary>
        public bool IsShowAllColumnsEnabled {
            get {
                // Only users with default permission may show hidden columns. Guest permission is
                // not enough here, unlike hiding replicates.
                if (!DocumentController.CommandController.IsUserHasDefaultPermission) {
                    return false;
                }

                return IsGroupSectionSelected();
            }
        }

        /// <summary>
        /// Flag to indicate whether a GroupSection is selected.
        /// </summary>
        bool IsGroupSectionSelected() {
            // Returns early because SelectedGroup dereferences SelectedDocument without a null
            // check.
            if (DocumentController.SelectedDocument == null) return false;
            bool isGroupSectionSelected = false;
            // A locked section counts as not selected, so every ribbon action gated by this stays
            // disabled on locked groups.
            if (DocumentController.SelectedDocument != null && SelectedGroup != null && !SelectedGroup.IsSelectedSectionLocked) {
                isGroupSectionSelected = true;
            }
            return isGroupSectionSelected;
        }

        /// <summary>
        /// Check if command to Hide Replicates can be executed otherwise not.
        /// </summary>
        public bool IsHideReplicatesEnabled {
            get {
                // Guards the permission check below. IsShowAllColumnsEnabled has no such guard.
                if (DocumentController.CommandController == null)
                    return false;
                // Guest users may also hide replicates, on top of users with default permission.
                if (!DocumentController.CommandController.IsUserHasDefaultPermission && !DocumentController.CommandController.IsGuestPermissionEnabled)
                    return false;

                return IsGroupSectionSelected();
            }
        }

        /// <summary>
        /// Hides columns in active section
        /// </summary>
        public void HideColumns() {
            // Each action is a no-op when no single unlocked or locked group is selected. Lock
            // state is enforced only through the enabled flags.
            if (SelectedGroup != null) SelectedGroup.HideSelectedColumns();
        }

        /// <summary>
        /// Hides replicates in active section
        /// </summary>
        public void HideReplicates() {
            if (SelectedGroup != null) SelectedGroup.HideReplicates();
        }

        /// <summary>
        /// Shows all hidden columns in active section.
        /// </summary>
        public void ShowAllColumns() {
            if (SelectedGroup != null) SelectedGroup.ShowAllColumns();
        }

        /// <summary>
        /// Auto sizes selected columns in active section.
        /// </summary>
        public void AutoSizeSelectedColumns() {
            if (SelectedGroup != null) SelectedGroup.AutoSizeSelectedColumns();
        }
        #endregion Public
    }
}
