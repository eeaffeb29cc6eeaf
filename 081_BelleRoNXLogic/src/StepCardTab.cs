namespace BelleRo.NX.Logic
{
    /// <summary>
    /// The tab of the step editor that a step card opens on.
    /// </summary>
    public enum StepCardTab
    {
        Main,
        MeasureMask
    }
}
