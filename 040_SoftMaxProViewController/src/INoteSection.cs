namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// A note section inside an experiment.
    /// </summary>
    internal interface INoteSection : IExperimentsChildSection
    {
    }
}
