/*
 * Event data for the memory monitor: the reported state, and whether it differs from the level
 * recorded before this report.
 */
using System;
namespace GALRARIX.Utilities
{
  public class MemoryMonitorEventArgs : EventArgs
  {
    public MemoryMonitorEventArgs(bool levelChanged, MemoryState memoryState)
    {
      MemoryLevelIsChanged = levelChanged;
      MemoryState = memoryState;
    }

    public bool MemoryLevelIsChanged { get; set; }

    public MemoryState  MemoryState { get; set; }
  }
}
