/*
 * Window that shows a WellViewWindowViewModel as its data context. The constructor initializes the
 * imaging runtime before building the XAML content, and it hooks Loaded and Closing. Loaded turns
 * on segmentation if SetShowSegmentation was called first, and Closing forwards to the view
 * model's Closing. F1 and the SettingsHelp command open the same help topic, and DoDispose
 * disposes the view model and removes both handlers.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.LMBPlugIn.SettingsUI;

namespace SoftMaxPro.LMBPlugIn.PellalinControls
{
    /// <summary>
    /// Interaction logic for WellViewWindow.xaml
    /// </summary>
    public partial class WellViewWindow : CustomizableWindow
    {
        #region Public and Private Fields

        /// <summary>
        /// Static, so every window instance shares one command object.
        /// </summary>
        public static RoutedCommand SettingsHelp => s_SettingsHelp;
        private WellViewWindowViewModel _wellZoomWindowViewModel;
        private bool _showSegmentation;
        private static readonly RoutedCommand s_SettingsHelp = new RoutedCommand();

        #endregion

        #region Private Methods

        internal WellViewWindow(WellViewWindowViewModel wellZoomWindowViewModel)
        {
            // Runs before InitializeComponent, so the runtime is initialized before the XAML
            // elements are created.
            ImagingAPIRuntimeController.Instance.Init();
            InitializeComponent();

            _wellZoomWindowViewModel = wellZoomWindowViewModel;

            DataContext = _wellZoomWindowViewModel;

            Loaded += WellZoomWindow_Loaded;
            Closing += WellZoomWindow_Closing;

            _showSegmentation = false;
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Tests whether F1 is currently down on the keyboard device rather than reading the
            // event's key.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        private void WellZoomWindow_Closing(object sender, CancelEventArgs e)
        {
            // Closes the display model; disposing the view model is left to DoDispose.
            _wellZoomWindowViewModel.Closing();
        }

        private void WellZoomWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag is read only here, so SetShowSegmentation takes effect only if called
            // before the window loads.
            if (_showSegmentation && _wellZoomWindowViewModel != null)
            {
                _wellZoomWindowViewModel.ShowSegmentation();
            }
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region internal Methods

        internal void SetShowSegmentation()
        {
            _showSegmentation = true;
        }

        private void SettingsHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private static void NavigateToTopicIdInHelpFile()
        {
            string topicId = GetTopicId();
            // Passes no owner object; the topic ID comes from the resource lookup below.
            DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicId);
        }

        private static string GetTopicId()
        {
            var helper = new ResourceHelper();
            // Resolves the topic ID through a resource key rather than a literal.
            return helper.ContextSensitiveTopicHelperGetString("TopicIDOfImageZoomWell");
        }

        protected override void DoDispose()
        {
            if (_wellZoomWindowViewModel != null)
            {
                // Clearing the field makes a repeated DoDispose skip the view model.
                _wellZoomWindowViewModel.Dispose();
                _wellZoomWindowViewModel = null;
            }

            Loaded -= WellZoomWindow_Loaded;
            Closing -= WellZoomWindow_Closing;
        }

        #endregion
    }
}
