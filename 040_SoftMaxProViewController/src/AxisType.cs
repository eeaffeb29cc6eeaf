namespace SoftMaxPro.ViewController
{
    /// <summary>Identifies a graph axis.</summary>
    public enum AxisType
    {
        X,
        Y
    }
}
