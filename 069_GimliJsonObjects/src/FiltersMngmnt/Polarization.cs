/*
 * Byte-backed polarization: None is 0, Vertical 1 and Horizontal 2.
 */
using System;

namespace Gimli.JsonObjects.FiltersMngmnt
{
    [Serializable]
    public enum Polarization : byte
    {
        None = 0,
        Vertical = 1,
        Horizontal = 2
    }
}
