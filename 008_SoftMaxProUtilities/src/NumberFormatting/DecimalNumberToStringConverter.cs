using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;

namespace SoftMaxPro.Utilities.NumberFormatting
{
    /// <summary>
    /// Writes numbers with a fixed number of decimal places. Without a configuration the default
    /// one is used.
    /// </summary>
    public class DecimalNumberToStringConverter : DocumentModelNumberToStringConverterBase
    {
        public DecimalNumberToStringConverter(NumberToStringConfiguration configuration)
            : base(configuration ?? new NumberToStringConfiguration())
        {
        }

        public override string Name { get { return "Decimal"; } }
        public override string DisplayName { get { return "Decimal"; } }

        protected override DocumentModelWrapper.NumberFormat BuildNumberFormater(NumberToStringConfiguration configuration)
        {
            return new DocumentModelWrapper.NumberFormat(false, true, configuration.DecimalPlaces, false, configuration.SignificantFigures);
        }
    }
}
