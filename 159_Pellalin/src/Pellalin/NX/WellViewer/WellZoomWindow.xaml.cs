using System;
using System.Windows;
using BelleRo.Controls;

namespace Pellalin.NX.WellViewer
{
    internal partial class WellZoomWindow : Window
    {
        public WellZoomWindow()
        {
            this.InitializeComponent();
        }

        private void _OnLoaded(object sender, RoutedEventArgs e)
        {
            // Make sure this window shows all the way to the front.
            WindowUtilities.ForceWindowToFront(this);
        }

        private void _OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The window only cleans up when its DataContext is a controller; any other
            // DataContext is left alone.
            var controller = this.DataContext as WellZoomViewerController;
            if (controller != null)
            {
                // Get dataset and call Close() on the dispatcher.
                // Want to guarantee that it gets done, but to postpone it until we're done closing this window.
                var datasetViewModel = controller.MultiWellDatasetViewModel;
                if (datasetViewModel != null)
                {
                    Action action = datasetViewModel.Close;
                    // The view model is captured before controller.Close nulls the property, and
                    // its Close is queued so it runs after the window finishes unloading.
                    this.Dispatcher.BeginInvoke(action);
                }

                // Close the Controller.
                controller.Close();
            }
        }
    }
}
