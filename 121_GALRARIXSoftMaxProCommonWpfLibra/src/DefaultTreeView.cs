/*
 * Closes the generic tree view base over NodeModel and adds no members of its own.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public class DefaultTreeView : TreeViewBase<NodeModel>
    {
    }
}
