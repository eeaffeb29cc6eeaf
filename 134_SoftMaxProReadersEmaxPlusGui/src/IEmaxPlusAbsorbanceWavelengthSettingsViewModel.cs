namespace SoftMaxPro.ReadersEmaxPlusGui
{
    /// <summary>
    /// View model of the absorbance wavelength pane; the pane binds to it as its DataContext.
    /// </summary>
    public interface IEmaxPlusAbsorbanceWavelengthSettingsViewModel
    {
    }
}
