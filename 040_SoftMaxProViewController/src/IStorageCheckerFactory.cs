namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Generates an IStorageChecker for a directory and an ISpaceWarningError for a user.
    /// </summary>
    public interface IStorageCheckerFactory
    {
        /// <summary>
        /// Returns a checker bound to one directory. Callers need a new checker for each directory.
        /// </summary>
        IStorageChecker GenerateStorageChecker(string directory);

        /// <summary>
        /// The warning and error reporter is tied to the IUser that shows its dialogs.
        /// </summary>
        ISpaceWarningError GenerateSpaceWarningError(IUser user);
    }
}
