namespace GALRARIX.Printing
{
    using System.IO;
    using System.IO.Packaging;
    using System.Printing;
    using System.Windows.Xps;
    using System.Windows.Xps.Packaging;

    /// <summary>
    /// Set-up and clean-up of the XPS objects that a print or a preview writes the report into.
    /// </summary>
    public partial class PrintUtility
    {
        /// <summary>
        /// Builds the report from the paginated sections and a writer for it: into an in-memory
        /// XPS document for a preview, or straight to the selected printer.
        /// </summary>
        private void InitializeXpsDocumentWriterForPrintOrPreview()
        {
            mSmpReport = new SMPReport(mPrintingSections, mPrintDialog.PrintQueue, mPrintDialog.PrintTicket);

            if (mIsPreview)
            {
                mMemoryStreamForWritingXPSDocument = new MemoryStream();
                mXpsDocumentPackage = Package.Open(mMemoryStreamForWritingXPSDocument, FileMode.Create, FileAccess.ReadWrite);
                PackageStore.AddPackage(XpsDocumentUri, mXpsDocumentPackage);
                mXpsDocumentForPrintPreview = new XpsDocument(mXpsDocumentPackage, CompressionOption.Maximum, XpsDocumentUri.AbsoluteUri);
                mXpsDocumentWriter = XpsDocument.CreateXpsDocumentWriter(mXpsDocumentForPrintPreview);
            }
            else
            {
                mXpsDocumentWriter = PrintQueue.CreateXpsDocumentWriter(mPrintDialog.PrintQueue);
            }

            mXpsDocumentWriter.WritingCompleted += xw_WritingCompleted;
            mXpsDocumentWriter.WritingProgressChanged += xw_WritingProgressChanged;
        }

        /// <summary>
        /// Releases the writer, the preview document with its package and stream, and the report.
        /// Safe to call when none of them exists.
        /// </summary>
        private void DisposeXpsRelatedObjects()
        {
            if (mXpsDocumentWriter != null)
            {
                mXpsDocumentWriter.WritingCompleted -= xw_WritingCompleted;
                mXpsDocumentWriter.WritingProgressChanged -= xw_WritingProgressChanged;
                mXpsDocumentWriter = null;
            }

            if (mXpsDocumentForPrintPreview != null)
            {
                mXpsDocumentForPrintPreview.Close();
                mXpsDocumentForPrintPreview = null;
            }

            if (mXpsDocumentPackage != null)
            {
                PackageStore.RemovePackage(XpsDocumentUri);
                mXpsDocumentPackage.Close();
                mXpsDocumentPackage = null;
            }

            if (mMemoryStreamForWritingXPSDocument != null)
            {
                mMemoryStreamForWritingXPSDocument.Dispose();
                mMemoryStreamForWritingXPSDocument = null;
            }

            if (mSmpReport != null)
            {
                mSmpReport.Dispose();
                mSmpReport = null;
            }
        }
    }
}
