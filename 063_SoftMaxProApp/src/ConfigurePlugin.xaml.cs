/*
 * Lets the user pick one plugin name from a sorted list in a dialog whose OK and Cancel buttons
 * close it with a true or false result. The view model copies and sorts the names, preselects the
 * first one, and supplies the static routed commands and their handlers. The window registers
 * those handlers in its own CommandBindings and attaches the commands to its buttons, so the
 * handlers receive the window as sender.
 */
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using System.Windows.Input;

namespace SoftMaxProApp
{    
    /// <summary>
    /// View model for the configure plugin window
    /// </summary>
    public class ConfigurePluginViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        string mSelectedPlugin;
        System.Collections.Generic.List<string> mAvailablePluginList; 

        public static readonly RoutedCommand OkCommand = new RoutedCommand();
        public static readonly RoutedCommand CancelCommand = new RoutedCommand();

        public ConfigurePluginViewModel(System.Collections.Generic.IEnumerable<string> pluginList)
        {
            // The input is copied, so later changes to the caller's sequence do not reach the list
            // the dialog shows.
            mAvailablePluginList = new System.Collections.Generic.List<string>();
            foreach (var plugin in pluginList)
            {
                mAvailablePluginList.Add(plugin);
            }
            // The list is sorted with the default string comparer, which follows the current
            // culture, before the first item is preselected.
            mAvailablePluginList.Sort();
            // With no plugins, SelectedPlugin stays null and no change notice is raised.
            if (mAvailablePluginList.Count > 0)
            {
                SelectedPlugin = mAvailablePluginList[0];
            }
        }

        public System.Collections.Generic.List<string> AvailablePluginList
        {
            get
            {
                return mAvailablePluginList;
            }
        }

        public string SelectedPlugin
        {
            get
            {
                return mSelectedPlugin;
            }
            set
            {
                // Raises the notice on every set, even when the value is unchanged.
                mSelectedPlugin = value;
                Notify("SelectedPlugin");
            }
        }

        /// <summary>
        /// The sender is the window that holds the binding; setting DialogResult only works on a
        /// window opened with ShowDialog.
        /// </summary>
        internal void CommandBindingOkExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            (sender as Window).DialogResult = true;
            (sender as Window).Close();
        }

        /// <summary>
        /// OK is always enabled, including when no plugin is selected.
        /// </summary>
        internal void CommandBindingOkCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        internal void CommandBindingCancelExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            (sender as Window).DialogResult = false;
            (sender as Window).Close();
        }

        internal void CommandBindingCancelCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void Notify(string propertyName)
        {
            // The null check skips raising the event when nothing is subscribed.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public partial class ConfigurePlugin : CustomizableWindow
    {
        ConfigurePluginViewModel mConfigurePluginViewModel; 

        public ConfigurePlugin(ConfigurePluginViewModel configurePluginViewModel)
        {
            mConfigurePluginViewModel = configurePluginViewModel;
            InitializeComponent();
            DataContext = mConfigurePluginViewModel;
 
            // Command bindings must be implemented here instead of through the
            // configuredialoguserinput's commandbinding property.  This is because
            // implementations of the commandbinding props getter return an array, and then
            // the implementation of the setter expects a second commandbinding element, while their
            // getter implementation will always return an array of one element. This will result in an
            // inability to add to the built array.
            CommandBinding commandBinding = new CommandBinding(
                ConfigurePluginViewModel.OkCommand,
                new ExecutedRoutedEventHandler(mConfigurePluginViewModel.CommandBindingOkExecuted),
                new CanExecuteRoutedEventHandler(mConfigurePluginViewModel.CommandBindingOkCanExecute));
            CommandBindings.Add(commandBinding);

            commandBinding = new CommandBinding(
                ConfigurePluginViewModel.CancelCommand,
                new ExecutedRoutedEventHandler(mConfigurePluginViewModel.CommandBindingCancelExecuted),
                new CanExecuteRoutedEventHandler(mConfigurePluginViewModel.CommandBindingCancelCanExecute));
            CommandBindings.Add(commandBinding);
            // The commands are attached after both bindings exist, so CanExecute routing from the
            // buttons already reaches the window's handlers.
            btnOk.Command = ConfigurePluginViewModel.OkCommand;
            btnCancel.Command = ConfigurePluginViewModel.CancelCommand;

        }   
    }
}
