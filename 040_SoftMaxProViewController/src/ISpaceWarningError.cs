namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// interface used to report space warning error.
    /// </summary>
    public interface ISpaceWarningError
    {
        /// <summary>
        /// Given the amount of space needed and the amount of space available this method is used to report space error.
        /// </summary>
        /// <param name="spaceNeededGB">space needed in GB</param>
        /// <param name="spaceAvailableGB">space available in GB</param>
        void DoError(int spaceNeededGB, int spaceAvailableGB);

        /// <summary>
        /// Given the amount of space needed and the amount of space available this method determines if it is ok to proceed.
        /// </summary>
        /// <param name="spaceNeededGB">space needed in GB</param>
        /// <param name="spaceAvailableGB">space available in GB</param>
        bool DoWarning(int spaceNeededGB, int spaceAvailableGB);

        /// <summary>
        /// Given the amount of space needed pop up dialog informing something went wrong
        /// and wants the user to try again
        /// </summary>
        bool DoFailedVerification(int spaceNeededGB);
    }
}
