/*
 * A view model for one excitation and emission wavelength choice. The excitation and emission
 * wavelengths are read once from the choice at construction. TrySelectWavelengthChoice marks this
 * choice selected when an offered pair matches it and records that pair's info message. The
 * IsSelected setter raises notifications and runs OnIsSelectedChanged, which calls the optional
 * selection handler and refreshes the error bindings. Subclasses supply error text by overriding
 * GetErrorText, and the visibility properties derive from that text and from the info text.
 */
using System;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.Properties;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System.Windows;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    public class WavelengthChoiceViewModel : NotifyPropertyChanged
    {
        public WavelengthChoiceViewModel(IWavelengthChoice wavelengthChoice)
        {
            mWavelengthChoice = wavelengthChoice;
            mExcitationWavelength = wavelengthChoice.ExcitationWavelength().WavelengthNM;
            mEmissionWavelength = wavelengthChoice.EmissionWavelength().WavelengthNM;
        }

        public bool TrySelectWavelengthChoice(ExcitationEmissionWavelengthPair wavelengthPair)
        {
            // A null pair, or a pair that does not match this choice, leaves the state untouched
            // and returns false.
            if (wavelengthPair != null && wavelengthPair.IsWavelengthPairSameAsChoice(mWavelengthChoice))
            {
                mNotificationMessage = wavelengthPair.InfoMessage;
                // The backing field is set directly, so a match raises no PropertyChanged and does
                // not call the selection handler.
                mIsSelected = true;
                return true;
            }
            return false;
        }

        public void AssignWavelengthSectionHandler(Action assignWavelengthSectionHandler)
        {
            // Only one handler is held, and a later call replaces it.
            mSelectionChangedHandler = assignWavelengthSectionHandler;
        }

        public double ExcitationWavelengthTruncated
        {
            get
            {
                // The value is truncated toward zero through int. For example, 488.7 gives 488.
                return (int) mExcitationWavelength;
            }
        }

        public double ExcitationWavelength
        {
            get { return mExcitationWavelength; }
        }

        public double SelectedEmissionWavelengthTruncated
        {
            get
            {
                return (int) mEmissionWavelength;
            }
        }

        public double SelectedEmissionWavelength
        {
            get { return mEmissionWavelength; }
            set
            {
                // There is no equality check, so both the exact and the truncated properties are
                // notified on every set.
                mEmissionWavelength = value;
                OnPropertyChanged(() => SelectedEmissionWavelength);
                OnPropertyChanged(() => SelectedEmissionWavelengthTruncated);
            }
        }

        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                // Notification and OnIsSelectedChanged run even when the value is unchanged.
                mIsSelected = value;
                OnPropertyChanged(() => IsSelected);
                OnIsSelectedChanged();
            }
        }

        protected virtual void OnIsSelectedChanged()
        {
            if (mSelectionChangedHandler != null)
            {
                mSelectionChangedHandler();
            }
            OnPropertyChanged(() => ErrorText);
            OnPropertyChanged(() => ErrorFieldVisibility);
        }

        protected const char EndOfLine = '\n';

        public string InfoText
        {
            get { return mNotificationMessage; }
        }

        public string ErrorText
        {
            get { return GetErrorText(); }
        }

        /// <summary>
        /// Setting this raises no notification, so ErrorFieldVisibility is re-read only when
        /// OnIsSelectedChanged announces it.
        /// </summary>
        public bool ShowErrorField { get; set; }

        public Visibility ErrorFieldVisibility
        {
            get
            {
                // The field is visible only when the caller enabled it and the error text is
                // non-empty.
                if (ShowErrorField && string.IsNullOrEmpty(ErrorText) == false)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }
        public Visibility InfoFieldVisibility
        {
            get
            {
                // The info text starts empty, so this stays collapsed until a matching pair
                // supplies a message.
                if (string.IsNullOrEmpty(InfoText) == false)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        protected virtual string GetErrorText()
        {
            return string.Empty;
        }
        
        private double mExcitationWavelength;
        private double mEmissionWavelength;
        private string mNotificationMessage = string.Empty;
        private bool mIsSelected;
        private Action mSelectionChangedHandler;
        private IWavelengthChoice mWavelengthChoice;

    }
}
