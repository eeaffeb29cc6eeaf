/*
 * Wraps each read mode in a small class that dispatches to the matching IReadModeVisitor method
 * and exposes that mode's MaxlineSettings. The typed wavelength properties cast the shared
 * WavelengthSettings with as, so each returns null unless the settings object is of that type.
 * ReadModeFactory hands out one shared instance per ReadMode after pointing it at the given
 * settings, and a visitor such as ConfigureEndpointSettings is then passed to Accept.
 */
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using System.Collections.Generic;

namespace SoftMaxPro.Readers
{
    public abstract class ReadModeBase
    {
        /// <summary>
        /// Each subclass calls back exactly one visitor method, the one for its own mode.
        /// </summary>
        public abstract void Accept(IReadModeVisitor visitor);
        public MaxlineSettings MaxlineSettings { get; set; }
    }

    public class AbsorbanceReadMode : ReadModeBase
    {
        public override void Accept(IReadModeVisitor visitor)
        {
            visitor.VisitAbsorbance(this);
        }
        /// <summary>
        /// Throws if MaxlineSettings has not been set; otherwise it is null when the wavelength
        /// settings are not absorbance settings.
        /// </summary>
        public MaxlineAbsorbanceWavelengthSettings AbsorbanceWavelengthSettings { get { return MaxlineSettings.WavelengthSettings as MaxlineAbsorbanceWavelengthSettings; } }
    }
    public class FlourescenceReadMode : ReadModeBase
    {
        public override void Accept(IReadModeVisitor visitor)
        {
            visitor.VisitFluorescence(this);
        }

        public MaxlineFluorescenceWavelengthSettings FluorescenceWavelengthSettings { get { return MaxlineSettings.WavelengthSettings as MaxlineFluorescenceWavelengthSettings; } }
        /// <summary>
        /// All these properties cast the same object, so which ones are non-null depends on the
        /// concrete class of WavelengthSettings.
        /// </summary>
        public MaxlineFluorescenceSpectrumWavelengthSettings FluorescenceSpectrumWavelengthSettings { get { return MaxlineSettings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings; } }

    }

    public class TimeResolveReadMode : ReadModeBase
    {
        public override void Accept(IReadModeVisitor visitor)
        {
            visitor.VisitTimeResolved(this);
        }

        public MaxlineFluorescenceWavelengthSettings FluorescenceWavelengthSettings { get { return MaxlineSettings.WavelengthSettings as MaxlineFluorescenceWavelengthSettings; } }
        public MaxlineTimeResolvedWavelengthSettings TimeResolvedWavelengthSettings { get { return MaxlineSettings.WavelengthSettings as MaxlineTimeResolvedWavelengthSettings; } }
        public MaxlineFluorescenceSpectrumWavelengthSettings FluorescenceSpectrumWavelengthSettings { get { return MaxlineSettings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings; } }

    }

    public class LuminescenceReadMode : ReadModeBase
    {
        public override void Accept(IReadModeVisitor visitor)
        {
            visitor.VisitLuminescence(this);
        }

        public MaxlineLuminescenceWavelengthSettings LuminescenceWavelengthSettings { get { return MaxlineSettings.WavelengthSettings as MaxlineLuminescenceWavelengthSettings; } }
    }

    public class FluorescencePolarizationReadMode : ReadModeBase
    {
        public override void Accept(IReadModeVisitor visitor)
        {
            visitor.VisitFluorescencePolarization(this);
        }

        public MaxlineFluorescenceWavelengthSettings FluorescenceWavelengthSettings { get { return MaxlineSettings.WavelengthSettings as MaxlineFluorescenceWavelengthSettings; } }
        public MaxlineFluorescencePolarizationWavelengthSettings FluorescencePolarizationWavelengthSettings { get { return MaxlineSettings.WavelengthSettings as MaxlineFluorescencePolarizationWavelengthSettings; } }
        public MaxlineAbsorbanceWavelengthSettings AbsorbanceWavelengthSettings { get { return MaxlineSettings.WavelengthSettings as MaxlineAbsorbanceWavelengthSettings; } }
    }

    public class ImagingReadMode : ReadModeBase
    {
        public override void Accept(IReadModeVisitor visitor)
        {
            visitor.VisitImaging(this);
        }
    }

    /// <summary>
    /// Dispatches to the same VisitImaging method as its base, so a visitor cannot tell the two
    /// modes apart by the method called.
    /// </summary>
    public class ImageAnalysisReadMode : ImagingReadMode
    {
        public override void Accept(IReadModeVisitor visitor)
        {
            visitor.VisitImaging(this);
        }
    }


    public static class ReadModeFactory
    {
        /// <summary>
        /// One instance per mode lives for the life of the process, and every lookup for a mode
        /// returns that same object.
        /// </summary>
        private static readonly Dictionary<ReadMode, ReadModeBase> s_readModeClasses = new Dictionary<ReadMode, ReadModeBase>
            {
                { ReadMode.Fluorescence, new FlourescenceReadMode() },
                { ReadMode.Absorbance, new AbsorbanceReadMode() },
                { ReadMode.FluorescencePolarization, new FluorescencePolarizationReadMode() },
                { ReadMode.Luminescence, new LuminescenceReadMode() },
                { ReadMode.TimeResolved, new TimeResolveReadMode() },
                { ReadMode.Imaging, new ImagingReadMode() },
                { ReadMode.ImageAnalysis, new ImageAnalysisReadMode() }
            };

        /// <summary>
        /// Sets the settings on the shared instance before returning it, so a later call for the
        /// same mode re-targets objects returned earlier. Returns null for a mode with no entry.
        /// </summary>
        public static ReadModeBase GetReadModeClass(ReadMode mode, MaxlineSettings settings)
        {
            bool success = s_readModeClasses.TryGetValue(mode, out ReadModeBase readMode);

            if (success)
            {
                readMode.MaxlineSettings = settings;
                return readMode;
            }

            return null;
        }
    }
}
