using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Threading;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.ApplicationController;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp.Instrument
{
    /// <summary>
    /// Interaction logic for InstrumentControlReadStatus.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public partial class InstrumentControlReadStatus : UserControl
    {
        // This is a read-only View Model that mediates between the
        // ReadController object and the GUI.
        private readonly InstrumentControlReadStatusViewModel mViewModel;
        private bool disposed = false;


        public InstrumentControlReadStatus()
        {
            this.InitializeComponent();
            // The view model is created here and lives until Dispose; it is never null after
            // construction.
            mViewModel = new InstrumentControlReadStatusViewModel(SoftMaxPro.ApplicationController.ApplicationController.DocumentController);

            this.DataContext = mViewModel;

            // Status events can arrive off the UI thread; the handler marshals them.
            mViewModel.UpdateGUIOnReaderStatusChange += new EventHandler(this.ReadController_ReaderStatusChanged);
        }

        public InstrumentControlReadStatusViewModel ViewModel
        {
            get
            {
                return mViewModel;
            }

        }

        /// <summary>
        /// This is called when the control is loaded. The GUI is bound to the read controller here.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, EventArgs e)
        {
            // Make sure the IsInDesignMode is not set otherwise the designer will get this error.
            // System.InvalidOperationException : Unable to create the design view because an unhandled exception was raised.
            //VS hangs when you try to open this xaml file because it gets stuck in a infinite message.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                // Skipped in design mode, where the application's document controller is not
                // available.
                this.BindUIWithViewModel();
            }
        }

        /// <summary>
        /// This method is called once when the control is
        /// loaded.  It is used to connect the GUI windows
        /// to the matching ReadController properties.
        /// </summary>
        private void BindUIWithViewModel()
        {
            // The GUI needs to update whenever the ReadController states
            // change.
            Binding bindingToPlateReading = new Binding("ReadPlateString");
            // These are one-way text bindings, so the source trigger has no effect on display.
            bindingToPlateReading.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            NameOfPlateBeingRead.SetBinding(TextBlock.TextProperty, bindingToPlateReading);

            Binding bindingToReaderElapseTime1 = new Binding("ReadElapsedTime");
            bindingToReaderElapseTime1.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            ElapsedTimeTextBlock.SetBinding(TextBlock.TextProperty, bindingToReaderElapseTime1);

            Binding bindingToReaderElasped = new Binding("ReadIndexString");
            bindingToReaderElasped.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            ReadingInfoTextBlock.SetBinding(TextBlock.TextProperty, bindingToReaderElasped);

            //So that the present reader controller properties will be updated on GUI
            NameOfPlateBeingRead.DataContext = ElapsedTimeTextBlock.DataContext = ReadingInfoTextBlock.DataContext = SoftMaxPro.ApplicationController.ApplicationController.DocumentController.ReadController;
        }

        private delegate void NoArgDelegate();

        private void ReadController_ReaderStatusChanged(object sender, EventArgs e)
        {
            if (this.Dispatcher.CheckAccess())
            {
                // Makes WPF re-query CanExecute so the read buttons enable or disable with the new
                // status.
                CommandManager.InvalidateRequerySuggested();
                // A synchronous, empty dispatch at Loaded priority waits until higher-priority
                // work, including binding updates, has run before returning.
                Dispatcher.Invoke(DispatcherPriority.Loaded, new NoArgDelegate(delegate
                {
                        // Do nothing, needed to make binding update...
                }));
            }
            else
            {
                // Reposts to the UI thread with the same arguments.
                Dispatcher.BeginInvoke(new EventHandler(ReadController_ReaderStatusChanged), sender, e);
            }

        }

        #region IDisposable members

        /// <summary>
        /// Implement IDisposable.
        /// Do not make this method virtual.
        /// A derived class should not be able to override this method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cleans up the resources.
        /// </summary>
        /// <param name="disposing">specifies whether its dispose function call or finalizer call.</param>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Remove event handlers
                    mViewModel.Dispose();
                    mViewModel.UpdateGUIOnReaderStatusChange -= this.ReadController_ReaderStatusChanged;
                    UnsubscribeEvents();

                }

                // Note disposing has been done.
                disposed = true;
            }
        }

        #endregion

        /// <summary>
        /// Disconnects this control from the view model events it is still hooked to.
        /// </summary>
        private void UnsubscribeEvents()
        {
            mViewModel.UpdateGUIOnReaderStatusChange -= this.ReadController_ReaderStatusChanged;
        }

        /// <summary>
        /// This event handler get called when the Read Plate button pressed on GUI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ReadPlateOrCuvette_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            mViewModel.ReadStopCommand.ReadPlateOrCuvette();
        }




        /// <summary>
        /// This event handler is called when WPF wants to find out whether
        /// a command (e.g. read) is currently possible.  This helps GUI to
        /// enable/disable buttons.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadPlateOrCuvette_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // If the view model does not exist yet, you cannot read.
            e.CanExecute = (this.mViewModel != null && mViewModel.ReadStopCommand.IsReadButtonEnabled);

        }

        /// <summary>
        /// This event handler get called when the cuvette reference read is requested on GUI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ReadCuvetteRef_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            mViewModel.ReadCuvetteRef();
        }


        /// <summary>
        /// This event handler is called when WPF wants to find out whether
        /// a command (e.g. ReadCuvetteRef) is currently possible.  This helps GUI to
        /// enable/disable buttons.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadCuvetteRef_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // If the view model does not exist yet, you cannot read.
            e.CanExecute = (this.mViewModel != null && mViewModel.IsRefReadButtonEnabled);
        }

    }
}
