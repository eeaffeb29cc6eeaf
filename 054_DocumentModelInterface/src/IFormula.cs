namespace DocumentModelInterface
{
    /// <summary>
    /// A formula of the document model: its text and the format of its result.
    /// </summary>
    public interface IFormula
    {
        string GetFormula();

        void SetNumberFormat(NumberFormatBase numberFormat);

        NumberFormatBase GetNumberFormat();
    }
}
