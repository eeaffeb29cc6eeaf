/*
 * Carries a new document and its document services to event handlers; the constructor sets both,
 * and their private setters keep them unchanged afterwards.
 */
using System;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController
{
    public class NewDocumentEventArgs : EventArgs
    {
        public Document NewDocument { get; private set; }
        public IDocumentServices DocumentServices { get; private set; }

        public NewDocumentEventArgs(Document newDocument, IDocumentServices documentServices)
        {
            NewDocument = newDocument;
            DocumentServices = documentServices;
        }
    }
}
