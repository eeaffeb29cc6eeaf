/*
 * Holds the header state of the options dialog: a sub-panel title, a message and an optional
 * image. Assigning SelectedPanel chooses the text for that panel type through one switch. Each
 * text property raises its own change notification. The image property also notifies
 * PanelImageVisibility, so the view can hide the image area whenever no image is set.
 */
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class SoftMaxProOptionsViewController : NotifyPropertyChanged
    {
        #region Private Members

        private string mSubPanelTitle;
        private string mPanelMessage;
        /// <summary>
        /// Typed as object so any value a binding accepts can be stored; only null versus non-null
        /// matters to the visibility property.
        /// </summary>
        private object mPanelImageUri;
        private SoftMaxProOptionType mSelectedPanel;
        #endregion Private Members

        #region Public Members

        /// <summary>
        /// Setters store the value and raise a notification even when it is unchanged.
        /// </summary>
        public string SubPanelTitle
        {
            get { return mSubPanelTitle; }
            set
            {
                mSubPanelTitle = value;
                OnPropertyChanged("SubPanelTitle");
            }
        }

        public string PanelMessage
        {
            get { return mPanelMessage; }
            set
            {
                mPanelMessage = value;
                OnPropertyChanged("PanelMessage");
            }
        }

        public object PanelImageUri
        {
            get { return mPanelImageUri; }
            set
            {
                mPanelImageUri = value;
                OnPropertyChanged("PanelImageUri");
                // PanelImageVisibility has no field of its own, so it is re-announced whenever the
                // image changes.
                OnPropertyChanged("PanelImageVisibility");
            }
        }

        public Visibility PanelImageVisibility
        {
            // A null image gives Collapsed and anything else gives Visible. Every case in the
            // switch below sets the image to null, so the image area is collapsed after any panel
            // selection.
            get { return mPanelImageUri == null ? Visibility.Collapsed : Visibility.Visible; }
        }

        public SoftMaxProOptionType SelectedPanel
        {
            get { return mSelectedPanel; }
            // The setter raises no notification for SelectedPanel itself; the title, message and
            // image setters called from the switch raise theirs instead.
            set
            {
                mSelectedPanel = value;
                SelectedPreferencePanel(mSelectedPanel);
            }
        }
        #endregion Public Members

        #region Private Members

        /// <summary>
        /// Resource lookups are done by key through ResourceHelper. Two messages, for the
        /// hidden-browser and data-recovery panels, are literal English strings instead.
        /// </summary>
        private void SelectedPreferencePanel(SoftMaxProOptionType option)
        {
            switch (option)
            {
                case SoftMaxProOptionType.SiLATab:
                    SubPanelTitle = ResourceHelper.GetString("SiLASupportTabHeader");
                    PanelMessage = ResourceHelper.GetString("SiLASupportPageHeader");
                    PanelImageUri = null;
                    break;
                case SoftMaxProOptionType.PlateEjectTab:
                    SubPanelTitle = ResourceHelper.GetString("PlateEjectAfterReadTabHeader");
                    // The three plate tabs share one page-header message and differ only in their
                    // titles.
                    PanelMessage = ResourceHelper.GetString("PlateSetupOptionsPageHeader");
                    PanelImageUri = null;
                    break;
                case SoftMaxProOptionType.PlateHeightWarningTab:
                    SubPanelTitle = ResourceHelper.GetString("PlateHeightWarningTabHeader");
                    PanelMessage = ResourceHelper.GetString("PlateSetupOptionsPageHeader");
                    PanelImageUri = null;
                    break;
                case SoftMaxProOptionType.PlateWizardTab:
                    SubPanelTitle = ResourceHelper.GetString("PlateWizardTabHeader");
                    PanelMessage = ResourceHelper.GetString("PlateSetupOptionsPageHeader");
                    PanelImageUri = null;
                    break;
                case SoftMaxProOptionType.HideBrowserTab:
                    SubPanelTitle = ResourceHelper.GetString("BrowserTabHiddenHeader");
                    PanelMessage = "Browser Hidden.";
                    PanelImageUri = null;
                    break;
                case SoftMaxProOptionType.RemoteTab:
                    SubPanelTitle = ResourceHelper.GetString("RemoteTabHeader");
                    // Remote and calculation tabs use the same resource key for title and message,
                    // so both lines show identical text.
                    PanelMessage = ResourceHelper.GetString("RemoteTabHeader");
                    PanelImageUri = null;
                    break;
                case SoftMaxProOptionType.CalculationTab:
                    SubPanelTitle = ResourceHelper.GetString("CalculationTabHeader");
                    PanelMessage = ResourceHelper.GetString("CalculationTabHeader");
                    PanelImageUri = null;
                    break;
                case SoftMaxProOptionType.AutoSave:
                // AutoSave and any option value not listed above fall through to the data-recovery
                // panel.
                default:
                    SubPanelTitle = ResourceHelper.GetString("DatatRecoveryHeader");
                    PanelMessage = "Data Recovery.";
                    PanelImageUri = null;
                    break;
            }
        }
        #endregion Private Members
    }
}
