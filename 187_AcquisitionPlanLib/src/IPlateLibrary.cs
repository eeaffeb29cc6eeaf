/*
 * Lists the available plate sizes as strings, and the plate types for one size given as an
 * integer.
 */
using System.Collections.Generic;

namespace AcquisitionPlanLib
{
    public interface IPlateLibrary
    {
        IEnumerable<string> GetListOfAvailablePlateSize { get; }
        IEnumerable<IPlateType> GetListOfPlateNamesOfPlateSize(int plateSize);
    }
}
