/*
 * Flags enum: Injector1 and Injector2 combine into 3 to select both injectors.
 */
using System;

namespace Gimli.JsonObjects.InjectorMaintenance
{
    [Flags]
    public enum InjectorSel
    {
        None = 0,
        Injector1 = 1,
        Injector2 = 2
    }
}
