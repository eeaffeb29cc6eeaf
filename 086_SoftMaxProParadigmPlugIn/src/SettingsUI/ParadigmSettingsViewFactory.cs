/*
 * Tells the settings framework which views the plug-in offers. It offers only the standard view,
 * which StandardSettingsView builds from the pane view model. There is no acquisition view and no
 * toggling between views. Instances come only from Generate because the constructor is private.
 * Both availability update methods are empty, so the reported availability never changes.
 */
using System.Windows.Controls;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Used to determine which settings views should be displayed
    /// </summary>
    class ParadigmSettingsViewFactory : ISettingsViewFactory
    {
        /// <summary>
        /// Private, so instances are obtained through Generate.
        /// </summary>
        private ParadigmSettingsViewFactory()
        { 
        }

        #region Internal Members

        /// <summary>
        /// Static creator method
        /// </summary>
        internal static ISettingsViewFactory Generate()
        {
            return new ParadigmSettingsViewFactory();
        }

        #endregion

        #region ISettingsViewFactory Members

        public bool SupportsViewToggle
        {
            get
            {
                // With no toggle, the standard view is the only view shown.
                return false;
            }
        }


        public bool IsStandardViewAvailable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Create the Standard Settings View
        /// </summary>
        public UserControl CreateStandardView(ParadigmSettingsPaneViewModel paneViewModel)
        {
            return StandardSettingsView.Generate(paneViewModel);
        }

        public bool IsAcquisitionViewAvailable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Create the Acquisition Settings View
        /// </summary>
        public UserControl CreateAcquisitionView(IParadigmSettings settings)
        {
            // Returns null, consistent with IsAcquisitionViewAvailable reporting false.
            return null;
        }

        /// <summary>
        /// Availability is fixed, so this overload and the next do nothing.
        /// </summary>
        public void UpdateViewAvailability(IParadigmSettings settings)
        {
            
        }

        public void UpdateViewAvailability(CartridgeTypeObject selectedCartridge, ReadType readType)
        {

        }

        public bool IsAcquisitionViewDefault
        {
            get
            {
                // False leaves the standard view as the default.
                return false;
            }
        }

        #endregion
    }
}
