/*
 * Groups per-injector settings as a sequence and adds a combined parameter summary, a reset, usage
 * flags and a count of used sequences; like its elements it is serializable and cloneable.
 */
using System;
using System.Collections.Generic;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.ParadigmPlugIn.Fluidics
{
    public interface IFluidicsSettings : ISerializableObject, ICloneable
    {
        IEnumerable<IFluidicSettings> Settings { get; }
        GALRARIX.Utilities.IParameterBase GetParameterSummary { get; }

        void ResetSettings();
        bool IsUsed { get; }
        bool IsSupported { get; set; }
        int NumberOfUsedSequences { get; }
    }
}
