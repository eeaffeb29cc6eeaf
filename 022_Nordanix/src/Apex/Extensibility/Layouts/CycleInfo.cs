using System;
using Nordanix.ResourceReader;

namespace Apex.Extensibility.Layouts
{
  /// <summary>
  /// Contains information about method start and end cycle.
  /// Start and end cycle can differ from resilt start and end cycle if the
  /// concatenated results are used.
  /// </summary>
  [Serializable()]
  public class CycleInfo
  {
    /// <summary>
    /// Both cycles default to 1, so a new CycleInfo covers a single first cycle.
    /// </summary>
    private int _start = 1;
    private int _end = 1;
    /// <summary>
    /// Defaults constructor.
    /// </summary>
    public CycleInfo()
    {
      _start = 1;
      _end = 1;
    }
    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <param name="start">Start cycle.</param>
    /// <param name="end">End cycle.</param>
    public CycleInfo(int start, int end)
    {
      // Values are stored unchecked; nothing ensures start does not exceed end.
      _start = start;
      _end = end;
    }
    /// <summary>
    /// Get and set starat cylce.
    /// </summary>
    public int Start
    {
      get { return _start; }
      set { _start = value; }
    }
    /// <summary>
    /// Get and set end cycle.
    /// </summary>
    public int End
    {
      get { return _end; }
      set { _end = value; }
    }
  }
}
