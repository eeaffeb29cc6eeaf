namespace GALRARIX.CommonComponents.Logging
{
    /// <summary>
    /// Creates the logger that writes to the given log file; logging plug-ins implement it.
    /// </summary>
    public interface ILogCreator
    {
        ISoftwareLog GetLogger(string logFileName);
    }
}
