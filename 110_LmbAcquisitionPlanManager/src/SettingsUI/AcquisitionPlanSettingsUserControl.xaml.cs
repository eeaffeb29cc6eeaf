/*
 * Hosts an acquisition plan editor inside a settings panel. The constructor asks the editor
 * factory for a control and its view model, shows the control in ContentControl and keeps the view
 * model for the error query. Disposal releases the hosted content if it is disposable, then clears
 * it.
 */
using System;
using System.Windows.Controls;
using AcquisitionPlanLib;
using AcquisitionPlanUI;
using AcquisitionPlanUI.ViewModels;
using SoftMaxPro.Readers.SettingsUI;

namespace LmbAcquisitionPlanManager.SettingsUI
{
    /// <summary>
    /// Interaction logic for AcquisitionPlanSettingsUserControl.xaml
    /// </summary>
    public partial class AcquisitionPlanSettingsUserControl : UserControl, ISettingsUserControl
    {
        private readonly IAcquisitionPlanViewModel _acquisitionPlanViewModel;

        private bool mDisposed = false;

        public AcquisitionPlanSettingsUserControl(IAcquisitionPlanManager apm)
        {
            InitializeComponent();

            // The out argument is the only place the readonly view model field is set; if the
            // factory leaves it null, the control reports an error from then on.
            ContentControl.Content = AcquisitionPlanEditorFactory.CreateEditorControl(apm, out _acquisitionPlanViewModel);
        }

        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = String.Empty;

            // An error is reported when there is no view model or it will not accept the current
            // plan; the message is always empty.
            return _acquisitionPlanViewModel == null || !_acquisitionPlanViewModel.CanAcceptPlan;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// mDisposed makes any call after the first do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
                if (disposing)
                {
                    IDisposable disposableContent = ContentControl.Content as IDisposable;

                    if (disposableContent != null)
                        disposableContent.Dispose();

                    // Clearing Content detaches the disposed editor so it is no longer shown.
                    ContentControl.Content = null;
                }
            }
            mDisposed = true;
        }
    }
}
