#region Usings
#endregion
namespace SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure
{
    /// <summary>
    /// Interface for calculating auto exposure.
    /// </summary>
    internal interface ICalculation
    {
        /// <summary>
        /// Raised once when a run ends, except when an image comes back null. It may be raised on a
        /// worker thread.
        /// </summary>
        event Results EventResults;
        /// <summary>
        /// Calculate Exposure
        /// </summary>
        void Calculate();

        /// <summary>
        /// Stops Auto Exposure Calculation
        /// </summary>
        void Stop();
    }
}
