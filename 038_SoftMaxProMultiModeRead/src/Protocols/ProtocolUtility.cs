/*
 * Range checks applied to method parameters before values are written to them. CheckMinMax throws
 * with a readable message, and VerifyAndAssign pairs that check with the assignment.
 */
namespace SoftMaxPro.MultiModeRead.Protocols
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using Apex.Extensibility.Device;
  using Apex.Extensibility.Interfaces;

  internal static class ProtocolUtility
  {
    #region Internal Members
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
    internal static void CheckMinMax(double newValue, MethodParameter para)
    {
      // A value that IsValueLegal accepts returns at once. Otherwise the message names the
      // parameter: for example, Description StartWL, value 200 and Min 230 give "StartWL 200 lower
      // than minimum 230".
      if (para.IsValueLegal(newValue))
      {
        return;
      }

      if (para.Min > newValue)
      {
        throw new Exception(string.Format("{2} {0} lower than minimum {1}", newValue, para.Min, para.Description));
      }

      if (para.Max < newValue)
      {
        throw new Exception(string.Format("{2} {0} higher than maximum {1}", newValue, para.Max, para.Description));
      }
    }

    /// <summary>
    /// Throws before assigning, so a rejected value leaves para.Value unchanged.
    /// </summary>
    internal static void VerifyAndAssign(this MethodParameter para, double wave)
    {
      CheckMinMax(wave, para);
      para.Value = wave;
    }

    #endregion
  }
}
