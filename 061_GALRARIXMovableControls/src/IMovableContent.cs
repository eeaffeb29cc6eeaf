/*
 * Exposes movable objects' content as a single byte array.
 */
namespace GALRARIX.MovableControls
{
    public interface IMovableContent
    {
        byte[] MovableObjectsContent { get; set; }
    }
}
