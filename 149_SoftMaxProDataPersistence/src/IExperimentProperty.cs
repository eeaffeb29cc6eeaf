namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// Expriment properties interface.
    /// </summary>
    public interface IExperimentProperty
    {
        /// <summary>
        /// Gets or sets name of the experiment.
        /// </summary>
        string ExperimentName { get; set; }
    }
}
