namespace Apex.Remoting
{
    /// <summary>
    /// interface for an intercepter dialog
    /// </summary>
    public partial interface IIntercepterDialog
    {
        /// <summary>
        /// end the dialog
        /// </summary>
        void Close();
    }
}
