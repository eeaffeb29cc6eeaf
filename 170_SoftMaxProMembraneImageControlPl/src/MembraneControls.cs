/*
 * Provides the two IExternalDataControls implementations, one real and one simulated, each kept as
 * a single static instance that Generate returns. Each call to GetExternalWellContol builds a
 * fresh ExternalDataImageControl that uses either the real or the simulated data processor.
 */
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using SoftMaxPro.MembraneReadLibrary;

namespace SoftMaxPro.MembraneImageControlPlugIn
{
    internal class MembraneControls : IExternalDataControls
    {
        private static readonly IExternalDataControls s_dataControl = new MembraneControls();

        internal static IExternalDataControls Generate()
        {
            return s_dataControl;
        }

        public IExternalDataControl GetExternalWellContol()
        {
            // Every call gives a new control with its own watcher and view models, even though the
            // factory object is shared.
            return ExternalDataImageControl.Generate();
        }
    }

    internal class MembraneControlsSimulated : IExternalDataControls
    {
        private static readonly IExternalDataControls s_dataControl = new MembraneControlsSimulated();

        internal static IExternalDataControls Generate()
        {
            return s_dataControl;
        }

        public IExternalDataControl GetExternalWellContol()
        {
            return ExternalDataImageControl.GenerateSimulated();
        }
    }
}
