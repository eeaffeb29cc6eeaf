using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;
using static BelleRo.Utilities.ExceptionReporter;
using System;

///<summary>The BelleRo.Hardware namespace contains abstractions of all peripheral hardware, including microscopy
///          devices like motorized stages and light sources, as well as cameras, camera shutters, light paths, etc.</summary>
namespace BelleRo.Hardware
{
  ///<summary>The DeviceBase class is an abstract representation of a common device, suitable to function as
  ///         a base class for all more specific device types.</summary>
  internal abstract class DeviceBase : IDevice
  {
    /// <summary>Nonpublic constructor called from derived classes.</summary>
    /// <param name="context">Synchronization context for asynchronous calls.</param>
    internal DeviceBase(System.Threading.SynchronizationContext context, DmsSession dmsSession, string name, int componentID)
    {
      _context     = context;
      _dmsSession  = dmsSession;
      Name         = name;
      ComponentID  = componentID;
      // Each construction takes the next counter value, so IDs start at 0 and rise by one per
      // device created in this process; the first three devices get 0, 1 and 2.
      UniqueID     = _GenerateUniqueID();
    }

    ///<summary>Autogenerate a new unique ID for this object, based on the next in a series.</summary>
    private static int _GenerateUniqueID() { return s_uniqueID++; }


    ///<summary>The friendly hardware name.</summary>
    public string Name { get; private set; }

    ///<summary>The category of this device.</summary>
    public abstract DeviceCategory Category { get; }

    ///<summary>Returns true if the device is currently open.</summary>
    public abstract bool IsOpen { get; }

    ///<summary>Open the device.</summary>
    public abstract void Open();

    ///<summary>Close the device.</summary>
    public abstract void Close();


    ///<summary>All devices have parameters associates, either on DMS or stored.</summary>
    public DeviceParameterSuite Parameters { get; protected set; }

    ///<summary>All devices have a COM object (or Style) usage prefix, for example "AMCAM", "WROK", "NIride", etc.</summary>
    public abstract DeviceUsage Usage { get; }

    /// <summary>
    ///   Convert a string representation of a device usage to its correct run-time type.
    /// </summary>
    /// <param name="usage">
    ///   A string representation of usage.
    /// </param>
    /// <returns>
    ///   The DeviceUsage constatnt represented by the string.
    /// </returns>
    protected static DeviceUsage DeviceUsageFromString(string usage)
    {
      try
      {
        // The third argument makes the match ignore case, so "amcam" and "AMCAM" give the same
        // member. A numeric string also parses, even when it names no defined member.
        return (DeviceUsage)Enum.Parse(typeof(DeviceUsage), usage, true);
      }
      catch (ArgumentException e)
      {
        // Enum.Parse throws ArgumentException for an empty string or an unknown name, and that
        // case is reported as ignorable instead of rethrown. A null string raises
        // ArgumentNullException, which is a subclass of ArgumentException and so is caught here as
        // well.
        Reporter.HandleException(e, ExceptionStatus.Ignorable);
        // A failed parse yields the enum value 0, so callers cannot tell a failure from a member
        // whose value is 0.
        return 0;
      }
    }


    ///<summary>Each device has a unique ID generated on the client side to facilitate distinction between objects.  There's
    ///         a 1:1 correspondence between device types and DMS components.</summary>
    public int UniqueID { get; private set; }

    ///<summary>The device's Component ID for accessing the DMS remotely.</summary>
    public int ComponentID { get; private set; }
    #region IDisposable Members

    ///<summary>Implement IDisposable for resource finalization.</summary>
    public void Dispose()
    {
      Dispose(true);
      // With Dispose(true) done there is nothing left for a finalizer to run, so finalization of
      // this object is suppressed.
      GC.SuppressFinalize(this);
    }

    ///<summary>Protected Dispose method for IDisposable implentation declares virtual access
    ///         for usage by derived classes.</summary>
    ///<param name="isDisposing">
    ///<para>Destruction indicator.</para>
    ///</param>
    protected virtual void Dispose(bool isDisposing)
    {
      // A repeated Dispose returns here, so Close runs at most once through this path.
      if (_alreadyDisposed) return;
      if (isDisposing)
      {
        // The device is closed only on an explicit Dispose; a call with isDisposing false only
        // sets the flag.
        Close();
      }
      _alreadyDisposed = true;
    }
    #endregion

    #region private members

    /// <summary>Synchronization context for asynchronous calls.</summary>
    protected readonly System.Threading.SynchronizationContext _context;
    protected readonly DmsSession _dmsSession;

    ///<summary>"Global" counter to generate new unique IDs for each object.</summary>
    private static int s_uniqueID = 0;

    ///<summary>Flag used during destruction to indicate whether resources have been freed.</summary>
    private bool _alreadyDisposed = false;
    #endregion
  }
}
