/*
 * Shows instrument details in a dialog bound to the view model. After binding, it builds one
 * filter row per filter item. Help opens from the help command or the F1 key. The adjust button
 * asks for confirmation when the view model reports an adjustment as unsafe. Closing is refused
 * while the view model says it cannot close.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.DynamicHelp;

namespace SoftMaxPro.ReadersEmaxPlusGui
{
    public partial class InstrumentInfoUI
    {
        public static RoutedCommand DialogHelp = new RoutedCommand();

        readonly IEmaxPlusInstrumentInfoViewModel mViewModel;

        public InstrumentInfoUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only this constructor sets the view model, the binding and the filter rows;
        /// CreateFilterControlls must run after mViewModel is assigned because it enumerates the
        /// view model's filter items.
        /// </summary>
        public InstrumentInfoUI( IEmaxPlusInstrumentInfoViewModel viewModel ) : this()
        {
            mViewModel = viewModel;
            DataContext = mViewModel;

            CreateFilterControlls();
        }
        /// <summary>
        /// Keeps the created filter rows in the order the view model yielded them, matching their
        /// order in the stack panel.
        /// </summary>
        List<FilterItemUI> SetFilterItemControls { get; set; }

        static void NavigateToTopicIdInHelpFile()
        {
            var topicId = Properties.Resources.FiltersConfigHelpTopicId;
            DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicId);
        }

        void HelpCommandBindingExecuted( object sender, ExecutedRoutedEventArgs e )
        {
            NavigateToTopicIdInHelpFile();
        }

        void CustomizableWindowKeyDown( object sender, KeyEventArgs e )
        {
            // The check reads the live key state rather than the event's key, so F1 held during
            // any key-down in the window also opens help.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        void CreateFilterControlls()
        {
            // BeginInit and EndInit bracket the additions so the panel takes all rows as one
            // batch; an empty item sequence leaves the panel empty.
            MStackPanelFilter.BeginInit();
            SetFilterItemControls = new List<FilterItemUI>();
            foreach (var filterItem in mViewModel.GetFilterItems())
            {
                var filterContUi = new FilterItemUI(filterItem);
                SetFilterItemControls.Add(filterContUi);
                MStackPanelFilter.Children.Add(filterContUi);
            }
            MStackPanelFilter.EndInit();
        }

        void BtnAdjustClick(object sender, RoutedEventArgs e)
        {
            string message;
            // Adjustment goes ahead without a prompt when IsAdjustSafe returns true; otherwise a
            // warning shows the message and a yes/no question, defaulting to No, and only Yes
            // continues.
            if (!mViewModel.IsAdjustSafe(out message))
            {
                if (MessageBox.Show(message + System.Environment.NewLine + System.Environment.NewLine + Properties.Resources.YesNoQuestion,
                    Properties.Resources.SoftMaxPro, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.No)
                {
                    return;
                }
            }

            mViewModel.AdjustAll();
        }

        void CustomizableWindowClosing( object sender, CancelEventArgs e )
        {
            // Closing goes ahead only when CanClose is true; otherwise it is cancelled and the
            // user sees CanNotCloseReason.
            e.Cancel = !mViewModel.CanClose;
            if (e.Cancel)
            {
                MessageBox.Show( this, mViewModel.CanNotCloseReason );
            }
        }

        void ButtonClick( object sender, RoutedEventArgs e )
        {
            // Setting DialogResult closes the dialog, but that close still passes through the
            // Closing handler above and can be refused there.
            DialogResult = true;
        }
    }
}
