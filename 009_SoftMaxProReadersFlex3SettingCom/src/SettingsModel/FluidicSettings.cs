/*
 * Keeps the fluid transfer configuration for an assay plate and derives tip and compound column
 * assignments, a well overflow check and minimum read timing from it. Changes to the plate, read
 * area, tip layout or transfer count go through GenerateBestFitTipCompoundAssignments, which
 * rebuilds each configured transfer's per-column assignments from
 * GetAutoFilledTipsCompoundAssignments. VerifyTipAssignments is the shared per-column test behind
 * the overflow check, labware validity, compatibility and both timing paths. The transfer
 * collection can hold more entries than NumberOfTransfers; equality, hashing, serialization and
 * export use only the leading NumberOfTransfers entries, while Configure writes NaN for the rest.
 * Column fields are 0-based, and the tip and compound numbers inside assignments are 1-based.
 */
using System;
using System.Xml.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.CompoundSourceLibrary;
using DocumentModelInterface;
using SoftMaxPro.ReaderFluidicsInterface;
using SoftMaxPro.Readers.ReaderSettings5XConverter;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersFlex3SettingComponents.Properties;
using ISectionReader = GALRARIX.CommonComponents.ReaderWriter.ISectionReader;
using ISectionWriter = GALRARIX.CommonComponents.ReaderWriter.ISectionWriter;

namespace SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel
{
    public class FluidicSettings : IDisplayableSetting, ISettingsCompatibility  
    {
        /// <summary>
        /// The copy constructor and CopySettings assign this reference, so copies share one library
        /// instance; only the default constructor loads it.
        /// </summary>
        private CompoundSourceLibrary.CompoundSourceLibrary _mCompoundSourceLibrary;
        /// <summary>
        /// Fraction of the well volume the overflow check allows. With a well volume of 200 the
        /// limit is 180.
        /// </summary>
        private const double MaxWellUtilization = 0.9;
        /// <summary>
        /// 0-based, inclusive first assay column of the read area. Together with
        /// _mReadAreaLastColumnIndex (default 11) a new instance covers columns 0 to 11.
        /// </summary>
        private int _mReadAreaFirstColumnIndex;
        /// <summary>
        /// Its NumberOfColumns sets the upper bound for valid compound column numbers in
        /// VerifyTipAssignments and the wrap point in auto-fill.
        /// </summary>
        public ICompoundSource CompoundPlate { get; set; }

        /// <summary>
        /// After construction this holds three default entries while NumberOfTransfers is 0.
        /// Configured transfers are the leading entries.
        /// </summary>
        private Collection<CompoundTransferSettings> _mTransferSettings;
        /// <summary>
        /// 0-based, inclusive tip column range. VerifyTipAssignments accepts 1-based tip numbers
        /// from first+1 to last+1. The default constructor leaves both values at 0, so only tip 1
        /// is in range.
        /// </summary>
        public int AvailableTipsFirstColumnIndex { get; set; }
        public int AvailableTipsLastColumnIndex { get; set; }

        /// <summary>
        /// Template transfers. The three differ only in TransferTime (17, 45, 75) and
        /// TriturateCompoundVolume. Every use in this class clones them before storing, so
        /// instances never share these objects.
        /// </summary>
        private static readonly CompoundTransferSettings DefaultCompoundTransfer1 = new CompoundTransferSettings(0)
                                                                                        {
                                                                                                TransferTime = 17,
                                                                                                PipetteHeight = 100,
                                                                                                TransferRate = 1,
                                                                                                TransferVolume = 25,
                                                                                                TriturateAssay = false,
                                                                                                TriturateCompound = false,
                                                                                                TriturateCompoundVolume = 50,
                                                                                                TriturateCompoundCycles = 3,
                                                                                                TriturateAssayVolume = 100,
                                                                                                TriturateAssayCycles = 3,
                                                                                                TriturateAssayHeight = 100
                                                                                        };

        private static readonly CompoundTransferSettings DefaultCompoundTransfer2 = new CompoundTransferSettings(1)
                                                                                        {
                                                                                                TransferTime = 45,
                                                                                                PipetteHeight = 100,
                                                                                                TransferRate = 1,
                                                                                                TransferVolume = 25,
                                                                                                TriturateAssay = false,
                                                                                                TriturateCompound = false,
                                                                                                TriturateCompoundVolume = 100,
                                                                                                TriturateCompoundCycles = 3,
                                                                                                TriturateAssayVolume = 100,
                                                                                                TriturateAssayCycles = 3,
                                                                                                TriturateAssayHeight = 100
                                                                                        };

        private static readonly CompoundTransferSettings DefaultCompoundTransfer3 = new CompoundTransferSettings(2)
                                                                                        {
                                                               TransferTime = 75,
                                                               PipetteHeight = 100,
                                                               TransferRate = 1,
                                                               TransferVolume = 25,
                                                               TriturateAssay = false,
                                                               TriturateCompound = false,
                                                               TriturateCompoundVolume = 50,
                                                               TriturateCompoundCycles = 3,
                                                               TriturateAssayVolume = 100,
                                                               TriturateAssayCycles = 3,
                                                               TriturateAssayHeight = 100
                                                           };
        /// <summary>
        /// Setting this directly neither resizes _mTransferSettings nor regenerates assignments.
        /// SetNumberOfTransfers does both.
        /// </summary>
        public int NumberOfTransfers { get; set; }
        public const int AddedBufferTime = 0;
        /// <summary>
        /// Set from the plate's well volume in UpdatePlateTypeBasedSettings, by copying or by
        /// Deserialize. While it is 0 the overflow limit is 0, and any positive well volume counts
        /// as overflow.
        /// </summary>
        public double MaxAssayPlateVolume { get; private set; }
        public double InitialAssayVolume { get; set; }
        public bool LeaveTipsOn { get; set; }

        /// <summary>
        /// The order matters: SetNumberOfTransfers fills a new transfer at index i from the
        /// template at index i.
        /// </summary>
        private static readonly IEnumerable<CompoundTransferSettings> DefaultCompoundTransferSettings = new Collection<CompoundTransferSettings>()
            {
                DefaultCompoundTransfer1,
                DefaultCompoundTransfer2,
                DefaultCompoundTransfer3
            };

        /// <summary>
        /// Stays 0 until UpdatePlateTypeBasedSettings, copying or Deserialize sets it.
        /// ResetCompoundSource and the compound-source compatibility check read it.
        /// </summary>
        private int _mAssayPlateRows;
        /// <summary>
        /// With the default of 12 columns, PipetteHeadCount is 8.
        /// </summary>
        private int _mAssayPlateColumns = 12;

        private int _mReadAreaLastColumnIndex = 11;

        /// <summary>
        /// Loads the compound source library, resets transfers to the cloned defaults with a count
        /// of 0, and picks the first 96-well source in the FlexstationIII group. No tip assignments
        /// are generated here because no transfer is configured yet.
        /// </summary>
        public FluidicSettings()
        {
            CompoundSourceLibrarySerializer compoundSourceLibSerializer = new CompoundSourceLibrarySerializer();
            _mCompoundSourceLibrary = compoundSourceLibSerializer.LoadCompoundSourceLibraryFromResources();
            InitializeTransferSettings();
            CompoundPlate = CompoundSourceLibrary.GetFirstCompoundSourceOfType("96 Well Plates", "FlexstationIII");
        }

        /// <summary>
        /// Clone reaches this through Activator.CreateInstance. The library is shared, while the
        /// compound plate and transfers are copied.
        /// </summary>
        public FluidicSettings(FluidicSettings originalObject)
        {
            CopySettings(originalObject);
        }

        /// <summary>
        /// Pushes volume, rate and time for every stored transfer under 1-based keys, such as
        /// "!TransferVolume1". Entries at or beyond NumberOfTransfers get NaN. With count 1 and
        /// three entries, keys 2 and 3 receive NaN.
        /// </summary>
        public void Configure(IPlateOrCuvetteDataAccess plateDataAccess)
        {
            for (var i = 0; i < _mTransferSettings.Count; ++i)
            {
                var transfer = _mTransferSettings[i];
                var anyTransferConfigured = (i < NumberOfTransfers);
                plateDataAccess.SetProperty(String.Format("!TransferVolume{0}", i + 1), anyTransferConfigured ? transfer.TransferVolume : double.NaN);
                plateDataAccess.SetProperty(String.Format("!TransferRate{0}", i + 1), anyTransferConfigured ? transfer.TransferRate : double.NaN);
                plateDataAccess.SetProperty(String.Format("!TransferTime{0}", i + 1), anyTransferConfigured ? transfer.TransferTime : double.NaN);
            }
        }

        /// <summary>
        /// Indexes the whole collection, so it can return a stored but unconfigured entry. An index
        /// at or beyond the stored count throws.
        /// </summary>
        public CompoundTransferSettings GetCompoundTransferSetting(int transferIndex)
        {
            return _mTransferSettings[transferIndex];
        }

        /// <summary>
        /// Returns a new array on each call. Changing that array's contents does not add or remove
        /// stored transfers.
        /// </summary>
        public IEnumerable<CompoundTransferSettings> TransferSettings
        {
            get { return _mTransferSettings.ToArray(); }
        }

        /// <summary>
        /// Each read-area column starts at InitialAssayVolume and adds TransferVolume for every
        /// configured transfer whose assignment is valid in that column. The loop stops at the
        /// first column over the limit, so the result is true exactly when any column overflows.
        /// Example: well volume 200 gives a limit of 180; 150 + 25 + 25 = 200 is over, so it
        /// returns true. An empty read area leaves the volume at 0.
        /// </summary>
        public bool CheckForOverflowOnAssayWells()
        {
            var maxVolume = MaxAssayPlateVolume*MaxWellUtilization;
            var volumesAtWell = 0.0;
            for (var well = _mReadAreaFirstColumnIndex; well <= _mReadAreaLastColumnIndex; well++)
            {
                volumesAtWell = InitialAssayVolume;
                for (var transfer = 0; transfer < NumberOfTransfers; transfer++)
                {
                    if (VerifyTipAssignments(transfer, well))
                    {
                        volumesAtWell = volumesAtWell + _mTransferSettings[transfer].TransferVolume;
                    }
                }
                if (volumesAtWell > maxVolume)
                {
                    break;
                }
            }

            return (volumesAtWell > maxVolume);
        }

        /// <summary>
        /// Overwrites the tip and compound assignments of every configured transfer. Unconfigured
        /// entries are left as they are.
        /// </summary>
        public void GenerateBestFitTipCompoundAssignments(bool explicitRecycle)
        {
            if (NumberOfTransfers == 0)
                return;

            // Fields are 0-based, but auto-fill works in 1-based column numbers. A tip range of
            // 0..7 becomes 1..8.
            var firstTipColumn = AvailableTipsFirstColumnIndex + 1;
            var lastTipColumn = AvailableTipsLastColumnIndex + 1;
            var firstAssayColumn = _mReadAreaFirstColumnIndex + 1;
            var lastAssayColumn = _mReadAreaLastColumnIndex + 1;

            {
                var assignmentsCollection = GetAutoFilledTipsCompoundAssignments(NumberOfTransfers,
                    firstAssayColumn, lastAssayColumn,
                    firstTipColumn, lastTipColumn,
                    CompoundPlate,
                    explicitRecycle);

                for (var trxIndex = 0; trxIndex < NumberOfTransfers; trxIndex++)
                {
                    // Each array holds one element per read-area column, so element i belongs to
                    // 0-based assay column _mReadAreaFirstColumnIndex + i.
                    var assignments = assignmentsCollection[trxIndex];
                    var transfer = _mTransferSettings[trxIndex];
                    // Clears earlier assignments first, so columns outside the read area do not
                    // keep stale tip or compound values.
                    transfer.InitializeTipCompoundAssignments();
                    for (var i = 0; i < assignments.Length; i++)
                    {
                        var assayColumnIndex0 = _mReadAreaFirstColumnIndex + i;
                        transfer.SetTipForAssayColumn(assayColumnIndex0, assignments[i].TipColumn);
                        transfer.SetCompoundForAssayColumn(assayColumnIndex0, assignments[i].CompoundColumn);
                    }
                }
            }
        }

        /// <summary>
        /// Hands out tips and compound columns round-robin across all wells and transfers. Both
        /// counters carry over from one transfer to the next. Example: 2 transfers, assay columns 1
        /// to 4, tips 1 to 3, 12 compound columns, recycling allowed. Transfer 1 gets tips 1,2,3,1
        /// and compounds 1,2,3,4. Transfer 2 gets tips 2,3,1,2 and compounds 5,6,7,8.
        /// </summary>
        public static Collection<TipCompoundAssignment[]> GetAutoFilledTipsCompoundAssignments
                                                             (int numberOfTransfers,
                                                             int firstAssayColumn, int lastAssayColumn,
                                                             int firstTipColumn, int lastTipColumn,
                                                             ICompoundSource compoundPlate,
                                                             bool explicitRecycle)
        {
            var newAssignment = 0;
            // Without recycling, at most one assignment per compound column is made. When
            // explicitRecycle is true, the plate name is not consulted, but NumberOfColumns is
            // still read.
            var maxAssignments = explicitRecycle || CompoundColumnsCanBeRecycled(compoundPlate) ? int.MaxValue : compoundPlate.NumberOfColumns;
            // The inclusive column count. 1 to 4 gives 4 wells per transfer; a last column below
            // the first gives zero or a negative size.
            var numAssignments = lastAssayColumn - firstAssayColumn + 1;

            var nextCompoundColumn = 1;
            var nextTipColumn = firstTipColumn;

            var assignmentsCollection = new Collection<TipCompoundAssignment[]>();

            for (var trx = 0; trx < numberOfTransfers; trx++)
            {
                var assignments = new TipCompoundAssignment[numAssignments];
                for (var well = 0; well < numAssignments; well++)
                {
                    var column = firstAssayColumn + well;
                    // Once the limit is reached, later wells get tip and compound 0.
                    // VerifyTipAssignments rejects 0, so these wells count as unassigned. With 6
                    // compound columns and the example above, transfer 2's last two wells get
                    // (0,0).
                    if (newAssignment >= maxAssignments)
                    {
                        assignments[well] = new TipCompoundAssignment(0, 0, column);
                    }
                    else
                    {
                        assignments[well] = new TipCompoundAssignment(nextTipColumn, nextCompoundColumn, column);
                        ++nextTipColumn;
                        // The tip wraps back to the first available column. With tips 1 to 3, the
                        // sequence runs 1,2,3,1,2…
                        if (nextTipColumn > lastTipColumn)
                            nextTipColumn = firstTipColumn;
                        ++nextCompoundColumn;
                        // The compound wraps after the plate's last column. Wrapping can only be
                        // followed by more assignments when the limit is int.MaxValue.
                        if (nextCompoundColumn > compoundPlate.NumberOfColumns)
                            nextCompoundColumn = 1;
                    }
                    // Counts every well, including zeroed ones, so the limit is measured against
                    // the total number of wells processed.
                    ++newAssignment;
                }
                assignmentsCollection.Add(assignments);
            }

            return assignmentsCollection;
        }

        /// <summary>
        /// Compares the source name case-insensitively under the invariant culture against two
        /// fixed names. A match lifts the one-use-per-compound-column limit.
        /// </summary>
        private static bool CompoundColumnsCanBeRecycled(ICompoundSource compoundPlate)
        {
            //Hard coded recyclable plates until we have a corresponding user defined property in the library to figure out whether recycling is possible with a given compound source or not.
            return compoundPlate.CompoundSourceName.Equals("Beckman 20mL Trough", StringComparison.InvariantCultureIgnoreCase)
                || compoundPlate.CompoundSourceName.Equals("Whatman 24 well Uniplate", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Gives each element the tip number firstAssayColumn + i. With first column 3, the
        /// elements get 3, 4, 5 and so on.
        /// </summary>
        public static void ManuallyFillTipsColumnsAssignments(TipCompoundAssignment[] assignments, int firstAssayColumn)
        {
            for (var i = 0; i < assignments.Length; ++i)
            {
                assignments[i].TipColumn = firstAssayColumn + i;
            }
        }

        /// <summary>
        /// Same numbering as the tip variant, applied to CompoundColumn.
        /// </summary>
        public static void ManuallyFillCompoundColumnsAssignments(TipCompoundAssignment[] assignments, int firstAssayColumn)
        {
            for (var i = 0; i < assignments.Length; ++i)
            {
                assignments[i].CompoundColumn = firstAssayColumn + i;
            }
        }

        public bool IsFluidicUsed { get { return (NumberOfTransfers > 0); } }

        public CompoundSourceLibrary.CompoundSourceLibrary CompoundSourceLibrary
        {
            get { return _mCompoundSourceLibrary; }
        }

        public override string DisplayName
        {
            get { return "Fluidics Settings"; }
        }

        /// <summary>
        /// 12 assay columns yield 8; any other column count yields 16.
        /// </summary>
        public int PipetteHeadCount
        {
            get
            {
                return (_mAssayPlateColumns == 12) ? 8 : 16;
            }
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                return GetFluidicSettingsParameters();
            }
        }

        public int MinimumReadTime { get; set; }

        /// <summary>
        /// Stores the result in MinimumReadTime. As a side effect it also refreshes each visited
        /// transfer's cached MinimumDispenseTime.
        /// </summary>
        public void CalculateMinimumReadTime(bool flexRead)
        {
            MinimumReadTime = GetMinimumReadTime(flexRead);
        }

        /// <summary>
        /// Takes the last transfer's minimum dispense time from the flex or non-flex model and
        /// raises it to at least that transfer's GetTransferTiming. If the last transfer has a
        /// valid column, the code adds dispensing time plus 1 plus 20. Example: dispense 30, timing
        /// 45 gives 45; with dispensing 10 the result is 45 + 10 + 1 + 20 = 76. No transfers gives
        /// 0.
        /// </summary>
        public int GetMinimumReadTime(bool flexRead)
        {
            if (NumberOfTransfers == 0)
            {
                return 0;
            }

            var lastTransferIndex = NumberOfTransfers - 1;
            var returnTime = flexRead ? GetMinimumPipetteDispenseTime(lastTransferIndex) : GetMinimumPipetteDispenseTimeNonFlexMode(lastTransferIndex);

            //When the mixTime parameter from the transfer settings was added to each transfer, 
            //GetMinimumFlexReadTime(Legacy Code)::MinimumPipetteDispenseTime could've been break
            if (returnTime < _mTransferSettings[lastTransferIndex].GetTransferTiming())
            {
                returnTime = _mTransferSettings[lastTransferIndex].GetTransferTiming();
            }

            //calculates the time to take the tip to the waste location, 
            //eject the tips and go back align the filter wheel 
            //for the transfer inside the plate 
            if (IsTransferLabwareValid(lastTransferIndex))
            {
                // The int cast drops the fraction of the dispensing time before adding.
                returnTime += (int)Flex3TransferIntervalModel.GetAssayDispensingTime(_mTransferSettings[lastTransferIndex], PipetteHeadCount);
                returnTime += 1;
                returnTime += 20;//filter changing delay time
            }
            
            return returnTime + AddedBufferTime;
        }

        /// <summary>
        /// Returns a cached value. It is current only after a GetMinimumReadTime or
        /// CalculateMinimumReadTime run covered this index.
        /// </summary>
        public int GetMinimumDispenseTime(int transferIndex)
        {
            return _mTransferSettings[transferIndex].MinimumDispenseTime;
        }

        //Note:non-flex read, so no compound mix_count and mix_time taken into account
        private int GetMinimumPipetteDispenseTimeNonFlexMode(int transferIndex)
        {
            // Recursive non-flex timing. The result combines this transfer's dispense start time
            // at the first read-area column, the sum of the previous transfer's start times over
            // all read-area columns, the previous transfer's minimum (raised to its transfer
            // timing), and 1. Every level writes MinimumDispenseTime, so one call caches results
            // for transfers 0 up to the given index. Recursion depth equals the index.
            if (transferIndex < 0)
            {
                return 0;
            }

            var thisTransfer = _mTransferSettings[transferIndex];
            double pipetteDispenseTime;
            var firstTip = thisTransfer.GetTipForAssayColumn(_mReadAreaFirstColumnIndex);
            var firstCompoundColumn = thisTransfer.GetCompoundForAssayColumn(_mReadAreaFirstColumnIndex);
            // Uses the tip and compound assigned to the first read-area column only.
            pipetteDispenseTime = Flex3TransferIntervalModel.GetDispenseStartTime(thisTransfer, firstTip, firstCompoundColumn,
                                                   PipetteHeadCount, false);

            //base case
            if (transferIndex == 0) //should calculate the first pipettedispense time.
            {
                // Example: a start time of 10.6 becomes 11.6 and is stored and returned as 11.
                pipetteDispenseTime += 1; // Minimum
                _mTransferSettings[transferIndex].MinimumDispenseTime = (int)pipetteDispenseTime;
                return (int)pipetteDispenseTime;
            }
            
            var previousTransfer = _mTransferSettings[transferIndex - 1];
            var previousTransferDispensingTime = 0;
            // Skipped entirely when the previous transfer has no valid column, so it then adds 0.
            // Each column's start time is truncated to int before summing.
            if (IsTransferLabwareValid((transferIndex - 1)))
            {
                for (int i = _mReadAreaFirstColumnIndex; i <= _mReadAreaLastColumnIndex; i++)
                {
                    firstTip = previousTransfer.GetTipForAssayColumn(i);
                    firstCompoundColumn = previousTransfer.GetCompoundForAssayColumn(i);
                    var individualDispensestartTime = (int)Flex3TransferIntervalModel.GetDispenseStartTime(previousTransfer, firstTip,
                                                                            firstCompoundColumn,
                                                                            PipetteHeadCount, false);
                    previousTransferDispensingTime += individualDispensestartTime;
                }
            }
            pipetteDispenseTime += previousTransferDispensingTime;

            // Example: own start 12, previous columns 3 × 10 = 30, previous minimum 11 raised to
            // timing 17. The total is 12 + 30 + 17 + 1 = 60.
            var returnTime = GetMinimumPipetteDispenseTimeNonFlexMode(transferIndex - 1);

            //When the mixTime parameter from the transfer settings was added to each transfer, 
            //GetMinimumFlexReadTime(Legacy Code)::MinimumPipetteDispenseTime could've been break
            if (returnTime < _mTransferSettings[transferIndex - 1].GetTransferTiming())
            {
                returnTime = _mTransferSettings[transferIndex - 1].GetTransferTiming();
            }

            pipetteDispenseTime += returnTime;
            ++pipetteDispenseTime;//1 for A/D
            _mTransferSettings[transferIndex].MinimumDispenseTime = (int)pipetteDispenseTime;
            return (int)pipetteDispenseTime;
        }

        //this is for flex mode only
        private int GetMinimumPipetteDispenseTime(int transferIndex)
        {
            // Flex-mode timing. It uses the highest tip and compound columns in the read area
            // rather than the first column. Later transfers add the previous minimum (raised to
            // its timing), the previous transfer's dispense-and-unload time, this transfer's start
            // time (each only when that transfer has a valid column), and 1. Like the non-flex
            // path, it caches MinimumDispenseTime on every transfer it visits.
            if (transferIndex < 0)
            {
                return 0;
            }

            double pipetteDispenseTime;

            var thisTransfer = _mTransferSettings[transferIndex];
            var highestThisTip = thisTransfer.GetHighestTipColumn(_mReadAreaFirstColumnIndex, _mReadAreaLastColumnIndex);
            var highestThisCmpd = thisTransfer.GetHighestCompoundColumn(_mReadAreaFirstColumnIndex, _mReadAreaLastColumnIndex);
            //base case
            if (transferIndex == 0) //should calculate the first pipettedispense time.
            {
                pipetteDispenseTime = Flex3TransferIntervalModel.GetDispenseStartTime(thisTransfer, highestThisTip,
                                                                               highestThisCmpd,
                                                                               PipetteHeadCount, false);
                pipetteDispenseTime++; // Minimum
                thisTransfer.MinimumDispenseTime = (int)pipetteDispenseTime;
                return (int)pipetteDispenseTime;
            }
           
            // The recursion returns an int, so earlier fractions are already truncated.
            pipetteDispenseTime = GetMinimumPipetteDispenseTime(transferIndex - 1);

            //When the mixTime parameter from the transfer settings was added to each transfer, 
            //GetMinimumFlexReadTime(Legacy Code)::MinimumPipetteDispenseTime could've been break
            if (pipetteDispenseTime < _mTransferSettings[transferIndex - 1].GetTransferTiming())
            {
                pipetteDispenseTime = _mTransferSettings[transferIndex - 1].GetTransferTiming();
            }

            //Checking whether reusing the same tips from the previous transfer ...or not
            var usingSameTippings = UseSameTipsFromPreviousTransfer(transferIndex);

            // The same-tips flag is passed to both the unload time and the next start time. Tips
            // shared column for column with the previous transfer change both terms.
            if (IsTransferLabwareValid(transferIndex - 1))
            {
                var previousTransfer = _mTransferSettings[transferIndex - 1];
                var previousHighestTip = previousTransfer.GetHighestTipColumn(_mReadAreaFirstColumnIndex, _mReadAreaLastColumnIndex);
                // This term is truncated to int before adding. The start time below is added as a
                // double and only truncated by the final cast.
                pipetteDispenseTime += (int)Flex3TransferIntervalModel.GetDispensingAndUnloadTipsTime(previousTransfer, previousHighestTip,
                                                                                                PipetteHeadCount, usingSameTippings);
            }
            if (IsTransferLabwareValid(transferIndex))
            {
                pipetteDispenseTime += Flex3TransferIntervalModel.GetDispenseStartTime(thisTransfer, highestThisTip, highestThisCmpd,
                                                       PipetteHeadCount, usingSameTippings);
            }

            // Example: previous 40, unload 8, start 12.5 gives 61.5, stored and returned as 61.
            ++pipetteDispenseTime; //1 for A/D
            thisTransfer.MinimumDispenseTime = (int)pipetteDispenseTime;
            return (int)pipetteDispenseTime;
        }

        /// <summary>
        /// True only when every read-area column has the same tip number in this transfer and the
        /// previous one. Index 0 or below gives false; an empty read area gives true.
        /// </summary>
        private bool UseSameTipsFromPreviousTransfer(int transferIndex)
        {
            if (transferIndex <= 0)
            {
                return false;
            }

            for (int i = _mReadAreaFirstColumnIndex; i <= _mReadAreaLastColumnIndex; i++)
            {
                var currentTip = _mTransferSettings[transferIndex].GetTipForAssayColumn(i);
                var previousTip = _mTransferSettings[transferIndex-1].GetTipForAssayColumn(i);
                if (currentTip != previousTip)
                {
                    return false;
                }
            }

            return true; // means the tips were the same
        }

        /// <summary>
        /// True as soon as any read-area column has a valid tip and compound. A transfer whose
        /// columns are all (0,0) is false.
        /// </summary>
        public bool IsTransferLabwareValid(int transferIndex)
        {
            for (int i = _mReadAreaFirstColumnIndex; i <= _mReadAreaLastColumnIndex; i++)
            {
                if (VerifyTipAssignments(transferIndex, i))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Takes the rows, columns and well volume from the new plate, then widens the tip range to
        /// every plate column. SetTipsLayout regenerates assignments only if that range changes.
        /// </summary>
        public void UpdatePlateTypeBasedSettings(PlateDescriptor newPlate)
        {
            _mAssayPlateRows = newPlate.NumberOfRows;
            _mAssayPlateColumns = newPlate.NumberOfCols;

            MaxAssayPlateVolume = newPlate.Microplate.PlateSpecification.WellVolume;

            SetTipsLayout(0, newPlate.Microplate.PlateSpecification.NumberOfColumns - 1);
        }

        /// <summary>
        /// Only the column bounds are compared. A read area that differs only in rows does not
        /// regenerate assignments.
        /// </summary>
        public void UpdateReadAreaBasedSettings(ReadAreaSettings newArea)
        {
            if (_mReadAreaFirstColumnIndex != newArea.StartingWell.ColumnIndex || _mReadAreaLastColumnIndex != newArea.EndingWell.ColumnIndex)
            {
                _mReadAreaFirstColumnIndex = newArea.StartingWell.ColumnIndex;
                _mReadAreaLastColumnIndex = newArea.EndingWell.ColumnIndex;
                GenerateBestFitTipCompoundAssignments(true);
            }
        }

        /// <summary>
        /// Activator.CreateInstance needs a public constructor on the runtime type that accepts
        /// this instance. Otherwise it throws MissingMethodException.
        /// </summary>
        public object Clone()
        {
            return Activator.CreateInstance(GetType(), this);
        }

        /// <summary>
        /// Scalar fields, the read area and the tip range are copied before CopyTransferSettings.
        /// The compound plate becomes a new CompoundSource filled by CopyFrom.
        /// </summary>
        private void CopySettings(FluidicSettings originalObject)
        {
            _mCompoundSourceLibrary = originalObject._mCompoundSourceLibrary;
            MaxAssayPlateVolume = originalObject.MaxAssayPlateVolume;
            _mAssayPlateRows = originalObject._mAssayPlateRows;
            _mAssayPlateColumns = originalObject._mAssayPlateColumns;
            _mReadAreaFirstColumnIndex = originalObject._mReadAreaFirstColumnIndex;
            _mReadAreaLastColumnIndex = originalObject._mReadAreaLastColumnIndex;

            CompoundPlate = new CompoundSource();
            CompoundPlate.CopyFrom(originalObject.CompoundPlate);

            AvailableTipsFirstColumnIndex = originalObject.AvailableTipsFirstColumnIndex;
            AvailableTipsLastColumnIndex = originalObject.AvailableTipsLastColumnIndex;
            
            CopyTransferSettings(originalObject);
        }

        /// <summary>
        /// XORs the same fields Equals compares, over the configured transfers only. Equal objects
        /// therefore hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var result = CompoundPlate.GetHashCode() ^ NumberOfTransfers ^ InitialAssayVolume.GetHashCode() ^ LeaveTipsOn.GetHashCode();

            for (var i = 0; i < NumberOfTransfers; i++)
            {
                result ^= _mTransferSettings[i].GetHashCode();
            }

            return result;
        }

        /// <summary>
        /// Compares the compound plate, count, initial volume, LeaveTipsOn and then the configured
        /// transfers. Stored entries beyond NumberOfTransfers, the read area and the tip range are
        /// not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var testSubject = obj as FluidicSettings;
            if (testSubject == null)
            {
                return false;
            }

            if (!CompoundPlate.Equals(testSubject.CompoundPlate) ||
                NumberOfTransfers != testSubject.NumberOfTransfers ||
                InitialAssayVolume != testSubject.InitialAssayVolume ||
                LeaveTipsOn != testSubject.LeaveTipsOn)
            {
                return false;
            }

            if (!TransferSettingsAreEqual(testSubject))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called only after the counts were found equal, so both collections are indexed within
        /// the same configured range.
        /// </summary>
        private bool TransferSettingsAreEqual(FluidicSettings testSubject)
        {
            for (var i = 0; i < NumberOfTransfers; i++)
            {
                if (!_mTransferSettings[i].Equals(testSubject._mTransferSettings[i]))
                {
                    return false;
                }
            }
            return true;
        }

        private void InitializeTransferSettings()
        {
            NumberOfTransfers = 0;
            InitialAssayVolume = 0.0;
            LeaveTipsOn = false;
            // Clones each template so edits on this instance never reach the shared static
            // defaults.
            _mTransferSettings = new Collection<CompoundTransferSettings>(DefaultCompoundTransferSettings.Select(obj => obj.Clone()).ToList());
        }

        private void CopyTransferSettings(FluidicSettings originalObject)
        {
            NumberOfTransfers = originalObject.NumberOfTransfers;
            InitialAssayVolume = originalObject.InitialAssayVolume;
            LeaveTipsOn = originalObject.LeaveTipsOn;
            // Each transfer is cloned, including unconfigured trailing entries, so the copy keeps
            // the same stored count as the original.
            _mTransferSettings = new Collection<CompoundTransferSettings>(originalObject._mTransferSettings.Select(obj => obj.Clone()).ToArray());
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "This method has a deep structure.Refactoring will be costly and not worth the effort.")]
        private IParameterBase GetFluidicSettingsParameters()
        {
            // With no transfers the suite is returned empty, under the display name "No Fluidic".
            var parameterSuite = new ParameterSuite("FluidicSettings")
            {
                DisplayName = (NumberOfTransfers > 0) ? "Fluidic Settings" : "No Fluidic"
            };

            if (NumberOfTransfers <= 0)
            {
                return parameterSuite;
            }

            var compoundValueParam = new ValueParameter(null, Resources.CompoundSource_LegendLabel, Resources.CompoundSource_LegendLabel, CompoundPlate.CompoundSourceName, String.Empty)
            {
                IsVisible = false
            };
            // Shows tip columns 1-based. An index range of 0..7 is shown as "1 to 8 Columns".
            var tipLayoutParam = new ValueParameter(null, Resources.PipetteTipsLayoutSettingsHeader, Resources.PipetteTipsLayoutSettingsHeader, String.Format("{0} to {1} Columns", AvailableTipsFirstColumnIndex + 1, AvailableTipsLastColumnIndex + 1), String.Empty)
            {
                IsVisible = false
            };

            parameterSuite.AddParameter(compoundValueParam);
            parameterSuite.AddParameter(tipLayoutParam);

            for (var i = 0; i < NumberOfTransfers; i++)
            {
                // Each configured transfer appends its own parameters into the same suite, in
                // transfer order.
                _mTransferSettings[i].GetSettingsSummary(parameterSuite);
            }
            return parameterSuite;
        }

        /// <summary>
        /// Builds only a CompoundTransfers element holding the configured transfers. The plate,
        /// tips and volumes are not included.
        /// </summary>
        public XElement XElement
        {
            get
            {
                var fluidicSettingsXml = new XElement("FluidicSettings");
                var transfersXml = new XElement("CompoundTransfers");

                for (var i = 0; i < NumberOfTransfers; i++)
                {
                    transfersXml.Add(_mTransferSettings[i].XElement);
                }
                fluidicSettingsXml.Add(transfersXml);

                return fluidicSettingsXml;
            }
        }

        public string CompoundPlateGroupName
        {
            get { return "FlexstationIII"; }
        }

        public string GetTabDelimitedSettingsHeaderForTextExport()
        {
            // The count followed by a tab, then each configured transfer's header text appended in
            // order.
            String settings = String.Format("{0}\t", NumberOfTransfers);
            for (int i = 0; i < NumberOfTransfers; i++)
            {
                settings += _mTransferSettings[i].GetTabDelimitedSettingsHeaderForTextExport();
            }
            return settings;
        }

        /// <summary>
        /// Reads settings from a 5X source. The read-area fields and _mAssayPlateColumns must
        /// already be set, because the tip scan and the per-column assignment copy use them.
        /// </summary>
        public void ConvertFrom5XReaderSettings(IReader5XFluidicSettings fluidicSettings5X)
        {
            string compoundSourceName = ReaderSettings5XCompoundSourceConverter.GetCompoundSourceName(fluidicSettings5X.GetFLEXCompoundSrcId());
            ICompoundSource compoundSource = CompoundSourceLibrary.GetCompoundSource(compoundSourceName, "FlexstationIII");
            if (compoundSource == null)
            {
                // The compound plate is checked first, so a missing plate aborts before any other
                // field changes.
                throw new Exception("Compound plate in 5x file not found in library.");
            }
            CompoundPlate = compoundSource;

            InitialAssayVolume = fluidicSettings5X.GetBaseAssayVol();
            NumberOfTransfers = fluidicSettings5X.GetEventsUsed();

            // Starts with an inverted range and narrows it to the lowest and highest columns for
            // which IsThereATip reports true. Tips at 1-based columns 3 to 10 give indices 2..9.
            // If none are found, the range stays first = columns-1, last = 0.
            AvailableTipsFirstColumnIndex = _mAssayPlateColumns - 1;
            AvailableTipsLastColumnIndex = 0;
            for (short i = 0; i < _mAssayPlateColumns; i++)
            {
                if (fluidicSettings5X.IsThereATip((short)(i + 1), (short)1))
                {
                    if (AvailableTipsFirstColumnIndex > i)
                    {
                        AvailableTipsFirstColumnIndex = i;
                    }

                    if (AvailableTipsLastColumnIndex < i)
                    {
                        AvailableTipsLastColumnIndex = i;
                    }
                }
            }
            LeaveTipsOn = fluidicSettings5X.GetLeaveTipsOn();
            // Replaces the collection with exactly NumberOfTransfers new entries. The defaults are
            // not used here.
            _mTransferSettings = new Collection<CompoundTransferSettings>();
            for (short i = 0; i < NumberOfTransfers; i++)
            {
                _mTransferSettings.Add(new CompoundTransferSettings(i));
                _mTransferSettings[i].TransferVolume = fluidicSettings5X.GetAspirateVol(i);
                _mTransferSettings[i].TransferRate = fluidicSettings5X.GetTransferRate(i);
                _mTransferSettings[i].TransferTime = fluidicSettings5X.GetTransferTiming(i);
                _mTransferSettings[i].PipetteHeight = fluidicSettings5X.GetPipetteHeight(i);
                _mTransferSettings[i].TriturateCompound = fluidicSettings5X.GetUseCompTriturate(i);
                _mTransferSettings[i].TriturateCompoundVolume = fluidicSettings5X.GetCompTriturateVol(i);
                _mTransferSettings[i].TriturateCompoundCycles = fluidicSettings5X.GetCompTriturateCycle(i);
                _mTransferSettings[i].TriturateAssay = fluidicSettings5X.GetUseAssayTriturate(i);
                _mTransferSettings[i].TriturateAssayVolume = fluidicSettings5X.GetAssayTriturateVol(i);
                _mTransferSettings[i].TriturateAssayCycles = fluidicSettings5X.GetAssayTriturateCycle(i);
                _mTransferSettings[i].TriturateAssayHeight = fluidicSettings5X.GetAssayTriturateHeight(i);
                for (int j = _mReadAreaFirstColumnIndex; j <= _mReadAreaLastColumnIndex; j++)
                {
                    // The 5X calls take a 1-based column and a 1-based transfer number. Only
                    // read-area columns are filled.
                    _mTransferSettings[i].TipCompoundAssignments[j].TipColumn = fluidicSettings5X.GetTipColSource((short)(j + 1), (short)(i + 1));
                    _mTransferSettings[i].TipCompoundAssignments[j].CompoundColumn = fluidicSettings5X.GetCompoundColSource((short)(j + 1), (short)(i + 1));
                }
            }
        }

        /// <summary>
        /// Deserialize reads these items back by position, not by name. Adding, removing or
        /// reordering a write needs the same change there. AssayPlateRows comes last, after the
        /// variable number of transfers.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);

            SerializableObjectUtilities.WriteItem(sectionWriter, CompoundPlate, "CompoundPlate");
            SerializableObjectUtilities.WriteItem(sectionWriter, MaxAssayPlateVolume, "AssayPlateVolume");
            SerializableObjectUtilities.WriteItem(sectionWriter, _mAssayPlateColumns, "AssayPlateColumns");            
            SerializableObjectUtilities.WriteItem(sectionWriter, _mReadAreaFirstColumnIndex, "ReadAreaFirstColumnIndex");
            SerializableObjectUtilities.WriteItem(sectionWriter, _mReadAreaLastColumnIndex, "ReadAreaLastColumnIndex");
            SerializableObjectUtilities.WriteItem(sectionWriter, AvailableTipsFirstColumnIndex, "FirstTipsColumn");
            SerializableObjectUtilities.WriteItem(sectionWriter, AvailableTipsLastColumnIndex, "LastTipsColumn");
            SerializableObjectUtilities.WriteItem(sectionWriter, NumberOfTransfers, "NumberOfTransfers");
            SerializableObjectUtilities.WriteItem(sectionWriter, InitialAssayVolume, "InitialAssayVolume");
            SerializableObjectUtilities.WriteItem(sectionWriter, LeaveTipsOn, "LeaveTipsOn");
            
            for (var i = 0; i < NumberOfTransfers; i++)
            {
                // Only configured transfers are written, named TransferSetting1, TransferSetting2
                // and so on.
                SerializableObjectUtilities.WriteItem(sectionWriter, _mTransferSettings[i], String.Format("TransferSetting{0}", i+1));
            }
            SerializableObjectUtilities.WriteItem(sectionWriter, _mAssayPlateRows, "AssayPlateRows");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // When the base class consumed its items, reading continues with GetNext; otherwise it
            // starts at GetFirst.
            var sectionElement = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            //make sure we are deserializing the right section
            if (!sectionElement.Name.Equals("CompoundPlate"))
            {
                // Returns before changing any field when the first item is not the compound plate.
                return false;
            }
            CompoundPlate = SerializableObjectUtilities.ReadItem<CompoundSource>(sectionElement);
            // Each GetNext must match the write order in Serialize. A shifted item would be read
            // into the wrong field.
            MaxAssayPlateVolume = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            _mAssayPlateColumns = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            _mReadAreaFirstColumnIndex = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            _mReadAreaLastColumnIndex = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            AvailableTipsFirstColumnIndex = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            AvailableTipsLastColumnIndex = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            NumberOfTransfers = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            InitialAssayVolume = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            LeaveTipsOn = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());

            // The collection is rebuilt with exactly NumberOfTransfers entries, so no default
            // entries remain after loading.
            _mTransferSettings = new Collection<CompoundTransferSettings>();
            for (var i = 0; i < NumberOfTransfers; i++)
            {
                var transfer = SerializableObjectUtilities.ReadItem<CompoundTransferSettings>(sectionReader.GetNext());
                _mTransferSettings.Add(transfer);
            }

            _mAssayPlateRows = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            return true;
        }

        /// <summary>
        /// Checks only the passed settings; this instance's state is not used. Non-FluidicSettings
        /// input gives false.
        /// </summary>
        public bool IsCompatibleWith(object inSettings)
        {
            FluidicSettings testSettings = inSettings as FluidicSettings;

            if (testSettings == null)
            {
                return false;
            }
            //First we make sure each of the transfers have valid MinimumTipColumns and MinimumCompoundColumns.
            for (int i=0; i<testSettings.NumberOfTransfers; i++)//the count is the same since the read area doesn't matter.
            {
                // Each configured transfer is validated against the candidate's own head count, 8
                // or 16.
                if (!testSettings._mTransferSettings[i].IsTransferSettingsValid(testSettings.PipetteHeadCount))
                {
                    return false;
                }
            }

            if (!testSettings.IsTransferTipsAndCompoundsAssignmentValid())//Then we check whether vald compounds are assigned in all the valid reads, for all valid transfers... 
            {
                return false;
            }

            return true; 
        }

        //The criteria for this method is that there be one valid transfer associated with each read(ie. that there is one sucessful transfer per read).
        public bool IsTransferTipsAndCompoundsAssignmentValid()
        {
            // Every read-area column needs at least one configured transfer with a valid
            // assignment. With no transfers and a non-empty read area this returns false.
            for (int i = _mReadAreaFirstColumnIndex; i <= _mReadAreaLastColumnIndex; i++)
            {
                bool found = false;
                for (int j = 0; j < NumberOfTransfers; j++)
                {
                    if (VerifyTipAssignments(j, i))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Input of another type is ignored without error, and the current settings stay as they
        /// are.
        /// </summary>
        public void CopyFrom(object inSettings)
        {
            FluidicSettings flexSettings = inSettings as FluidicSettings;

            if(flexSettings == null)
            {
                return;
            }
            CopySettings(flexSettings);
        }
        
        //This returns true as long as the assignments are in a valid range. (i.e. the plate and the tips are such.)
        public bool VerifyTipAssignments(int trxIndex, int colIndex)
        {
            // Accepts a 1-based tip from AvailableTipsFirstColumnIndex+1 to
            // AvailableTipsLastColumnIndex+1 and a compound from 1 to the plate's column count.
            // Example: tips 0..7 and 12 compound columns accept (3, 5) but reject (0, 0) and (9,
            // 5). colIndex is the 0-based assay column.
            var platecompoundcolumns = CompoundPlate.NumberOfColumns;
            var currentTransfer = _mTransferSettings[trxIndex];
            if (currentTransfer.GetTipForAssayColumn(colIndex) < (AvailableTipsFirstColumnIndex + 1) ||
                currentTransfer.GetTipForAssayColumn(colIndex) > (AvailableTipsLastColumnIndex + 1) ||
                currentTransfer.GetCompoundForAssayColumn(colIndex) <= 0 ||
                currentTransfer.GetCompoundForAssayColumn(colIndex) > platecompoundcolumns)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The compound-source check runs before the count changes, so it sees the old count. Kept
        /// transfers are the same objects, but the final GenerateBestFitTipCompoundAssignments call
        /// reinitialises the tip and compound assignments of all configured transfers.
        /// </summary>
        public void SetNumberOfTransfers(int numberOfTransfers)
        {
            if (CompoundSourceRequriesResetWhenSettingsNumberOfTransfers(NumberOfTransfers, numberOfTransfers))
            {
                ResetCompoundSource();
            }

            NumberOfTransfers = numberOfTransfers;
            //we need to attempt to preserve  the previously stored transfer settings and the assignemtns when ++'ing the numebr of transfers without doing into account the maximum.
            var transfers = TransferSettings.ToArray();
            // Lowering the count drops trailing transfers. Raising it fills new indices from the
            // default at the same index; three defaults exist, for indices 0 to 2.
            _mTransferSettings = new Collection<CompoundTransferSettings>();
            for (var i = 0; i < numberOfTransfers; ++i)
            {
                if (i < transfers.Length)
                {
                    _mTransferSettings.Add(transfers.ElementAt(i));
                }
                else
                {
                    //add default
                    _mTransferSettings.Add(DefaultCompoundTransferSettings.ElementAt(i).Clone());
                }
            }
            GenerateBestFitTipCompoundAssignments(true);
        }


        private void ResetCompoundSource()
        {
            // Picks the first library source whose rows and columns match the assay plate. It then
            // loads the first source name of that source's type within the FlexstationIII group.
            // If nothing matches, CompoundPlate is left unchanged.
            var compoundPlate = CompoundSourceLibrary.CompoundSources.FirstOrDefault(plate => plate.NumberOfRows == _mAssayPlateRows && plate.NumberOfColumns == _mAssayPlateColumns);

            if (compoundPlate != null)
            {
                var defaultCompoundPlateName = CompoundSourceLibrary.GetSourceNames(compoundPlate.CompoundSourceType, CompoundPlateGroupName).FirstOrDefault();
                CompoundPlate = CompoundSourceLibrary.GetCompoundSource(defaultCompoundPlateName, CompoundPlateGroupName);
            }
        }


        /// <summary>
        /// A reset happens only on the change from 0 transfers to one or more, and only when there
        /// is no plate or Flex3Settings reports the plate as not matching the assay rows.
        /// </summary>
        private bool CompoundSourceRequriesResetWhenSettingsNumberOfTransfers(int currentNumberOfTransfers, int newNumberOfTransfers)
        {
            return  currentNumberOfTransfers == 0 
                && newNumberOfTransfers > 0
                && (CompoundPlate == null || !Flex3Settings.IsCompoundPlateCompatibleWithAssayPlate(CompoundPlate, _mAssayPlateRows));
        }

        /// <summary>
        /// Regenerates assignments only when either bound changes. Setting the same range again
        /// keeps manual assignments.
        /// </summary>
        public void SetTipsLayout(int availableTipsFirstColumnIndex, int availableTipsLastColumnIndex)
        {
            if (AvailableTipsFirstColumnIndex != availableTipsFirstColumnIndex || AvailableTipsLastColumnIndex != availableTipsLastColumnIndex)
            {
                AvailableTipsFirstColumnIndex = availableTipsFirstColumnIndex;
                AvailableTipsLastColumnIndex = availableTipsLastColumnIndex;
                GenerateBestFitTipCompoundAssignments(true);
            }
        }

        /// <summary>
        /// The tab header texts below are fixed literals, except TriturateTabHeaderText, which
        /// comes from the resources.
        /// </summary>
        public string CompoundSourceTabHeaderText()
        {
            return "Compound Source";
        }

        public string PipetteTipsLayoutTabHeaderText()
        {
            return "Pipette Tips Layout"; 
        }

        public string CompoundAndTipsColumnsTabHeaderText()
        {
            return "Compound & Tips Columns";
        }

        public string TriturateTabHeaderText()
        {
            return Resources.TriturateSettings_HeaderText;
        }
    }
}
