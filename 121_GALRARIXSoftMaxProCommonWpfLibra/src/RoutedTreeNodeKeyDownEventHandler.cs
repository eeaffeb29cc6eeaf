using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Represents the method that will handle the <see cref="RoutedTreeNodeKeyDownEvent"/> event on a <see cref="Control"/>.
    /// </summary>
    /// <typeparam name="T">Derived from NodeModel type</typeparam>
    public delegate void RoutedTreeNodeKeyDownEventHandler<T>(object sender, RoutedTreeNodeKeyDownEventArgs<T> e)
        where T : NodeModel;
}
