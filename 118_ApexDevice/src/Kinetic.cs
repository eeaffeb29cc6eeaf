/*
 * Provides the kinetic settings of a method as two bounded parameters, a cycle count and an
 * interval, and raises KineticChanged whenever either parameter reports a change. Moving the plate
 * and waiting outside are not supported: both always read false and ignore assignment.
 */
using System;
using System.Diagnostics;
using Nordanix.ResourceReader;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
namespace Apex.Device
{
  /// <summary>
  ///     Summary description for Kinetic.
  /// </summary>
  public class Kinetic : IKinetic
  {
    /// <exclude />
    protected MethodParameter _Cycles;


    /// <exclude />
    protected MethodParameter _Interval;

    /// <exclude />
    public Kinetic(int minCycles, int maxCycles, double minInterval, double maxInterval)
    {
      // A negative maximum is replaced by 1000 cycles, e.g. Kinetic(1, -1, ...) allows 1 to 1000.
      if (maxCycles < 0) maxCycles = 1000;
      // Both parameters share Param_OnChange as their change callback, which is how edits reach
      // KineticChanged.
      _Cycles = new MethodParameter("KineticCycles", Resources.Text.GetText("MethodKineticCycles"), minCycles, minCycles, maxCycles,
                                    1, Param_OnChange);
      _Interval = new MethodParameter("KineticInterval", Resources.Text.GetText("MethodKineticInterval"), minInterval, minInterval,
                                      maxInterval, 1, Param_OnChange);
    }
    #region IKinetic Members

    /// <exclude />
    public bool MovePlate
    {
      get { return false; }
      set { }
    }
    
    public MethodParameter NrCycles
    {
      get { return _Cycles; }
    }
    
    /// <exclude />
    public bool WaitOutside
    {
      get { return false; }
      set { }
    }    
    
    public MethodParameter Interval
    {
      get { return _Interval; }
    }

    #endregion

    /// <exclude />
    public event EventHandler KineticChanged;

    /// <exclude />
    protected void Param_OnChange()
    {
      Trace.WriteLine("Kinetic::Param_OnChange");
      // Raised with null event arguments, so listeners must not rely on them.
      if (KineticChanged != null)
        KineticChanged(this, null);
    }
  }
}
