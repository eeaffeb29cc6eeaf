/*
 * Holder for one report section: either a plain FrameworkElement or an Infragistics
 * embedded-visual section, plus optional header and footer objects for its pages.
 */
using System.Windows;
using Infragistics.Windows.Reporting;

namespace GALRARIX.Printing
{
    /// <summary>
    /// A class to store a newly generated section of an SMP report.
    /// </summary>
    public class SMPReportSection
    {
        /// <summary>
        /// Each constructor sets only one of these two fields, and the paginator tells the two
        /// kinds apart by which one is null.
        /// </summary>
        FrameworkElement mSourceVisual;
        EmbeddedVisualReportSection mInfragisticsReportSection;

        public SMPReportSection(FrameworkElement reportSource)
        {
            mSourceVisual = reportSource;
        }

        public SMPReportSection(EmbeddedVisualReportSection infragisticsReportSection)
        {
            mInfragisticsReportSection = infragisticsReportSection;
        }

        /// <summary>
        /// Passed unchanged to the page presenter's Header, and likewise the footer to its Footer.
        /// </summary>
        public object PageHeader { get; set; }

        public object PageFooter { get; set; }

        public FrameworkElement SourceVisual
        {
            get { return mSourceVisual; }
        }

        public EmbeddedVisualReportSection SourceInfragisticsReportSection
        {
            get { return mInfragisticsReportSection; }
        }
    }
}
