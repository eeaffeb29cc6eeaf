namespace SoftMaxPro.ViewController
{
    /// <summary>Scale of a graph axis.</summary>
    public enum AxisScale
    {
        Linear,
        Log
    }
}
