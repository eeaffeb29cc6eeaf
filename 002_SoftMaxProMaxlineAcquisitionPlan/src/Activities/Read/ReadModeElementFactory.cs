/*
 * Translates a ReadMode into its plan element and into its read activity, through two switches
 * over the same five modes. CreateReadActivity builds on CreateReadActivityType, so a new mode
 * needs a case in both switches. Any other mode throws NotSupportedException carrying the mode's
 * name.
 */
using System;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read
{
    /// <summary>
    /// Maps a read mode to its plan element and to its read activity.
    /// </summary>
    public class ReadModeElementFactory
    {
        /// <summary>
        /// Each call returns a new element, so no instance is shared between callers.
        /// </summary>
        public IReadModeElement CreateReadModeElement(ReadMode readMode)
        {
            switch (readMode)
            {
                case ReadMode.Absorbance:
                    return new AbsorbanceReadModeElement();
                case ReadMode.Fluorescence:
                    return new FluoroscenceReadModeElement();
                case ReadMode.Luminescence:
                    return new LuminescenceReadModeElement();
                case ReadMode.FluorescencePolarization:
                    return new FluoroscencePolarizationReadModeElement();
                case ReadMode.TimeResolved:
                    return new TRFReadModeElement();
                default:
                    throw new NotSupportedException(readMode.ToString());
            }
        }

        /// <summary>
        /// Returns a type rather than an instance, so that CreateReadActivity can construct it with
        /// a read type argument.
        /// </summary>
        public Type CreateReadActivityType(ReadMode readMode)
        {
            switch (readMode)
            {
                case ReadMode.Absorbance:
                    return typeof(AbsorbanceReadActivity);
                case ReadMode.Fluorescence:
                    return typeof(FluoroscenceReadActivity);
                case ReadMode.Luminescence:
                    return typeof(LuminescenceReadActivity);
                case ReadMode.FluorescencePolarization:
                    return typeof(FluoroscencePolarizationReadActivity);
                case ReadMode.TimeResolved:
                    return typeof(TRFReadActivity);
                default:
                    throw new NotSupportedException(readMode.ToString());
            }
        }

        /// <summary>
        /// The activity of the mode, with the read type already chosen.
        /// </summary>
        public BaseReadActivity CreateReadActivity(ReadMode readMode, ReadType readType)
        {
            // Activator needs a constructor on the mapped type that takes a ReadType, and the cast
            // requires the type to derive from BaseReadActivity. For example, Luminescence with
            // Kinetic yields new LuminescenceReadActivity(ReadType.Kinetic).
            return (BaseReadActivity)Activator.CreateInstance(CreateReadActivityType(readMode), readType);
        }
    }
}
