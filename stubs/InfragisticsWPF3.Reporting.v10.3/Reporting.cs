// Stands in for the report engine of the outside Infragistics WPF library
// (Infragistics.Windows.Reporting in InfragisticsWPF3.Reporting.v10.3), which is not served here.
// An embedded visual is not split: the whole visual makes one page.
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Infragistics.Windows.Reporting
{
    public enum RepeatType
    {
        PageBreak
    }

    public class ReportSettings
    {
        public RepeatType RepeatType { get; set; }

        public Size PageSize { get; set; }
    }

    public class Report
    {
        public Report()
        {
            ReportSettings = new ReportSettings();
        }

        public ReportSettings ReportSettings { get; private set; }
    }

    public class VisualPaginator
    {
        public int EstimatedPageCount { get; internal set; }
    }

    public class EmbeddedVisualReportSection
    {
        public EmbeddedVisualReportSection(Visual sourceVisual)
        {
            SourceVisual = sourceVisual;
            VisualPaginator = new VisualPaginator();
        }

        public Visual SourceVisual { get; private set; }

        public VisualPaginator VisualPaginator { get; private set; }

        public void OnBeginPagination(Report report)
        {
            VisualPaginator.EstimatedPageCount = 1;
        }

        public DocumentPage GetPage(int pageNumber)
        {
            return new DocumentPage(SourceVisual);
        }
    }
}
