/*
 * Declares a command that is run by a single parameterless Execute call.
 */
using Apex.Extensibility.Interfaces;

namespace SoftMaxPro.MultiModeRead
{
  internal interface IReadCommand
  {
    void Execute();
  }
}
