namespace SoftMaxPro.LMBPlugIn.Settings
{
    /// <summary>
    /// This object wraps the base wavelength-pair information with a selection.
    /// </summary>
    public class ExcitationEmissionWavelengthPairWithSelection : ExcitationEmissionWavelengthPair
    {
        /// <summary>
        /// Flag - Has the pair been selected?
        /// </summary>
        public bool IsSelected { get; private set; }

        /// <summary>
        /// Constructs an instance of <see cref="ExcitationEmissionWavelengthPairWithSelection"/>
        /// with the specified selection flag.
        /// </summary>
        /// <param name="selected">flag</param>
        public ExcitationEmissionWavelengthPairWithSelection(bool selected)
        {
            // This constructor leaves the wavelengths at the base class defaults, and only the
            // selection flag is supplied.
            IsSelected = selected;
        }

        /// <summary>
        /// Constrcuts an instance of <see cref="ExcitationEmissionWavelengthPairWithSelection"/>
        /// with the specified selection flag.  Initializes the base <see cref="ExcitationEmissionWavelengthPair"/> with 
        /// the supplied pair instance.
        /// </summary>
        /// <param name="wavelengthPair">pair</param>
        /// <param name="selected">flag</param>
        public ExcitationEmissionWavelengthPairWithSelection(ExcitationEmissionWavelengthPair wavelengthPair, bool selected)
            : base(wavelengthPair)
        {
            IsSelected = selected;
        }

        /// <summary>
        /// Constructs an instance of <see cref="ExcitationEmissionWavelengthPairWithSelection"/> with
        /// the specified values.
        /// </summary>
        /// <param name="excitationWavelength">Excitation wavelength in nanometers</param>
        /// <param name="emissionWavelength">Emission wavelength in nanometers</param>
        /// <param name="selected">Flag - has the pair been selected?</param>
        public ExcitationEmissionWavelengthPairWithSelection(double excitationWavelength, double emissionWavelength, bool selected)
            : base(excitationWavelength, emissionWavelength)
        {
            IsSelected = selected;
        }

        /// <summary>
        /// Updates the selection state of this object.
        /// </summary>
        /// <param name="selected">selection state</param>
        public void UpdateSelection(bool selected)
        {
            // Only the flag changes here. The wavelengths keep the values set at construction.
            IsSelected = selected;
        }
    }
}
