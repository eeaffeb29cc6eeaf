/*
 * Serializable shake intensity: None is the default, then Low, Medium or High.
 */
using System;

namespace Gimli.JsonObjects
{
    [Serializable]
    public enum ShakeIntensity
    {
        None,
        Low,
        Medium,
        High
    }
}
