using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;
using Apex.Device;
using Apex.Extensibility.Interfaces;

namespace SoftMaxPro.MultiModeRead
{
  /// <summary>
  /// Drawer control and a plain read start on the reader.
  /// </summary>
  internal interface IReaderDeviceInternal
  {
    void OpenCloseUpperDrawer();
    void OpenCloseLowerDrawer();

    /// <summary>
    /// Starts read without specific protocol methods appending.
    /// </summary>
    void StartRead();
  }
}
