using System;

using BelleRo.Acquisition;

namespace BelleRo.NX.Logic {
  /// <summary>
  /// Wraps a native device handle; equality and ordering use only the pointer value, so two
  /// instances with the same pointer are equal.
  /// </summary>
  public class DeviceHandle : IComparable, IEquatable<IntPtr> {
    /// <summary>
    /// Shared instance for the zero handle.
    /// </summary>
    private static readonly DeviceHandle s_default = new DeviceHandle(IntPtr.Zero);

    public static DeviceHandle Default {
      get { return s_default; }
    }

    public IntPtr Value {
      get;
      private set;
    }

    public DeviceHandle(IntPtr value) {
      Value = value;
    }

    /// <summary>
    /// Both operators call Equals on the left operand, so a null left operand throws instead of
    /// comparing.
    /// </summary>
    public static bool operator !=(DeviceHandle firstHandle, DeviceHandle secondHandle) {
      return !firstHandle.Equals(secondHandle);
    }

    public static bool operator ==(DeviceHandle firstHandle, DeviceHandle secondHandle) {
      return firstHandle.Equals(secondHandle);
    }

    public static bool operator >(DeviceHandle firstHandle, DeviceHandle secondHandle) {
      // Comparison goes through ToInt64 so 32-bit and 64-bit pointers order the same way by
      // numeric value.
      return firstHandle.Value.ToInt64() > secondHandle.Value.ToInt64();
    }

    public static bool operator <(DeviceHandle firstHandle, DeviceHandle secondHandle) {
      return firstHandle.Value.ToInt64() < secondHandle.Value.ToInt64();
    }

    #region IComparable Members

    public int CompareTo(object obj) {

      //
      // We only know how to compare to like control handles.  If it is not the same type
      // then just throw an approiate exception.
      //
      DeviceHandle otherControlHandle = obj as DeviceHandle;
      // The cast to object forces a reference null check instead of the overloaded == operator,
      // which would call Equals on null.
      if ((object)otherControlHandle == null) {
        throw new ArgumentException("value");
      }

      //
      // Now for the actual comparison, use greater than and less than since that way we are
      // less susceptible to inaccuracy of the internal hash created when they are translated into ints
      //
      if (Value.ToInt64() < otherControlHandle.Value.ToInt64())
        return -1;
      return Value.ToInt64() > otherControlHandle.Value.ToInt64() ? +1 : 0;
    }

    #endregion

    #region Equality Overrides
    public bool Equals(IntPtr other) {
      return _Equals(other);
    }

    public override bool Equals(Object obj) {
      DeviceHandle otherHandle = obj as DeviceHandle;
      // Same reference null check as in CompareTo, so a non-DeviceHandle argument gives false
      // rather than an exception.
      return (object)otherHandle != null && _Equals(otherHandle.Value);
    }

    private bool _Equals(IntPtr other) {
      return Value.Equals(other);
    }

    /// <summary>
    /// Hash matches Equals because both come from the pointer value alone.
    /// </summary>
    public override Int32 GetHashCode() {
      return Value.GetHashCode();
    }
    #endregion
  }
}
