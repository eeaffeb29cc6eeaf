/*
 * Plain mutable holder for what a protocol returns from Setup; the protocols here fill only
 * ReadModeTitle and leave the other two at their defaults.
 */
namespace SoftMaxPro.MultiModeRead.Protocols
{
  using Apex.Extensibility.Interfaces;


  internal class ProtocolSettings : IProtocolSettings
  {
    #region Implementation of IProtocolSettings

    public string ReadModeTitle { get; set; }
    public bool ShowOptimizationDialog { get; set; }
    public ProcModes ReadOrder { get; set; }
    #endregion
  }
}
