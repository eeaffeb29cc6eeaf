/*
 * Shaker that supports orbital and linear shaking. It starts linear at low intensity and builds
 * its own SHAKE command.
 */
using System;
using Nordanix.Utilities;
using Apex.Extensibility.Interfaces;

namespace Apex.Device
{
    /// <summary>
    /// Summary description for FluoroNGShaker.
    /// </summary>
    [Serializable]
    public class FluoroNGShaker : FluoroShaker
    {
        #region ..ctor(s) & properties


        public FluoroNGShaker(InstrumentBase instr, bool installed)
             : base(instr, installed)
        {
            _alltypes = ShakeTypes.Orbital | ShakeTypes.Linear;
            _type = ShakeTypes.Linear;
            _intensity = ShakeIntensity.Low;
        }

        public override float EstimTime
        {
            get
            {
                // Example: a _duration of 30 gives an estimate of 35.
                return _duration + 5;
            }
        }

        //each shaker type builds its own instrument command
        public override string GetInstrumentCommand()
        {
            // Orbital sends X and every other type sends O. The intensity is sent one above its
            // enum value. Example: intensity 0, duration 30 and outside shaking off give "SHAKE O
            // 1 30 0".
            string sType;
            switch (_type)
            {
                case ShakeTypes.Orbital:
                    sType = "X";
                    break;
                default:
                    sType = "O";
                    break;
            }

            var outsideInOut = "0";
            // Only a setting whose text is exactly True sets the last field to 1; the lookup
            // defaults to false.
            if (AppSetting.All.Instrument["V2OutsideShaking", false].ToString() == bool.TrueString)
            {
                outsideInOut = "1";
            }

            return string.Format("SHAKE {0} {1} {2} {3}", sType, (1 + (int)Intensity), _duration, outsideInOut);
        }
        #endregion ..ctor(s) & properties

    }
}
