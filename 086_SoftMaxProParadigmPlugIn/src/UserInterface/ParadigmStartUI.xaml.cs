/*
 * Runs the modal start dialog for a Paradigm read: it lets the user pick a plate orientation and
 * start microplate or read-height optimization before confirming or cancelling. The window takes a
 * ParadigmStartViewModel, uses it as DataContext, and writes the checked orientation radio back
 * into it before running optimizers or closing with Run. Check box events keep the Run Optimizer
 * button in step with the view model's optimize flags. F1 or the SettingsHelp command opens one
 * fixed help topic.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;

using SoftMaxPro.ParadigmPlugIn.Settings;
using GALRARIX.Utilities;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.ParadigmPlugIn.UserInterface
{
    /// <summary>
    /// Interaction logic for ParadigmStartUI.xaml
    /// </summary>
    public partial class ParadigmStartUI : CustomizableWindow
    {
        #region MemberFields

        ParadigmStartViewModel mViewModel;
        #endregion MemberFields

        #region Contructors

        /// <summary>
        /// Chaining to the parameterless constructor runs InitializeComponent first, so the named
        /// controls exist before InitializeControls checks a radio button.
        /// </summary>
        public ParadigmStartUI(ParadigmStartViewModel viewModel)
            : this()
        {
            mViewModel = viewModel;

            InitializeControls();

            DataContext = mViewModel;

            mControlHelpParameterSuite = new Dictionary<string, ParameterSuite>();
            // The application-wide cursor override stays set to the arrow until something else
            // changes Mouse.OverrideCursor.
            Mouse.OverrideCursor = Cursors.Arrow;

            
        }
        private Dictionary<string, ParameterSuite> mControlHelpParameterSuite = new Dictionary<string,ParameterSuite>();
        
        public ParadigmStartUI()
        {
            InitializeComponent();
        }
       
       
              
        /// <summary>
        /// Write-only: callers can force btnRunOptimizer on or off without going through
        /// SetButtonState.
        /// </summary>
        public bool SetRunOptimizerState
        {
            set
            {
                btnRunOptimizer.IsEnabled = value;
            }
        }
        #endregion Constructors

        /// <summary>
        /// Checks the radio button that matches the view model's current orientation; an
        /// orientation outside these four cases checks none here.
        /// </summary>
        private void InitializeControls()
        {

            switch (mViewModel.Orientation)
            {
                case (Apex.Extensibility.Layouts.PlateOrientation.Landscape): chkLandscape.IsChecked = true; break;
                case (Apex.Extensibility.Layouts.PlateOrientation.Portrait): chkPortrait.IsChecked = true; break;
                case (Apex.Extensibility.Layouts.PlateOrientation.OppositeLandscape): chkOppositeLandscape.IsChecked = true; break;
                case (Apex.Extensibility.Layouts.PlateOrientation.OppositePortrait): chkOppositePortrait.IsChecked = true; break;
            }
        }


        /// <summary>
        /// The radio selection is copied into the view model before the dialog closes with true, so
        /// the caller sees the chosen orientation.
        /// </summary>
        private void btnRun_Click(object sender, RoutedEventArgs e)
        {
            GetOrientation();

            DialogResult = true;
            this.Close();

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// The first checked radio in this order wins; if none is checked, the view model keeps its
        /// previous orientation.
        /// </summary>
        private void GetOrientation()
        {
            if (chkLandscape.IsChecked.Value)
                mViewModel.Orientation = Apex.Extensibility.Layouts.PlateOrientation.Landscape;
            else if (chkPortrait.IsChecked.Value)
                mViewModel.Orientation = Apex.Extensibility.Layouts.PlateOrientation.Portrait;
            else if (chkOppositeLandscape.IsChecked.Value)
                mViewModel.Orientation = Apex.Extensibility.Layouts.PlateOrientation.OppositeLandscape;
            else if (chkOppositePortrait.IsChecked.Value)
                mViewModel.Orientation = Apex.Extensibility.Layouts.PlateOrientation.OppositePortrait;
        }

        /// <summary>
        /// Orientation is committed first because the optimizers read the view model's Orientation
        /// when they are built.
        /// </summary>
        private void StartOptimization(object sender, RoutedEventArgs e)
        {

            GetOrientation();
            mViewModel.StartOptimization();
            // LabwareIsOptimzed is also true when no microplate run was requested, so this box is
            // cleared unless a microplate run failed or was cancelled.
            if (mViewModel.LabwareIsOptimzed)
                chkLabwareOptimization.IsChecked = false;
            if (mViewModel.ReadingHeightIsOptimzed)
                chkReadHeight.IsChecked = false;
            // The content is refreshed because the read-height text embeds the reading height,
            // which a successful read-height run changes.
            chkReadHeight.Content = mViewModel.OptimizeReadHeightText;
            chkLabwareOptimization.Content = mViewModel.OptimizeMicroplateText;
        }

        private void chkLabwareOptimization_Checked(object sender, RoutedEventArgs e)
        {
            SetButtonState();
        }

        private void chkLabwareOptimization_Unchecked(object sender, RoutedEventArgs e)
        {
            SetButtonState();
        }

        private void chkReadHeight_Unchecked(object sender, RoutedEventArgs e)
        {
            SetButtonState();
        }

        private void chkReadHeight_Checked(object sender, RoutedEventArgs e)
        {
            SetButtonState();
        }

        /// <summary>
        /// Enables Run Optimizer when either OptimizeMicroplate or OptimizeReadHeight on the view
        /// model is true, and disables it otherwise.
        /// </summary>
        private void SetButtonState()
        {
            if (mViewModel.OptimizeMicroplate || mViewModel.OptimizeReadHeight)
                btnRunOptimizer.IsEnabled = true;
            else
                btnRunOptimizer.IsEnabled = false;
        }

        private void chkOppPortrait_Checked(object sender, RoutedEventArgs e)
        {
            // Skips the update while chkLandscape is still null, as can happen when a Checked
            // event is raised during InitializeComponent before that field is assigned.
            if (chkLandscape != null)
            {
                RadioButton rd = sender as RadioButton;
                // The first three characters of the sender's name are dropped to build the image
                // path, e.g. a button named chkPortrait gives
                // ../Resources/PlateOrientationPortrait.bmp, stored in chkLandscape.Tag.
                chkLandscape.Tag = string.Format("../Resources/PlateOrientation{0}.bmp", rd.Name.Remove(0, 3));
                
            }
        }

        private void NavigateToTopicIdInHelpFile()
        {
            string topicId = "36083";

            // Opens the fixed topic with no owner argument.
            SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicId);
        }


        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }


        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        /// <summary>
        /// Static routed command whose execute handler opens the same help topic as F1.
        /// </summary>
        public static RoutedCommand SettingsHelp = new RoutedCommand();

        private void SettingsHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }
    }
}
