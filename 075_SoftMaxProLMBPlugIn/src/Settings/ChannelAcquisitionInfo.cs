using System;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    /// <summary>
    /// Exposure and fine focus of one imaging channel, with the limits the user may enter them in.
    /// </summary>
    public class ChannelAcquisitionInfo : IEquatable<ChannelAcquisitionInfo>
    {
        /// <summary>
        /// The shortest exposure, as for auto-exposure.
        /// </summary>
        private const int MinimumExposureMs = 1;
        private const int MinimumFineFocusUm = -100;
        private const int MaximumFineFocusUm = 100;

        public int ExposureMs { get; set; }

        public int FineFocusUm { get; set; }

        public int ExposureMinMs
        {
            get { return MinimumExposureMs; }
        }

        public int FineFocusMinUm
        {
            get { return MinimumFineFocusUm; }
        }

        public int FineFocusMaxUm
        {
            get { return MaximumFineFocusUm; }
        }

        /// <summary>
        /// Sets the pair's default exposure and no fine focus offset.
        /// </summary>
        internal void SetDefaults(ExcitationEmissionWavelengthPair wavelengthPair)
        {
            ExposureMs = wavelengthPair.DefaultExposureMs();
            FineFocusUm = 0;
        }

        internal void Copy(ChannelAcquisitionInfo other)
        {
            ExposureMs = other.ExposureMs;
            FineFocusUm = other.FineFocusUm;
        }

        /// <summary>
        /// Reads exposure then fine focus, as the channel settings write them; the exposure is the
        /// section's first item when <paramref name="fromFirstItem"/> is set, else its next item.
        /// </summary>
        internal void Deserialize(ISectionReader sectionReader, bool fromFirstItem)
        {
            ExposureMs = (fromFirstItem ? sectionReader.GetFirst() : sectionReader.GetNext()).ReadItem<int>();
            FineFocusUm = sectionReader.GetNext().ReadItem<int>();
        }

        public bool Equals(ChannelAcquisitionInfo other)
        {
            return other != null && other.ExposureMs == ExposureMs && other.FineFocusUm == FineFocusUm;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ChannelAcquisitionInfo);
        }

        public override int GetHashCode()
        {
            return (ExposureMs * 397) ^ FineFocusUm;
        }
    }
}
