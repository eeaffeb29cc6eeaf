/*
 * Window that shows a WellZoomWindowViewModel as its data context and initializes the imaging
 * runtime before building its XAML content. Unlike WellViewWindow, it keeps no reference to the
 * view model. Its Loaded and Closing handlers are empty, and DoDispose only unhooks them, leaving
 * the view model to whoever created it. F1 and the SettingsHelp command open a help topic looked
 * up by resource key.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.LMBPlugIn.SettingsUI;

namespace SoftMaxPro.LMBPlugIn.PellalinControls
{
    /// <summary>
    /// Interaction logic for WellZoomWindow.xaml
    /// </summary>
    public partial class WellZoomWindow : CustomizableWindow
    {
        #region Public and Private Fields

        public static RoutedCommand SettingsHelp => s_SettingsHelp;
        private static readonly RoutedCommand s_SettingsHelp = new RoutedCommand();

        #endregion

        #region Ctor and Private Methods

        internal WellZoomWindow(WellZoomWindowViewModel wellZoomWindowViewModel)
        {
            ImagingAPIRuntimeController.Instance.Init();
            InitializeComponent();

            // The caller keeps ownership of the view model; ZoomWellControl disposes it
            // separately.
            DataContext = wellZoomWindowViewModel;

            Loaded += WellZoomWindow_Loaded;
            Closing += WellZoomWindow_Closing;
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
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

        private void WellZoomWindow_Loaded(object sender, RoutedEventArgs e)
        {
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
            var helper = new ResourceHelper();
            // Uses a different resource key from WellViewWindow, so each window opens its own
            // topic.
            return helper.ContextSensitiveTopicHelperGetString("TopicIDOfImagingDataZoomWell");
        }

        protected override void DoDispose()
        {
            Loaded -= WellZoomWindow_Loaded;
            Closing -= WellZoomWindow_Closing;
        }

        #endregion
    }
}
