/*
 * Signature for handlers that receive resize notifications with ResizeEventArgs.
 */
namespace GALRARIX.MovableControls
{
    public delegate void ResizeEventHandler(object sender, ResizeEventArgs e);
}
