/*
 * Owns a native document manager and exposes it through thin Module1 calls for the active
 * document, the document count, two boolean switches and a recalculation request. The
 * rounding-bias flag is kept in the static Module1.bar, so every DocumentManager shares it rather
 * than storing its own. Releasing the native manager closes its documents before deleting it, then
 * clears the pointer so a repeat call does nothing.
 */
using System;
using DocumentModelInterface;

namespace DocumentModelWrapper
{
    public partial class DocumentManager : IDisposable
    {
        private unsafe SampleModel.CDocumentManager* mDocumentManager;
        /// <summary>
        /// Works on a local copy of the pointer; the null check makes repeat calls harmless, since
        /// the field is set to null once the object is deleted.
        /// </summary>
        private unsafe void DeleteUnmanaged()
        {
            SampleModel.CDocumentManager* documentManager = mDocumentManager;
            if (documentManager != null)
            {
                // Documents are closed before the manager that holds them is deleted.
                Module1.CloseAllDocuments(documentManager);
                Module1.delete(documentManager, 16u);
                mDocumentManager = null;
            }
        }

        /// <summary>
        /// Returns null rather than an empty wrapper when Module1.GetActiveDocument yields no
        /// document.
        /// </summary>
        public unsafe Document NewDocument()
        {
            SampleModel.CDocument* cDocument = Module1.GetActiveDocument(mDocumentManager);

            if (cDocument != (SampleModel.CDocument*)0)
                return new Document(cDocument);
            else
                return null;
        }

        public unsafe ulong GetNumDocuments()
        {
            return Module1.GetDocumentManagerCount(mDocumentManager);
        }

        public unsafe void EnableCalculations()
        {
            Module1.SetDocumentManagerVisible(mDocumentManager, true);
        }

        public unsafe void DisableCalculations()
        {
            Module1.SetDocumentManagerVisible(mDocumentManager, false);
        }

        public unsafe bool CalculationsEnabled()
        {
            return Module1.IsDocumentManagerFlagSet(mDocumentManager);
        }

        public unsafe void Calculate(bool recalculate)
        {
            Module1.SetDocumentManagerFlag(mDocumentManager, recalculate);
        }        

        /// <summary>
        /// Reads and writes a static, so a change made through one manager is seen through all of
        /// them.
        /// </summary>
        public bool GetRoundingBias()
        {
            return Module1.bar;
        }

        public void SetRoundingBias(bool value)
        {
            Module1.bar = value;
        }

        /// <summary>
        /// Only explicit disposal frees the native manager; the finalization path does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DeleteUnmanaged();
                return;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
