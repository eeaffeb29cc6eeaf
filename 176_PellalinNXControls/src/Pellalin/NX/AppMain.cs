namespace Pellalin.NX
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// The application-wide commands and converters that the controls' XAML reaches through
    /// x:Static. The commands are routed: the hosting window's command bindings carry them out.
    /// </summary>
    public static class AppMain
    {
        public static AnalysisApplicationCommands ApplicationCommands { get; } = new AnalysisApplicationCommands();

        /// <summary>
        /// An active well gets no background; an inactive one is tinted.
        /// </summary>
        public static IValueConverter InactiveWellDisplayConverter { get; } = new InactiveWellBrushConverter();

        /// <summary>
        /// Shows a calculated percentage with one decimal.
        /// </summary>
        public static IValueConverter Apc2StringConvertor { get; } = new PercentageToStringConverter();

        public static LookConverter LookConverter { get; } = new LookConverter();

        /// <summary>
        /// A tenth of the value, the large step of a slider over that range.
        /// </summary>
        public static IValueConverter FractionConverter { get; } = new TenthConverter();

        private class InactiveWellBrushConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return value is bool && !(bool)value ? Brushes.MistyRose : Brushes.Transparent;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        private class PercentageToStringConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return value == null ? string.Empty : string.Format(culture, "{0:0.0}%", value);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        private class TenthConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return System.Convert.ToDouble(value, culture) / 10.0;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }

    /// <summary>
    /// The commands of the analysis application that its data displays bind to.
    /// </summary>
    public class AnalysisApplicationCommands
    {
        public RoutedUICommand ClearExperimentalDataTableSelectionCmd { get; } =
            new RoutedUICommand("Remove Experimental Data Selection", "ClearExperimentalDataTableSelection", typeof(AnalysisApplicationCommands));

        public RoutedUICommand ToggleDatasetLegendOverlayDisplayCmd { get; } =
            new RoutedUICommand("Toggle Legend Overlay", "ToggleDatasetLegendOverlayDisplay", typeof(AnalysisApplicationCommands));
    }
}
