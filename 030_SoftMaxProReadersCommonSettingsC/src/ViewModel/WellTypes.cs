namespace SoftMaxPro.Readers.CommonSettingsComponents.PlateControl2.ViewModel
{
    /// <summary>
    /// The kinds of well view model that <see cref="PlateControlViewModel"/> builds for its plate.
    /// </summary>
    public enum WellTypes
    {
        Minimal,
        Dual,
        Graph,
        Membrane,
        Text,
        Points,
        Tips,
    };
}
