namespace BelleRo.Controls
{
    /// <summary>
    /// this interface provides methods for view controllers
    /// that present measurement data to unlock access to
    /// underlying data grids.
    /// </summary>
    public interface IMeasurementDataController : IMeasuredObjectDisplay
    {
        /// <summary>
        /// Gets a value indicating whether [is result data available].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is result data available]; otherwise, <c>false</c>.
        /// </value>
        bool IsResultDataAvailable { get; }


        /// <summary>
        /// Gets a value indicating whether [is summary data available].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is summary data available]; otherwise, <c>false</c>.
        /// </value>
        bool IsSummaryDataAvailable { get; }


        /// <summary>
        /// Gets a value indicating whether [is results scroll bar visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is results scroll bar visible]; otherwise, <c>false</c>.
        /// </value>
        bool IsResultsScrollBarVisible { get; }
    }
}
