/*
 * Code-behind for the start dialog. It seeds the orientation radio buttons from the view model and
 * writes the chosen orientation back before running or optimizing. Run closes the dialog with
 * DialogResult true and Cancel with false. The optimizer button is enabled only while at least one
 * optimization option is set, and both F1 and the help command open one fixed help topic.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using SoftMaxPro.DynamicHelp;
using SoftMaxPro.FilterMaxPlugIn.Utilities;

using Apex.Extensibility.Layouts;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.Utilities;

namespace SoftMaxPro.FilterMaxPlugIn.UserInterface
{
	/// <summary>
	/// Interaction logic for FilterMaxStartUI.xaml
	/// </summary>
	public partial class FilterMaxStartUI : CustomizableWindow
	{
		public static RoutedCommand SettingsHelp = new RoutedCommand();

		private FilterMaxStartViewModel mViewModel;

		private Dictionary<string, ParameterSuite> mControlHelpParameterSuite = new Dictionary<string, ParameterSuite>();

		/// <summary>
		/// Chaining to the parameterless constructor runs InitializeComponent first, so the radio
		/// buttons exist by the time InitializeControls sets them.
		/// </summary>
		public FilterMaxStartUI(FilterMaxStartViewModel viewModel)
			: this()
		{
			mViewModel = viewModel;
			InitializeControls();

			this.DataContext = mViewModel;

			mControlHelpParameterSuite = new Dictionary<string, ParameterSuite>();

			Mouse.OverrideCursor = Cursors.Arrow;

		}

		public FilterMaxStartUI()
		{
			InitializeComponent();
		}

		public bool SetRunOptimizerState { set { btnRunOptimizer.IsEnabled = value; } }

		private void InitializeControls()
		{
			// An orientation not listed here leaves the radio buttons as the XAML defines them.
			switch (mViewModel.Orientation)
			{
				case PlateOrientation.Landscape:
					chkLandscape.IsChecked = true;
					break;
				case PlateOrientation.Portrait:
					chkPortrait.IsChecked = true;
					break;
				case PlateOrientation.OppositeLandscape:
					chkOppositeLandscape.IsChecked = true;
					break;
				case PlateOrientation.OppositePortrait:
					chkOppositePortrait.IsChecked = true;
					break;
			}
		}

		private void btnRun_Click(object sender, RoutedEventArgs e)
		{
			GetOrientation();
			DialogResult = true;
			Close();
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}

		/// <summary>
		/// Checks the buttons in order and takes the first one that is checked; if none is checked,
		/// the view model's orientation stays as it was.
		/// </summary>
		private void GetOrientation()
		{
			if (chkLandscape.IsChecked.Value)
				mViewModel.Orientation = PlateOrientation.Landscape;
			else if (chkPortrait.IsChecked.Value)
				mViewModel.Orientation = PlateOrientation.Portrait;
			else if (chkOppositeLandscape.IsChecked.Value)
				mViewModel.Orientation = PlateOrientation.OppositeLandscape;
			else if (chkOppositePortrait.IsChecked.Value)
				mViewModel.Orientation = PlateOrientation.OppositePortrait;
		}

		/// <summary>
		/// The orientation is stored before optimizing, so the optimizer uses the current choice.
		/// Options the view model reports as done are then unchecked, and both labels are
		/// refreshed.
		/// </summary>
		private void StartOptimization(object sender, RoutedEventArgs e)
		{
			GetOrientation();
			mViewModel.StartOptimization();

			if (mViewModel.LabwareIsOptimzed)
				chkLabwareOptimization.IsChecked = false;
			if (mViewModel.ReadingHeightIsOptimzed)
				chkReadHeight.IsChecked = false;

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
		/// Uses the view model's flags rather than the checkboxes: the button is enabled if
		/// OptimizeMicroplate or OptimizeReadHeight is true, and disabled when both are false.
		/// </summary>
		private void SetButtonState()
		{
			if (mViewModel.OptimizeMicroplate || mViewModel.OptimizeReadHeight)
				btnRunOptimizer.IsEnabled = true;
			else
				btnRunOptimizer.IsEnabled = false;
		}

		/// <summary>
		/// Drops the first three characters of the sender's name to build the image path, so
		/// "chkPortrait" yields PlateOrientationPortrait.bmp. The null check covers the event
		/// firing before chkLandscape is assigned during initialization.
		/// </summary>
		private void chkOppPortrait_Checked(object sender, RoutedEventArgs e)
		{
			if (chkLandscape != null)
			{
				var cb = sender as RadioButton;
				chkLandscape.Tag = string.Format("/SoftMaxPro.ParadigmPlugIn;component/Resources/PlateOrientation{0}.bmp", cb.Name.Remove(0, 3));
			}
		}

		private void NavigateToTopicIdInHelpFile()
		{
			var topicId = "36083";
			DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicId);

		}

		private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
		{
			if (IsF1KeyDown(e.KeyboardDevice))
			{
				NavigateToTopicIdInHelpFile();
			}
		}

		/// <summary>
		/// Builds the instrument-settings key prefix and falls back to the table-of-contents key
		/// when that prefix is empty. It then resolves the key to a topic id in the help topic
		/// resources.
		/// </summary>
		private string GetTopicIdForSelectedReadMode()
		{
			string topic = ResourceHelper.GetResourceKeyPrefixForInstrumentSettings(mViewModel.Settings);

			if (string.IsNullOrEmpty(topic))
			{
				topic = ResourceHelper.ContextSensitiveTopicHelper.GetString("TopicIdOfTableOfContents");
			}

			Trace.WriteLine(string.Format("Topic: {0}, ID:{1}", topic, ResourceHelper.ContextSensitiveTopicHelper.GetString(topic)));
			return ResourceHelper.ContextSensitiveTopicHelper.GetString(topic);
		}

		private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
		{
			return keyboardDevice.IsKeyDown(Key.F1);
		}

		private void SettingsHelpExecute(object sender, ExecutedRoutedEventArgs e)
		{
			NavigateToTopicIdInHelpFile();
		}
	}
}
