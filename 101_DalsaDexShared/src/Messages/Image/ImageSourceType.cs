/*
 * Lists five image source kinds. Device is zero and so is the default.
 */
namespace DalsaDex.Shared.Messages.Image
{
  public enum ImageSourceType
  {
    Device,
    Storage,
    Mixed,
    Info,
    Experiment
  }
}
