/*
 * Declares what settings pages need from their pane model: the wavelength sub-model and a way to
 * report the active help page.
 */
namespace SoftMaxPro.ReadersEmaxPlusGui
{
	public interface IEmaxPlusSettingsPaneViewModel
    {
        IEmaxPlusAbsorbanceWavelengthSettingsViewModel GetWavelengthViewModel();
        void  SetHelpInformationForPages( string page );
    }

    public interface ISettingsUserControl2
	{
		bool IsUserControlInErrorState( out string errorString );
	}
}
