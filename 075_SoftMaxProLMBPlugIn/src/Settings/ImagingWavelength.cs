/*
 * Builds the list of excitation/emission wavelength choices the instrument can offer, and provides
 * the simple wavelength value those choices hold. A lazily created singleton factory first adds a
 * transmitted-light choice when both the calibration's TL excitation wavelength and the default TL
 * emission strategy's wavelength exist. Then, for each supported dye in list order, it adds a
 * choice built from the first calibration excitation and emission wavelengths that the dye logic
 * accepts. A dye with no matching pair is skipped, so the result can be empty.
 */
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    internal class FitcCy5WavelengthChoiceFactory : IWavelengthChoiceFactory
    {
        #region Singleton.

        static volatile object mSingletonLock = new object();
        private static IWavelengthChoiceFactory mInstance;
        internal static IWavelengthChoiceFactory Instance
        {
            get
            {
                // Double-checked locking: the unlocked check skips the lock once the instance
                // exists, and the recheck inside the lock stops two threads from both creating
                // one.
                if (mInstance != null)
                {
                    return mInstance;
                }
                lock (mSingletonLock)
                {
                    if (mInstance == null)
                    {
                        mInstance = new FitcCy5WavelengthChoiceFactory();
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Replaces the shared instance under the same lock, so later Instance reads return the
        /// supplied object.
        /// </summary>
        private static void SetMockInstance(IWavelengthChoiceFactory mockInstance)
        {
            lock (mSingletonLock)
            {
                mInstance = mockInstance;
            }
        }
        #endregion

        /// <summary>
        /// The order of this list sets the order of the dye choices in the result, after any TL
        /// choice.
        /// </summary>
        readonly private List<IDyeWavelengthLogic> mSupportedDyes = new List<IDyeWavelengthLogic>() { WavelengthRangeBasedDyeLogic.FITC, WavelengthRangeBasedDyeLogic.CY5 };

        private FitcCy5WavelengthChoiceFactory()
        {
        }

        public IEnumerable<IWavelengthChoice> GetWavelengthChoice(ISmmWavelengths smmCalibrationWavelengths)
        {
            // The TL wavelengths come from the global calibration and the TL filter strategy, not
            // from the smmCalibrationWavelengths argument, which only feeds the dye matching
            // below.
            var excitationWavelengthTl = SmmCalibrationFactory.Instance.GetWavelengths().ExcitationWavelengthTL;
            var emissionWavelengthTl = TLEmissionFilterSelectionStrategyFactory.CreateDefault().GetEmissionWavelengthForTL();
            List<IWavelengthChoice> result = new List<IWavelengthChoice>();

            if (excitationWavelengthTl != null && emissionWavelengthTl != null)
            {
                result.Add(new WavelengthChoice(new ImagingWavelength(excitationWavelengthTl.CenterWavelengthNM), new ImagingWavelength(emissionWavelengthTl.CenterWavelengthNM)));
            }

            foreach (var dyeLogic in mSupportedDyes)
            {
                // Only the first accepted wavelength on each side is used; if two excitation
                // entries pass the FITC test, just the earlier one goes into the FITC choice.
                var excitationWavelength = smmCalibrationWavelengths.ExcitationWavelengths.FirstOrDefault(smmWavelength => dyeLogic.IsExcitationWavelength(smmWavelength.CenterWavelengthNM));
                var emissionWavelength = smmCalibrationWavelengths.EmissionWavelengths.FirstOrDefault(smmWavelength => dyeLogic.IsEmissionWavelength(smmWavelength.CenterWavelengthNM));
                if (excitationWavelength != null && emissionWavelength != null)
                {
                    result.Add(new WavelengthChoice(new ImagingWavelength(excitationWavelength.CenterWavelengthNM), new ImagingWavelength(emissionWavelength.CenterWavelengthNM)));
                }
            }
            return result;
        }
    }


    /// <summary>
    /// Contains the wavelength which will be used to take image
    /// </summary>
    public class ImagingWavelength : IImagingWavelength
    {
        /// <summary>
        /// Set once in the constructor; the class offers no way to change it afterwards.
        /// </summary>
        readonly private double _wavelengthNm;
        /// <summary>
        /// Constructs an instance of the ImagingWavelength class using WavelengthNanoMeters
        /// </summary>
        /// <param name="wavelength"></param>
        public ImagingWavelength(double wavelength)
        {
            _wavelengthNm = wavelength;
        }

        /// <summary>
        /// Gets the WavelengthNanoMeters property.
        /// </summary>
        public double WavelengthNM
        {
            get { return _wavelengthNm; }
        }
    }
}
