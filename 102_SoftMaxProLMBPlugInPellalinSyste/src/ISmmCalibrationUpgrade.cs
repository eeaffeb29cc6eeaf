using System;
using System.IO;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
  /// <summary>
  /// Interface for an object that comprises the various pieces of calibration data for this SMM - including a version number,
  /// channel shifts for both excitation and emission, shading correction, filter offsets etc.
  /// </summary>
  public interface ISmmCalibrationUpgrade
  {
    /// <summary>
    /// Gets the calibration version number.
    /// </summary>
    string Version { get; }

    /// <summary>
    /// Method to upgrade between cal versions.
    /// </summary>
    /// <returns></returns>
    ISmmCalibrationUpgrade Deserialize(FileInfo calFileInfo, ISmmDirectoryFinder smmCalDirFinder = null);

    /// <summary>
    /// SMMCalibrationUpgrade object to serializer.
    /// </summary>
    /// <param name="calFileInfo"></param>
    /// <returns>True for success</returns>
    bool Serialize(FileInfo calFileInfo);

    /// <summary>
    /// Method upgrade legacy calibration data to the latest format
    /// </summary>
    /// <param name="otherCal"></param>
    /// <returns></returns>
    ISmmCalibrationUpgrade UpgradeFromOtherCalVersion(ISmmCalibrationUpgrade otherCal);
  }
}
