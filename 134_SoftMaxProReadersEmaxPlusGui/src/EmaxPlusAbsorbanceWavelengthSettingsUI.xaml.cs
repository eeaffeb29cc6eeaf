/*
 * Binds the wavelength settings page to the wavelength view model that the pane view model
 * supplies, then tells that pane model which help page is active.
 */
using System.Windows.Controls;

namespace SoftMaxPro.ReadersEmaxPlusGui
{
	public sealed partial class EmaxPlusAbsorbanceWavelengthSettingsUI
	{
		readonly IEmaxPlusSettingsPaneViewModel mViewModel;

		public EmaxPlusAbsorbanceWavelengthSettingsUI( IEmaxPlusSettingsPaneViewModel settingsModel )
		{
			InitializeComponent();

			mViewModel = settingsModel;

			var viewModel = settingsModel.GetWavelengthViewModel();
			// Bindings in the page resolve against the wavelength sub-model, not against the pane
			// model kept in mViewModel.
			DataContext = viewModel;

			SetHelpInformationToViewModel();
		}

		void SetHelpInformationToViewModel()
		{
			mViewModel.SetHelpInformationForPages("Wavelength");
		}

		public void Dispose() { }
	}
}
