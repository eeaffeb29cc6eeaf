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
      // Anything not a DeviceIntPtr or a boxed IntPtr, including null, is compared as a zero pointer.
      DeviceIntPtr other = obj as DeviceIntPtr;
      IntPtr objImageBytes = (object)other != null ? other.Pointer : (obj as IntPtr? ?? new IntPtr());

      if (objImageBytes == Pointer)
      {
        return 0;
      }
      // Orders by the numeric value of the pointers.
      return Pointer.ToInt64() < objImageBytes.ToInt64() ? -1 : 1;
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
      // CompareTo reads the Pointer of the DeviceIntPtr argument.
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
      return Pointer.GetHashCode();
    }
    #endregion
  }

}
