namespace SoftMaxPro.ViewController
{
    /// <summary>Identifies which data is displayed.</summary>
    public enum DataDisplayMode
    {
        Raw,
        Reduced
    }
}
