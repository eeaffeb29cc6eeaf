/*
 * Dependency object that owns a list of report sections and the paginator built over them, and
 * serves as the document source for printing. The paginator writes its current-page and
 * total-pages properties while pages are produced. Dispose empties the section list and disposes
 * the paginator.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Printing;
using System.Windows;
using System.Windows.Documents;

namespace GALRARIX.Printing
{
    /// <summary>
    /// Wrapper DependencyObject class for a custom dynamically generated paginator.
    /// </summary>
    public class SMPReport : DependencyObject, IDocumentPaginatorSource, IDisposable
    {
        /// <summary>
        /// This is the caller's collection itself, not a copy, so Dispose clears it.
        /// </summary>
        Collection<SMPReportSection> mReportSectionCollection;
        SMPDocumentPaginator mSMPDocumentPaginator;

        /// <summary>
        /// Registered with Register, not RegisterReadOnly, so the paginator can set it through
        /// SetValue even though the CLR wrapper has only a getter. It holds 0 until the first page
        /// is requested, then the one-based number of the page being built.
        /// </summary>
        public static readonly DependencyProperty CurrentPageNumberProperty
            = DependencyProperty.Register("CurrentPageNumber", typeof (int), typeof (SMPReport),
                                          new FrameworkPropertyMetadata(0));
        [Bindable(true)]
        public int CurrentPageNumber
        {
            get { return (int) GetValue(CurrentPageNumberProperty); }
        }

        /// <summary>
        /// The paginator sets this before each page to its precomputed page count; it stays 0 until
        /// then.
        /// </summary>
        public static readonly DependencyProperty TotalNumberOfPagesProperty
            = DependencyProperty.Register("TotalNumberOfPages", typeof (int), typeof (SMPReport),
                                          new FrameworkPropertyMetadata(0));

        [Bindable(true)]
        public int TotalNumberOfPages
        {
            get { return (int) GetValue(TotalNumberOfPagesProperty); }
        }

        /// <summary>
        /// Constructor for SMPReport.
        /// </summary>
        /// <param name="reportSectionCollection"></param>
        /// <param name="printQueue"></param>
        /// <param name="printTicket"></param>
        public SMPReport(Collection<SMPReportSection> reportSectionCollection, PrintQueue printQueue, PrintTicket printTicket)
        {
            // All three arguments are required; the queue and ticket go straight to the paginator
            // to compute page dimensions.
            if (reportSectionCollection == null)
            {
                throw new ArgumentNullException("reportSectionCollection");
            }

            if (printQueue == null)
            {
                throw new ArgumentNullException("printQueue");
            }

            if (printTicket == null)
            {
                throw new ArgumentNullException("printTicket");
            }
            // Must be assigned before the paginator is created, because the paginator's
            // constructor reads SMPReportCollection to count pages.
            mReportSectionCollection = reportSectionCollection;
            // Passing this makes the report both the paginator's source and the target of its
            // page-number updates.
            mSMPDocumentPaginator = new SMPDocumentPaginator(this, printQueue, printTicket);
        }

        public Collection<SMPReportSection> SMPReportCollection
        {
            get { return mReportSectionCollection; }
        }

        public DocumentPaginator DocumentPaginator
        {
            get { return mSMPDocumentPaginator; }
        }

        /// <summary>
        /// Returned by the paginator's ToString.
        /// </summary>
        public string Name { get; set; }

        #region (IDisposable) Members

        bool disposed = false; // To detect redundant calls

        /// <summary>
        /// Overloaded Dispose method
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);           
        }

        /// <summary>
        /// Overloaded Dispose method
        /// </summary>
        private void Dispose(bool disposing)
        {
            // If you need thread safety, use a lock around these  
            // operations, as well as in your methods that use the resource.
            if (!disposed)
            {
                if (disposing)
                {
                    // Clears the collection passed to the constructor, so the caller's list is
                    // emptied too.
                    mReportSectionCollection.Clear();
                    mReportSectionCollection = null;
                    // Disposing the paginator also releases the shared page-template dictionary,
                    // which is loaded again on its next use.
                    mSMPDocumentPaginator.Dispose();
                    mSMPDocumentPaginator = null;
                }
            }
            disposed = true;
        }

        #endregion
    }
}
