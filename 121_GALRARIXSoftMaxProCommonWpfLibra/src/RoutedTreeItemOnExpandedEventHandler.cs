using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Represents the method that will handle the <see cref="RoutedTreeItemOnExpandedEvent"/> event on a <see cref="Control"/>.
    /// </summary>
    public delegate void RoutedTreeItemOnExpandedEventHandler<T>(object sender, RoutedTreeItemOnExpandedEventAgrs<T> e)
        where T : NodeModel;
}
