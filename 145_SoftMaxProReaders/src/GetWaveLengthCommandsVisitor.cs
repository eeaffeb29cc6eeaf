/*
 * Chooses the wavelength commands from MaxlineModel that match the visited read mode. GetCommands
 * returns the collection from the last visit, or null if no mode has been visited.
 */
using System;
using System.Collections.ObjectModel;

namespace SoftMaxPro.Readers
{
    public class GetWaveLengthCommandsVisitor : IReadModeVisitor
    {
        private Collection<ReaderCommand> _commands;
        private MaxlineModel _model;

        public GetWaveLengthCommandsVisitor(MaxlineModel model)
        {
            _model = model;
        }

        public void VisitAbsorbance(AbsorbanceReadMode absorbance)
        {
            // Absorbance has a single command, wrapped in a one-item collection so callers can
            // treat every mode the same way.
            _commands = new Collection<ReaderCommand> { _model.GetAbsorbanceWavelengthCommand() };
        }

        public void VisitFluorescence(FlourescenceReadMode fluorescence)
        {
            _commands = _model.GetFluorescenceWavelengthCommands();
        }

        public void VisitLuminescence(LuminescenceReadMode luminescence)
        {
            _commands = _model.GetLuminescenceWavelengthCommands();
        }

        public void VisitTimeResolved(TimeResolveReadMode timeresolved)
        {
            // Time-resolved and polarization reads reuse the fluorescence wavelength commands.
            _commands = _model.GetFluorescenceWavelengthCommands();
        }

        public void VisitFluorescencePolarization(FluorescencePolarizationReadMode fluorescencepolarization)
        {
            _commands = _model.GetFluorescenceWavelengthCommands();
        }

        public void VisitImaging(ImagingReadMode imagingReadMode)
        {
            throw new NotSupportedException();
        }

        public Collection<ReaderCommand> GetCommands()
        {
            return _commands;
        }
    }
}
