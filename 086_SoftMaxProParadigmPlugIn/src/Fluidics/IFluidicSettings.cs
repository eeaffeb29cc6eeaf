/*
 * Describes the settings of one injector step: which injector, inject volume and speed, delay,
 * baseline read count and integration time, plus a sequence number and an integration time name.
 * It is serializable and cloneable.
 */
using System;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ParadigmPlugIn.Settings;

namespace SoftMaxPro.ParadigmPlugIn.Fluidics
{
    public interface IFluidicSettings : ISerializableObject, ICloneable
    {
        int InjectorNumber { get; set; }
        double InjectVolume { get; set; }
        int InjectSpeed { get; set; }
        double DelayTime { get; set; }
        int NumberOfBaselineReads { get; set; }
        double IntegrationTime { get; set; }

        int SequenceNumber { get; set; }

        string IntegrationTimeName { get; set; }

        bool IsUsed { get; }

        GALRARIX.Utilities.IParameterBase ParameterSummary { get; }
        GALRARIX.Utilities.IParameterBase ParameterSummaryLong { get; }
        bool IsSpeedSelectionSupported { get; }
        /// <summary>
        /// Shake settings are read-only here; callers change them through the returned object's own
        /// setters rather than replacing it.
        /// </summary>
        IShakeSettings Shake { get; }
    }
}
