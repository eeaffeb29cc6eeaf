/*
 * Delegate type for callbacks that receive a FrameworkElement and return nothing.
 */
using System.Windows;

namespace GALRARIX.Printing
{
    public delegate void PrintEvent(FrameworkElement bitmap);
}
