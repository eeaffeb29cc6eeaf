/*
 * Builds a base file name for exports by joining the plate's document, experiment and plate names
 * with underscores, skipping any that are empty. A caller-supplied default is used when all three
 * are empty, and an optional suffix can be added at the end.
 */
using SoftMaxPro.ReaderInterface;
using System;

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
  internal class ExportedDocumentNameGenerator
  {
    private const string Separator = "_";

    public static String Generate(IPlateInfo plateInfo, string defaultName, string fileNameSuffix)
    {
      // The suffix is always appended, even when the default name was used: no names and suffix
      // "img" gives "default_img".
      return Generate(plateInfo, defaultName) + Separator + fileNameSuffix;
    }

    public static String Generate(IPlateInfo plateInfo, string defaultName)
    {
      // Each leading part carries its own separator, so DocumentName "Run1", an empty experiment
      // and PlateName "P1" give "Run1_P1". With PlateName empty the result keeps a trailing
      // underscore, as in "Run1_".
      string namePart1 = (!string.IsNullOrEmpty(plateInfo.DocumentName) ? plateInfo.DocumentName + Separator : string.Empty);
      string namePart2 = (!string.IsNullOrEmpty(plateInfo.ExperimentName) ? plateInfo.ExperimentName + Separator : string.Empty);
      string namePart3 = (!string.IsNullOrEmpty(plateInfo.PlateName) ? plateInfo.PlateName : string.Empty);
      
      string fileBaseName = namePart1 + namePart2 + namePart3;
      // Only when all three parts are empty does the default name come back unchanged.
      return (String.IsNullOrEmpty(fileBaseName) ? defaultName : fileBaseName);
    }
  }
}
