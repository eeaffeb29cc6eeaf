/*
 * Polls device parameters on a schedule and raises the static DeviceParameterChange event when a
 * polled value differs from the last value seen. RefreshParameterNotificationList must run before
 * the other list methods, because it creates the list they iterate; it builds one item for each
 * parameter of every loaded device whose PollingMode is not NeverPoll. CheckAndUpdateParameters is
 * meant to be called repeatedly; it reads the items that are due and posts change events to the
 * SynchronizationContext captured in the constructor. All access to the list happens under one
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BelleRo.Globals;

namespace BelleRo.Hardware
{
	#region Device Parameter Notification Manager
	
	class ParameterNotifier
	{
    class DeviceParameterNotificationItem
    {
      public IDevice Device { get; private set; }
      public string ParameterName { get; private set; }
      public DateTime NextUpdateTime { get; private set; }
      /// <summary>
      /// Starts as null, so the first successful read of any non-null value always counts as a
      /// change and posts an event.
      /// </summary>
      public object Value { get; set; }

      public DeviceParameterNotificationItem(IDevice device, string parameterName, DateTime time)
      {
        Device = device;
        ParameterName = parameterName;
        NextUpdateTime = time;
        Value = null;
      }

      public void SetToUpdateImmediately()
      {
        NextUpdateTime = DateTime.Now;
      }
      
      public void ResetUpdateTime(int updateIncrementInMSec)
      {
        NextUpdateTime = DateTime.Now.AddMilliseconds(updateIncrementInMSec);
      }
    }
    readonly int _deviceParameterUpdateFrequencyInMSec;
    readonly SynchronizationContext _clientSynchronizationContext;
    readonly object _syncObject = new object();

    public static event EventHandler<DeviceParameterChangeEventArgs> DeviceParameterChange;
    List<DeviceParameterNotificationItem> _deviceParameterNotificationList;
    bool _isPollingEnabled;

    public ParameterNotifier(int updateFrequencyInMSec)
    {
      // Captured on the constructing thread; events are later delivered on that context through
      // Post, not on the polling thread.
      _clientSynchronizationContext = SynchronizationContext.Current;
      _deviceParameterUpdateFrequencyInMSec = updateFrequencyInMSec;
      _isPollingEnabled = true;
    }

    public void RefreshParameterNotificationList()
    {
      lock (_syncObject)
      {
        _isPollingEnabled = true;
        // The list is replaced wholesale, which drops earlier schedules and last-seen values and
        // makes every new item due at once. Refreshing also turns polling back on.
        _deviceParameterNotificationList = new List<DeviceParameterNotificationItem>();
        foreach (IDevice device in HardwareManager.LoadedDevices)
        {
          foreach (IDeviceParameter p in device.Parameters)
          {
            if(p.PollingMode != DeviceParameterPollingMode.NeverPoll)
              _deviceParameterNotificationList.Add(new DeviceParameterNotificationItem(device,p.Name, DateTime.Now));
          }
        }
      }
    }

    private static void _RaiseDeviceParameterChangeEvent(object e)
    {
      EventHandler<DeviceParameterChangeEventArgs> deviceParameterChange = DeviceParameterChange;

      if (deviceParameterChange != null)
      {
        // The sender is null because the event is static and not tied to an instance.
        deviceParameterChange(null, (DeviceParameterChangeEventArgs)e);
      }
    }

    public bool IsPollingEnabled
    {
      get { return _isPollingEnabled; }
      set { lock (_syncObject) { _isPollingEnabled = value; } }
    }

    public void CheckAndUpdateParameters()
    {
      lock (_syncObject)
      {
        foreach (DeviceParameterNotificationItem item in _deviceParameterNotificationList)
        {
          if (item.NextUpdateTime <= DateTime.Now)
          {
            IDeviceParameter p;
            if (item.Device.Parameters.TryGetValue(item.ParameterName, out p))
            {
              // With polling turned off, only parameters marked ForcePoll are still read.
              if (IsPollingEnabled || p.PollingMode == DeviceParameterPollingMode.ForcePoll)
              {
                object value = p.GetValueAsObject();
                if (!value.Equals(item.Value))
                {
                  _clientSynchronizationContext.Post(
                    _RaiseDeviceParameterChangeEvent, 
                    new DeviceParameterChangeEventArgs(
                      item.Device.Parameters.UniqueID,
                      item.ParameterName, 
                      value));
                  // Recorded after posting, so an unchanged value is not reported again.
                  item.Value = value;
                }
              }
            }

            // Rescheduled even when the parameter was not found or not read. The next time is
            // counted from now, not from the missed due time: with 500 ms, an item checked at 10.3
            // s is next due at 10.8 s.
            item.ResetUpdateTime(_deviceParameterUpdateFrequencyInMSec);
          }
        }
      }
    }

    public void SetItemsToUpdateImmediately(DeviceCategory category)
    {
      lock (_syncObject)
      {
        foreach (DeviceParameterNotificationItem item in _deviceParameterNotificationList)
        {
          if (item.Device.Category == category)
          {
            // The items become due on the next CheckAndUpdateParameters call.
            item.SetToUpdateImmediately();
          }
        }
      }
    }
    public void SetAllItemsToUpdateImmediately()
    {
      lock (_syncObject)
      {
        foreach (DeviceParameterNotificationItem item in _deviceParameterNotificationList)
        {
          item.SetToUpdateImmediately();          
        }
      }
    }
  }
  #endregion
}
