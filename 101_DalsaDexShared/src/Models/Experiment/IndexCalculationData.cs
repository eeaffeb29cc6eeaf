namespace DalsaDex.Shared.Models.Experiment
{
	/// <summary>
	/// Computed index value, as a number or as a string.
	/// </summary>
	public class IndexCalculationData
    {
        /// <summary>
        /// Значение показателя
        /// </summary>
        public float Value { get; set; }

        /// <summary>
        /// Значение строкового показателя
        /// </summary>
        public string SValue { get; set; }
	}
}
