/*
 * Declares what a protocol's Setup hands back: a read mode title, an optimization dialog flag and
 * a settable read order.
 */
namespace SoftMaxPro.MultiModeRead.Protocols
{
  using Apex.Extensibility.Interfaces;

  internal interface IProtocolSettings
  {
    string ReadModeTitle { get; }
    bool ShowOptimizationDialog { get; }
    ProcModes ReadOrder { get; set; }
  }
}
