/*
 * Partial-processing controller for simulated runs. ReadWell and EndRead ignore their calls, and
 * the supported processing modes stay at Assay because nothing reassigns the field.
 */
using System.Diagnostics.CodeAnalysis;
using Apex.Extensibility.Interfaces;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    [ExcludeFromCodeCoverage]
    internal class SimulatedPartialProcessingController : IPartialProcessing
    {
        private ProcModes _supportedProcessingModes = ProcModes.Assay;

        public void ReadWell(ILabware labware, int row, int col)
        {
            // do nothing
        }

        public void EndRead()
        {
            // do nothing
        }

        public ProcModes SupportedProcessingModes
        {
            get { return _supportedProcessingModes; }
        }
    }

   
}
