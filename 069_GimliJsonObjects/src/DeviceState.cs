/*
 * Serializable device state: None is the default, then Idle or Busy.
 */
using System;

namespace Gimli.JsonObjects
{
    [Serializable]
    public enum DeviceState
    {
        None,
        Idle,
        Busy
    }
}
