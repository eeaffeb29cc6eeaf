// Stands in for the outside video-capture library's video source interface (Soldalia.Camera.Interfaces).
namespace Soldalia.Camera.Interfaces
{
    public interface IVideoSource
    {
    }
}
