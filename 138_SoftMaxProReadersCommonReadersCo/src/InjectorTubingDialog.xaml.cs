/*
 * Hosts a dialog that shows injector tubing details for two PMTs at a time, through two child
 * views that share one tubing-info array and hardware-info object. A combo box picks which pair of
 * PMT indexes those views show, and the dialog starts on indexes 0 and 1. OK and Cancel only set
 * DialogResult, so this dialog copies nothing back to the array itself.
 */
using System;
using System.Windows;
using System.Windows.Input;
using SoftMaxPro.Readers.CommonReadersControls.Interface;
using SoftMaxPro.Readers.CommonReadersControls.Properties;
using SoftMaxPro.ReadersSpecLResourceHelper;
using SoftMaxPro.DynamicHelp;

namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    /// <summary>
    /// Interaction logic for InjectorTubingDialog.xaml
    /// </summary>
    public sealed partial class InjectorTubingDialog
    {
        /// <summary>
        /// The window's DataContext, created once in the constructor.
        /// </summary>
        InjectorTubingDialogViewModel ViewModel{ get; set; }

        /// <summary>
        /// View model for the left-hand tubing view, given the first index of the selected pair.
        /// </summary>
        private InjectorTubingViewModel _mViewModel1;
        /// <summary>
        /// View model for the right-hand tubing view, given the second index of the selected pair.
        /// </summary>
        private InjectorTubingViewModel _mViewModel2;
        public static RoutedCommand DialogHelp = new RoutedCommand();
        /// <summary>
        /// Two-dimensional tubing data given to both view models as the same array reference.
        /// </summary>
        private readonly InjectorTubingInfo[,] _mTubingInfos;
        private readonly IReaderHardwareInfo _hardwareInfo;

        public InjectorTubingDialog(InjectorTubingInfo[,] tubingInfos, IReaderHardwareInfo hardwareInfo)
        {
            InitializeComponent();

            ViewModel = new InjectorTubingDialogViewModel();
            DataContext = ViewModel;

            _mTubingInfos = tubingInfos;
            _hardwareInfo = hardwareInfo;

            // Both view models are built from the same array and hardware info and differ only in
            // PmtIndex.
            _mViewModel1 = new InjectorTubingViewModel(_mTubingInfos, _hardwareInfo);
            _mViewModel2 = new InjectorTubingViewModel(_mTubingInfos, _hardwareInfo);

            PmtTubingInfo1.ViewModel = _mViewModel1;
            PmtTubingInfo2.ViewModel = _mViewModel2;

            // Starts on the "A,B" pair, matching the first branch of the selection handler.
            _mViewModel1.PmtIndex = 0;
            _mViewModel2.PmtIndex = 1;
        }

        private void InjectorTubingDialog_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void pmtComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var selString = (string)pmtComboBox.SelectedItem;
            // A null or empty selection leaves the current indexes in place.
            if (string.IsNullOrEmpty(selString))
            {
                return;
            }

            // Matching ignores case, so "a,b" also selects indexes 0 and 1.
            if (selString.Equals("A,B", StringComparison.OrdinalIgnoreCase))
            {
                _mViewModel1.PmtIndex = 0;
                _mViewModel2.PmtIndex = 1;
            }
            else if (selString.Equals("C,D", StringComparison.OrdinalIgnoreCase))
            {
                _mViewModel1.PmtIndex = 2;
                _mViewModel2.PmtIndex = 3;
            }
            else
            {
                // Any other non-empty text falls through to indexes 4 and 5; for example, a third
                // pair entry would show PMTs 4 and 5.
                _mViewModel1.PmtIndex = 4;
                _mViewModel2.PmtIndex = 5;
            }
       }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private static void NavigateToTopicIdInHelpFile()
        {
            // Resource key that ResourceHelper turns into this dialog's help topic id.
            const string helpTopicIdentifier = "HelpTopicId_OP_InjectorTubing";

            var helpTopicId = ReadersSpecLResourceHelper.ResourceHelper.GetHelpTopicId(helpTopicIdentifier);

            DynamicHelp.DynamicHelp.ShowHelpTopic(null, helpTopicId);
        }

        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 opens the same help topic that the DialogHelp command opens.
            var needToOpenHelp = IsF1KeyDown(e.KeyboardDevice);
            if (needToOpenHelp)
            {
                NavigateToTopicIdInHelpFile();

            }
        }
        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            var needToOpenHelp = keyboardDevice.IsKeyDown(Key.F1);
            return needToOpenHelp;
        }
    }
}
