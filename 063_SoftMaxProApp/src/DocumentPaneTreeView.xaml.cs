/*
 * Specializes the shared tree view base to NodeModel items for the document pane, adding no
 * behavior beyond the base constructor.
 */
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for DocumentPaneTreeView.xaml
    /// </summary>
    public class DocumentPaneTreeView : TreeViewBase2<NodeModel>
    {
        public DocumentPaneTreeView()
            : base()
        {
        }
    }
}
