using System;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using GALRARIX.Utilities;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.Readers.SettingsModel
{
    using System.Collections.Generic;
    using Properties = SoftMaxPro.ReadersCommon.Properties;

    /// <summary>
    /// Base class for wave length settings.
    /// </summary>
    public abstract class WavelengthSettings : IDisplayableSetting, ICloneable, ISettingsCompatibility
    {
        /// <summary>
        /// Supported wavelength ranges for advanced settings.
        /// </summary>
        private WavelengthRanges mSupportedWavelengthRanges = new WavelengthRanges();

        /// <summary>
        /// Emission cut-off filter type value. Default is with EM filter installed
        /// </summary>
        private SettingsViewController.EmissionCutoff.CutoffFilterType mCutoffFilterType = SettingsViewController.EmissionCutoff.CutoffFilterType.GeminiEMFilter;

        /// <summary>
        /// Derived class property implemented to provide number of spectral samples.
        /// </summary>
        public abstract int NumberOfSpectralSamples { get; }

        /// <summary>
        /// Initialise an instance of this class.
        /// </summary>
        protected WavelengthSettings()
        {
        }

        /// <summary>
        /// Initialise an instance of this class, copying values from the original object.
        /// </summary>
        protected WavelengthSettings(WavelengthSettings originalObject)
        {
        }

        /// <summary>
        /// Gets or sets the supported wavelength ranges.
        /// </summary>
        public WavelengthRanges SupportedWavelengthRanges
        {
            // Never null after Deserialize, which replaces a missing value with an empty
            // WavelengthRanges; a setter call can still store null.
            get
            {
                return mSupportedWavelengthRanges;
            }

            set
            {
                // No null check here, so callers that read range limits depend on Deserialize or
                // on the initializer to supply an instance.
                mSupportedWavelengthRanges = value;
            }
        }

        /// <summary>
        /// Gets or sets the Emission cutoff Filter type
        /// </summary>
        public SettingsViewController.EmissionCutoff.CutoffFilterType CutoffFilterType
        {
            get
            {
                return mCutoffFilterType;
            }

            set
            {
                // Only stored; any filter table built from this value is built by other code,
                // which decides when a change takes effect.
                mCutoffFilterType = value;
            }
        }

        /// <summary>
        /// Gets the display name of this object.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return Properties.Resources.WavelengthSettings;
            }
        }

        /// <summary>
        /// Gets a summary of this object with parameters and values.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // Create a dummy suite.
                ParameterSuite topLevelSuite = new ParameterSuite("dummy");
                // The summary is a placeholder suite with one "Unimplemented mode" entry, shown
                // until a subclass gives a real summary.
                topLevelSuite.DisplayName = Properties.Resources.ReadModeSettings;
                topLevelSuite.AddParameter(new ValueParameter(null, "Unimplemented mode", Properties.Resources.Unimplementedmode, string.Empty, string.Empty));
                return topLevelSuite;
            }
        }

        /// <summary>
        /// Gets the XElements for this setting.
        /// </summary>
        public virtual Collection<XElement> XElements
        {
            get
            {
                // Null means this setting has no XML elements, so callers must allow for null as
                // well as for an empty collection.
                return null;
            }
        }

        #region DisplayableSetting Implementation

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        public override bool Equals(object obj)
        {
            // Equality is decided by BasicEquality.AreSameTypeCompare; if it compares fields, two
            // settings whose spectral sample counts differ will be unequal.
            return BasicEquality.AreSameTypeCompare(this, obj);
        }

        /// <summary>
        /// Serves as a hash function for this type.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash is the spectral sample count, so objects that compare equal must have the
            // same count for dictionaries and sets to work.
            return NumberOfSpectralSamples;
        }

        /// <summary>
        /// Clone this object.
        /// </summary>
        public object Clone()
        {
            // Every concrete subclass needs a public constructor taking its own type; otherwise
            // Activator throws MissingMethodException at run time.
            object clonedObject = Activator.CreateInstance(GetType(), this);
            return clonedObject;
        }

        /// <summary>
        /// Serialize this object.
        /// </summary>
        /// <param name="sectionWriter">The <see cref="ISectionWriter"/> to use.</param>
        public override void Serialize(GALRARIX.CommonComponents.ReaderWriter.ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

        /// <summary>
        /// Deserialize this object.
        /// </summary>
        /// <param name="sectionReader">The <see cref="ISectionReader"/> to use.</param>
        public override bool Deserialize(GALRARIX.CommonComponents.ReaderWriter.ISectionReader sectionReader)
        {
            // This ensures backwards compatibility - workspaces created before this property was introduced
            // will not have this property, and will have a null reference that we need to deal with.
            if (SupportedWavelengthRanges == null)
            {
                // The null check has to come before base.Deserialize so that ranges are never
                // null, even when the stored workspace predates this property.
                SupportedWavelengthRanges = new WavelengthRanges();
            }

            return base.Deserialize(sectionReader);
        }

        /// <summary>
        /// Gets the wavelength list
        /// </summary>
        /// <returns>Returns the wavelength list or null in luminescence.</returns>
        public virtual Collection<double> GetWavelengthValuesList()
        {
            // Returning null, not an empty list, is the luminescence case; callers must check for
            // null before they iterate.
            return null;
        }

        #endregion

        #region ISettingsCompatibility implementation

        /// <summary>
        /// Tests whether these settings are compatible with specified settings.
        /// </summary>
        /// <param name="inSettings">The settings to test for compatibility with.</param>
        /// <returns>Whether these settings are compatible with specified settings.</returns>
        public abstract bool IsCompatibleWith(object inSettings);

        /// <summary>
        /// Copies from the specified settings and adapts these settings to be compatible with those settings.
        /// </summary>
        /// <param name="inSettings">The settings to adapt these settings according to.</param>
        public abstract void CopyFrom(object inSettings);

        #endregion

        /// <summary>
        /// Gets spectral absorbance wavelength range details
        /// </summary>
        /// <param name="startWavelength">Start wavelength of absorbance range</param>
        /// <param name="spectralStep">Spectral wavelength step size</param>
        /// <param name="spectralSteps">Number of spectral samples</param>
        public virtual void GetSpectralWavelengthRange(out double startWavelength, out double spectralStep, out int spectralSteps)
        {
            // Settings that do not sweep have no spectral range.
            startWavelength = 0;
            spectralStep = 0;
            spectralSteps = NumberOfSpectralSamples;
        }

        /// <summary>
        /// Spectral wavelengths list properties initialization with value
        /// </summary>
        /// <param name="wavelengthValues">List of readmode wavelength values</param>
        public abstract void CreateWavelengths(Collection<WavelengthValues> wavelengthValues);
    }
}
