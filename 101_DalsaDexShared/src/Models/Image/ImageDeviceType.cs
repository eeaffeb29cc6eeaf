/*
 * Lists three image device kinds. Undefined is zero and so is the default.
 */
namespace DalsaDex.Shared.Models.Image
{
  public enum ImageDeviceType
  {
    Undefined,
    HTSImage,
    SiLAImage
  }
}
