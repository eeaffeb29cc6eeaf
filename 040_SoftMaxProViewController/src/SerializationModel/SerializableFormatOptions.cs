/*
 * Saves and restores number formatting options: the format name, plus the significant-figure and
 * decimal-place settings held in the container's configuration object.
 */
using SoftMaxPro.DataPersistence;
using SoftMaxPro.Utilities.NumberFormatting;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public static class SerializableFormatOptions
    {
        internal static void CopyToSerializableProperties(INumberToStringConfigurationContainer configurationContainer, SerializableNumberToStringConfiguration copyTo)
        {
            // The name comes from the container itself and the numeric settings come from its
            // configuration object; all of them are written into the same target.
            string numberFormat = configurationContainer.FormatingName;
            var configuration = configurationContainer.FormatingConfiguration;
            copyTo.FormatName = numberFormat;
            copyTo.UseSignificantFigures = configuration.UseSignificantFigures;
            copyTo.SignificantFigures = configuration.SignificantFigures;
            copyTo.DecimalPlaces = configuration.DecimalPlaces;
        }

        internal static void CopyFromDeserializedProperties(SerializableNumberToStringConfiguration data, INumberToStringConfigurationContainer copyTo)
        {
            // The container's existing configuration object is changed in place rather than
            // replaced, so any other holder of that object sees the new values.
            var configuration = copyTo.FormatingConfiguration;
            configuration.UseSignificantFigures = data.UseSignificantFigures;
            configuration.SignificantFigures = data.SignificantFigures;
            configuration.DecimalPlaces = data.DecimalPlaces;
            copyTo.FormatingName = data.FormatName;
        }
    }
}
