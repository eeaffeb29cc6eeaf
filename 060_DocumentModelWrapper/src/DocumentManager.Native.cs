namespace DocumentModelWrapper
{
    public partial class DocumentManager
    {
        /// <summary>
        /// Creates the native document manager that this wrapper owns and frees on Dispose.
        /// </summary>
        public unsafe DocumentManager()
        {
            mDocumentManager = Module1.NewDocumentManager();
        }
    }
}
