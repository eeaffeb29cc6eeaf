using System;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Represents the method that will handle the <see cref="RoutedTreeItemOnSelectedEvent"/> event on a <see cref="Control"/>.
    /// </summary>
    /// <typeparam name="T">Type that derive from from NodeModel</typeparam>
    public delegate void RoutedTreeItemSelectedEventHandler<T>(object sender, RoutedTreeItemSelectedEventArgs<T> e)
        where T : NodeModel;
}
