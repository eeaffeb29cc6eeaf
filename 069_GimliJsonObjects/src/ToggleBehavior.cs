/*
 * Serializable open/close request; Toggle is the default value.
 */
using System;

namespace Gimli.JsonObjects
{
    [Serializable]
    public enum ToggleBehavior
    {
        Toggle,
        Open,
        Close
    }
}
