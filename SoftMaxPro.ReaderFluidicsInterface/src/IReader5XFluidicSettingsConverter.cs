using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ReaderFluidicsInterface
{
    /// <summary>
    /// A reader model that turns 5.x plate settings plus 5.x fluidic (FLEX transfer) settings
    /// of a legacy data file into its own reader settings.
    /// </summary>
    public interface IReader5XFluidicSettingsConverter
    {
        ReaderSettingsBase ConvertFromReader5XPlateAndFluidicSettings(IReaderSettings5x settings5X, IReader5XFluidicSettings fluidicSettings5X);
    }
}
