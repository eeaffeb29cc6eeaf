/*
 * Serializable shake pattern: orbital, linear or double orbital; None is the default.
 */
using System;

namespace Gimli.JsonObjects
{
    [Serializable]
    public enum ShakeMode
    {
        None,
        Orbital,
        Linear,
        DoubleOrbital
    }
}
