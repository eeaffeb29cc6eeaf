/*
 * Holds the selected excitation and emission bandwidths and the lists of bandwidths each side
 * supports. A side counts as visible only when its supported list is non-empty, and that
 * visibility decides what the parameter summary and the XML element show. Serialize writes the
 * selections and both lists after the base data in a fixed order, and Deserialize reads them back
 * only for section versions above 60203.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ParadigmPlugIn.Properties;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public class ParadigmBandwidthSettings : IDisplayableSetting, IBandwidthSettings
    {
        /// <summary>
        /// Created once and exposed through read-only properties, so callers fill these lists in
        /// place rather than replacing them.
        /// </summary>
        private readonly Collection<int> mAllSupportedExBandwidths = new Collection<int>();
        private readonly Collection<int> mAllSupportedEmBandwidths = new Collection<int>();

        public ParadigmBandwidthSettings()
        {
        }

        /// <summary>
        /// A null original leaves both selections at zero and both lists empty; otherwise the lists
        /// are copied element by element, so the copy owns its own collections.
        /// </summary>
        public ParadigmBandwidthSettings(ParadigmBandwidthSettings originalObject)
        {
            if (originalObject != null)
            {
                SelectedExBandwidth = originalObject.SelectedExBandwidth;
                SelectedEmBandwidth = originalObject.SelectedEmBandwidth;

                foreach (int bandwidth in originalObject.AllSupportedExBandwidths)
                {
                    AllSupportedExBandwidths.Add(bandwidth);
                }

                foreach (int bandwidth in originalObject.AllSupportedEmBandwidths)
                {
                    AllSupportedEmBandwidths.Add(bandwidth);
                }
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as ParadigmBandwidthSettings;

            if (other == null)
                return false;
            else if (!(IsExBandwidthVisible == other.IsExBandwidthVisible))
                return false;
            else if (!(IsEmBandwidthVisible == other.IsEmBandwidthVisible))
                return false;
            else if (!(SelectedExBandwidth == other.SelectedExBandwidth))
                return false;
            else if (!(SelectedEmBandwidth == other.SelectedEmBandwidth))
                return false;
            else if (AllSupportedExBandwidths != null)
            {
                if (!AllSupportedExBandwidths.SequenceEqual(other.AllSupportedExBandwidths))
                    return false;
                if (!AllSupportedEmBandwidths.SequenceEqual(other.AllSupportedEmBandwidths))
                    return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // XORs both selections with the sums of both lists: for Ex 9, Em 15, Ex list {9,15}
            // (sum 24) and Em list {15,25} (sum 40), 9^15 is 6, 6^24 is 30 and 30^40 gives 54.
            // Sums ignore order, so objects that differ only in list order still hash alike, which
            // Equals permits.
            return SelectedExBandwidth ^ SelectedEmBandwidth ^ AllSupportedExBandwidths.Sum() ^ AllSupportedEmBandwidths.Sum();
        }

        public int SelectedExBandwidth { get; set; }

        public int SelectedEmBandwidth { get; set; }

        public Collection<int> AllSupportedExBandwidths
        {
            get { return mAllSupportedExBandwidths; }
        }

        public Collection<int> AllSupportedEmBandwidths
        {
            get { return mAllSupportedEmBandwidths; }
        }

        public bool IsExBandwidthVisible
        {
            get { return AllSupportedExBandwidths.Count > 0; }
        }

        public bool IsEmBandwidthVisible
        {
            get { return AllSupportedEmBandwidths.Count > 0; }
        }

        public override string DisplayName
        {
            get { return Resources.BandwidthSettings; }
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                var parameterSuite = new ParameterSuite(Resources.BandwidthString) { DisplayName = Resources.BandwidthString };

                // Each side is added only when visible, so with both lists empty the suite has no
                // parameters; a selection of 9 shows as "9nm".
                if (IsExBandwidthVisible)
                    parameterSuite.AddParameter(new ValueParameter(null, "BandwidthExID",
                                                                   ReadersCommonResourceHelper.GetString("Excite"),
                                                                   string.Format("{0}nm", SelectedExBandwidth)));
                if (IsEmBandwidthVisible)
                    parameterSuite.AddParameter(new ValueParameter(null, "BandwidthEmID",
                                                                   ReadersCommonResourceHelper.GetString("Emiss"),
                                                                   string.Format("{0}nm", SelectedEmBandwidth)));
                return parameterSuite;
            }
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);

            // The four items follow the base data in this order, which Deserialize depends on.
            SerializableObjectUtilities.WriteItem(sectionWriter, SelectedExBandwidth, "SelectedExBandwidth");
            SerializableObjectUtilities.WriteItem(sectionWriter, SelectedEmBandwidth, "SelectedEmBandwidth");
            SerializableObjectUtilities.WriteList<int>(sectionWriter, AllSupportedExBandwidths, "AllSupportedExBandwidths");
            SerializableObjectUtilities.WriteList<int>(sectionWriter, AllSupportedEmBandwidths, "AllSupportedEmBandwidths");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The first own item is the next element if the base read returned true, otherwise the
            // section's first element.
            var element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            // For sections of version 60203 or lower nothing more is read, so the selections and
            // lists keep their current values.
            if (sectionReader.GetSectionObject().Version > 60203)
            {

                SelectedExBandwidth = SerializableObjectUtilities.ReadItem<int>(element);
                SelectedEmBandwidth = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
                SerializableObjectUtilities.ReadList<int>(sectionReader.GetNext(), AllSupportedExBandwidths);
                SerializableObjectUtilities.ReadList<int>(sectionReader.GetNext(), AllSupportedEmBandwidths);
            }

            return true;
        }

        public virtual XElement XElement
        {
            get
            {
                var settings = new XElement("Bandwidth");

                // Unlike the summary, values carry a space before the unit: with only excitation
                // supported and 9 selected the result is <Bandwidth><Excitation>9
                // nm</Excitation></Bandwidth>.
                if (IsExBandwidthVisible)
                    settings.Add(new XElement("Excitation", SelectedExBandwidth + " nm"));

                if (IsEmBandwidthVisible)
                    settings.Add(new XElement("Emission", SelectedEmBandwidth + " nm"));

                return settings;
            }
        }
    }
}
