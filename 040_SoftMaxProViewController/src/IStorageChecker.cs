using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Interface used to check if there is sufficient space for a read operation.
    /// </summary>
    public interface IStorageChecker
    {
        /// <summary>
        /// Given a directory checks to see if there is space available for a reader operation identified in the parameter spaceRequirements.
        /// </summary>
        /// <param name="spaceRequirements">the type of data operation to be done.</param>
        /// <param name="spaceWarningError">warning or error reporting based off of space available.</param>
        bool Verify(IReadSpaceRequirements spaceRequirements, ISpaceWarningError spaceWarningError);
    }
}
