/*
 * Shows a WPF dialog for editing a reduction, with a ReductionViewModel as its DataContext. Two
 * dependency properties are bound to the view model's ValidationLimits and ValidationOnset. When
 * either changes, SetValidationFields copies the new bounds into the validation-rule objects that
 * check the text boxes. The OK command is enabled only while no visible text box holds a
 * validation error. The formula buttons open modal editors whose results are handed back to the
 * view model. Paired text boxes re-run each other's validation as their text changes, and F1 opens
 * the dialog's help topic.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.FormulaEditor;
using SoftMaxPro.FormulaEditor.ViewModel;
using SoftMaxPro.Reduction.ViewModel;
using SoftMaxPro.Reduction.Properties;

namespace SoftMaxPro.Reduction.UI
{
	public partial class ReductionDialog : CustomizableWindow
	{
		public static RoutedCommand ReductionHelp = new RoutedCommand();

		private readonly ReductionViewModel mReductionViewModel;
		/// <summary>
		/// Set at the end of the first Dispose(bool) call, so later calls skip disposing the
		/// controls again.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// Validation data for the Min/Max ranges
		/// </summary>
		public static readonly DependencyProperty ValidationRuleLimitsProperty =
			DependencyProperty.Register("ValidationRuleLimits", typeof(LimitsPair), typeof(ReductionDialog),
				new FrameworkPropertyMetadata(new LimitsPair(),
					FrameworkPropertyMetadataOptions.AffectsRender,
					new PropertyChangedCallback(OnValidationLimitsChanged)));

		/// <summary>
		/// This event handler will get called if the underlying ValidationLimits property in the view model changes.
		/// It will call the function that sets the validation limits on the validation classes.
		/// </summary>
		/// <param name="d">The object that has the change event.</param>
		/// <param name="e">The event argument.</param>
		private static void OnValidationLimitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var window = d as ReductionDialog;
			if (window != null)
			{
				// Recomputes the limits of every rule from both properties, not just the one that
				// changed, so either callback leaves all rules consistent.
				window.SetValidationFields();
			}
		}

		/// <summary>
		/// The validation limits for the Min and Max ranges.
		/// </summary>
		public LimitsPair ValidationRuleLimits
		{
			get
			{
				return (LimitsPair)GetValue(ValidationRuleLimitsProperty);
			}
			set
			{
				SetValue(ValidationRuleLimitsProperty, value);
			}
		}

		/// <summary>
		/// Validation data for Start and End Onset
		/// </summary>
		public static readonly DependencyProperty ValidationRuleOnsetProperty =
			DependencyProperty.Register("ValidationRuleOnset", typeof(ValueRange), typeof(ReductionDialog),
				new FrameworkPropertyMetadata(new ValueRange(),
					FrameworkPropertyMetadataOptions.AffectsRender,
					new PropertyChangedCallback(OnValidationOnsetChanged)));

		/// <summary>
		/// This event handler will get called if the underlying ValidationOnset property in the view model changes.
		/// It will call the function that sets the onset validation limits on the validation classes.
		/// </summary>
		/// <param name="d">The object that has the change event.</param>
		/// <param name="e">The event argument.</param>
		private static void OnValidationOnsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var window = d as ReductionDialog;
			if (window != null)
			{
				window.SetValidationFields();
			}
		}

		/// <summary>
		/// The validation limit for the onset of a calculation set.
		/// </summary>
		public ValueRange ValidationRuleOnset
		{
			get { return (ValueRange)GetValue(ValidationRuleOnsetProperty); }
			set
			{
				SetValue(ValidationRuleOnsetProperty, value);
			}
		}

		public ReductionDialog(ReductionViewModel viewModel) : base(new IntPtr(0))
		{
			// The field is assigned before the bindings below are set, because setting them can
			// fire the change callbacks, and SetValidationFields reads TotalNumberOfKineticReads
			// through this field.
			mReductionViewModel = viewModel;
			InitializeComponent();
			InitializeWindowProperties();
			mReductionViewModel = viewModel;
			DataContext = viewModel;
			// These bindings are set after DataContext so they resolve against the view model
			// straight away. An incoming value that differs from the property's default fires the
			// change callback and fills in the rule limits.
			SetBinding(ValidationRuleLimitsProperty, new Binding("ValidationLimits") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
			SetBinding(ValidationRuleOnsetProperty, new Binding("ValidationOnset") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
		}

		/// <summary>
		/// Sets the validation fields for the validation using the values determined by the view/model.
		/// </summary>
		private void SetValidationFields()
		{
			// Read straight from the view model on each call. It changes only when a limits or
			// onset change triggers this method. For example, 61 kinetic reads gives "61".
			mVmax.MaximumValue = mReductionViewModel.TotalNumberOfKineticReads.ToString(CultureInfo.CurrentCulture);
			mMinLimitValidationRule.MinimumValue = ValidationRuleLimits.MinValueMin;
			mMinLimitValidationRule.MaximumValue = ValidationRuleLimits.MinValueMax;
			mMaxLimitValidationRule.MinimumValue = ValidationRuleLimits.MaxValueMin;
			mMaxLimitValidationRule.MaximumValue = ValidationRuleLimits.MaxValueMax;

			mOnsetValidationRule.MinimumValue = ValidationRuleOnset.Min;
			mOnsetValidationRule.MaximumValue = ValidationRuleOnset.Max;
		}


		private void InitializeWindowProperties()
		{
			ModifyWindow(SystemMenuMode.NoButtons);

			// An owner is assigned only when an Application exists and this window is not the main
			// window. Otherwise CenterOwner has no owner to center on.
			if (Application.Current != null)
			{
				if (this != Application.Current.MainWindow)
				{
					Owner = Application.Current.MainWindow;
				}
			}

			WindowStartupLocation = WindowStartupLocation.CenterOwner;
		}


		private void Ok_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Hidden text boxes are ignored here, so an invalid value in a field the current
			// reduction does not show never blocks OK.
			if (GetTextBoxIsVisibleAndHasError(mVmaxPointsTextBox)
				|| GetTextBoxIsVisibleAndHasError(mOnsetTextBox)
				|| GetTextBoxIsVisibleAndHasError(mMinMeasurementTextBox)
				|| GetTextBoxIsVisibleAndHasError(mMaxMeasurementTextBox)
				|| GetTextBoxIsVisibleAndHasError(mLagTimeOrStartWavelengthTextBox)
				|| GetTextBoxIsVisibleAndHasError(mEndTimeOrEndWavelengthTextBox)
				|| GetTextBoxIsVisibleAndHasError(textboxLm1)
				|| GetTextBoxIsVisibleAndHasError(textboxLm2)
				|| GetTextBoxIsVisibleAndHasError(textboxLm3)
				|| GetTextBoxIsVisibleAndHasError(textboxLm4)
				|| GetTextBoxIsVisibleAndHasError(textboxLm5)
				|| GetTextBoxIsVisibleAndHasError(textboxLm6)
				|| GetTextBoxIsVisibleAndHasError(mTxtBoxGFactor))
			{
				// Unlike the test above, this one ignores visibility. For example, if the onset
				// box is hidden but in error and textboxLm1 is visible with an error, OK is
				// disabled and the combo box is disabled too.
				if (System.Windows.Controls.Validation.GetHasError(mVmaxPointsTextBox) || System.Windows.Controls.Validation.GetHasError(mOnsetTextBox))
				{
					comboKineticReduction.IsEnabled = false;
				}
				else
				{
					comboKineticReduction.IsEnabled = true;
				}
				e.CanExecute = false;
			}
			else
			{
				comboKineticReduction.IsEnabled = true;
				e.CanExecute = true;
			}
		}

		private static bool GetTextBoxIsVisibleAndHasError(TextBox textBox)
		{
			// A null text box counts as having no error.
			if (textBox != null)
			{
				if (textBox.IsVisible && System.Windows.Controls.Validation.GetHasError(textBox))
				{
					return true;
				}
			}

			return false;
		}

		private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			var viewmodel = (DataContext as ReductionViewModel);
			if (viewmodel != null)
			{
				// The flag is set only on this OK path. Closing the window any other way leaves
				// IsOkClicked unchanged.
				viewmodel.IsOkClicked = true;
			}
			Close();
			
		}

		private void WavelengthComboFXButton_Click(object sender, RoutedEventArgs e)
		{
			FormulaEditorViewModel wavelengthFormulaEditor = mReductionViewModel.EditCustomWavelength();

			FormulaEditorDialog wavelengthFormulaEditorDialog = new FormulaEditorDialog(wavelengthFormulaEditor)
			{
				Owner = Application.Current.MainWindow,
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};
			wavelengthFormulaEditorDialog.ShowDialog();

			// This runs after ShowDialog returns, however the formula editor was closed. The
			// editor dialog is disposed only after its view model has been passed back.
			mReductionViewModel.CommitCustomWavelengthChanges(wavelengthFormulaEditor);
			wavelengthFormulaEditorDialog.Dispose();
		}

		private void ReductionFXButton_Click(object sender, RoutedEventArgs e)
		{
			FormulaEditorViewModel reductionFormulaEditor = mReductionViewModel.EditCustomReductionFormula();

			FormulaEditorDialog reductionFormulaEditorDialog = new FormulaEditorDialog(reductionFormulaEditor)
			{
				Owner = Application.Current.MainWindow,
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};
			reductionFormulaEditorDialog.ShowDialog();

			// Same sequence as the wavelength editor: a modal editor, then a commit, then dispose,
			// whatever way the editor was closed.
			mReductionViewModel.CommitCustomReductionChanges(reductionFormulaEditor);
			reductionFormulaEditorDialog.Dispose();
		}

		private void mMinMeasurementTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Once this box holds valid text, the partner box's binding is pushed to its source.
			// This re-runs the partner's validation rules, so an error caused by the old pair of
			// values can clear.
			if (!System.Windows.Controls.Validation.GetHasError(mMinMeasurementTextBox))
			{
				mMaxMeasurementTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			}
		}

		private void mMaxMeasurementTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (!System.Windows.Controls.Validation.GetHasError(mMaxMeasurementTextBox))
			{
				mMinMeasurementTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			}
		}

		private void mLagTimeOrStartWavelengthTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (!System.Windows.Controls.Validation.GetHasError(mLagTimeOrStartWavelengthTextBox))
			{
				// Same pairing as the min/max boxes, applied to the start and end fields.
				mEndTimeOrEndWavelengthTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			}
		}

		private void mEndTimeOrEndWavelengthTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (!System.Windows.Controls.Validation.GetHasError(mEndTimeOrEndWavelengthTextBox))
			{
				mLagTimeOrStartWavelengthTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			}
		}

		private void mStackPanelCalculationHierarchy_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// At most eight step images get numbered sources. Any image beyond the eighth keeps
			// its current source.
			const int displayImageCount = 8;
			// Counts only visible grids that contain an image, so the numbering stays consecutive.
			// For example, if grids one to four exist and the second is collapsed, they get 1da,
			// 2da and 3da in order.
			int index = 1;

			foreach (var child in mStackPanelCalculationHierarchy.Children)
			{
				var grid = child as Grid;
				if (grid == null)
				{
					continue;
				}
				if (grid.Children == null)
				{
					continue;
				}
				if (grid.Visibility != System.Windows.Visibility.Visible)// To show images in the Images Paths like : "pack://application:,,,/SoftMaxProApp;component/Resources/DataReductionSteps/4da.png" 
				{
					continue;
				}
				foreach (var childElement in grid.Children)
				{
					var imageChild = childElement as Image;
					if (imageChild == null)
					{
						continue;
					}
					// After the eighth image this skips the remaining images in the grid, and
					// every later grid, without assigning a source.
					if (index > displayImageCount)
					{
						continue;
					}
					var img = new BitmapImage(new Uri("pack://application:,,,/SoftMaxProApp;component/Resources/DataReductionSteps/" + index.ToString(CultureInfo.InvariantCulture) + "da.png", UriKind.RelativeOrAbsolute));
					imageChild.SetValue(Image.SourceProperty, img);

					index++;
					// Only the first Image in each grid gets a source; any further images in that
					// grid are left alone.
					break;
				}
			}
		}

#region Help

		// The ReductionHelpExecute method is executed when the F1 key is pressed.
		private void ReductionHelpExecute(object sender, ExecutedRoutedEventArgs e)
		{
			NavigateToTopicIdInHelpFile();
		}

		/// <summary>
		/// Checks the live keyboard state, not the key carried by the event.
		/// </summary>
		private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
		{
			return keyboardDevice.IsKeyDown(Key.F1);
		}

		private static void NavigateToTopicIdInHelpFile()
		{
			string topicId = Properties.Resources.TopicIdReductionDialog;
			// Both the help command and the F1 key handler reach this method. It passes a null
			// first argument and the resource topic id.
			SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicId);
		}

		private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
		{
			if (IsF1KeyDown(e.KeyboardDevice))
			{
				NavigateToTopicIdInHelpFile();
			}
		}
		#endregion
		public override void Dispose()
		{
			// The controls are released first, then the base window is disposed, and then
			// finalization is suppressed.
			Dispose(true);
			base.Dispose();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose the controls used by the dialog
		/// </summary>
		/// <param name="disposing">disposing set to true when called from Dispose</param>
		private void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					mPolarization.Dispose();
					mAnisotropy.Dispose();
					mAfterReduction.Dispose();
					mBeforeReduction.Dispose();
					mOpticalDensity.Dispose();
					mTransmittance.Dispose();
					
				}
			}

			// Set outside the check, so the flag ends up true even on a call with disposing false.
			disposed = true;
		}
	}
}
