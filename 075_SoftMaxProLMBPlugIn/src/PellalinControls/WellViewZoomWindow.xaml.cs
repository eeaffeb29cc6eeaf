/*
 * Modal zoom window for a well image, bound to a WellViewWindowZoomViewModel. The constructor
 * initializes the imaging runtime, builds the XAML, then sets the view model as DataContext.
 * Pressing F1 or running the SettingsHelp command opens a help topic whose id comes from a
 * resource key. DoDispose disposes the view model and detaches the window's own Loaded and Closing
 * handlers.
 */
#region Usings
using System.ComponentModel;
using System.Windows.Input;
using SoftMaxPro.DynamicHelp;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
#endregion

namespace SoftMaxPro.LMBPlugIn.PellalinControls
{
    /// <summary>
    /// Interaction logic for WellViewZoomWindow.xaml
    /// </summary>
    public partial class WellViewZoomWindow : CustomizableWindow
    {
        WellViewWindowZoomViewModel _wellZoomWindowViewModel;
        public static RoutedCommand SettingsHelp
        {
            get
            {
                return s_SettingsHelp;
            }
        }
        internal WellViewZoomWindow(WellViewWindowZoomViewModel wellZoomWindowViewModel)
        {
            // Init is called here as well as in the view model's static constructor.
            SettingsUI.ImagingAPIRuntimeController.Instance.Init();
            _wellZoomWindowViewModel = wellZoomWindowViewModel;
            InitializeComponent();

            // Set after InitializeComponent, so the XAML bindings resolve against the view model.
            DataContext = _wellZoomWindowViewModel;
            Loaded += WellZoomWindow_Loaded;
            Closing += WellZoomWindow_Closing;
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Tests the keyboard state rather than e.Key, so any key press while F1 is held down
            // opens help.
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
        }

        private void WellZoomWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void buttonClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        private void SettingsHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private static void NavigateToTopicIdInHelpFile()
        {
            string topicId = GetTopicId();
            DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicId);
        }

        private static string GetTopicId()
        {
            ResourceHelper resourceHelper = new ResourceHelper();
            // The topic id is looked up under a fixed resource key.
            return resourceHelper.ContextSensitiveTopicHelperGetString("TopicIDOfImageZoomWell");
        }

        protected override void DoDispose()
        {
            // Nulling the field stops a second DoDispose call from disposing the view model again.
            if (_wellZoomWindowViewModel != null)
            {
                _wellZoomWindowViewModel.Dispose();
                _wellZoomWindowViewModel = null;
            }
            Loaded -= WellZoomWindow_Loaded;
            Closing -= WellZoomWindow_Closing;
        }

        /// <summary>
        /// A single command instance shared by every window, exposed through the static
        /// SettingsHelp property.
        /// </summary>
        private static readonly RoutedCommand s_SettingsHelp = new RoutedCommand();
    }
}
