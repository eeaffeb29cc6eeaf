/*
 * Declares which accessor kind has focus, virtual or actual, and a parameterless formula-change
 * callback.
 */
namespace SoftMaxPro.FormulaEditor
{
    public enum AccessorFocus
    {
        VirtualAccessor,
        VirtualSection,
        VirtualExperiment,
        ActualAccessor,
        ActualSection,
        ActualExperiment
    };

    public delegate void FormulaChanged();
}
