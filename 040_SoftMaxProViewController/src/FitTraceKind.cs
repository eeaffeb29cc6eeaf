namespace SoftMaxPro.ViewController
{
    /// <summary>Kinds of curve fit traces.</summary>
    public enum FitTraceKind
    {
        FunctionValue,
        FunctionCI,
        FunctionPI
    }
}
