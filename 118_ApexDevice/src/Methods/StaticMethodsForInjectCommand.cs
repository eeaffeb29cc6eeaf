/*
 * Shared helpers that build the injection parts of instrument commands and the per-sequence
 * injector parameters, and that derive injection timing. The parameters from
 * GenerateInjectorParams are read back by position: index 1 is the volume and index 2 is the
 * delay, in CalculateInjectorTime and GetBaslineAndDelayTime. Changing their order would therefore
 * change those results. ShakeParameters also writes the shake settings into the instrument's
 * shaker object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nordanix.Utilities;
using static Nordanix.ResourceReader.Resources;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.Logging;

namespace Apex.Device.Methods
{

    class StaticMethodsForInjectCommand
    {
        #region constants

        /// <summary>
        /// Injection time per microliter, multiplied by volume and well count in
        /// CalculateInjectorTime.
        /// </summary>
        internal const double InjectSpeedPerMicroLiter = 0.005;
        /// <summary>
        /// The MethodControllerFluidInjection class finds a sequence's injector channel by this
        /// name.
        /// </summary>
        internal const string ParamInjCh = "InjectChannel";
        internal const string ParamInjVolume = "InjectVolume";
        internal const string ParamDelay2MeasTime = "Deley2MeasTime";
        internal const string ParamNameBaselineReads = "BaselineReads";
        #endregion

        internal static string ShakeParameters(IShake shake, InstrumentBase instr, ProcModes processMode)
        {
            try
            {
                // A zero duration without continuous shaking adds no shake command part.
                if ((shake.Duration == 0) && !shake.ContinuousShake)
                {
                    //use init shaking settings
                    return string.Empty;
                }

                if (shake.ContinuousShake)
                {
                    var mode = AppSetting.All.Instrument[@"SmartInjectShakeMode", @"Z"].ToString();
                    // Continuous shaking uses the configured mode, with default "Z", and applies
                    // only in well mode; other modes get no shake part.
                    return (processMode == ProcModes.Well) ? string.Format(" s {0} 1 1", mode) : string.Empty;
                }

                // These assignments change the instrument's shaker object, not a copy, before the
                // command is read from it.
                instr.Shaker.Type = shake.Type;
                instr.Shaker.Intensity = (ShakeIntensity)shake.Intensity.Value;
                instr.Shaker.Duration = (int) shake.Duration;
                string shakeCmd = instr.Shaker.GetInstrumentCommand().Replace("SHAKE", " s");
                // Renames the SHAKE keyword to " s" and drops the last two characters of the
                // shaker's command.
                return shakeCmd.Substring(0, shakeCmd.Length - 2);
            }
            catch (ArgumentException ex)
            {
                LoggerFactory.Logger.Error(string.Format("Failed to set parameters for AfterInjectShaking: {0}", ex.Message));
                return string.Empty;
            }
        }

        internal static string RowColStartEndInfo(ILayout layout, int x, int y)
        {
            if (layout.MeasurementDirection == ProcModes.Well)
            {
                // Well mode sends the well position; column and row modes send the first and last
                // used column or row.
                return String.Format(" a {0} {1}", x, y);
            }

            if (layout.MeasurementDirection == ProcModes.Column)
            {
                return String.Format(" a {0} {1}", layout.MinCol, layout.MaxCol);
            }

            if (layout.MeasurementDirection == ProcModes.Row)
            {
                return String.Format(" a {0} {1}", layout.MinRow, layout.MaxRow);
            }

            return string.Empty;
        }
 
        internal static IEnumerable<MethodParameter> GenerateInjectorParams(MethodParameter integrationOrPulsesParameter)
        {
            // The order matters: channel (1 or 2, default 1), volume (default 10, range 0 to
            // 15000), delay (default 0.1, range 0 to 100), then a clone of the given parameter, so
            // each sequence owns a separate copy.
            return new[]
			           {
			               new MethodParameter(ParamInjCh, Text.GetText(@"MethodDescrInjChannel"), 1, new object[] { 1, 2 }),
			               new MethodParameter(ParamInjVolume, Text.GetText(@"MethodDescrInjVolume"), 10, 0.0, 15000.0, 1),
			               new MethodParameter(ParamDelay2MeasTime, Text.GetText(@"MethodDeley2MeasTime"), 0.1, 0.0, 100.0, 0.001),
			               (MethodParameter)integrationOrPulsesParameter.Clone()
			           };
        }

        internal static MethodParameter GenerateBaselineParam()
        {
            return new MethodParameter(ParamNameBaselineReads, Text.GetText(@"BaselineReads"), 0, 0, 1000, 1);
        }

        internal static float CalculateInjectorTime(IFluidInjection fluidInjection, int currentSequence, int nrOfWells)
        {
            var parameters = fluidInjection.GetParametersForSequence(currentSequence).ToList();
            if (!parameters.Any())
            {
                return 0; 
            }

            // With volume 100 over 96 wells the result is 100 × 0.005 × 96 = 48. The int casts
            // below drop fractions, so a delay of 0.1 adds 0; a shake of 5 then gives 53.
            var time = (float)((double)parameters.ElementAt(1) * InjectSpeedPerMicroLiter) * nrOfWells;
            time += (int)parameters.ElementAt(2);
            time += (int)fluidInjection.GetAfterInjectShaking(currentSequence).Duration;
            return time;
        }

        internal static int GetBaslineAndDelayTime(IDetectMethod mthd, out double delayTime)
        {
            delayTime = 0;
		    // Any method that is not an injecting, well-mode, kinetic method gets no baseline and
		    // no delay.
		    if ((! (mthd is IFluidInjection)) || mthd.ProcessMode != ProcModes.Well ||
                    (!mthd.MeasType.HasFlag(MeasureTypes.Kinetic)))
		    {
		        return 0; 
		    }
            // The shift is opt-in; the DoKineticTimeShift setting must read "True" in any case.
            if (!string.Equals(AppSetting.All.System[@"DoKineticTimeShift", false].ToString(), bool.TrueString, StringComparison.InvariantCultureIgnoreCase))
            {
                return 0;
            }

            var fluidInjection = mthd as IFluidInjection;
            if (!fluidInjection.GetParametersForSequence(1).Any())
            {
                return 0;
            }

            var baselineReadParam = fluidInjection.BaselineReads;
            const double idlePeriod = 1.0;
            // Equals the volume divided by 100. For example, 50 µl gives 0.5.
            var delayBeforeRead = idlePeriod * (double)fluidInjection.GetParametersForSequence(1).ElementAt(1) / 100.0;
            delayTime = (double)fluidInjection.GetParametersForSequence(1).ElementAt(2);
            // The volume-based part is skipped only for top fluorescence intensity with a zero
            // delay. Otherwise, a delay of 2 with 50 µl gives 2.5.
            if (mthd.MeasTech != MeasureTech.FluorescenceIntensityTop || delayTime > Double.Epsilon) { delayTime += delayBeforeRead; }
            // The baseline read count tells SetupQueue in MethodControllerFluidInjection from
            // which cycle the delay applies.
            return (int)baselineReadParam;
        }
    }
}
