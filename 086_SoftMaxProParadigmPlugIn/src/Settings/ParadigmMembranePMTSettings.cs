/*
 * Adds two membrane scan modes, a general one and one for the region of interest, to the base PMT
 * settings, starting at Low and High. Both modes take part in every operation of the class: the
 * copy constructor copies them, the parameter summary puts them ahead of the base entries with
 * display names from MembraneScanModeUtil, hashing and equality compare them, and they are written
 * and read after the base class's section items.
 */
using System;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;

using SoftMaxPro.ParadigmPlugIn.Properties;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    /// <summary>
    /// The settings related to PMT
    /// </summary>
    public class ParadigmMembranePMTSettings : ParadigmPMTSettings
    {
        /// <summary>
        /// Initializes a new instance of the ParadigmMembranePMTSettings class.
        /// </summary>
        public ParadigmMembranePMTSettings()
        {
            ScanMode = MembraneScanMode.Low;
            RoiScanMode = MembraneScanMode.High;
        }

        /// <summary>
        /// Initializes a new instance of the ParadigmMembranePMTSettings class.
        /// </summary>
        public ParadigmMembranePMTSettings(ParadigmMembranePMTSettings originalObject)
            : base(originalObject)
        {
            ScanMode = originalObject.ScanMode;
            RoiScanMode = originalObject.RoiScanMode;
        }

        /// <summary>
        /// Gets or sets the membrane scan mode.
        /// </summary>
        public MembraneScanMode ScanMode { get; set; }

        /// <summary>
        /// Gets or sets the membrane ROI scan mode.
        /// </summary>
        public MembraneScanMode RoiScanMode { get; set; }

        /// <summary>
        /// Returns the parameter summary for this settings object.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // Builds on the base summary. If the base returns something other than a
                // ParameterSuite, the cast gives null, the membrane rows are skipped and null is
                // returned.
                ParameterSuite paramSuite = base.ParameterSummary as ParameterSuite;

                // The ROI mode is added before the scan mode, so if AddFirstParameter puts each
                // one at the front, the scan mode ends up listed first.
                if (paramSuite != null)
                {
                    // The Membrane RoiScanMode
                    paramSuite.AddFirstParameter(
                        new ValueParameter(null, "MembraneRoiScanModeID", Resources.MembraneRoiScanMode, MembraneScanModeUtil.GetLocilizedName(RoiScanMode)));

                    // The Membrane scan mode
                    paramSuite.AddFirstParameter(new ValueParameter(null, "MembraneScanModeID", Resources.MembraneScanMode, MembraneScanModeUtil.GetLocilizedName(ScanMode)));
                }

                return paramSuite;
            }
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Folds both enums' underlying integer values into the base hash with XOR, so objects
            // that Equals treats as equal also get the same hash.
            int hash = base.GetHashCode() ^ (int)ScanMode ^ (int)RoiScanMode;

            return hash;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Base equality is checked first, so a difference in any inherited PMT setting rejects
            // the match before the membrane modes are looked at.
            if (!base.Equals(obj))
            {
                return false;
            }

            // An object that is base-equal but of another type fails this cast and counts as
            // unequal.
            var param = obj as ParadigmMembranePMTSettings;

            if (param == null)
            {
                return false;
            }

            if (param.ScanMode != ScanMode ||
                    param.RoiScanMode != RoiScanMode)
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);

            // Written after the base items in this order. Deserialize reads them back by position,
            // so the two methods must change together.
            SerializableObjectUtilities.WriteItem(sectionWriter, ScanMode, "MembraneScanMode");
            SerializableObjectUtilities.WriteItem(sectionWriter, RoiScanMode, "MembraneRoiScanMode");
        }

        /// <inheritdoc />
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // If the base consumed elements, reading continues with the next one; otherwise the
            // membrane items start at the section's first element. The scan mode is read first,
            // then the ROI mode.
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            ScanMode = SerializableObjectUtilities.ReadItem<MembraneScanMode>(element);
            RoiScanMode = SerializableObjectUtilities.ReadItem<MembraneScanMode>(sectionReader.GetNext());

            return true;
        }
    }

    internal static class MembraneScanModeUtil
    {
        /// <summary>
        /// Gives the display text for a scan mode. ExtraHigh returns the fixed text "ExtraHigh"
        /// instead of a resource, and any value outside the four cases gives an empty string.
        /// </summary>
        internal static string GetLocilizedName(MembraneScanMode scanMode)
        {
            switch (scanMode)
            {
                case MembraneScanMode.Low:
                    return Resources.MembraneScanMode_Low;
                case MembraneScanMode.Normal:
                    return Resources.MembraneScanMode_Normal;
                case MembraneScanMode.High:
                    return Resources.MembraneScanMode_High;
                case MembraneScanMode.ExtraHigh:
                    return "ExtraHigh";
                default:
                    return string.Empty;
            }
        }
    }
}
