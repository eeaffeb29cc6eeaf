/*
 * Code-behind for the plan editor dialog. Setting AcquisitionPlanManager builds a new
 * AcquisitionPlanViewModel from the manager and its defined plan names and stores it in ViewModel.
 * The ViewModel change callback then makes that view model the DataContext. Both callbacks ignore
 * null or wrongly typed values, which leaves the current view model and DataContext in place.
 * Cancel clears the view model's steps before closing, while OK closes with a true result and
 * leaves the steps as they are.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using AcquisitionPlanLib;
using AcquisitionPlanUI.ViewModels;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace AcquisitionPlanUI.Views
{
    /// <summary>
    /// Interaction logic for AcquisitionPlanEditor.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class AcquisitionPlanEditor
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel",
            typeof(AcquisitionPlanViewModel), typeof(AcquisitionPlanEditor), new PropertyMetadata(null, ViewModelPropertyChangedCallback));

        private static void ViewModelPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            AcquisitionPlanEditor view = dependencyObject as AcquisitionPlanEditor;
            if (dependencyPropertyChangedEventArgs.NewValue == null) return;

            AcquisitionPlanViewModel newValue = dependencyPropertyChangedEventArgs.NewValue as AcquisitionPlanViewModel;
            if (view == null || newValue == null) return;

            view.DataContext = newValue;
        }

        internal AcquisitionPlanViewModel ViewModel
        {
            get { return (AcquisitionPlanViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        public static readonly DependencyProperty AcquisitionPlanManagerProperty = DependencyProperty.Register("AcquisitionPlanManager",
            typeof(IAcquisitionPlanManager), typeof(AcquisitionPlanEditor), new PropertyMetadata(null, AcquisitionPlanManagerChanged));

        private static void AcquisitionPlanManagerChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            AcquisitionPlanEditor view = dependencyObject as AcquisitionPlanEditor;
            if (dependencyPropertyChangedEventArgs.NewValue == null) return;

            IAcquisitionPlanManager newValue = dependencyPropertyChangedEventArgs.NewValue as IAcquisitionPlanManager;
            if (view == null || newValue == null)
            {
                return;
            }
            // A new view model is built on every manager change, so no state from a previous view
            // model carries over.
            view.ViewModel = new AcquisitionPlanViewModel(newValue.GetDefinedAcquisitionPlanNames(), newValue);
        }

        public IAcquisitionPlanManager AcquisitionPlanManager
        {
            get { return (IAcquisitionPlanManager)GetValue(AcquisitionPlanManagerProperty); }
            set { SetValue(AcquisitionPlanManagerProperty, value); }
        }

        internal AcquisitionPlanEditor() { InitializeComponent(); }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            // cancel the dialog box
            DialogResult = false;
            // Steps are cleared only on this path; the OK handler keeps them.
            if (ViewModel != null) ViewModel.ClearSteps();
            Close();
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // WPF allows DialogResult to be set only on a window opened with ShowDialog, and
            // setting it closes that window.
            DialogResult = true;
            Close();
        }
    }
}
