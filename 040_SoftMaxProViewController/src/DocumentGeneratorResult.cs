/*
 * Holds the outcome of building a document: the new Document, its services, a FileOperationResult
 * and any exception. It starts as success with no exception, and HasError is true whenever Result
 * is anything other than DocumentFactory.NoError.
 */
using System;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController
{
    class DocumentGeneratorResult : IDocumentGeneratorResult
    {
        public DocumentGeneratorResult()
        {
            this.Result = DocumentFactory.NoError;
            this.Exception = null;
        }

        public Exception Exception
        {
            get; set;
        }

        public FileOperationResult Result
        {
            get;
            set;
        }

        public bool HasError
        {
            get { return this.Result != DocumentFactory.NoError; }
        }


        public Document NewDocument
        {
            get;
            set;
        }

        public IDocumentServices DocumentServices
        {
            get; set;
        }
    }
}
