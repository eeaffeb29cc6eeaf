using System.Windows;
using System.Windows.Input;
using SoftMaxPro.Logger;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Defines a view model for a common help
    /// </summary>
    public class CommonHelpViewModel
    {
        /// <summary>
        /// Gets a help command which should only be called from within a window
        /// </summary>
        public static readonly RoutedCommand DialogHelp = new RoutedCommand(nameof(DialogHelp), typeof(Window));

        /// <summary>
        /// Creates a new instance
        /// </summary>
        public static CommonHelpViewModel NewInstance(Window window)
        {
            return new CommonHelpViewModel(window);
        }

        /// <summary>
        /// This method wrappers the smp help call. 
        /// </summary>
        private CommonHelpViewModel(Window window)
        {
            // Subscribes to the window's KeyDown; the window keeps this instance alive through
            // that handler.
            window.KeyDown += CustomizableWindow_KeyDown;

            AddCommandBinding(window);
        }

        /// <summary>
        /// Access help file with the requested topic ID
        /// </summary>
        public void NavigateToTopicIdInHelpFile()
        {
            // A null owner control is passed, so the help view is not parented to this window.
            DynamicHelp.DynamicHelp.ShowHelpTopic(null, TopicId);
        }

        /// <summary>
        /// The id of the help topic to be shown (as defined in the map-ID file)
        /// </summary>
        public string TopicId { get; set; }

        private bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        /// <summary>
        /// Add command binding to the help command for windows with a Key.F1 input gestur
        /// </summary>
        /// <param name="window"></param>
        private void AddCommandBinding(Window window)
        {
            var commandBinding = new CommandBinding();
            commandBinding.Command = DialogHelp;
            commandBinding.Executed += CommandBinding_ShowHelp;

            window.CommandBindings.Add(commandBinding);
        }

        private void CommandBinding_ShowHelp(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        /// <summary>
        /// Start help when F1 is pressed in an open window in SMP.
        /// </summary>
        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 is checked here as well as through the command binding, so F1 routed through both
            // paths can open help twice.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
                
                // Traced only for the F1 key path, not when help comes from the command.
                SmpLogger.Trace(TraceEventId.HelpTopic, "HelpTopic: " + TopicId, sender.ToString());
            }
        }
    }
}
