/*
 * Each dialog in these files builds one of these helpers to bind its view model, register it with
 * GuiAccessor under the view model's type name, and wire F1 and the GxPHelp command to the
 * dialog's help topic. ShowUI and CloseUI first flag the request on the registered accessor. When
 * GuiAccessor suppresses displays, they only tell the accessor to suppress or release the display
 * and never touch the window. Otherwise ShowUI opens the window modally, and CloseUI closes it and
 * removes the binding and key handler added in the constructor.
 */
using GALRARIX.GuiAccessor;
using GALRARIX.GuiAccessorInterface;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxProGxP.Interfaces;
using SoftMaxPro.DynamicHelp;
using System.Windows;
using System.Windows.Input;

namespace GALRARIX.SoftMaxProGxP.View
{
    public class CommonView : IDialogManager
    {

        /// <summary>
        /// This routed command is bound in each wrapped window to open the help topic named in
        /// TopicId.
        /// </summary>
        public static readonly RoutedCommand GxPHelp = new RoutedCommand("GxPHelp", typeof(CustomizableWindow));

        private CustomizableWindow mWindow;
        public string TopicId { get; set; }
        private string mViewName;

        public static CommonView NewInstance(CustomizableWindow window, GALRARIX.SoftMaxProGxP.ViewModel.ViewModelBase viewMode)
        {
            return new CommonView(window, viewMode);
        }

        private CommonView(CustomizableWindow window, GALRARIX.SoftMaxProGxP.ViewModel.ViewModelBase viewModel)
        {
            // The full type name is the GuiAccessor key, so ShowUI and CloseUI find the accessor
            // for this view model type by the same string.
            mViewName = viewModel.GetType().ToString();
            GALRARIX.GuiAccessor.GuiAccessor.AddViewModel(mViewName, viewModel);
            mWindow = window;
            mWindow.DataContext = viewModel;
            mWindow.KeyDown += CustomizableWindow_KeyDown;
            AddCommandBinding();
            InitializeWindowProperties();
        }

        public void ShowUI()
        {
            IGuiAccessor accessor = GALRARIX.GuiAccessor.GuiAccessor.GetGuiAccessor(mViewName);
            if (accessor != null)
            {
                accessor.ViewDisplayRequested = true;
            }

            if (GALRARIX.GuiAccessor.GuiAccessor.SuppressDisplays)
            {
                if (accessor != null)
                {
                    accessor.SuppressDisplay();
                }
                return;
            }

            // ShowDialog blocks until the window closes, so the caller of ShowUI resumes only
            // after the dialog is gone.
            mWindow.ShowDialog();
        }
       
        public void CloseUI()
        {
            IGuiAccessor accessor = GALRARIX.GuiAccessor.GuiAccessor.GetGuiAccessor(mViewName);
            if (accessor != null)
            {
                accessor.ViewCloseRequested = true;
            }

            if (GALRARIX.GuiAccessor.GuiAccessor.SuppressDisplays)
            {
                if (accessor != null)
                {
                    accessor.ReleaseDisplay();
                }
                return;
            }

            mWindow.Close();
            // This runs after Close and undoes the command binding and KeyDown subscription made
            // in the constructor.
            mWindow.CommandBindings.Clear();
            mWindow.KeyDown -= CustomizableWindow_KeyDown;


        }

        public void NavigateToTopicIdInHelpFile()
        {
            DynamicHelp.ShowHelpTopic(null, TopicId);
        }

        private bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            // This checks the device state rather than the pressed key, so any key pressed while
            // F1 is held also opens help.
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        private void AddCommandBinding()
        {
            var commandBinding = new CommandBinding();
            commandBinding.Command = GxPHelp;
            commandBinding.Executed += CommandBinding_ShowHelp;

            mWindow.CommandBindings.Add(commandBinding);
        }

        private void CommandBinding_ShowHelp(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }


        private void InitializeWindowProperties()
        {
            mWindow.ModifyWindow(SystemMenuMode.CloseButtonOnly);

            /* Setup Window to be owned by and centered with the 
                * Main window
             */

            if (Application.Current != null)
            {
                if (!GALRARIX.GuiAccessor.GuiAccessor.SuppressDisplays)
                {
                    // A window cannot own itself, hence the main-window check. When displays are
                    // suppressed, no owner is set.
                    if (mWindow != Application.Current.MainWindow)
                    {
                        mWindow.Owner = Application.Current.MainWindow;
                    }
                }
            }

            mWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
