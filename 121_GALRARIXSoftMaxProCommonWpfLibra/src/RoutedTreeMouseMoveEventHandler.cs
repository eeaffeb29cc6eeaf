using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Represents the method that will handle the <see cref="RoutedTreeMouseMoveEvent"/> event on a <see cref="Control"/>.
    /// </summary>
    public delegate void RoutedTreeMouseMoveEventHandler<T>(object sender, RoutedTreeMouseMoveEventArgs<T> e)
        where T : NodeModel;
}
