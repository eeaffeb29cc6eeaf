namespace GALRARIX.Printing
{
    /// <summary>
    /// This interface wraps the calls made to retrieve a reference to a progress dialog.
    /// </summary>
    /// <remarks>This interface is the basic structure needed to make a PrintHost-able object</remarks>
    public interface IProgressContext
    {
        void UpdateProgress(double progress);

        void UpdateStatus(string status);

        void Finish();

        /// <summary>
        /// Only read access is exposed here. How cancellation gets set is left to the
        /// implementation.
        /// </summary>
        bool Canceled { get; }
    }
}
