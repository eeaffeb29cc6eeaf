using System;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// The previously selected document may be null when nothing was selected before.
    /// </summary>
    public class DocumentSelectedEventArgs : EventArgs
    {
        public Document LastSelectedDocument;
        public Document SelectedDocument;

        /// <summary>
        ///     Initial a event argument with selected document
        /// </summary>
        /// <param name="selectedDocument">Selected document</param>
        public DocumentSelectedEventArgs(Document selectedDocument, Document lastSelectedDocument)
        {
            this.SelectedDocument = selectedDocument;
            this.LastSelectedDocument = lastSelectedDocument;
        }
    }
}
