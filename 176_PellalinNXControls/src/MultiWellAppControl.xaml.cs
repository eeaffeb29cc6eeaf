/*
 * Code-behind for a control whose load handler makes the host window size itself to its content,
 * turns off resizing, subscribes to the global controller-closing event and then flags the control
 * as ready. The subscription token kept from loading is passed back to unsubscribe in the unload
 * handler. When the closing event names the controller that is this control's DataContext, the
 * host window is closed. A mouse double-click runs the view model's bring-to-front command when
 * the command allows it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Pellalin.NX.ViewModels;
using BelleRo.Controls;
using BelleRo.Globals;
using BelleRo.Utilities;
using Microsoft.Practices.Composite.Events;
using System.Diagnostics.CodeAnalysis;

namespace Pellalin.NX.Controls
{
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
    internal partial class MultiWellAppControl 
    {
        /// <summary>
        /// Defaults to false and binds two-way by default, so a bound view-model property learns
        /// when the load handler has finished its setup.
        /// </summary>
        public static readonly DependencyProperty IsAppControlReadyProperty =
            DependencyProperty.Register("IsAppControlReady",
                                        typeof(bool),
                                        typeof(MultiWellAppControl),
                                        new FrameworkPropertyMetadata(false,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        public MultiWellAppControl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Token from the subscription made in the load handler, needed to unsubscribe again in the
        /// unload handler.
        /// </summary>
        private Microsoft.Practices.Composite.Events.SubscriptionToken _closingToken;

        public bool IsAppControlReady
        {
            get { return (bool) GetValue(IsAppControlReadyProperty); }
            set { SetValue(IsAppControlReadyProperty, value); }
        }

        private void _HandleLoaded(object sender, RoutedEventArgs e)
        {
            var window = WindowUtilities.FindWindowParent(this);
            if (window != null)
            {
                window.SizeToContent = SizeToContent.WidthAndHeight;
                window.ResizeMode = ResizeMode.NoResize;
            }

            // Subscribing on load rather than in the constructor pairs this with the unsubscribe
            // in the unload handler.
            _closingToken = GlobalEvents.Subscribe<ControllerClosing, ControllerClosingParameters>(_HandleControllerClosingEvent);

            // Set last, so anything bound to the flag sees the window settings and the
            // subscription already in place.
            IsAppControlReady = true;
        }

        private void _HandleUnloaded(object sender, RoutedEventArgs e)
        {
            GlobalEvents.Unsubscribe<ControllerClosing>(_closingToken);
        }

        private void _HandleControllerClosingEvent(ControllerClosingParameters parameters)
        {
            // Reference comparison on the DataContext: only the window showing this controller
            // closes, and closing events for other controllers are ignored.
            if (DataContext == parameters.Controller)
            {
                var window = WindowUtilities.FindWindowParent(this);
                
                if (window != null)
                {
                    window.Close();
                }
            }
        }

        private void _HandleMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var viewModel = DataContext as MultiWellAppControlViewModel;

            if (viewModel != null)
            {
                var command = viewModel.BringWellZoomViewerToFront;

                // CanExecute is checked first so a disabled command is not run; the command takes
                // no parameter.
                if (command != null && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
        }
    }
}
