using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using System;
using System.Globalization;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    /// <summary>
    /// Luminescence spectrum range used for tuning. It adds a read-mode title that is saved in the
    /// document after the base range.
    /// </summary>
    public class ParadigmTuneLumiSpectrumWavelengthSettings : MaxlineLuminescenceSpectrumWavelengthSettings, ITuneWavelengthSettings, ISettingsReadModeTitle
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the ParadigmTuneLumiSpectrumWavelengthSettings class
        /// </summary>
        public ParadigmTuneLumiSpectrumWavelengthSettings()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ParadigmTuneLumiSpectrumWavelengthSettings class based
        /// on the specified instance. Assigns all properties of the new object based on the supplied
        /// object.
        /// </summary>
        /// <param name="originalObject">Object to base this ParadigmTuneLumiSpectrumWavelengthSettings
        /// object on.</param>
        public ParadigmTuneLumiSpectrumWavelengthSettings(ParadigmTuneLumiSpectrumWavelengthSettings originalObject)
            : base(originalObject)
        {
            ReadModeTitle = originalObject.ReadModeTitle;
            // The range collection is assigned by reference, not copied.
            SupportedWavelengthRanges = originalObject.SupportedWavelengthRanges;
        }
        #endregion

        /// <summary>
        /// Gets or sets the readmode title. 
        /// </summary>
        public string ReadModeTitle
        {
            get;
            set;
        }

        /// <summary>
        /// The spectral optimizer is never used here; any attempt to set it throws.
        /// </summary>
        public bool UseSpectralOptimizer
        {
            get { return false; }
            set { throw new InvalidOperationException(); }
        }

        public ParadigmBandwidthSettings BandwidthSettings
        {
            // There are no bandwidth settings, so callers must handle null.
            get { return null; }
        }

        /// <summary>
        /// Gets the user interface type corresponding to the mode.
        /// </summary>
        /// <returns>user interface type for the mode</returns>
        public override Type GetUIClassType()
        {
            // The absorbance spectrum editor is reused for this mode; if the type cannot be
            // resolved, null is returned.
            return Type.GetType("SoftMaxPro.Readers.SettingsUI.MaxlineAbsorbanceSpectrumWavelengthSettingsUI, SoftMaxPro.ReadersCommon");
        }

        #region Public Properties
        /// <summary>
        /// Gets the parameter summary of the supplied settings object. 
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // The suite shows the read-mode title; the emission start is listed first,
                // followed by the stop and step values.
                ParameterSuite paramSuite = new ParameterSuite(ReadersCommonResourceHelper.GetString("ReadModeTitle"))
                {
                    DisplayName = ReadModeTitle
                };
                string emStart = ReadersCommonResourceHelper.GetString("EmStart");
                paramSuite.AddParameter(new ValueParameter(null, emStart, emStart, StartWavelength.ToString(CultureInfo.CurrentCulture)));
                AddStopAndStepValueParameters(paramSuite);
                return paramSuite;
            }
        }
        #endregion

        #region Serialization Support
        /// <summary>
        /// Serializes object using a ISectionWriter
        /// </summary>
        /// <param name="sectionWriter">ISectionWriter to use for the serialization</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            // The cartridge name is written through a formatter that can drop runtime information
            // when the writer asks for it, so the title that is read back may differ from the one
            // in memory.
            SerializableObjectUtilities.WriteItem(sectionWriter, Utilities.CartridgeNameAndSerialFromatter.GetCartridgeName(ReadModeTitle, sectionWriter.RemoveRuntimeInfo), "ReadModeTitle");
        }

        /// <summary>
        /// Deserializes object using a ISectionReader
        /// </summary>
        /// <param name="sectionReader">ISectionReader to use for the deserialization</param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // When the base reported no content, reading restarts at the first element.
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            ReadModeTitle = SerializableObjectUtilities.ReadItem<string>(element);
            return true;
        }
        #endregion
    }
}
