/*
 * Three string constants naming configuration settings: the maximum number of analysis tasks, the
 * external segmentation trainer's path, and whether to use it.
 */
namespace Pellalin.Analysis.Logic
{
  internal static class AppConfigConstants
  {
    #region  Constants
    public const string MaxAnalysisTasks = "MaxAnalysisTasks";

    public const string ExternalSegmentationTrainerPath = "ExternalSegmentationTrainerPath";

    public const string UseExternalSegmentationTrainerApplication = "UseExternalSegmentationTrainerApplication";
    #endregion
  }
}
