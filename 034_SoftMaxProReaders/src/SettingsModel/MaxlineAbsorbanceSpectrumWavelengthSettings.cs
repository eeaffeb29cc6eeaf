using System.Collections.ObjectModel;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.ReaderWriter;
// using GALRARIX.CommonComponents.Utilities; (nothing of it is used, and no part holds such a namespace)
// using GALRARIX.SoftMaxPro.CommonComponents.Utilities; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Maxline Wavelength settings for different wavelength types and modes
    /// </summary>
    public class MaxlineAbsorbanceSpectrumWavelengthSettings : MaxlineSpectrumWavelengthSettings
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MaxlineAbsorbanceSpectrumWavelengthSettings()
        {
        }

        /// <summary>
        /// Constructor used to create a wavelength range
        /// </summary>
        /// <param name="start">Starting wavelength</param>
        /// <param name="stop">End wavelength</param>
        /// <param name="step">Step</param>
        public MaxlineAbsorbanceSpectrumWavelengthSettings(double start, double stop, double step)
        {
            // The values are assigned without checking; IsCompatibleWith is where ordering and
            // range limits are checked.
            StartWavelength = start;
            StopWavelength = stop;
            Step = step;
        }

        /// <summary>
        /// Main constructor with an object input.
        /// </summary>
        /// <param name="originalObject">Spectrum object</param>
        public MaxlineAbsorbanceSpectrumWavelengthSettings(MaxlineAbsorbanceSpectrumWavelengthSettings originalObject)
            : base(originalObject)
        {
        }

        #region Properties
        /// <summary>
        /// Gets or sets the minimum wavelength
        /// </summary>
	    public virtual int MinimumWavelength
        {
            get
            {
                // The limits live in the shared SupportedWavelengthRanges, so setting them changes
                // what IsCompatibleWith accepts.
                return SupportedWavelengthRanges.AbsorbanceMinimum;
            }
            set
            {
                SupportedWavelengthRanges.AbsorbanceMinimum = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum wavelength
        /// </summary>
                  public virtual int MaximumWavelength
        {
            get
            {
                return SupportedWavelengthRanges.AbsorbanceMaximum;
            }
            set
            {
                SupportedWavelengthRanges.AbsorbanceMaximum = value;
            }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Check if the input settings are compatible with this object
        /// </summary>
        /// <param name="inSettings">Object to check</param>
        /// <returns>Whether the objects are compatible</returns>
        public override bool IsCompatibleWith(object inSettings)
        {
            MaxlineAbsorbanceSpectrumWavelengthSettings settings = inSettings as MaxlineAbsorbanceSpectrumWavelengthSettings;
            
            if(settings == null)
            {
                return false;
            }

            // The base check runs only after the type is confirmed, so the base never sees another
            // settings type here.
            if (!base.IsCompatibleWith(inSettings))
            {
                return false;
            }

            // Check the spectrum values
            if ((settings.StartWavelength < SupportedWavelengthRanges.AbsorbanceMinimum) ||
                (settings.StartWavelength > settings.StopWavelength) ||
                (settings.StopWavelength > SupportedWavelengthRanges.AbsorbanceMaximum))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copy the contents of a source instance
        /// </summary>
        /// <param name="inSettings">The source object>/param>
        public override void CopyFrom(object inSettings)
        {
            if(!(inSettings is MaxlineAbsorbanceSpectrumWavelengthSettings))
            {
                return;
            }

            base.CopyFrom(inSettings);
        }

        /// <summary>
        /// Gets the spectral values for the spectrum.
        /// </summary>
        /// <param name="startWavelength">The beginning of the spectral range</param>
        /// <param name="spectralStep">The spectral step in the range</param>
        /// <param name="spectralSteps">The number of steps</param>
        public override void GetSpectralWavelengthRange(out double startWavelength, out double spectralStep, out int spectralSteps)
        {
            startWavelength = StartWavelength;
            spectralStep = Step;
            spectralSteps = this.NumberOfSpectralSamples;
        }

        /// <summary>
        /// Create spectrum wavelengths based on the input collection
        /// </summary>
        /// <param name="wavelengthValues">Collection of wavelength values</param>
        public override void CreateWavelengths(Collection<WavelengthValues> wavelengthValues)
        {
            // Only the first entry is used and the rest are ignored; an empty collection throws.
            // The emission wavelength field is used as the start.
            WavelengthValues wavelength = wavelengthValues[0];
            StartWavelength = wavelength.EmWavelength;
            StopWavelength = wavelength.Stop;
            Step = wavelength.Step;
        }
        #endregion

        #region ISerializable Implementation
        /// <summary>
        /// Writes the properties of the instance to an ISectionWriter object.
        /// </summary>
        /// <param name="sectionWriter">An ISectionWriter object that should be added to.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            sectionWriter.WriteItem(MinimumWavelength, "MinimumWavelength");
            sectionWriter.WriteItem(MaximumWavelength, "MaximumWavelength");
        }

        /// <summary>
        /// Reads the properties from a ISectionReader
        /// </summary>
        /// <param name="sectionReader">The ISectionReader object to read the properties from.</param>
        /// <returns>Whether the instance was successfully deserialized.</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {

            // The minimum and maximum follow the base fields, so their order here must match
            // Serialize.
            IElement elementToDeserialize = (base.Deserialize(sectionReader)) ? sectionReader.GetNext() : sectionReader.GetFirst();
            MinimumWavelength = elementToDeserialize.ReadItem<int>();
            MaximumWavelength = sectionReader.GetNext().ReadItem<int>();
            return true;
        }
        #endregion
    }
}
