using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;

namespace SoftMaxPro.Utilities.NumberFormatting
{
    /// <summary>
    /// Holds the name of a number format and its configuration.
    /// </summary>
    public interface INumberToStringConfigurationContainer
    {
        string FormatingName { get; set; }

        NumberToStringConfiguration FormatingConfiguration { get; set; }
    }
}
