/*
 * Supplies two sequences: injector state flags and injector volume limits, each carrying its
 * injector number.
 */
using System.Collections.Generic;
using Apex.Device;

namespace SoftMaxPro.ParadigmPlugIn.Fluidics
{
    public interface IInjectorsState
    {
        IEnumerable<IInjectorState> GetInjectorsState();
        IEnumerable<IInjectorProperties> GetInjectorsProperties();
    }
}
