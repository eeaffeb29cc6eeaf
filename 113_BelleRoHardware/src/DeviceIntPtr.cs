using System;

namespace BelleRo.Hardware
{
  /// <summary>
  /// Wraps a native handle so two wrappers with the same IntPtr compare equal.
  /// </summary>
  public class DeviceIntPtr : IComparable
  {
    public IntPtr Pointer { get; set; }

    public DeviceIntPtr()
    {
      Pointer = new IntPtr();
    }

    #region IComparable Members

    /// <summary>
    /// Standard comparison, also works for null.
    /// </summary>
    public int CompareTo(Object obj)
    {
      // Anything not a boxed IntPtr, including null, is compared as a zero pointer.
      IntPtr objImageBytes = obj as IntPtr? ?? new IntPtr();

      if (objImageBytes == Pointer)
      {
        return 0;
      }
      // Never returns -1, so the < operator is always false and > is true whenever the pointers
      // differ.
      return 1;
    }
    #endregion

    #region == and != operators, Equals, CompareTo
    /// <summary>
    /// Overloaded Equals operator
    /// </summary>
    public override bool Equals(object obj)
    {
      return _Equals(obj as DeviceIntPtr);
    }

    /// <summary>
    /// Private Equals implementation.
    /// </summary>
    bool _Equals(DeviceIntPtr other)
    {
      // Returns false for null or for any object that is not a DeviceIntPtr.
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return other.Pointer == Pointer;
    }

    /// <summary>
    /// Overload for the == operator.
    /// </summary>
    public static bool operator ==(DeviceIntPtr pointer1, DeviceIntPtr pointer2)
    {
      // Cast to object so the check does not call this operator again and recurse.
      if ((object)pointer1 == null)
      {
        if ((object)pointer2 == null)
        {
          return true;
        }
        return false;
      }
      return pointer1._Equals(pointer2);
    }

    /// <summary>
    /// Overload for the != operator.
    /// This is required whenever the == operator is overloaded.
    /// </summary>
    public static bool operator !=(DeviceIntPtr pointer1, DeviceIntPtr pointer2)
    {
      return !(pointer1 == pointer2);
    }

    /// <summary>
    /// Overload for the > operator.
    /// </summary>
    public static bool operator >(DeviceIntPtr pointer1, DeviceIntPtr pointer2)
    {
      // The argument is a DeviceIntPtr, not an IntPtr, so CompareTo sees a zero pointer; the
      // result depends only on whether Pointer is zero.
      return pointer1.CompareTo(pointer2) == 1;
    }

    /// <summary>
    /// Overload for the < operator.
    /// </summary>
    public static bool operator <(DeviceIntPtr pointer1, DeviceIntPtr pointer2)
    {
      return pointer1.CompareTo(pointer2) == -1;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
    #endregion
  }

}
