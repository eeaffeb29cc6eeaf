/*
 * Reader contract adding a connection check that reports ports and versions through out lists, a
 * method controller for reading one well, and injector support.
 */
#region Using Directives

using System.Collections.Generic;
using Apex.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ParadigmPlugIn;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn
{
    public interface ILmbReader : IParadigmReader, IParadigmFilterMaxReader, IMultiModeReader
    {
        bool IsConnected(out List<string> port, out List<LmbVersion> lmbVersions);

        IMethodController GetControllerForReadingOneWell(ILMBSettings settings);

        bool InjectorsSupported { get; }
    }
}
