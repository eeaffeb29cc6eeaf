/*
 * Chooses the image history to delete: All, Acquisition or Analysis.
 */
namespace DalsaDex.Shared.Messages.Image
{
  public enum ImageHistoryToDelete
  {
    All,
    Acquisition,
    Analysis
  }
}
