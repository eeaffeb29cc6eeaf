using System;

namespace Gimli.JsonObjects
{
    /// <summary>
    /// Settings for opening or closing the plate drawer.
    /// </summary>
    [Serializable]
    public class PlateDrawerSettings
    {
    }
}
