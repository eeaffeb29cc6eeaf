using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;

namespace SoftMaxPro.Utilities.NumberFormatting
{
    /// <summary>
    /// Writes numbers in decimal, not scientific, notation, rounded to the configuration's decimal
    /// places or, where it uses significant figures, to its significant figures. Without a
    /// configuration the default one is used.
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
            return new DocumentModelWrapper.NumberFormat(false, !configuration.UseSignificantFigures, configuration.DecimalPlaces, configuration.UseSignificantFigures, configuration.SignificantFigures);
        }
    }
}
