/*
 * Ribbon group whose bindings use a status view model built on the application-wide
 * DocumentController. Its button opens the instrument connection dialog modally, owned by the main
 * window, and disposes the dialog once it has closed. Disposing the group disposes the view model.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.ViewController.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp.Instrument
{
    /// <summary>
    /// Interaction logic for InstrumentStatusRibbonGroup.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Dispose is called for the disposable member in Dispose of this class.")]
    public partial class InstrumentStatusRibbonGroup : UserControl
    {
        /// <summary>
        /// Created once in the constructor and also used as the DataContext; Dispose disposes it.
        /// </summary>
        private readonly InstrumentStatusRibbonGroupViewModel mViewModel;

        public InstrumentStatusRibbonGroup()
        {
            this.InitializeComponent();
            mViewModel = new InstrumentStatusRibbonGroupViewModel(SoftMaxPro.ApplicationController.ApplicationController.DocumentController);
            this.DataContext = mViewModel;
        }

        private void InstrumentControlDialogButton_Click(object sender, RoutedEventArgs e)
        {
            InstrumentConnectionDialog instrumentControlDlg = new InstrumentConnectionDialog();
            instrumentControlDlg.Owner = Application.Current.MainWindow;
            // ShowDialog returns only after the dialog has closed, and by then its Closing handler
            // has already disposed the connection control.
            instrumentControlDlg.ShowDialog();
            // Disposing after close removes the dialog's Closing subscription.
            instrumentControlDlg.Dispose();
        }

        #region IDisposable members

        /// <summary>
        /// Implement IDisposable.
        /// Do not make this method virtual.
        /// A derived class should not be able to override this method.
        /// </summary>
        public void Dispose()
        {
            mViewModel.Dispose();
        }

        #endregion
    }
}
