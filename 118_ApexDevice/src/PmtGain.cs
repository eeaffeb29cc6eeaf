/*
 * Holds the PMT gain mode, a manual gain parameter and optional attenuation levels, and turns them
 * into the gain command sent to the instrument.
 */
using System;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device
{
    public class PmtGain : IPmtGain
    {
        private readonly MethodParameter mManualGain;

        public PmtGain(MethodParameter manualGainLimits, params object[] allAttenuationLevels)
        {
            // The value and limits are copied into a new parameter, and the gain mode starts as
            // Manual.
            mManualGain = new MethodParameter("ManualGain", "ManualGain", manualGainLimits.Value, manualGainLimits.Min, manualGainLimits.Max, manualGainLimits.Step);
            GainType = PmtGainType.Manual;
            Attenuation = AttenuationImpl.Generate(allAttenuationLevels);
        }

        public string GetCommand()
        {
            // Auto sends AUTOPMT on its own. Manual sends the manual value as an int, UltraFlash
            // sends 3, and other modes send their enum number. The attenuation level is appended
            // only in Medium mode with attenuation selected; for example, Manual at 50 gives "SPMT
            // 50".
            if (GainType == PmtGainType.Auto) return "AUTOPMT";

            var pmtGain = GainType == PmtGainType.Manual ? (int)ManualGainValue : (GainType == PmtGainType.UltraFlash ? 3 : (int)GainType);
            var attenuation = GainType == PmtGainType.Medium  && Attenuation.IsSelected ? string.Format(" {0}", Attenuation.SelectedAttenuationLevel.Value) : String.Empty;
            return string.Format("SPMT {0}{1}", pmtGain, attenuation);
        }

        public IAttenuation Attenuation { get;}

        public PmtGainType GainType { get; set; }

        public MethodParameter ManualGainValue
        {
            get { return mManualGain; }
        }

        #region nested class

        internal class AttenuationImpl : IAttenuation
        {
            internal static IAttenuation Generate(params object[] allLevels)
            {
                return new AttenuationImpl(allLevels);
            }

            private AttenuationImpl(params object[] allLevels)
            {
                // Attenuation is supported only when levels were given. The first level is
                // preselected, or a placeholder object when the list is empty.
                IsSupported = allLevels.Length != 0;
                object selectedValue = allLevels.Length != 0 ? allLevels[0] : new object(); //Can be more than one
                SelectedAttenuationLevel = new MethodParameter("Attenuation", "", selectedValue, allLevels);
            }

            public bool IsSupported {get; private set;}
            public bool IsSelected { get; set; }
            public MethodParameter SelectedAttenuationLevel { get; private set; }
        }
        #endregion
    }
}
