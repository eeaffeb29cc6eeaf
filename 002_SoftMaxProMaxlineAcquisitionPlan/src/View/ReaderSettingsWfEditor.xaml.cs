/*
 * Dialog window for editing reader settings as a workflow. Assigning AcquisitionPlanManager builds
 * a new ReaderSettingsWfEditorViewModel and stores it in ViewModel, whose callback makes it the
 * DataContext. OK closes the window with a true result only when the view model reports a valid
 * plan; Cancel closes it with false. The edited settings are then read from the manager that the
 * view model holds.
 */
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.View
{
    /// <summary>
    /// Interaction logic for ReaderSettingsWfEditor.xaml
    /// </summary>
    public partial class ReaderSettingsWfEditor : CustomizableWindow, ISettingsEditor
    {
        public ReaderSettingsWfEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The change callback is what makes the view model the window's DataContext; the default
        /// value is null.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(ReaderSettingsWfEditorViewModel), typeof(ReaderSettingsWfEditor), new PropertyMetadata(null, ViewModelPropertyChangedCallback));

        /// <summary>
        /// Null values, and values that are not ReaderSettingsWfEditorViewModel, are ignored, so
        /// clearing ViewModel leaves the previous DataContext in place.
        /// </summary>
        private static void ViewModelPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var readerSettingsWfEditor = dependencyObject as ReaderSettingsWfEditor;
            if (dependencyPropertyChangedEventArgs.NewValue == null)
            {
                return;
            }
            var viewModel = dependencyPropertyChangedEventArgs.NewValue as ReaderSettingsWfEditorViewModel;
            if (readerSettingsWfEditor == null || viewModel == null)
            {
                return;
            }
            readerSettingsWfEditor.DataContext = viewModel;
        }

        internal ReaderSettingsWfEditorViewModel ViewModel
        {
            get { return (ReaderSettingsWfEditorViewModel) GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        public static readonly DependencyProperty AcquisitionPlanManagerProperty = DependencyProperty.Register("AcquisitionPlanManager", typeof(IMaxlineAcquisitionPlanManager), typeof(ReaderSettingsWfEditor), new PropertyMetadata(null, AcquisitionPlanManagerChanged));

        /// <summary>
        /// Every non-null manager assigned here gets a new view model, which replaces the previous
        /// one and its workflow host.
        /// </summary>
        private static void AcquisitionPlanManagerChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var wfRunner = dependencyObject as ReaderSettingsWfEditor;
            if (dependencyPropertyChangedEventArgs.NewValue == null)
            {
                return;
            }
            var manager = dependencyPropertyChangedEventArgs.NewValue as IMaxlineAcquisitionPlanManager;
            if (wfRunner == null || manager == null)
            {
                return;
            }
            wfRunner.ViewModel = new ReaderSettingsWfEditorViewModel(manager);
        }

        public IMaxlineAcquisitionPlanManager AcquisitionPlanManager
        {
            get { return (IMaxlineAcquisitionPlanManager) GetValue(AcquisitionPlanManagerProperty); }
            set { SetValue(AcquisitionPlanManagerProperty, value); }
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// When the plan is invalid, the window stays open with no result, so the user must correct
        /// the workflow or cancel.
        /// </summary>
        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (!ViewModel.IsSettingsPlanValid)
            {
                return;
            }
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// get an instance of a class that contains settings and can it edit "save as new" the new settings
        /// previous class instance leaves unchanged
        /// </summary>
        /// <returns></returns>
        public ReaderSettingsBase GetEditedSettings()
        {
            // This needs a manager to have been assigned already, since ViewModel is only created
            // from one.
            return ViewModel.Manager.GetEditedSettings();
        }
    }
}
