/*
 * Carries a document, whether it is the default one, and its file name to handlers; a null file
 * name becomes an empty string.
 */
using System;

namespace SoftMaxPro.ViewController
{
    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(Document document, bool isDefaultDocument, string fileName = null)
        {
            IsDefaultDocument = isDefaultDocument;
            Document = document;
            FileName = fileName ?? String.Empty;
        }

        public string FileName { get; private set; }
        public Document Document { get; private set; }
        public bool IsDefaultDocument { get; private set; }
    }
}
