using System;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Represents the method that will handle the <see cref="RoutedTreeItemDoubleClickedEvent"/> event on a <see cref="Control"/>.
    /// </summary>
    /// <typeparam name="T">Type that derives frm NodeModel</typeparam>
    public delegate void RoutedTreeItemDoubleClickedEventHandler<T>(object sender, RoutedTreeItemDoubleClickedEventArgs<T> e)
        where T : NodeModel;
}
