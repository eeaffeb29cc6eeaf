/*
 * Imaging controller that starts a read from the given read arguments and reports results through
 * the data-ready callback.
 */
#region Using Directives

using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReaderInterface;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IExperimentRunImagingController : IImagingController
    {
        bool StartRead(IReadArgsBase readArgs, IDataReady dataReady);
    }
}
