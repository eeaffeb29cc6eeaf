using System.Collections.ObjectModel;
using SoftMaxPro.Readers;

namespace SoftMaxPro.ReadersFlex3
{
	/// <summary>
	/// Returns the wavelength commands 
	/// </summary>
	public class GetMaxlineWaveLengthCommandsVisitor : IReadModeVisitor
    {
        /// <summary>
		/// Commands member variable
		/// </summary>
		private Collection<ReaderCommand> _commands;

        /// <summary>
		/// Builder used to create the wavelength commands.
		/// </summary>
		private readonly MaxlineCommandBuilder _builder;

        /// <summary>
		/// Constructor for GetMaxlineWaveLengthCommandsVisitor
		/// </summary>
		/// <param name="builder">This represents the MaxlineCommandBuilder objet</param>
        public GetMaxlineWaveLengthCommandsVisitor(MaxlineCommandBuilder builder)
        {
            // The builder is not checked for null; a null builder fails only when a Visit method
            // runs.
            _builder = builder;
        }

        /// <summary>
		/// Gets the Absorbance wavelength command
		/// </summary>
		/// <param name="absorbance">This represents the absorbance read mode object</param>
		public void VisitAbsorbance(AbsorbanceReadMode absorbance)
        {
            // Absorbance yields a single command, wrapped in a new collection each visit.
            _commands = new Collection<ReaderCommand>();
            _commands.Add(_builder.GetAbsorbanceWavelengthCommand());
        }

        /// <summary>
		/// This method gets the fluorescenece commands using _builder object
		/// </summary>
		/// <param name="fluorescence">This parameter is used to get the fluoresenece commands</param>
		public void VisitFluorescence(FlourescenceReadMode fluorescence)
        {
            _commands = _builder.GetFluorescenceWavelengthCommands();
        }

        /// <summary>
		/// Gets the list of commands for luminescence
		/// </summary>
		/// <param name="luminescence">This represents the luminescence read mode object</param>
		public void VisitLuminescence(LuminescenceReadMode luminescence)
        {
            _commands = _builder.GetLuminescenceWavelengthCommands();
        }

        /// <summary>
		/// This method gets the fluorescenece commands using _builder object
		/// </summary>
		/// <param name="timeresolved">This parameter is used to get the fluoresenece commands</param>
		public void VisitTimeResolved(TimeResolveReadMode timeresolved)
        {
            // Time-resolved reads reuse the fluorescence wavelength commands.
            _commands = _builder.GetFluorescenceWavelengthCommands();
        }

        /// <summary>
		/// This method gets the fluorescenece commands using _builder object
		/// </summary>
		/// <param name="fluorescencepolarization">This parameter is used to get the fluoresenece commands</param>
		public void VisitFluorescencePolarization(FluorescencePolarizationReadMode fluorescencepolarization)
        {
            // Fluorescence polarization also reuses the fluorescence wavelength commands.
            _commands = _builder.GetFluorescenceWavelengthCommands();
        }

        /// <summary>
        /// Imaging is not supported by this visitor
        /// </summary>
        /// <param name="imagingReadMode">This parameter represents the imaging read mode object</param>
        public void VisitImaging(ImagingReadMode imagingReadMode)
        {
        }        

        /// <summary>
		/// This method returns the commands which we get by parsing read mode objects. 
		/// </summary>
		/// <returns>This represents the list of commands</returns>
		public Collection<ReaderCommand> GetCommands()
        {
            // Returns null until a Visit method has run; after VisitImaging it still holds the
            // previous result.
            return _commands;
        }
    }
}
