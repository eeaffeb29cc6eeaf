/*
 * Creates Document instances for a given document manager and controller. When an application
 * service provider was supplied, it also gets the document's services from it. The parameterless
 * GetDocument builds an empty document and generates its sections. The other overload then copies
 * deserialized data into that document through the services' persistence. If the copy throws
 * NullReferenceException, the partly loaded sections, experiments and document are disposed, and
 * an error result with Deserialization_error is returned instead.
 */
using System;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ViewController.SerializationModel;
using SoftMaxPro.ViewController.Services;
using SoftMaxPro.DocumentExtensions;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Produces the document and related application services for that document.
    /// </summary>
    class DocumentFactory
    {
        /// <summary>
        /// The result value meaning success; DocumentGeneratorResult uses it as its default and as
        /// the comparison in HasError.
        /// </summary>
        internal static FileOperationResult NoError = FileOperationResult.Completed;

        private readonly DocumentModelWrapper.DocumentManager _documentManager;

        private readonly DocumentController _documentController;

        private readonly ISmpServiceProvider _applicationServiceProvider;

        /// <summary>
        /// Manager and controller are required; the service provider may be null, in which case
        /// documents get no services.
        /// </summary>
        internal DocumentFactory(DocumentModelWrapper.DocumentManager manager, DocumentController controller, ISmpServiceProvider applicationServiceProvider = null)
        {
            if (manager == null) throw new ArgumentNullException("manager");
            if (controller == null) throw new ArgumentNullException("controller");

            this._documentController = controller;
            this._applicationServiceProvider = applicationServiceProvider;

            this._documentManager = manager;
        }

        public void AddExtension(IDocumentExtensionFactory extensionFactory)
        {
            if (extensionFactory == null) throw new ArgumentNullException("extensionFactory");
            // The factory is registered with the application service provider; this class does not
            // keep it.
            _applicationServiceProvider.AddDocumentExtensionFactory(extensionFactory);
        }
        internal IDocumentGeneratorResult GetDocument()
        {
            var result = new DocumentGeneratorResult { NewDocument = new Document(this._documentManager, this._documentController) };
            if (this._applicationServiceProvider != null)
            {
                result.DocumentServices = this._applicationServiceProvider.GetDocumentServices(result.NewDocument);
            }
            result.NewDocument.GenerateSections();
            return result;
        }

        public IDocumentGeneratorResult GetDocument(SerializableDocumentData serializableDocumentData)
        {
            IDocumentGeneratorResult result = this.GetDocument();
            var document = result.NewDocument;
            try
            {
                if (serializableDocumentData != null)
                {
                    // Null data leaves the new empty document as the result. DocumentServices is
                    // null when no service provider was given, and then this line throws
                    // NullReferenceException, which the catch below handles.
                    SerializableDocument.CopyFromDeserializedProperties(serializableDocumentData, document, result.DocumentServices.Persistence);
                }
                return result;
            }
            catch (NullReferenceException ex)
            {
                var error = new DocumentGeneratorResult();
                LoggerFactory.Logger.Error(ResourceHelper.GetString("CannotOpenInvalidOrCorruptFile") + " --- " + ex);
                error.Result = FileOperationResult.Deserialization_error;
                error.Exception = ex;
                //release the partially loaded document to avoid a memory leak
                foreach (ExperimentSection experimentSection in document.ExperimentList)
                {
                    // Sections are disposed before their list is cleared and before their
                    // experiment is disposed, and the document itself is disposed last.
                    foreach (BaseSection baseSection in experimentSection.SectionList)
                    {
                        baseSection.Dispose();
                    }
                    experimentSection.SectionList.Clear();
                    experimentSection.Dispose();
                }
                document.ExperimentList.Clear();
                document.Dispose();

                // The error result carries neither the document nor its services, only the result
                // code and the exception.
                return error;
            }
        }
    }
}
