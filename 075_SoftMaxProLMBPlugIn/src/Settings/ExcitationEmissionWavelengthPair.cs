/*
 * Holds one excitation wavelength and one emission wavelength, plus an optional info message, and
 * compares them with wavelength choices and with known dye and TL settings. Equals and
 * IsWavelengthPairSameAsChoice use the calculator's equivalence test. The TL helpers use exact
 * double equality against calibrated center wavelengths, and they fetch the calibration and the TL
 * emission strategy again on every call. Only the two wavelengths are serialized, so the info
 * message does not survive a write/read round trip.
 */
using System;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;
using SoftMaxPro.LMBPlugIn.Utilities;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    /// <summary>
    /// Values are set at construction and change afterwards only through Deserialize.
    /// </summary>
    public class ExcitationEmissionWavelengthPair : ISerializableObject
    {
        /// <summary>
        /// Read-only, so only the constructors set it; Deserialize leaves it as it was.
        /// </summary>
        private readonly string _infoMessage = string.Empty;
        private double _excitationWavelength;
        private double _emissionWavelength;

        public ExcitationEmissionWavelengthPair()
        { }

        /// <summary>
        /// Copy constructor that reads the other pair's fields directly, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        public ExcitationEmissionWavelengthPair(ExcitationEmissionWavelengthPair wavelengthPair)
        {
            _excitationWavelength = wavelengthPair._excitationWavelength;
            _emissionWavelength = wavelengthPair._emissionWavelength;
            _infoMessage = wavelengthPair._infoMessage;
        }
        /// <summary>
        /// Chains to the two-value constructor first, then stores the message.
        /// </summary>
        public ExcitationEmissionWavelengthPair(double excitationWavelength, double emissionWavelength, string infoMessage)
            : this(excitationWavelength, emissionWavelength)
        {
            _infoMessage = infoMessage;
        }

        public ExcitationEmissionWavelengthPair(
            double excitationWavelength,
            double emissionWavelength)
        {
            _excitationWavelength = excitationWavelength;
            _emissionWavelength = emissionWavelength;
        }

        #region Static Factories and Properties
        /// <summary>
        /// Returns null rather than a pair when the choice lacks either wavelength; a null choice
        /// itself throws.
        /// </summary>
        public static ExcitationEmissionWavelengthPair CreateExcitationEmissionWavelengthPair(IWavelengthChoice wavelengthChoice)
        {
            IImagingWavelength excitation = wavelengthChoice.ExcitationWavelength();
            IImagingWavelength emission = wavelengthChoice.EmissionWavelength();

            return (excitation != null && emission != null)
                       ? new ExcitationEmissionWavelengthPair(excitation.WavelengthNM, emission.WavelengthNM)
                       : null;
        }

        public double ExcitationWavelength
        {
            get
            {
                return _excitationWavelength;
            }
        }

        public double EmissionWavelength
        {
            get
            {
                return _emissionWavelength;
            }
        }

        public string InfoMessage
        {
            get { return _infoMessage; }
        }

        #endregion Static Factories and Properties

        #region Overrides of Object

        /// <summary>
        /// The as cast turns any other type into null, and the typed overload reports null as
        /// unequal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            return Equals(obj as ExcitationEmissionWavelengthPair);
        }

        public bool Equals(ExcitationEmissionWavelengthPair other)
        {
            if (other == null)
            {
                return false;
            }

            if (Object.ReferenceEquals(this, other))
            {
                return true;
            }

            // Both wavelengths must pass the calculator's equivalence test; one match alone gives
            // false.
            return (WavelengthCalculator.AreWavelengthsEquivalent(_excitationWavelength, other._excitationWavelength)) &&
                   (WavelengthCalculator.AreWavelengthsEquivalent(_emissionWavelength, other._emissionWavelength));
        }

        public override string ToString()
        {
            return _excitationWavelength.WavelengthToString() + "-" + _emissionWavelength.WavelengthToString();
        }

        public override int GetHashCode()
        {
            // Excitation hash times 397, then XOR with emission hash, because * binds tighter than
            // ^.
            return _excitationWavelength.GetHashCode() * 397 ^ _emissionWavelength.GetHashCode();
        }
        #endregion Overrides of Object

        #region Comparison to current settings

        /// <summary>
        /// Both wavelengths are null-checked first, so an incomplete choice gives false instead of
        /// throwing; &amp;&amp; stops at the first false.
        /// </summary>
        public bool IsWavelengthPairSameAsChoice(IWavelengthChoice wavelengthChoice)
        {
            return (wavelengthChoice.ExcitationWavelength() != null) &&
                   (wavelengthChoice.EmissionWavelength() != null) &&
                   (WavelengthCalculator.AreWavelengthsEquivalent(_excitationWavelength, wavelengthChoice.ExcitationWavelength().WavelengthNM)) &&
                   (WavelengthCalculator.AreWavelengthsEquivalent(_emissionWavelength, wavelengthChoice.EmissionWavelength().WavelengthNM));
        }

        #endregion Comparison to current settings

        /// <summary>
        /// Exact double comparison with the current calibration's TL excitation center and the
        /// default strategy's TL emission center. It returns false when either reference is
        /// missing. The choice's own wavelengths are read directly, so both must be present.
        /// </summary>
        public static bool IsWavelengthChoiceForTL(IWavelengthChoice wwavelengthChoice)
        {
            var excitationTL = SmmCalibrationFactory.Instance.GetWavelengths().ExcitationWavelengthTL;
            var emissionTL = TLEmissionFilterSelectionStrategyFactory.CreateDefault().GetEmissionWavelengthForTL();
            if (excitationTL == null || emissionTL == null)
            {
                return false;
            }

            // Emission is compared only after excitation matches exactly.
            if (wwavelengthChoice.ExcitationWavelength().WavelengthNM.Equals(excitationTL.CenterWavelengthNM))
            {
                return wwavelengthChoice.EmissionWavelength().WavelengthNM.Equals(emissionTL.CenterWavelengthNM);
            }
            return false;
        }

        /// <summary>
        /// Same TL test for the Smm pair type, comparing the center wavelengths of both sides.
        /// </summary>
        internal static bool IsWavelengthPairForTL(ExcitationEmissionSmmWavelengthPair excitationEmissionWavelengthPair)
        {
            var excitationTL = SmmCalibrationFactory.Instance.GetWavelengths().ExcitationWavelengthTL;
            var emissionTL = TLEmissionFilterSelectionStrategyFactory.CreateDefault().GetEmissionWavelengthForTL();
            if (excitationTL == null || emissionTL == null)
            {
                return false;
            }

            if (excitationEmissionWavelengthPair.ExcitationWavelength.CenterWavelengthNM.Equals(excitationTL.CenterWavelengthNM))
            {
                return excitationEmissionWavelengthPair.EmissionWavelength.CenterWavelengthNM.Equals(emissionTL.CenterWavelengthNM);
            }
            return false;
        }

        public static bool IsWavelengthPairForTL(ExcitationEmissionWavelengthPair excitationEmissionsForTL)
        {
            var excitationTL = SmmCalibrationFactory.Instance.GetWavelengths().ExcitationWavelengthTL;
            var emissionTL = TLEmissionFilterSelectionStrategyFactory.CreateDefault().GetEmissionWavelengthForTL();
            if (excitationTL == null || emissionTL == null)
            {
                return false;
            }

            // Reads the private fields and uses double.Equals, so no tolerance applies: a value
            // differing by 0.001 fails.
            return (excitationEmissionsForTL._excitationWavelength.Equals(excitationTL.CenterWavelengthNM) && 
                    excitationEmissionsForTL._emissionWavelength.Equals(emissionTL.CenterWavelengthNM));
  
        }

        /// <summary>
        /// Uses the V0 SMM200 calibration and its own default strategy. Unlike the other TL checks
        /// it has no null guard, so both references must exist.
        /// </summary>
        public static bool IsWavelengthPairForV0TL(ExcitationEmissionWavelengthPair excitationEmissionsForTL)
        {
            var excitationTL = SmmCalibrationFactory.Instance.GetV0SMM200Wavelengths().ExcitationWavelengthTL;
            var emissionTL = TLEmissionFilterSelectionStrategyFactory.CreateDefaultForV0SMM200().GetEmissionWavelengthForTL();

            return (excitationEmissionsForTL._excitationWavelength.Equals(excitationTL.CenterWavelengthNM) &&
                    excitationEmissionsForTL._emissionWavelength.Equals(emissionTL.CenterWavelengthNM));

        }

        public static bool IsWavelengthPairForFitc(ExcitationEmissionWavelengthPair excitationEmissionWavelengthPair)
        {
            IDyeWavelengthLogic dyeWavelengthLogic = WavelengthRangeBasedDyeLogic.FITC;
            // Both wavelengths must pass the FITC dye logic's excitation and emission tests.
            return (dyeWavelengthLogic.IsExcitationWavelength(excitationEmissionWavelengthPair.ExcitationWavelength) &&
                    dyeWavelengthLogic.IsEmissionWavelength(excitationEmissionWavelengthPair.EmissionWavelength));
        }

        public static bool IsWavelengthChoiceForFitc(IWavelengthChoice wavelengthChoice)
        {
            IDyeWavelengthLogic dyeWavelengthLogic = WavelengthRangeBasedDyeLogic.FITC;
            // The choice's wavelengths are read directly, so both must be non-null.
            return (dyeWavelengthLogic.IsExcitationWavelength(wavelengthChoice.ExcitationWavelength().WavelengthNM) &&
                    dyeWavelengthLogic.IsEmissionWavelength(wavelengthChoice.EmissionWavelength().WavelengthNM));
        }

        public static bool IsWavelengthPairForCY5(ExcitationEmissionWavelengthPair excitationEmissionWavelengthPair)
        {
            IDyeWavelengthLogic cy5Logic = WavelengthRangeBasedDyeLogic.CY5;
            // Both wavelengths must pass the CY5 dye logic's excitation and emission tests.
            return (cy5Logic.IsExcitationWavelength(excitationEmissionWavelengthPair.ExcitationWavelength) &&
                    cy5Logic.IsEmissionWavelength(excitationEmissionWavelengthPair.EmissionWavelength));
        }
        public static bool IsWavelengthChoiceForCY5(IWavelengthChoice wavelengthChoice)
        {
            IDyeWavelengthLogic cy5Logic = WavelengthRangeBasedDyeLogic.CY5;
            // Reads both wavelengths of the choice directly, so neither may be null.
            return (cy5Logic.IsExcitationWavelength(wavelengthChoice.ExcitationWavelength().WavelengthNM) &&
                    cy5Logic.IsEmissionWavelength(wavelengthChoice.EmissionWavelength().WavelengthNM));
        }

        #region Implementation of ISerializable

        public void Serialize(ISectionWriter sectionWriter)
        {
            // Writes two unnamed doubles, excitation then emission; Deserialize reads them back by
            // this position.
            sectionWriter.WriteDouble(string.Empty, ExcitationWavelength);
            sectionWriter.WriteDouble(string.Empty, EmissionWavelength);
        }

        public bool Deserialize(ISectionReader sectionReader)
        {
            // Positional read that must match the write order: first value is excitation, next is
            // emission. It returns true without checking the values.
            _excitationWavelength = sectionReader.GetFirst().ReadDouble();
            _emissionWavelength = sectionReader.GetNext().ReadDouble();
            return true;
        }

        public int Version
        {
            // Comes from this type's assembly through the serialization utility, not from the
            // instance data.
            get { return SerializationUtilities.VersionNumber(GetType().Assembly); }
        }

        #endregion Implementation of ISerializable

    }
}
