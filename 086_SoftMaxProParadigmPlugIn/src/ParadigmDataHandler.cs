/*
 * Turns the method controller's per-cycle well data for one requested plate region into
 * ReadAcquiredData batches and raises each one through IDataReady.DataReadyEvent. Process picks a
 * handler by read type: spectrum, endpoint and kinetic are handled here, and any other type goes
 * to a handler built by ProcessDataFactory. Endpoint and kinetic reads for AlphaLISA, or for
 * luminescence without the Background flag, are sent on to the Absfp variants, which also handle
 * BRET pairs and path-check passes. Every handler walks the 1-based inclusive row and column range
 * from the event args, skips Unused wells, and fills a jagged array sized to the whole plate. It
 * raises one event for each result index, pass or cycle that had at least one used well.
 * mTemperature is shared state that the handlers overwrite before each event.
 */
using System;
using System.Collections.ObjectModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.DataHandlers;
using SoftMaxPro.ParadigmPlugIn.Properties;
using GALRARIX.ExceptionLogging;
using GALRARIX.CommonComponents.PlateUtility;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Data;
using Apex.Device.Methods;
using SoftMaxPro.ReaderInterface.ReadDataTypes;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Logger;

namespace SoftMaxPro.ParadigmPlugIn
{
    /// <summary>
    /// Holds the run's event args, settings, controller and callback for one batch of data; call
    /// Process once to push that batch to the data-ready sink.
    /// </summary>
    public class ParadigmDataHandler
    {
        protected readonly RunMethodEventArgs mArgs;
        protected readonly IMultimodeSettings mCurrentReaderSettings;
        protected readonly IMethodController mMethodController;
        protected readonly IDataReady mDataReady;
        /// <summary>
        /// Base result index for the Absfp endpoint path, which reports mCurrentWavelength + pass
        /// for each pass.
        /// </summary>
        readonly int mCurrentWavelength;
        /// <summary>
        /// Not readonly because the handlers replace the value from cycle data before raising
        /// events.
        /// </summary>
        protected float mTemperature;
        protected IPlateInfo mPlateInfo;

        public ParadigmDataHandler(RunMethodEventArgs args, IMultimodeSettings readerSettings, IMethodController methodController, IDataReady dataReady, int currentWavelength, Single temperature, IPlateInfo plateInfo)
        {
            mArgs = args;
            mCurrentReaderSettings = readerSettings;
            mMethodController = methodController;
            mDataReady = dataReady;
            mCurrentWavelength = currentWavelength;
            mTemperature = temperature;
            mPlateInfo = plateInfo;
        }

        public virtual void Process() 
        {
            // Start row and column are 1-based, so zero means no region to report; returning here
            // also keeps the -1 offsets below from indexing at -1.
            if (mArgs.StartColumn == 0 || mArgs.StartRow == 0) return;
            SmpLogger.Trace(TraceEventId.ParadigmPlugIn, "[PardigmPlugIn.Process.]", "entering Process...");
            try
            {
                switch (mCurrentReaderSettings.ReadType)
                {
                    case ReadType.Spectrum:
                        HandleSpectrumData(mArgs);
                        break;
                    case ReadType.Endpoint:
                        HandleEndpointData(mArgs);
                        break;
                    case ReadType.Kinetic:
                        HandleKineticData(mArgs);
                        break;
                    default:
                        // Passes the same state to a generated handler; a null result is thrown as
                        // an exception and ends up in the catch below.
                        var dh = ProcessDataFactory.Generate(mArgs, mCurrentReaderSettings, mMethodController, mDataReady, mCurrentWavelength, mTemperature, mPlateInfo);
                        if (dh == null)
                            throw new ArgumentNullException();
                        dh.ProcessData();
                        break;
                }
            }
            catch (Exception exception)
            {
                // Every exception is logged and swallowed, so the caller sees no failure, and
                // events raised before the error are not undone.
                ExceptionLogger.LogException(exception);
            }
        }

        
        /// <summary>
        /// Walks result index × cycle × column × row and raises one event per result and cycle that
        /// has data; Absfp-style methods are diverted first.
        /// </summary>
        private void HandleKineticData(RunMethodEventArgs args)
        {
            // && binds tighter than ||, so this reads as (Luminescence without the Background
            // flag) or AlphaLISA.
            if (mCurrentReaderSettings.SelectedMethod == MeasureTech.Luminescence &&
                    !((mMethodController.Method as IDetectMethod).MeasType.HasFlag(MeasureTypes.Background)) ||
                mCurrentReaderSettings.SelectedMethod == MeasureTech.ALPHALISA)
            {
                HandleKineticAbsfpData(mArgs);
                return;
            }

            Collection<RowColumnBase> usedWells = new Collection<RowColumnBase>();

            // Created once for all result indexes and cycles, so each event carries every cell
            // filled so far, and later cycles overwrite the cells they touch; usedWells likewise
            // keeps growing.
            ReadData[][][] readData = new ReadData[1][][];//numResult -Abs/Fp
            for (var numResult = 0; numResult < mMethodController.Data.ValuesPerWellX; numResult++)
            {
                // Cycles are 1-based and inclusive: StartCycle 1 and EndCycle 3 visit array
                // indexes 0, 1 and 2.
                for (int cycle = args.StartCycle - 1; cycle < args.EndCycle; cycle++)
                {
                    // Cycle time is rounded to three decimals, e.g. 12.34567 becomes 12.346.
                    var time = Math.Round(mMethodController.Data.CycleDataArray[cycle].CycleTime, 3);
                    bool isCycleDataAvailable = false;
                    for (int column = args.StartColumn - 1; column < args.EndColumn; column++)
                    {
                        for (int row = args.StartRow - 1; row < args.EndRow; row++)
                        {
                            // if data not available for this well continue with the next one
                            if (mMethodController.Data.CycleDataArray[cycle].WellArray[row, column].getStatus(0, numResult) == WellStatus.Unused)
                                continue;
                            isCycleDataAvailable = true;
                            // Rows are allocated only on the first used well, sized to the full
                            // plate so absolute row and column indexes can be used directly.
                            if (readData[0] == null) //1 type of data - Abs/Flash
                                readData[0] = new ReadData[mMethodController.Data.CycleDataArray[cycle].Rows][];
                            if (readData[0][row] == null)
                                readData[0][row] = new ReadData[mMethodController.Data.CycleDataArray[cycle].Columns];

                            var dataItem = new ReadData();
                            ParadigmDataHandlerHelper.FillReadDataWithProperValue(dataItem, mMethodController.Data.CycleDataArray[cycle].WellArray[row, column].get(0, numResult));
                            dataItem.Time = time;
                            readData[0][row][column] = dataItem;
                            var tempCell = new RowColumn(row, column);
                            // Linear scan of the collection for every used well, in each cycle.
                            if (!usedWells.Contains(tempCell))
                                usedWells.Add(tempCell);
                        }
                    }
                    // A cycle in which every well of the region is Unused raises no event.
                    if (!isCycleDataAvailable)
                        continue;

                    // Passes EventNr - 1, unlike the other handlers; with EventNr 3 and EventCount
                    // 4, GetItemOfReading gets 2 and 3 and formats "3 of 3".
                    var readItemInfo = GetItemOfReading(Resources.Reading, args.EventNr - 1, mMethodController.EventCount - 1);
                    // A single-cycle request is labelled by cycle instead, e.g. StartCycle 2 of 10
                    // cycles gives number 2, shown as "3 of 10".
                    if (args.StartCycle == args.EndCycle)
                        readItemInfo = GetItemOfReading(Resources.Cycle, args.StartCycle, (int)(mMethodController.Method as IDetectMethod).Kinetic.NrCycles.Value);
                    if (mMethodController.Method.ProcessMode != ProcModes.Discrete) //for discrete the temperature is a setting. There is no setting for other modes.
                        mTemperature = (float)mMethodController.Data.CycleDataArray[cycle].Temperature;
                    var acquiredData = new ReadAcquiredData(readData, cycle, time, mTemperature, ChecksumResult.NotAvailable, mCurrentReaderSettings.SettingsType, usedWells, numResult, readItemInfo);
                    var dr = new DataReadyEventArgs(acquiredData);
                    mDataReady.DataReadyEvent(dr);
                }
            }
        }

        /// <summary>
        /// Reports endpoint data from cycle 0 only, one event per value index that has any used
        /// well.
        /// </summary>
        private void HandleEndpointData(RunMethodEventArgs args)
        {
            // AlphaLISA and luminescence without background both go to the Absfp path.
            if (mCurrentReaderSettings.SelectedMethod == MeasureTech.ALPHALISA)
            {
                HandleEndpointAbsfpData(mArgs);
                return;
            }
            if (mCurrentReaderSettings.SelectedMethod == MeasureTech.Luminescence && !((mMethodController.Method as IDetectMethod).MeasType.HasFlag(MeasureTypes.Background)))
            {
                HandleEndpointAbsfpData(mArgs);
                return;
            }

            for (var i = 0; i < mMethodController.Data.ValuesPerWellX; i++)
            {
                // Unlike the kinetic handler, the array and used-well list are rebuilt for each
                // value index, so each event holds only that index's wells.
                Collection<RowColumnBase> usedWells = new Collection<RowColumnBase>();
                ReadData[][][] readData = new ReadData[1][][];
                bool isEndpointDataAvailable = false;
                for (int column = args.StartColumn - 1; column < args.EndColumn; column++)
                {
                    for (int row = args.StartRow - 1; row < args.EndRow; row++)
                    {
                        // if data not available for this well continue with the next one
                        if (mMethodController.Data.CycleDataArray[0].WellArray[row, column].getStatus(0, i) == WellStatus.Unused)
                            continue;
                        isEndpointDataAvailable = true;
                        if (readData[0] == null)
                            readData[0] = new ReadData[mMethodController.Data.CycleDataArray[0].Rows][];
                        if (readData[0][row] == null)
                            readData[0][row] = new ReadData[mMethodController.Data.CycleDataArray[0].Columns];

                        var dataItem = new ReadData();
                        ParadigmDataHandlerHelper.FillReadDataWithProperValue(dataItem, mMethodController.Data.CycleDataArray[0].WellArray[row, column].get(0, i));
                        // Endpoint reads have no time axis, so time is fixed at 0.
                        dataItem.Time = 0;
                        readData[0][row][column] = dataItem;
                        var tempCell = new RowColumn(row, column);
                        if (!usedWells.Contains(tempCell))
                            usedWells.Add(tempCell);
                    }
                }
                if (!isEndpointDataAvailable)
                    continue;

                var readItemInfo = GetItemOfReading(Resources.Reading, args.EventNr, mMethodController.EventCount - 1);
                // Temperature always comes from cycle 0 data here, whatever the process mode.
                mTemperature = (float)(mMethodController.Data.CycleDataArray[0].Temperature);
                var acquiredData = new ReadAcquiredData(readData, 0, 0, mTemperature, ChecksumResult.NotAvailable, mCurrentReaderSettings.SettingsType, usedWells, i, readItemInfo);
                var dr = new DataReadyEventArgs(acquiredData);
                mDataReady.DataReadyEvent(dr);
            }
        }

        /// <summary>
        /// Kinetic handler for the Absfp methods: reads only value index 0, plus index 1 for BRET,
        /// and reports result index 0.
        /// </summary>
        private void HandleKineticAbsfpData(RunMethodEventArgs args)
        {
            // For BRET the value at index 0 goes into the B fields and the value at index 1, if
            // used, into the main fields of the same ReadData.
            var isBRETMethod = (mCurrentReaderSettings.ReadMode == ReadMode.BRET);
            Collection<RowColumnBase> usedWells = new Collection<RowColumnBase>();
            // Shared by all cycles, so cells from earlier cycles stay in later events unless
            // overwritten.
            ReadData[][][] readData = new ReadData[1][][];
            for (int cycle = args.StartCycle - 1; cycle < args.EndCycle; cycle++)
            {
                var time = Math.Round(mMethodController.Data.CycleDataArray[cycle].CycleTime, 3);
                bool isCycleDataAvailable = false;
                for (int column = args.StartColumn - 1; column < args.EndColumn; column++)
                {
                    for (int row = args.StartRow - 1; row < args.EndRow; row++)
                    {
                        // if data not available for this well continue with the next one
                        if (mMethodController.Data.CycleDataArray[cycle].WellArray[row, column].getStatus(0, 0) == WellStatus.Unused)
                            continue;
                        isCycleDataAvailable = true;
                        if (readData[0] == null) //1 type of data - Abs
                            readData[0] = new ReadData[mMethodController.Data.CycleDataArray[cycle].Rows][];
                        if (readData[0][row] == null)
                            readData[0][row] = new ReadData[mMethodController.Data.CycleDataArray[cycle].Columns];

                        var dataItem = new ReadData() { Time = time };
                        if (isBRETMethod)
                        {
                            ParadigmDataHandlerHelper.FillReadDataBWithProperValue(dataItem, mMethodController.Data.CycleDataArray[cycle].WellArray[row, column].get(0, 0));
                            if (mMethodController.Data.CycleDataArray[cycle].WellArray[row, column].getStatus(0, 1) != WellStatus.Unused)//2-at BRET - Fp; but the last point for alphalisa is Fp data
                                ParadigmDataHandlerHelper.FillReadDataWithProperValue(dataItem, mMethodController.Data.CycleDataArray[cycle].WellArray[row, column].get(0, 1));
                            // The B time is fixed at 0 while Time carries the rounded cycle time.
                            dataItem.TimeB = 0;
                        }
                        else
                        {
                            ParadigmDataHandlerHelper.FillReadDataWithProperValue(dataItem, mMethodController.Data.CycleDataArray[cycle].WellArray[row, column].get(0, 0));
                        }
                        readData[0][row][column] = dataItem;

                        var tempCell = new RowColumn(row, column);
                        if (!usedWells.Contains(tempCell))
                        { usedWells.Add(tempCell); }
                    }
                } 
                if (!isCycleDataAvailable)
                    continue;

                // Uses EventNr unchanged, unlike HandleKineticData.
                var readItemInfo = GetItemOfReading(Resources.Reading, args.EventNr, mMethodController.EventCount - 1);
                if (args.StartCycle == args.EndCycle)
                    readItemInfo = GetItemOfReading(Resources.Cycle, args.StartCycle, (int)(mMethodController.Method as IDetectMethod).Kinetic.NrCycles.Value);
                if (mMethodController.Method.ProcessMode != ProcModes.Discrete) //for discrete the temperature is a setting. There is no setting for other modes.
                    mTemperature = (float)mMethodController.Data.CycleDataArray[cycle].Temperature;
                var acquiredData = new ReadAcquiredData(readData, cycle, time, mTemperature, ChecksumResult.NotAvailable, mCurrentReaderSettings.SettingsType, usedWells, 0, readItemInfo);
                var dr = new DataReadyEventArgs(acquiredData);
                mDataReady.DataReadyEvent(dr);
            }
        }

        /// <summary>
        /// Appends " of " text to the label and shows number + 1 unless number equals count: (2, 5)
        /// gives "3 of 5", (5, 5) gives "5 of 5". The label is part of the format string, so any
        /// braces in it would be read as placeholders.
        /// </summary>
        private string GetItemOfReading(string text, int number, int count)
        {
            return string.Format(text + "{0} of {1}", number == count ? number : number + 1, count);
        }

        /// <summary>
        /// True only when the method implements IPathCheck, reports SupportPathCheck, and its
        /// PathCheck value casts to true; otherwise false.
        /// </summary>
        private bool IsPathCheckenabled
        {
            get
            {
                if (mMethodController.Method is IPathCheck)
                {
                    if ((mMethodController.Method as IPathCheck).SupportPathCheck)
                        return (Boolean)(mMethodController.Method as IPathCheck).PathCheck;
                }
                return false;
            }
        }

        /// <summary>
        /// Endpoint handler for the Absfp methods; with path check it makes three passes over cycle
        /// 0 and raises up to three events.
        /// </summary>
        private void HandleEndpointAbsfpData(RunMethodEventArgs args)
        {
            var isBRETMethod = (mCurrentReaderSettings.ReadMode == ReadMode.BRET);
            var isPathCheck = IsPathCheckenabled;
            // Path check reads three value slots; without it a single pass reads slot 0.
            var iterationCount = isPathCheck ? 3 : 1;
            Collection<RowColumnBase> usedWells = new Collection<RowColumnBase>();
            // Created once for all passes, so a later pass overwrites the cells of earlier ones
            // and the used-well list spans all passes.
            ReadData[][][] readData = new ReadData[1][][];

            for (int index = 0; index < iterationCount; index++)
            {
                var valueIndex = 0;
                if (isPathCheck)
                {
                    // Maps pass to value slot: 0 → 2, 1 → 3, 2 → 4.
                    valueIndex = index == 0 ? 2 : 3;
                    valueIndex = index == 2 ? 4 : valueIndex;
                }
                bool isEndpointDataAvailable = false;
                for (int column = args.StartColumn - 1; column < args.EndColumn; column++)
                {
                    for (int row = args.StartRow - 1; row < args.EndRow; row++)
                    {
                        // if data not available for this well continue with the next one
                        if (mMethodController.Data.CycleDataArray[0].WellArray[row, column].getStatus(0, valueIndex) == WellStatus.Unused)
                            continue;
                        isEndpointDataAvailable = true;
                        if (readData[0] == null) //1 type of data - Abs
                            readData[0] = new ReadData[mMethodController.Data.CycleDataArray[0].Rows][];
                        if (readData[0][row] == null)
                            readData[0][row] = new ReadData[mMethodController.Data.CycleDataArray[0].Columns];

                        var dataItem = new ReadData() { Time = 0 };
                        if (isBRETMethod)
                        {
                            ParadigmDataHandlerHelper.FillReadDataBWithProperValue(dataItem, mMethodController.Data.CycleDataArray[0].WellArray[row, column].get(0, valueIndex));
                            // The BRET second value is always taken from slot 1, whichever slot
                            // the pass reads for the first value.
                            if (mMethodController.Data.CycleDataArray[0].WellArray[row, column].getStatus(0, 1) != WellStatus.Unused)//2-at BRET - Fp; but the last point for alphalisa is Fp data
                                ParadigmDataHandlerHelper.FillReadDataWithProperValue(dataItem, mMethodController.Data.CycleDataArray[0].WellArray[row, column].get(0, 1));
                            dataItem.TimeB = 0;
                        }
                        else
                        {
                            ParadigmDataHandlerHelper.FillReadDataWithProperValue(dataItem, mMethodController.Data.CycleDataArray[0].WellArray[row, column].get(0, valueIndex));
                        }
                        readData[0][row][column] = dataItem;

                        var tempCell = new RowColumn(row, column);
                        if (!usedWells.Contains(tempCell))
                        { usedWells.Add(tempCell); }
                    }
                }
                if (!isEndpointDataAvailable)
                    continue;
                var readItemInfo = GetItemOfReading(Resources.Reading, args.EventNr, mMethodController.EventCount - 1);
                mTemperature = (float)(mMethodController.Data.CycleDataArray[0].Temperature);
                // Result index is the base plus the pass, e.g. base 1 gives 1, 2 and 3 over the
                // three passes.
                var acquiredData = new ReadAcquiredData(readData, 0, 0, mTemperature, ChecksumResult.NotAvailable, mCurrentReaderSettings.SettingsType, usedWells, mCurrentWavelength + index, readItemInfo);
                var dr = new DataReadyEventArgs(acquiredData);
                mDataReady.DataReadyEvent(dr);
            }
        }

        /// <summary>
        /// Reports spectrum points from cycle 0, one event per value slot of the wells, with the
        /// slot number passed where other handlers pass the cycle.
        /// </summary>
        private void HandleSpectrumData(RunMethodEventArgs args)
        {
            // With a single Y point, an Unused first well of the region means there is nothing to
            // send.
            if (args.YPoints == 1 && mMethodController.Data.CycleDataArray[0].WellArray[args.StartRow - 1, args.StartColumn - 1].getStatus(0, 0) == WellStatus.Unused)
                return;

            // The slot count is the Columns value of the well object at [0, 0] and is used for
            // every well in the region.
            var numResultLocations = mMethodController.Data.CycleDataArray[0].WellArray[0, 0].Columns;
            // Shared across slots, so each event also holds cells filled for earlier slots unless
            // overwritten.
            ReadData[][][] readData = new ReadData[1][][];
            Collection<RowColumnBase> usedWells = new Collection<RowColumnBase>();
            for (var numResult = 0; numResult < numResultLocations; numResult++) //For each Abs or BRET
            {
                bool isSpectrumDataAvailable = false;
                for (int column = args.StartColumn - 1; column < args.EndColumn; column++)
                {
                    for (int row = args.StartRow - 1; row < args.EndRow; row++)
                    {
                        // if data not available for this well continue with the next one
                        if (mMethodController.Data.CycleDataArray[0].WellArray[row, column].getStatus(0, numResult) == WellStatus.Unused)
                            continue;
                        isSpectrumDataAvailable = true;
                        if (readData[0] == null)
                            readData[0] = new ReadData[mMethodController.Data.CycleDataArray[0].Rows][];
                        if (readData[0][row] == null)
                            readData[0][row] = new ReadData[mMethodController.Data.CycleDataArray[0].Columns];

                        var dataItem =new ReadData();
                        ParadigmDataHandlerHelper.FillReadDataWithProperValue(dataItem, mMethodController.Data.CycleDataArray[0].WellArray[row, column].get(0, numResult));
                        dataItem.Time = 0;                        
                        readData[0][row][column] = dataItem;
                       
                        var tempCell = new RowColumn(row, column);
                        if (!usedWells.Contains(tempCell))
                        { usedWells.Add(tempCell); }
                    }
                } 
                if (!isSpectrumDataAvailable)
                    continue;

                var readItemInfo = GetItemOfReading(Resources.Reading, args.EventNr, mMethodController.EventCount - 1);
                mTemperature = (float)(mMethodController.Data.CycleDataArray[0].Temperature);
                // numResult goes in the position the other handlers use for the cycle index, and
                // the result index is 0.
                var acquiredData = new ReadAcquiredData(readData, numResult, 0, mTemperature, ChecksumResult.NotAvailable, mCurrentReaderSettings.SettingsType, usedWells, 0, readItemInfo);
                var dr = new DataReadyEventArgs(acquiredData);
                mDataReady.DataReadyEvent(dr);
            }
        }

        /// <summary>
        /// Static, so one value is shared by every instance; nothing in this class reads or writes
        /// it.
        /// </summary>
        public static string PlateName { get; set; }
    }
}
