using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using SoftMaxPro.Utilities;

namespace GALRARIX.Printing
{
    /// <summary>
    /// Holds the header and footer choices for printed pages; setters that raise change
    /// notification let bound views refresh, while plain auto-properties do not notify.
    /// </summary>
    public class CustomizableHeaderAndFooterViewModel: NotifyPropertyChanged
    {
        #region Public Method

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        public CustomizableHeaderAndFooterViewModel(CustomizableHeaderAndFooterViewModel customizableHeaderAndFooterViewModel)
        {
           // The copy constructor copies only these fields; PageFooterLeftContent, the second-line
           // footer texts other than user details, PageHeaderRightContent and
           // PageHeaderTopLeftExperimentName keep their defaults in the copy.
           IsExperimentNameToDisplay = customizableHeaderAndFooterViewModel.IsExperimentNameToDisplay;
           IsImageToDisplay = customizableHeaderAndFooterViewModel.IsImageToDisplay;
           IsFilePathAndNameToDisplay = customizableHeaderAndFooterViewModel.IsFilePathAndNameToDisplay;
           IsApplicationNameToDisplay = customizableHeaderAndFooterViewModel.IsApplicationNameToDisplay;
           IsDateAndTimeToDisplay = customizableHeaderAndFooterViewModel.IsDateAndTimeToDisplay;
           IsPageNumberToDisplay = customizableHeaderAndFooterViewModel.IsPageNumberToDisplay;
            PageHeaderTopLeftCustomText = customizableHeaderAndFooterViewModel.PageHeaderTopLeftCustomText;
            PageHeaderTopCenterCustomText = customizableHeaderAndFooterViewModel.PageHeaderTopCenterCustomText;
            PageHeaderTopCenterSecondLineCustomText = customizableHeaderAndFooterViewModel.PageHeaderTopCenterSecondLineCustomText;
            CustomImagePath = customizableHeaderAndFooterViewModel.CustomImagePath;
            // Assigning through the DPI setter keeps the 96 to 300 rule, so a copied value is
            // always in range.
            DPI = customizableHeaderAndFooterViewModel.DPI;
            PageFooterLeftContent = customizableHeaderAndFooterViewModel.PageFooterLeftContent;
            PageFooterLeftContentSecondLineUserDetails = customizableHeaderAndFooterViewModel.PageFooterLeftContentSecondLineUserDetails;
        }

        /// <summary>
        /// Parameter less constructor.
        /// </summary>
        public CustomizableHeaderAndFooterViewModel()
        {

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Content Displayed in the Left Side of the footer.
        /// </summary>
        public string PageFooterLeftContent { get; set; }

        /// <summary>
        /// Content Displayed in the Left Side of the footers second line.
        /// </summary>
        public string PageFooterLeftContentSecondLine { get; set; }

        /// <summary>
        /// To display User Details in the footer.
        /// </summary>
        public string PageFooterLeftContentSecondLineUserDetails { get; set; }


        /// <summary>
        /// Content displayed in the right side of the footers second line.
        /// </summary>
        public string PageFooterRightContentSecondLine { get; set; }

        /// <summary>
        /// Content Displayed in the right side of the footer.
        /// </summary>
        public static string PageFooterRightContent =>  ApplicationSettingsHelper.SoftMaxProWithVersion();

        /// <summary>
        /// Content displayed on the right of the header.
        /// </summary>
        public string PageHeaderRightContent { get; set; }

        /// <summary>
        /// Content Displayed on the left top of header.
        /// </summary>
        public string PageHeaderTopLeftCustomText { get; set; }

        /// <summary>
        /// Content Displayed in the center of the header.
        /// </summary>
        public string PageHeaderTopCenterCustomText { get; set; }

        /// <summary>
        /// Content Displayed in the second line of the center of the header.
        /// </summary>
        public string PageHeaderTopCenterSecondLineCustomText { get; set; }

        /// <summary>
        /// Header Displayed when ExperimentName is not available
        /// </summary>
        public string PageHeaderTopLeftExperimentName { get; set; }

        /// <summary>
        /// ApplicationName.
        /// </summary>
        public static string SoftMaxProWithVersion => ApplicationSettingsHelper.SoftMaxProWithVersion();

        /// <summary>
        /// Path Showing the Custom Image.
        /// </summary>
        public string CustomImagePath
        {
            get { return mCustomImagePath; }
            set
            {
                mCustomImagePath = value;
                OnPropertyChanged("CustomImagePath");
            }
        }

        /// <summary>
        /// To Show ExperimentName on the top Left in the header.
        /// </summary>
        public Visibility IsExperimentNameToDisplay
        {
            get { return mIsExperimentNameToDisplay; }
            set
            {
                mIsExperimentNameToDisplay = value;
                OnPropertyChanged("IsExperimentNameToDisplay");
            }
        }

        /// <summary>
        /// To show Image on the Top Right in the header.
        /// </summary>
        public Visibility IsImageToDisplay
        {
            get { return mIsImageToDisplay; }
            set
            {
                mIsImageToDisplay = value;
                OnPropertyChanged("IsImageToDisplay");
            }
        }

        /// <summary>
        /// To display the File path and Name in the header.
        /// </summary>
        public Visibility IsFilePathAndNameToDisplay
        {
            get { return mIsFilePathAndNameToDisplay; }
            set
            {
                mIsFilePathAndNameToDisplay = value;
                OnPropertyChanged("IsFilePathAndNameToDisplay");
            }
        }

        /// <summary>
        /// To display the Application Name in the footer.
        /// </summary>
        public Visibility IsApplicationNameToDisplay
        {
            get { return mIsApplicationNameToDisplay; }
            set
            {
                mIsApplicationNameToDisplay = value;
                OnPropertyChanged("IsApplicationNameToDisplay");
            }
        }

        /// <summary>
        /// Display Date and time.
        /// </summary>
        public Visibility IsDateAndTimeToDisplay
        {
            get { return mIsDateAndTimeToDisplay; }
            set
            {
                mIsDateAndTimeToDisplay = value;
                OnPropertyChanged("IsDateAndTimeToDisplay");
            }
        }

        /// <summary>
        /// Display Page Number.
        /// </summary>
        public Visibility IsPageNumberToDisplay
        {
            get { return mIsPageNumberToDisplay; }
            set
            {
                mIsPageNumberToDisplay = value;
                OnPropertyChanged("IsPageNumberToDisplay");
            }
        }


        /// <summary>
        /// DPI of the image.
        /// </summary>
        public double DPI
        {
            get { return mDPI; }
            set
            {
                // Values outside 96 to 300 are ignored without error, leaving the previous value;
                // for example setting 600 keeps 96 on a new instance.
                if (value >= 96 && value <= 300)
                {
                    mDPI = value;
                    OnPropertyChanged("DPI");
                }
            }
        }
        #endregion

        #region Image Properties

        /// <summary>
        /// Image Displayed on top right Side of the header.
        /// </summary>
        public BitmapImage PageHeaderTopImage
        {
            get
            {
                // Returns null unless the image is visible and the file exists, so a blank or
                // stale path simply shows no image instead of throwing.
                if (IsImageToDisplay == Visibility.Visible && File.Exists(CustomImagePath))
                {
                    // A new BitmapImage is built on every read, so each binding refresh reloads
                    // the file from disk.
                    return new BitmapImage(new Uri(CustomImagePath, UriKind.RelativeOrAbsolute));
                }
                return null;
            }
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Checks for the equality of the two different view model.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Compares the display flags, the custom header texts, the image path, the user
            // details line and DPI; PageFooterLeftContent and the other plain footer and header
            // texts do not take part.
            CustomizableHeaderAndFooterViewModel customizableHeaderAndFooterViewModel =
                obj as CustomizableHeaderAndFooterViewModel;

            if (customizableHeaderAndFooterViewModel == null)
            {
                return false;
            }

            if (customizableHeaderAndFooterViewModel.IsExperimentNameToDisplay != IsExperimentNameToDisplay)
            {
                return false;
            }
            if (customizableHeaderAndFooterViewModel.IsImageToDisplay != IsImageToDisplay)
            {
                return false;
            }
            if (customizableHeaderAndFooterViewModel.IsFilePathAndNameToDisplay !=
                IsFilePathAndNameToDisplay)
            {
                return false;
            }
            if (customizableHeaderAndFooterViewModel.IsApplicationNameToDisplay !=
                IsApplicationNameToDisplay)
            {
                return false;
            }
            if (customizableHeaderAndFooterViewModel.IsDateAndTimeToDisplay != IsDateAndTimeToDisplay)
            {
                return false;
            }
            if (customizableHeaderAndFooterViewModel.IsPageNumberToDisplay != IsPageNumberToDisplay)
            {
                return false;
            }
            if (customizableHeaderAndFooterViewModel.PageHeaderTopLeftCustomText !=
                PageHeaderTopLeftCustomText)
            {
                return false;
            }
            if (customizableHeaderAndFooterViewModel.PageHeaderTopCenterCustomText !=
                PageHeaderTopCenterCustomText)
            {
                return false;
            }
            if (customizableHeaderAndFooterViewModel.PageHeaderTopCenterSecondLineCustomText !=
                PageHeaderTopCenterSecondLineCustomText)
            {
                return false;
            }
            // Paths are compared as exact strings, so two spellings of the same file count as
            // different settings.
            if (customizableHeaderAndFooterViewModel.CustomImagePath != CustomImagePath)
            {
                return false;
            }
            if (customizableHeaderAndFooterViewModel.PageFooterLeftContentSecondLineUserDetails !=
                PageFooterLeftContentSecondLineUserDetails)
            {
                return false;
            }
            if (customizableHeaderAndFooterViewModel.DPI != DPI)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            // This returns the base hash code while Equals compares values, so two equal instances
            // can hash differently and should not be used as dictionary or set keys by value.
            return base.GetHashCode();
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// These four default to Visible, the first enum value, while the image and application
        /// name start Hidden.
        /// </summary>
        private Visibility mIsExperimentNameToDisplay;
        private Visibility mIsFilePathAndNameToDisplay;
        private Visibility mIsDateAndTimeToDisplay;
        private Visibility mIsPageNumberToDisplay;
        private Visibility mIsImageToDisplay = Visibility.Hidden;
        private Visibility mIsApplicationNameToDisplay = Visibility.Hidden;
        private string mCustomImagePath;
        /// <summary>
        /// Starts at 96, the lowest value the DPI setter accepts.
        /// </summary>
        private double mDPI = 96;
        #endregion
    }
}
