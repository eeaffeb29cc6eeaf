namespace GALRARIX.CommonComponents.Logging
{
    /// <summary>
    /// A stopwatch that writes the time taken between its calls to the software log.
    /// </summary>
    public interface IWatchLog
    {
        void Start(string message);

        void Resume(string strMessage);

        void StopReportAndReset(string report);

        void StopReportAndRestart(string report);

        void Done();
    }
}
