/*
 * Describes one step property by name and type name, with its value held as an untyped object.
 */
using System;

namespace AcquisitionPlanLib
{
    public interface IAcquisitionPlanStepProperty
    {
        string Name { get; }
        string Type { get; }
        object ObjectValue { get; set; }
    }
}
