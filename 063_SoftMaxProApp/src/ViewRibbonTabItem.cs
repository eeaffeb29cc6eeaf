using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;

namespace SoftMaxProApp
{
    /// <summary>
    /// The View tab of the main window's ribbon. It works on the split pane that holds the
    /// document panes, which the main window hands over once its panes exist.
    /// </summary>
    public class ViewRibbonTabItem : RibbonTabItem
    {
        private SplitPane mDocumentContentSplitPane;

        public void SetDocumentContentSplitPane(SplitPane documentContentSplitPane)
        {
            mDocumentContentSplitPane = documentContentSplitPane;
        }
    }
}
