namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Options for Export.
    /// </summary>
    public enum ExportOption
    {
        /// <summary>
        /// RawAndReduced exports both forms together.
        /// </summary>
        Raw,
        Reduced,
        RawAndReduced
    }
}
