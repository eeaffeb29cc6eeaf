using System.Windows;
using System.Windows.Input;
using BelleRo.Globals;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Receives the point that the user clicked on a grid item, with the layer on top there.
    /// </summary>
    public delegate void UserClickCallback(ImageDisplayLayer topDisplayLayer, Point position, MouseButtonEventArgs eventArgs);
}
