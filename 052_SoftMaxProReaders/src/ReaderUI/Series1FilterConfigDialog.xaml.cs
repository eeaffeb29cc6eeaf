/*
 * Edits a FilterConfiguration through a Series1FilterConfigViewModel that is the data context for
 * the dialog's bindings. Any text change in a wavelength box re-reads the WPF validation state of
 * all six wavelength boxes into the view model's IsError flag. OK commits the view model with
 * AcceptValues before closing with a true result, and Cancel closes without committing. Pressing
 * F1 and running the help command both open the same help topic.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxPro.Readers.ReaderUI
{
	public sealed partial class Series1FilterConfigDialog : CustomizableWindow
	{
		private Series1FilterConfigViewModel mViewModel;

		public Series1FilterConfigDialog(FilterConfiguration filterConfig)
		{
			InitializeComponent();

			mViewModel = new Series1FilterConfigViewModel(filterConfig);
			DataContext = mViewModel;
		}

		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			// Values are committed before DialogResult is set, because setting it closes a window
			// shown as a modal dialog.
			mViewModel.AcceptValues();
			DialogResult = true;
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		private void WavelengthControl_TextChanged(object sender, TextChangedEventArgs e)
		{
			mViewModel.IsError = IsError();
		}

		#region Help

		private bool IsError()
		{
			// True as soon as any one of the six boxes has a binding validation error.
			return Validation.GetHasError( mFilter1Wavelength ) ||
				   Validation.GetHasError( mFilter2Wavelength ) ||
			       Validation.GetHasError( mFilter3Wavelength ) ||
			       Validation.GetHasError( mFilter4Wavelength ) ||
		           Validation.GetHasError( mFilter5Wavelength ) ||
		           Validation.GetHasError( mFilter6Wavelength );
		}

		[SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible")]
		public static RoutedCommand DialogHelp = new RoutedCommand();

		private void FilterConfigDialog_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyboardDevice.IsKeyDown(Key.F1))
			{
				NavigateToTopicIdInHelpFile();
			}
		}

		private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			NavigateToTopicIdInHelpFile();
		}

		private static void NavigateToTopicIdInHelpFile()
		{
			string helpIdString = SoftMaxPro.ReadersCommon.Properties.Resources.FiltersConfigHelpTopicId;
			SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, helpIdString);
		}

		#endregion
	}
}
