/*
 * Holds one Flex3 compound-transfer event: pipette height, volume, rate, time, optional
 * trituration of the compound and assay plates, and a 24-entry map from assay column to tip and
 * compound column. It validates these values against limits that depend on the pipettor head
 * count, where 8 selects the 8-head limits and any other value the 16-head ones. It also writes
 * them to a plate legend, XML, tab-delimited text and a positional section stream.
 * Flex3TransferIntervalModel turns the same settings into timing estimates in seconds. Callers
 * pass it a settings object plus the tip and compound columns, usually the highest ones from
 * GetHighestTipColumn and GetHighestCompoundColumn.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersFlex3SettingComponents.Properties;
using SoftMaxPro.Readers.SettingsModel;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel
{
    /// <summary>
    /// Stateless timing model: every member is static, and each estimate is a sum of fixed delays
    /// in seconds plus volume divided by a rate-derived dispense speed.
    /// </summary>
    public class Flex3TransferIntervalModel
    {
        /// <summary>
        /// Device rate codes indexed by TransferRate - 1, so rate 1 maps to the first entry and
        /// rate 8 to the last.
        /// </summary>
        private static readonly int[] DispenseRateValues8Head = { 16, 31, 47, 62, 78, 94, 109, 125 };
        private static readonly int[] DispenseRateValues16Head = { 4, 8, 12, 16, 20, 24, 27, 31 };
        /// <summary>
        /// Multiplied by TransferRate in GetDispenseSpeed; volume divided by the product gives a
        /// time that is added to the second-based constants.
        /// </summary>
        private const double MotorSpeedFor16Channels = 4.0;
        private const double MotorSpeedFor8Channels = 16.0;
        private const double PipetteMoveTimeConst = 3.5; // 2.5s for pipette up/down pulses + .3s timer error + 2 * (<0.1s> for wich pipette to move + <~0.3s> for pipette to start moving)
        /// <summary>
        /// Fixed tip-load time; GetDispenseStartTime adds 0.1 s per tip column on top of it.
        /// </summary>
        private const double PipetteLoadTimeConst = 8.5;

        public Flex3TransferIntervalModel () { }

        /// <summary>
        /// Sums load, move, aspirate or dispense, well clearance and compound trituration. Example
        /// with 8 heads, rate 2, volume 64, tip column 3, compound column 0, useSameTips false and
        /// no trituration: 8.5 + 0.3 = 8.8, + 3.5 = 12.3, speed 16 × 2 = 32 so + 64 / 32 = 14.3,
        /// compound column 0 becomes 1 so + 0.1 gives 14.4 s.
        /// </summary>
        public static double GetDispenseStartTime(CompoundTransferSettings settings, int tipColumn, int compoundColumn, int headCount, bool useSameTips)
        {
            double dispenseStartTime = 0;
            int tipCol;
            int compCol;

            if (!useSameTips)
            {
                tipCol = tipColumn == 0 ? 1 : tipColumn; // if tip column is 0 (no tips) then the default is first tip col
                // Tip loading is only charged when new tips are picked up; reused tips skip it.
                dispenseStartTime += PipetteLoadTimeConst + 0.1 * tipCol;
            }

            dispenseStartTime += PipetteMoveTimeConst;

            // On top of the main server loop, the driver needs extra time to process the signals and send 
            // handshakes to the syringe. The dispense speed is lower than the fastest possible server loop (10ms)
            // so we can assume that the dispense time will always represent the amount of time it takes for the driver
            // to process the signals and send the handshake.
            double dispenseSpeed = GetDispenseSpeed(settings, headCount);
            // Same volume/speed term that GetAssayDispensingTime uses, so both estimates scale
            // alike with rate and volume.
            dispenseStartTime += settings.TransferVolume / dispenseSpeed;

            //Well clearance among the whole column -- from well A to P takes 1.5s -- so approximately 0.1s per well
            compCol = compoundColumn == 0 ? 1 : compoundColumn; // if compound column is 0 (no compound) then the default is first compound col
            dispenseStartTime += 0.1 * compCol;

            // next the time for trituration, which is n cycles where one cycle is 1 up(dispense speed) and 1 down(dispense speed)
            if (settings.TriturateCompound)
                dispenseStartTime += settings.TriturateCompoundCycles * 2.0 * settings.TriturateCompoundVolume / dispenseSpeed;

            return dispenseStartTime;
        }

        
        /// <summary>
        /// Time after the start of dispensing until tips are unloaded: move, pulse delay, the
        /// assay-side dispense, then optional tip unload. Example with 16 heads, rate 1, volume 8,
        /// no trituration, tip column 2, useSameTips false: 3.5 + 2.5 + 8 / 4 = 8, then + 12.0 +
        /// 0.2 = 20.2 s.
        /// </summary>
        public static double GetDispensingAndUnloadTipsTime(CompoundTransferSettings settings, int tipColumn, int headCount, bool useSameTips)
        {
            double unloadTime = 0;

            // Add time to position the pipettor
            unloadTime += PipetteMoveTimeConst;

            // Add time for the previous transfer to complete
            unloadTime += 2.5; // 2.5s for pipette up/down pulses**

            // Get the time it takes to dispense the last dispense event
            unloadTime += GetAssayDispensingTime(settings, headCount);

            // Add time for syringe to unload the tips
            if (!useSameTips)
            {
                int tCol = tipColumn == 0 ? 1 : tipColumn;
                // Unload costs a fixed 12 s plus 0.1 s per tip column, with column 0 charged as
                // column 1.
                unloadTime += 12.0 + 0.1 * tCol;
            }

            return unloadTime;
            // **The assumption that the pipetting will last longer than the pipette up/down pulses (2.5s) is 
            // safe because of the PipetteMoveTimeConst and the time it takes to move the syringe. The fastest 
            // dispense speed is 2.5s.
        }

        /// <summary>
        /// Dispense into the assay plate plus assay-side trituration cycles, each cycle counted as
        /// one up and one down stroke at dispense speed.
        /// </summary>
        public static double GetAssayDispensingTime(CompoundTransferSettings settings, int headCount)
        {
            double dispenseTime = 0;

            double dispenseSpeed = GetDispenseSpeed(settings, headCount);
            dispenseTime += settings.TransferVolume / dispenseSpeed;

            if (settings.TriturateAssay)
                dispenseTime += settings.TriturateAssayCycles * 2.0 * settings.TriturateAssayVolume / dispenseSpeed;

            return dispenseTime;
        }

        private static double GetDispenseSpeed(CompoundTransferSettings settings, int headCount)
        {
            // A headCount of 8 uses 16 per rate step and any other value uses 4; for example, rate
            // 3 gives 48 on an 8-head and 12 on a 16-head pipettor.
            return (headCount == 8 ? MotorSpeedFor8Channels : MotorSpeedFor16Channels) * settings.TransferRate;
        }

        /// <summary>
        /// Maps TransferRate to the device rate code for the head type. Example: 8 heads and rate 3
        /// read index 2, giving 47, while 16 heads give 12.
        /// </summary>
        public static int GetDispenseRateValue(CompoundTransferSettings settings, int headCount)
        {
            int[] dispenseRateValues = headCount == 8 ? DispenseRateValues8Head : DispenseRateValues16Head;
            // Rates above 8 throw here instead of indexing past the 8-entry tables.
            if (settings.TransferRate > 8)
                throw new System.NotSupportedException("Transfer rate should be within 1-8");

            return dispenseRateValues[(settings.TransferRate - 1)];
        }




    }


    /// <summary>
    /// Settings for one transfer event; _myIndex places it among the events, and the assignment
    /// array describes which tips and compounds feed each of the 24 assay columns.
    /// </summary>
    public class CompoundTransferSettings : IDisplayableSetting
    {

        /// <summary>
        /// Length of the assignment array and the count used by Equals, GetHashCode and
        /// Deserialize.
        /// </summary>
        private const int MaximumColumns = 24;

        /// <summary>
        /// Zero-based event position; TransferNumber, the XML Index attribute, the legend text and
        /// the legend parameter ids are derived from it.
        /// </summary>
        private int _myIndex;

        public CompoundTransferSettings()
        {
            InitializeSettings();
        }

        public CompoundTransferSettings(int myIndex)
        {
            _myIndex = myIndex;
            InitializeSettings();
        }

        /// <summary>
        /// Does not call InitializeSettings, since CopySettings assigns every field, including a
        /// freshly cloned assignment array, so later edits to the copy's assignments leave the
        /// original untouched.
        /// </summary>
        public CompoundTransferSettings(CompoundTransferSettings originalObject)
        {
            CopySettings(originalObject);
        }

        public int TransferNumber
        {
            get { return _myIndex + 1; }
        }

        public double PipetteHeight { get; set; }  //  100
        public double TransferVolume { get; set; } //  25
        public int TransferRate { get; set; }
        public int TransferTime { get; set; }
        public bool TriturateCompound { get; set; }
        public double TriturateCompoundVolume { get; set; }
        public int TriturateCompoundCycles { get; set; }
        public bool TriturateAssay { get; set; }
        public double TriturateAssayVolume { get; set; }
        public int TriturateAssayCycles { get; set; }
        public double TriturateAssayHeight { get; set; }
        /// <summary>
        /// Lower bound for TransferTime checked by IsTransferSettingsValid; InitializeSettings does
        /// not set it, so it starts at 0.
        /// </summary>
        public int MinimumDispenseTime { get; set; }

        public override string DisplayName { get; }

        


        /// <summary>
        /// Fails first on timing, when TransferTime is below MinimumDispenseTime, then defers to
        /// the range checks of IsSettingsInError.
        /// </summary>
        public bool IsTransferSettingsValid(int pipetteHeadCount)
        {
            if (this.TransferTime < this.MinimumDispenseTime)
            {
                return false;
            }
            return !IsSettingsInError(pipetteHeadCount);
        }

        /// <summary>
        /// Returns true at the first value outside its inclusive range; trituration volume and
        /// height limits are only checked when the matching trituration flag is on.
        /// </summary>
        public bool IsSettingsInError(int pipettorHeadCount)
        {
            if (!PipetteHeightValidity(pipettorHeadCount).WithinLimitsInclusive(this.PipetteHeight))
                return true;
            
            if (!TransferVolumeValidity(pipettorHeadCount).WithinLimitsInclusive(this.TransferVolume))
                return true;

            if (!TransferRateValidity().WithinLimitsInclusive(this.TransferRate))
                return true;
            
            if (TriturateCompound)
            {
                if (!TriturateCompoundVolumeValidity(pipettorHeadCount).WithinLimitsInclusive(this.TriturateCompoundVolume))
                    return true;
            }

            if (TriturateAssay)
            {
                if (!TriturateAssayVolumeValidity(pipettorHeadCount).WithinLimitsInclusive(this.TriturateAssayVolume))
                    return true;

                if (!TriturateAssayHeightValidity(pipettorHeadCount).WithinLimitsInclusive(this.TriturateAssayHeight))
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Assay trituration height uses the same range as the pipette height: 50–270 for 8 heads,
        /// 20–130 otherwise.
        /// </summary>
        public static LimitsValidation TriturateAssayHeightValidity(int pipettorHeadCount)
        {
            double minimum = MinimumPipetteHeight(pipettorHeadCount);
            double maximum = MaximumPiptteHeight(pipettorHeadCount);

            return new LimitsValidation(minimum, maximum);
        }

        /// <summary>
        /// Trituration volume runs from 1 for either head type up to the pipette volume maximum,
        /// 200 for 8 heads or 30 otherwise.
        /// </summary>
        public static LimitsValidation TriturateAssayVolumeValidity(int pipettorHeadCount)
        {
            double minimum = MinimumTriturateVolume(pipettorHeadCount);
            double maximum = MaximumTriturateVolume(pipettorHeadCount);

            return new LimitsValidation(minimum, maximum);
        }

        public static LimitsValidation TriturateCompoundVolumeValidity(int pipettorHeadCount)
        {
            double minimum = MinimumTriturateVolume(pipettorHeadCount);
            double maximum = MaximumTriturateVolume(pipettorHeadCount);

            return new LimitsValidation(minimum, maximum);
        }
        
        /// <summary>
        /// Rate range 1–8, independent of head count, matching the eight entries of the dispense
        /// rate tables.
        /// </summary>
        public static LimitsValidation TransferRateValidity()
        {
            double minimum = MinimumTransferRate;
            double maximum = MaximumTransferRate;

            return new LimitsValidation(minimum, maximum);
        }

        public static LimitsValidation TransferVolumeValidity(int pipettorHeadCount)
        {
            double minimum = MinimumPipetteVolume(pipettorHeadCount);
            double maximum = MaximumPipetteVolume(pipettorHeadCount);

            return new LimitsValidation(minimum, maximum);
        }

        public static LimitsValidation PipetteHeightValidity(int pipettorHeadCount)
        {
            double minimum = MinimumPipetteHeight(pipettorHeadCount);
            double maximum = MaximumPiptteHeight(pipettorHeadCount);

            return new LimitsValidation(minimum, maximum);
        }

        /// <summary>
        /// Cycle range 1–99; IsSettingsInError does not consult it.
        /// </summary>
        public static LimitsValidation TriturateCyclesValidity()
        {
            double minimum = MinimumTriturateCycles;
            double maximum = MaximumTriturateCycles;

            return new LimitsValidation(minimum, maximum);
        }

        /// <summary>
        /// As with the other limit helpers, only a head count of exactly 8 selects the 8-head
        /// value; every other count gets the 16-head value.
        /// </summary>
        public static double MaximumPipetteVolume(int pipettorHeadCount)
        {
            return pipettorHeadCount == 8 ? Maximum8HeadPipetteVolume : Maximum16HeadPipetteVolume;
        }

        public static double MaximumPiptteHeight(int pipettorHeadCount)
        {
            return pipettorHeadCount == 8 ? Maximum8HeadPipetteHeight : Maximum16HeadPipetteHeight;
        }

        public static double MinimumPipetteVolume(int pipettorHeadCount)
        {
            return pipettorHeadCount == 8 ? Minimum8HeadPipetteVolume : Minimum16HeadPipetteVolume;
        }

        public static double MinimumPipetteHeight(int pipettorHeadCount)
        {
            return pipettorHeadCount == 8 ? Minimum8HeadPipetteHeight : Minimum16HeadPipetteHeight;
        }

        public static double MinimumTriturateVolume(int pipettorHeadCount)
        {
            // Min trit volume for both heads is 1uL
            return pipettorHeadCount == 8 ? Minimum8HeadTriturateVolume : Minimum8HeadTriturateVolume;
        }

        public static double MaximumTriturateVolume(int pipettorHeadCount)
        {
            return pipettorHeadCount == 8 ? Maximum8HeadPipetteVolume : Maximum16HeadPipetteVolume;
        }

        /// <summary>
        /// Limit constants behind the validity methods; the 16-head ranges are narrower for height
        /// and volume but allow a smaller minimum volume of 0.1.
        /// </summary>
        private const int MinimumTransferRate = 1;
        private const int MaximumTransferRate = 8;
        private const int MaximumTriturateCycles = 99;
        private const int MinimumTriturateCycles = 1;
        private const double Minimum8HeadPipetteHeight = 50;
        private const double Maximum8HeadPipetteHeight = 270;
        private const double Minimum8HeadPipetteVolume = 1;
        private const double Maximum8HeadPipetteVolume = 200;
        private const double Minimum8HeadTriturateVolume = 1;// Fixed for both heads to merge trituration

        private const double Minimum16HeadPipetteHeight = 20;
        private const double Maximum16HeadPipetteHeight = 130;
        private const double Minimum16HeadPipetteVolume = 0.1;
        private const double Maximum16HeadPipetteVolume = 30;
        private const double Minimum16HeadTriturateVolume = 1;// Fixed for both heads to merge trituration


        /// <summary>
        /// Returns TransferTime as stored, with no derivation.
        /// </summary>
        public int GetTransferTiming()
        {
            return TransferTime;
        }

        /// <summary>
        /// Scans the inclusive index range and returns the largest tip column, or 0 when every
        /// entry is unassigned or the range is empty. Example: tip columns 0, 5, 3 at indices 0–2
        /// give 5.
        /// </summary>
        public int GetHighestTipColumn(int firstColIndex, int lastColIndex)
        {
            int highestCol = 0;
            for (int colIndex = firstColIndex; colIndex <= lastColIndex; colIndex++)
                if (TipCompoundAssignments[colIndex].TipColumn > highestCol)
                    highestCol = TipCompoundAssignments[colIndex].TipColumn;

            return highestCol;
        }

        public int GetHighestCompoundColumn(int firstColIndex, int lastColIndex)
        {
            int highestCol = 0;
            for (int colIndex = firstColIndex; colIndex <= lastColIndex; colIndex++)
                if (TipCompoundAssignments[colIndex].CompoundColumn > highestCol)
                    highestCol = TipCompoundAssignments[colIndex].CompoundColumn;

            return highestCol;
        }
        

        public override IParameterBase ParameterSummary { get; }

        /// <summary>
        /// Adds up to three parameters: the visible transfer legend, a hidden tip/compound
        /// assignment list, and a trituration legend only when at least one trituration flag is
        /// set.
        /// </summary>
        public void GetSettingsSummary(ParameterSuite parameters)
        {
            string parameterId = $"Evt{_myIndex}tx";
            var transferSummaryString = string.Format(Resources.CompoundTransferSettings_PlateLegendTransferFormat, this._myIndex + 1,
                PipetteHeight, TransferRate, TransferVolume, TransferTime);
            var valueParameter = new ValueParameter(null, parameterId, transferSummaryString, "", "transfer legend");
            parameters.AddParameter(valueParameter);

            // This parameter might need to be hidden
            var wellAssignmentString = TipCompoundAssignments.Select(tipCompAssign => tipCompAssign.TipColumn == 0 || tipCompAssign.CompoundColumn == 0 ? string.Empty : $"{tipCompAssign.AssayColumn}:{tipCompAssign.TipColumn}/{tipCompAssign.CompoundColumn};").Aggregate((allAssign, eachAssignStr) => allAssign + eachAssignStr).TrimEnd(';');
            wellAssignmentString = "(" + wellAssignmentString + ")";
            parameterId = $"Evt{_myIndex}TipsCompoundAssign";
            valueParameter= new ValueParameter(null, parameterId, Resources.TipsCompoundAssign_LegendLabel, wellAssignmentString, string.Empty) { IsVisible = false };
            parameters.AddParameter(valueParameter);

            if(!TriturateAssay && !TriturateCompound)
            {
                return;
            }

            string tritSettingsStr;
            if (TriturateCompound)
            {
                tritSettingsStr = string.Format(Resources.CompoundTransferSettings_PlateLegendTriturateCompoundFormat, TriturateCompoundVolume, TriturateCompoundCycles)
                    + (TriturateAssay ? "\n        " : ""); 
            }
            else
            {
                tritSettingsStr = string.Empty;
            }
            if (TriturateAssay)
            {
                tritSettingsStr += string.Format(Resources.CompoundTransferSettings_PlateLegendTriturateAssayFormat, TriturateAssayVolume, TriturateAssayCycles, TriturateAssayHeight);
            }

            parameterId = $"Evt{_myIndex}trit";
            valueParameter = new ValueParameter(null, parameterId, Resources.TriturateLabel + tritSettingsStr, 
                "", "triturate legend");
            parameters.AddParameter(valueParameter);
        }

        /// <summary>
        /// Holds MaximumColumns entries once set by InitializeTipCompoundAssignments,
        /// CopyTipCompoundAssignments or Deserialize; the property hands out this same array, so
        /// the Set methods and callers change entries in place.
        /// </summary>
        private TipCompoundAssignment[] _tipCompoundAssignments;
        public TipCompoundAssignment[] TipCompoundAssignments { get { return _tipCompoundAssignments; } }

        /// <summary>
        /// columnIndex is zero-based; after initialization entry i carries AssayColumn i + 1.
        /// </summary>
        public int GetTipForAssayColumn(int columnIndex)
        {
            return TipCompoundAssignments[columnIndex].TipColumn;
        }

        public int GetCompoundForAssayColumn(int columnIndex)
        {
            return TipCompoundAssignments[columnIndex].CompoundColumn;
        }

        public void SetTipForAssayColumn(int columnIndex, int value)
        {
            TipCompoundAssignments[columnIndex].TipColumn = value;
        }

        public void SetCompoundForAssayColumn(int columnIndex, int value)
        {
            TipCompoundAssignments[columnIndex].CompoundColumn = value;
        }
        
        /// <summary>
        /// Builds a new element on each read with only time, rate, volume, height and the one-based
        /// index; trituration and assignments are not included.
        /// </summary>
        public XElement XElement
        {
            get
            {
                XElement settingXml = new XElement("TransferSettings");
                settingXml.Add(new XAttribute("TransferTime", this.TransferTime));
                settingXml.Add(new XAttribute("Rate", this.TransferRate));               
                settingXml.Add(new XAttribute("Volume", this.TransferVolume));
                settingXml.Add(new XAttribute("PipetteHeight", this.PipetteHeight));
                settingXml.Add(new XAttribute("Index", _myIndex + 1));
                return settingXml;
            }
        }

        public string GetTabDelimitedSettingsHeaderForTextExport()
        {
            // Each of the four values is followed by a tab, including the last.
            return string.Format("{0}\t{1}\t{2}\t{3}\t", PipetteHeight, TransferVolume, TransferRate, TransferTime);
        }
        
        public CompoundTransferSettings Clone()
        {
            return new CompoundTransferSettings(this);
        }

        /// <summary>
        /// Compares every setting and all 24 assignments, but not _myIndex or MinimumDispenseTime,
        /// so equal settings at different event positions compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var objAsSettings = obj as CompoundTransferSettings;
            if (objAsSettings == null)
                return false;
            
            if (PipetteHeight != objAsSettings.PipetteHeight ||
                TransferVolume != objAsSettings.TransferVolume ||
                TransferRate != objAsSettings.TransferRate ||
                TransferTime != objAsSettings.TransferTime ||
                TriturateCompound != objAsSettings.TriturateCompound ||
                TriturateCompoundVolume != objAsSettings.TriturateCompoundVolume ||
                TriturateCompoundCycles != objAsSettings.TriturateCompoundCycles ||
                TriturateAssay != objAsSettings.TriturateAssay ||
                TriturateAssayVolume != objAsSettings.TriturateAssayVolume ||
                TriturateAssayCycles != objAsSettings.TriturateAssayCycles ||
                TriturateAssayHeight != objAsSettings.TriturateAssayHeight)
                return false;
            else
            {
                for (int assayColListIndex = 0; assayColListIndex < MaximumColumns; assayColListIndex++)
                    if (!TipCompoundAssignments[assayColListIndex].Equals(objAsSettings.TipCompoundAssignments[assayColListIndex]))
                        return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // XORs the same fields Equals compares, so equal objects get equal hashes; equal
            // integer fields cancel, for example TransferRate 3 and TransferTime 3 contribute 0.
            int hashCode = PipetteHeight.GetHashCode() ^ TransferVolume.GetHashCode() ^
                TransferRate ^ TransferTime ^ TriturateCompound.GetHashCode() ^
                TriturateCompoundVolume.GetHashCode() ^ TriturateCompoundCycles ^
                TriturateAssay.GetHashCode() ^ TriturateAssayVolume.GetHashCode() ^ 
                TriturateAssayCycles ^ TriturateAssayHeight.GetHashCode();
            
            for (int assayColListIndex = 0; assayColListIndex < MaximumColumns; assayColListIndex++)
                hashCode ^= TipCompoundAssignments[assayColListIndex].GetHashCode();

            return hashCode;
        }

        public void InitializeSettings()
        {
            // Resets the transfer and trituration values; TransferTime, MinimumDispenseTime and
            // _myIndex keep their current values.
            PipetteHeight = 100;
            TransferVolume = 25;
            TransferRate = 1;
            TriturateCompound = false;
            TriturateCompoundVolume = Minimum8HeadPipetteHeight;
            TriturateCompoundCycles = 3;
            TriturateAssay = false;
            TriturateAssayVolume = 100;
            TriturateAssayCycles = 3;
            TriturateAssayHeight = 100;

            InitializeTipCompoundAssignments();
        }

        private void CopySettings(CompoundTransferSettings originalObject)
        {
            _myIndex = originalObject._myIndex;
            PipetteHeight = originalObject.PipetteHeight;
            TransferVolume = originalObject.TransferVolume;
            TransferRate = originalObject.TransferRate;
            TransferTime = originalObject.TransferTime;
            TriturateCompound = originalObject.TriturateCompound;
            TriturateCompoundVolume = originalObject.TriturateCompoundVolume;
            TriturateCompoundCycles = originalObject.TriturateCompoundCycles;
            TriturateAssay = originalObject.TriturateAssay;
            TriturateAssayVolume = originalObject.TriturateAssayVolume;
            TriturateAssayCycles = originalObject.TriturateAssayCycles;
            TriturateAssayHeight = originalObject.TriturateAssayHeight;

            CopyTipCompoundAssignments(originalObject);
            MinimumDispenseTime = originalObject.MinimumDispenseTime;
        }

        /// <summary>
        /// Replaces the array with 24 entries holding tip and compound 0, the no-tips/no-compound
        /// value the timing model treats as column 1, and assay columns 1 to 24.
        /// </summary>
        public void InitializeTipCompoundAssignments()
        {
            _tipCompoundAssignments = new TipCompoundAssignment[MaximumColumns];

            for (int assayColListIndex = 0; assayColListIndex < MaximumColumns; assayColListIndex++)
                _tipCompoundAssignments[assayColListIndex] =
                    new TipCompoundAssignment(0, 0, assayColListIndex + 1);
        }

        private void CopyTipCompoundAssignments(CompoundTransferSettings originalObject)
        {
            _tipCompoundAssignments = new TipCompoundAssignment[MaximumColumns];

            // Clones each entry so the two objects share no TipCompoundAssignment instances.
            for (int assayColListIndex = 0; assayColListIndex < MaximumColumns; assayColListIndex++)
                _tipCompoundAssignments[assayColListIndex] =
                    (TipCompoundAssignment)originalObject.TipCompoundAssignments[assayColListIndex].Clone();
        }

        /// <summary>
        /// Joins the entries from fromColIndex through toColIndex as "tip-compound-assay" texts
        /// separated by ", ", then trims the trailing separator.
        /// </summary>
        private string GetTipCompoundAssignment(int fromColIndex, int toColIndex)
        {
            StringBuilder resultStr = new StringBuilder();

            for (int tipcompAssignIndex = fromColIndex; tipcompAssignIndex <= toColIndex; tipcompAssignIndex++)
            {
                TipCompoundAssignment tipCompAssignment = TipCompoundAssignments[tipcompAssignIndex];
                resultStr.Append(string.Format("{0}, ", tipCompAssignment.GetAssignment()));
            }

            return resultStr.ToString().TrimEnd(new char[] { ' ', ',' });
        }


        /// <summary>
        /// Writes items in a fixed order; Deserialize reads them back by position, so any change to
        /// the order or count here must be made there too.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, _myIndex, "MyIndex");
            SerializableObjectUtilities.WriteItem(sectionWriter, PipetteHeight, "PipetteHeight");
            SerializableObjectUtilities.WriteItem(sectionWriter, TransferVolume, "TransferVolume");
            SerializableObjectUtilities.WriteItem(sectionWriter, TransferRate, "TransferRate");
            SerializableObjectUtilities.WriteItem(sectionWriter, TransferTime, "TransferTime");
            SerializableObjectUtilities.WriteItem(sectionWriter, TriturateCompound, "TriturateCompound");
            SerializableObjectUtilities.WriteItem(sectionWriter, TriturateCompoundVolume, "TriturateCompoundVolume");
            SerializableObjectUtilities.WriteItem(sectionWriter, TriturateCompoundCycles, "TriturateCompoundCycles");
            SerializableObjectUtilities.WriteItem(sectionWriter, TriturateAssay, "TriturateAssay");
            SerializableObjectUtilities.WriteItem(sectionWriter, TriturateAssayVolume, "TriturateAssayVolume");
            SerializableObjectUtilities.WriteItem(sectionWriter, TriturateAssayCycles, "TriturateAssayCycles");
            SerializableObjectUtilities.WriteItem(sectionWriter, TriturateAssayHeight, "TriturateAssayHeight");
            for (int i = 0; i < 24; i++)
            {
                TipCompoundAssignment assign = _tipCompoundAssignments[i];
                // Entries are written as Column1 to Column24 from the stored array.
                SerializableObjectUtilities.WriteItem(sectionWriter, assign, string.Format("Column{0}", i + 1));
            }
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // If the base read reports true, the next element is taken; otherwise the reader
            // restarts from its first element.
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            if (!element.Name.Equals("MyIndex"))
            {
                // Returns before any field is assigned, so the object keeps its previous values.
                return false;
            }
            _myIndex = SerializableObjectUtilities.ReadItem<int>(element);
            // From here on element names are not checked; values are read strictly in Serialize
            // order.
            PipetteHeight = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            TransferVolume = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            TransferRate = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            TransferTime = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            TriturateCompound = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            TriturateCompoundVolume = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            TriturateCompoundCycles = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            TriturateAssay = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            TriturateAssayVolume = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            TriturateAssayCycles = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            TriturateAssayHeight = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());

            // A new array is built, so references to the old one no longer reflect this object.
            _tipCompoundAssignments = new TipCompoundAssignment[MaximumColumns];
            for (int i = 0; i < MaximumColumns; i++) {
                _tipCompoundAssignments[i] = SerializableObjectUtilities.ReadItem<TipCompoundAssignment>(sectionReader.GetNext());
            }


            return true;
        }


    }

    /// <summary>
    /// Closed interval check; with limits 0.1 and 30, both 0.1 and 30 pass and 30.01 fails.
    /// </summary>
    public class LimitsValidation
    {
        public LimitsValidation(double min, double max)
        {
            this.Min = min;
            this.Max = max;
        }
        
        public double Min { get; }

        public double Max { get; }

        public bool WithinLimitsInclusive(double value)
        {
            return value >= Min && value <= Max;
        }
    }
}
