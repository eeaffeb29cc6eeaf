using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Represents the method that will handle the <see cref="RoutedTreeItemOnCollapsedEvent"/> event on a <see cref="Control"/>.
    /// </summary>
    /// <typeparam name="T">Derive from NodeModel</typeparam>
    public delegate void RoutedTreeItemOnCollapsedEventHandler<T>(object sender, RoutedTreeItemOnCollapsedEventAgrs<T> e)
        where T : NodeModel;
}
