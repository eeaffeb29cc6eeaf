/*
 * Names four edges and the bottom-right corner of a rectangle.
 */
namespace GALRARIX.MovableControls
{
    public enum Position
    {
        Top,
        Bottom,
        Left,
        Right,
        BottomRight
    }
}
