using System.IO;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
  /// <summary>
  /// Interface with the MiniMax USB controller
  /// </summary>
  public interface ISmmUsbFinder
  {
    /// <summary>
    /// Reads the path the the USB drive folder.  If the MiniMax is attached to the machine, it will be 
    /// in a form similar to C:\UsbDrives\MiniMax123abc.  Otherwise, the path will be the simulation MiniMax
    /// version directory.
    /// </summary>
    DirectoryInfo MiniMaxUsbDirInfo { get; }
  }
}
