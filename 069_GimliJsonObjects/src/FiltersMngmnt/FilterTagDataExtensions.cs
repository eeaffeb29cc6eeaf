using System;
using System.Collections.Generic;
using System.Linq;

using GALRARIX.Nfc.Basic.StrTagConverting;

namespace Gimli.JsonObjects.FiltersMngmnt
{
    public static class FilterTagDataExtensions
    {
        /// <summary>
        /// Bit values as stored in the tag's MeasureType byte. The order differs from Mode, where
        /// Trf comes before Fp, so the mapping below is spelled out flag by flag.
        /// </summary>
        [Flags]
        public enum InternalReadModes : byte
        {
            None = 0,
            Abs = 1,
            Fl = 2,
            Lum = 4,
            Fp = 8,
            Trf = 16,
        }

        /// <summary>
        /// Returns every mode whose bit is set, in Abs, Fl, Lum, Fp, Trf order. A tag with no known
        /// bit yields a single Mode.None, never an empty list.
        /// </summary>
        public static List<Mode> IntrpretMeasurementType(this FilterTagData filter)
        {
            var modes = new List<Mode>();
            var internalMes = (InternalReadModes) filter.MeasureType;
            if (internalMes.HasFlag(InternalReadModes.Abs))
                modes.Add(Mode.Abs);
            if (internalMes.HasFlag(InternalReadModes.Fl))
                modes.Add(Mode.Fl);
            if (internalMes.HasFlag(InternalReadModes.Lum))
                modes.Add(Mode.Lum);
            if (internalMes.HasFlag(InternalReadModes.Fp))
                modes.Add(Mode.Fp);
            if (internalMes.HasFlag(InternalReadModes.Trf))
                modes.Add(Mode.Trf);
            if (!modes.Any())
                modes.Add(Mode.None);
            return modes;
        }

        /// <summary>
        /// Any filter without bands, with all central wavelengths zero, or without a name counts as
        /// FilterType.None, whatever its stored type byte says.
        /// </summary>
        public static FilterType IntrpretFilterType(this FilterTagData filter)
        {
            var _rval = (FilterType) filter.Type;
            if (filter.Band.Length == 0 || filter.Band.All(f => f.CentralWavelengthOrTransition == 0) || string.IsNullOrEmpty(filter.Name))
            {
                _rval = FilterType.None;
            }
            return _rval;
        }

        /// <summary>
        /// Converts the TagData pair to a list of filters for <paramref name="forMode"/>. Keeps only those filters which can be used for <paramref name="forMode"/> measurement.
        /// For Fluorescence polarization (Fp), emission only, the list is further filtered to the wavelengths available as H/V pairs. One entry (H) is kept per pair.
        /// </summary>
        /// <param name="slide">The filter TagData pair.</param>
        /// <param name="forMode">The measurement mode.</param>
        /// <param name="isEmSide">Filter the Fp wavelengths?</param>
        public static List<TransformedFilterInfo> GetTransformedFilterInfos(this SliderTagData slide, Mode forMode, bool isEmSide)
        {
            // A null slide gives an empty list rather than throwing.
            var list = new List<TransformedFilterInfo>();
            if (slide == null) return list;
            foreach (var f in slide.Filter)
            {
                var modes = f.IntrpretMeasurementType();
                var type = f.IntrpretFilterType();
                // The FilterType.None check guarantees Band is non-empty, so Band[0] below cannot
                // go out of range.
                if (!modes.Contains(forMode) || type == FilterType.None) continue;
                list.Add(new TransformedFilterInfo
                {
                    FirstWavelength = f.Band[0].CentralWavelengthOrTransition,
                    FirstBandwidth = f.Band[0].Bandwidth,
                    Modes = modes,
                    Polarization = (Polarization) f.Polarization,
                    Type = type
                });
            }

            // Filters are grouped by wavelength/bandwidth/type, and polarization-less filters are
            // removed. A group survives only if it has both a Horizontal and a Vertical member,
            // and only one entry per group is kept.
            if (isEmSide && forMode == Mode.Fp)
            {
                // workflow only used on the emission side, limit to the supported H-V pair configuration
                Func<TransformedFilterInfo, string> compString = f => $"{f.FirstWavelength}/{f.FirstBandwidth}{f.Type}";
                var grp = list.Where(f => f.Modes.Contains(Mode.Fp) && f.Polarization != Polarization.None).OrderBy(compString).GroupBy(compString).ToList();
                list.Clear();
                foreach (var f in grp)
                {
                    var bagOfTwoPair = new List<TransformedFilterInfo>();
                    // Horizontal is checked first, so bagOfTwoPair[0] is always the Horizontal
                    // filter.
                    foreach (var pol in new[] {Polarization.Horizontal, Polarization.Vertical})
                    {
                        var pairs = f.Where(q => q.Polarization == pol).ToList();
                        if (bagOfTwoPair.All(t => t.Polarization != pol) && pairs.Any(t => t.Polarization == pol))
                        {
                            bagOfTwoPair.Add(pairs.First(t => t.Polarization == pol));
                        }
                    }
                    if (bagOfTwoPair.Count == 2)
                    {
                        list.Add(bagOfTwoPair[0]);
                    }
                }
            }

            return list;
        }
    }
}
