/*
 * WPF DocumentPaginator that turns an SMPReport's sections into printed pages. The constructor
 * resolves page dimensions from the ticket and queue and counts all pages up front. Each
 * XamDataGrid section is paginated by Infragistics reporting and adds its estimated page count,
 * while every other section adds one page. GetPage walks the same sections in the same order to
 * map a zero-based page number to a section. It renders grid pages into bitmaps and wraps the
 * content in an SMPPagePresenter that uses header and footer templates from a shared resource
 * dictionary. Before each page it writes the current and total page numbers into the report.
 */
using System;
using System.Collections.ObjectModel;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Reporting;

namespace GALRARIX.Printing
{
    /// <summary>
    /// A dynamically generated paginator for SMP and Infragistic reports.
    /// </summary>
    public class SMPDocumentPaginator : DocumentPaginator, IDisposable
    {
        /// <summary>
        /// Owning report; it supplies the input sections and receives the page-number updates in
        /// GetPage.
        /// </summary>
        SMPReport mSMPReport;

        /// <summary>
        /// Computed once in the constructor; PageCount returns it unchanged even if PageSize is set
        /// later.
        /// </summary>
        int mPageCount;
        /// <summary>
        /// The paginator's own section list, in which each XamDataGrid section is replaced by a
        /// wrapping Infragistics section; GetPage walks this list, not the report's.
        /// </summary>
        Collection<SMPReportSection> mPaginatorSections = new Collection<SMPReportSection>();

        /// <summary>
        /// Page size and origin resolved from the ticket and queue; CreatePage sizes every page
        /// from it.
        /// </summary>
        PrintDimensions mPrintDimensions;

        /// <summary>
        /// Shared by every paginator and loaded on first use. Disposing any paginator lets it go,
        /// and the next read loads it again.
        /// </summary>
        static ResourceDictionary mPageTemplatesPageTemplatesResourceDictionary;

        internal static ResourceDictionary PageTemplatesResourceDictionary
        {
            get
            {
                // The as-cast leaves the field null if the loaded component is not a
                // ResourceDictionary, so the load is tried again on the next read.
                if (mPageTemplatesPageTemplatesResourceDictionary == null)
                {
                    mPageTemplatesPageTemplatesResourceDictionary = Application.LoadComponent(new System.Uri("/GALRARIX.Printing;component/PageTemplates.xaml",
                        UriKind.RelativeOrAbsolute)) as ResourceDictionary;
                }
                return mPageTemplatesPageTemplatesResourceDictionary;
            }
        }

        /// <summary>
        /// Constructor for SMPDocumentPaginator.
        /// </summary>
        /// <param name="smpReport"></param>
        /// <param name="printQueue"></param>
        /// <param name="printTicket"></param>
        public SMPDocumentPaginator(SMPReport smpReport, PrintQueue printQueue,
                                    PrintTicket printTicket)
        {
            mSMPReport = smpReport;
            // Must be set before InitializePages runs, because that method reads PageSize to size
            // the grid reports.
            mPrintDimensions = PrintDimensions.GetPrintDimensions(printTicket, printQueue);
            mPageCount = InitializePages();
        }

        /// <summary>
        /// Returns the total page count and fills mPaginatorSections in report order. Example: a
        /// grid estimated at 3 pages, then a plain section, then a grid estimated at 2 pages gives
        /// 3 + 1 + 2 = 6.
        /// </summary>
        int InitializePages()
        {
            int totalPages = 0;
            foreach (SMPReportSection sr in mSMPReport.SMPReportCollection)
            {
                // Only sections whose source is a XamDataGrid are split across pages; any other
                // visual counts as exactly one page.
                XamDataGrid xdg = sr.SourceVisual as XamDataGrid;

                if (xdg != null && xdg != null)
                {
                    // The grid is laid out on a page 90 units shorter than the print page size, so
                    // its page count is estimated for that reduced height.
                    Report report = new Report()
                                        {
                                            ReportSettings =
                                                {
                                                    RepeatType = RepeatType.PageBreak,
                                                    PageSize = new Size(PageSize.Width,
                                                                        PageSize.Height - 90)
                                                }
                                        };

                    // The section is paginated against this report before its estimated page count
                    // is read below.
                    EmbeddedVisualReportSection evrs = new EmbeddedVisualReportSection(xdg);
                    evrs.OnBeginPagination(report);

                    // GetPage must count grid pages with this same estimate, or page numbers would
                    // map to the wrong section.
                    totalPages += evrs.VisualPaginator.EstimatedPageCount;

                    // Transfer headers and footers from the input source.
                    mPaginatorSections.Add(new SMPReportSection(evrs) {PageHeader = sr.PageHeader, PageFooter = sr.PageFooter});
                }
                else
                {
                    // Non-Datagrid objects we increment our page counter by 1.
                    totalPages++;
                    // Non-grid sections are reused as they are, keeping their own header and
                    // footer.
                    mPaginatorSections.Add(sr);
                }
            }
            return totalPages;
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            // pageNumber is zero-based, and the report exposes it one-based; both values are set
            // before the page is built.
            mSMPReport.SetValue(SMPReport.CurrentPageNumberProperty, pageNumber + 1);
            mSMPReport.SetValue(SMPReport.TotalNumberOfPagesProperty, mPageCount);
            
            // Running count of the pages used by sections already passed; it must advance exactly
            // as InitializePages counted them.
            int pageCounter = 0;
            foreach (SMPReportSection smpReportObject in mPaginatorSections)
            {
                EmbeddedVisualReportSection infragisticsReportSection = smpReportObject.SourceInfragisticsReportSection;

                if (infragisticsReportSection != null)
                {
                    XamDataGrid xdg = infragisticsReportSection.SourceVisual as XamDataGrid;

                    if (xdg != null && xdg != null)
                    {
                        // First page number past this grid section. With the 6-page example,
                        // GetPage(4) skips the first grid (4 < 3 fails, counter becomes 3), passes
                        // the plain section (counter becomes 4), then asks the second grid for
                        // page 4 - 4 = 0.
                        int lastPossiblePageCounter = pageCounter + infragisticsReportSection.VisualPaginator.EstimatedPageCount;

                        if (pageNumber < lastPossiblePageCounter)
                        {
                            // The index within the section is the overall page number minus the
                            // pages that come before the section.
                            Visual currentXDGVisual = (infragisticsReportSection.GetPage(pageNumber - pageCounter).Visual);
                            UIElement xDataGridSnapShot = currentXDGVisual as UIElement;

                            // The grid page is rendered into a bitmap so that it can
                            // also be printed on downlevel printers.
                            FrameworkElement fe = xDataGridSnapShot as FrameworkElement;
                            // Width and height are truncated to whole pixels; at 96 DPI one
                            // device-independent unit maps to one pixel.
                            RenderTargetBitmap rtb = new RenderTargetBitmap((int) fe.ActualWidth, (int) fe.ActualHeight, 96, 96, PixelFormats.Default);
                            rtb.Render(currentXDGVisual);

                            Image img = new Image();
                            img.Source = rtb;
                            // Stretch.None keeps the bitmap at its rendered size instead of
                            // scaling it to the page.
                            img.Stretch = System.Windows.Media.Stretch.None;
                            return CreatePage(img, smpReportObject.PageHeader, smpReportObject.PageFooter);
                        }
                        // Not in this grid, so all of its estimated pages are skipped.
                        pageCounter = lastPossiblePageCounter;
                    }
                    else
                    {
                        // If we are seeing a simple page,
                        // and have found the correct
                        // page, then we can quit.
                        if (pageCounter == pageNumber)
                        {
                            // A wrapped section whose source is not a XamDataGrid counts as one
                            // page, and its visual is placed on the page directly.
                            UIElement container = infragisticsReportSection.SourceVisual as UIElement;
                            return CreatePage(container, smpReportObject.PageHeader, smpReportObject.PageFooter);
                        }
                        pageCounter++;
                    }
                }
                else
                {
                    // Plain sections occupy exactly one page each.
                    if (pageCounter == pageNumber)
                    {
                        UIElement container = smpReportObject.SourceVisual;
                        return CreatePage(container, smpReportObject.PageHeader, smpReportObject.PageFooter);
                    }
                    pageCounter++;
                }
            }
            // A page number past the last section yields an empty Canvas page rather than an
            // exception.
            return new DocumentPage(new Canvas());
        }

        /// <summary>
        /// Builds one page from a presenter that uses the shared header and footer templates and
        /// holds the content visual. The presenter is laid out synchronously at the page size
        /// enlarged by the page origin. Example: a 700 × 1000 page with origin (20, 30) gives a 720
        /// × 1030 page.
        /// </summary>
        DocumentPage CreatePage(UIElement contentVisual, object pageHeader, object pageFooter)
        {
            SMPPagePresenter pagePresenter = new SMPPagePresenter(mSMPReport)
                                                 {
                                                     Resources =
                                                         {
                                                             MergedDictionaries = {PageTemplatesResourceDictionary}
                                                         },
                                                     // Reference the custom page templates required to setup the behavior we want.
                                                     HeaderTemplate =
                                                         (DataTemplate) PageTemplatesResourceDictionary["PagePresenterHeaderTemplate"],
                                                     FooterTemplate =
                                                         (DataTemplate) PageTemplatesResourceDictionary["PagePresenterFooterTemplate"],

                                                     PageOriginInternal = mPrintDimensions.PageOrigin,
                                                     Header = pageHeader,
                                                     Footer = pageFooter
                                                 };

            Size size = new Size(mPrintDimensions.PageSize.Width, mPrintDimensions.PageSize.Height);
            size.Width += mPrintDimensions.PageOrigin.X;
            size.Height += mPrintDimensions.PageOrigin.Y;

            pagePresenter.Content = contentVisual;

            // The presenter is not shown in a window, so measure, arrange and UpdateLayout are run
            // here to give it its final size before it is handed to the DocumentPage.
            pagePresenter.InvalidateMeasure();
            pagePresenter.Measure(size);
            pagePresenter.Arrange(new Rect(size));
            pagePresenter.UpdateLayout();

            return new DocumentPage(pagePresenter, size, Rect.Empty, Rect.Empty);
        }

        public override bool IsPageCountValid
        {
            // The count is fully computed in the constructor, so it is always reported as final.
            get { return true; }
        }

        public override int PageCount
        {
            get { return mPageCount; }
        }

        public override Size PageSize
        {
            get { return mPrintDimensions.PageSize; }
            // The setter writes through to the dimensions, so later pages use the new size;
            // PageCount and the grid pagination already done are not recomputed.
            set { mPrintDimensions.PageSize = value; }
        }

        public override IDocumentPaginatorSource Source
        {
            // The owning report, which also exposes this paginator through
            // IDocumentPaginatorSource.
            get { return mSMPReport; }
        }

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
            if (!this.disposed)
            {
                if (disposing)
                {
                    mSMPReport = null;
                    mPrintDimensions = null;
                    // Clearing this list leaves the report's own section collection untouched;
                    // only the paginator's list and the wrapping sections it built are dropped.
                    mPaginatorSections.Clear();
                    mPaginatorSections = null;
                    // The dictionary is static and merged into pages of other paginators, so it is
                    // only let go here, not emptied; their pages keep their templates.
                    if (mPageTemplatesPageTemplatesResourceDictionary != null)
                    {
                        mPageTemplatesPageTemplatesResourceDictionary = null;
                    }
                }
            }
            // The flag is set after the check, so any further Dispose call does nothing.
            disposed = true;
        }

        #endregion

        public override string ToString()
        {
            // Returns the owning report's Name, which is null unless the caller set it.
            return mSMPReport.Name;
        }

    }
}
