/*
 * Turns raw plate data from the device SDK into DataReady events. Process stores the raw data and,
 * for Endpoint or Spectrum reads, walks cycles, then columns, then rows. Each column raises one
 * event: a ReadAcquiredData holding the measured wells, or a StatusUpdateData holding only a
 * progress line when no well in that column was measured. Other read types raise no events.
 * RawData must be set before FillItemOfReading runs, and Process sets it first.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.ExceptionLogging;
using GALRARIX.MultiModeDeviceWrapper.Properties;
using SoftMaxPro.Logger;
using SoftMaxPro.NaNUtility;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ReadDataTypes;

namespace GALRARIX.MultiModeDeviceWrapper.DataHandling
{
    /// <summary>
    /// Used to process incoming data from the ancient SDK.
    /// </summary>
    public sealed class MultiModeReadDataHandler : IReadDataHandler
    {
        /// <summary>
        /// When this bit is set in MeasType, the LM variant of each progress message is used.
        /// </summary>
        private const int LmMeasurementTypeFlag = 32;
        /// <summary>
        /// Reason codes are packed into NaN values by MakeNAN. This one marks wells whose status is
        /// Overflow; any other NaN gets BadOrNoDataReason.
        /// </summary>
        private const short WellOutOfDynamicRangeReason = 126;
        private const short BadOrNoDataReason = 108;

        private readonly ReadType mReadType;
 
        private MultiModeReadDataHandler(ReadType readType)
        {
            mReadType = readType;
        }

        public static IReadDataHandler Generate(ReadType readType)
        {
            return new MultiModeReadDataHandler(readType);
        }

        /// <summary>
        /// Processes the incoming read from the device.
        /// </summary>
        /// <param name="args">Rundata related to well order, etc.</param>
        /// <param name="rawData">The raw data returned from the SDK.</param>
        public void Process(RunMethodEventArgs args, RawDataContainer rawData)
        {
			// Start values are 1-based, so a zero start returns before any logging or storing, and
			// no event fires.
			if (args.StartColumn == 0 || args.StartRow == 0)
			{ 
				return;
			}

            SmpLogger.Trace(ReadTraceLoggingEvents.EmaxPlusProcess, Resources.EmaxPlusProcess, Resources.EnteringProcess);

            // FillItemOfReading reads MeasType, Cycles and ValuesPerWellX from this stored
            // container.
            RawData = rawData;

            // Exceptions are logged and swallowed. Events already raised for earlier columns
            // stand, and the caller sees no failure.
            try
            {
                switch (mReadType)
                {
                    case ReadType.Endpoint:
                    case ReadType.Spectrum:
                        HandleEndpointAbsData(args, rawData);
                        break;
                }
            }
            catch (Exception exception)
            {
                ExceptionLogger.LogException(exception);
            }
        }

        public event EventHandler<DataReadyEventArgs> DataReady;

        private void OnDataReady(DataReadyEventArgs args)
        {
            if (DataReady != null)
            {
                DataReady(this, args);
            }
        }

        private RawDataContainer RawData { get; set; }

        private void HandleEndpointAbsData(RunMethodEventArgs args, RawDataContainer rawData)
        {
            // The range is 1-based and inclusive. For example, StartCycle 2 and EndCycle 3 visit
            // array indices 1 and 2.
            for(int i = args.StartCycle - 1; i < args.EndCycle; i++)
            {
                ProcessCycle(args, rawData.CycleDataArray[i], i);
            }
        }

        private void ProcessCycle(RunMethodEventArgs args, PlateData rawPlate, int cycle)
        {
            for (int column = args.StartColumn - 1; column < args.EndColumn; column++)
            {
                ProcessColumn(args, rawPlate, column, cycle);
            }
        }

        private void ProcessColumn(RunMethodEventArgs args, PlateData rawPlate, int column, int cycle)
        {
            var rowColumnsRead = new Collection<RowColumnBase>();
            // Shaped [1][rows][columns] and filled lazily by ProcessRow. Unmeasured wells stay
            // null.
            var readData = new ReadData[1][][];       

            // Only the last X point is read from each well; XPoints 5 reads index 4.
            int curWavelength = args.XPoints - 1;
            double readTime = Math.Round(rawPlate.CycleTime, 3);
            bool atLeastOneValidResult = false;
            for (int row = args.StartRow - 1; row < args.EndRow; row++)
            {
                // Status index 0 is the only one checked, matching the value read in ProcessRow.
                if (rawPlate.WellArray[row, column].getStatus(0, curWavelength) != WellStatus.NotMeasured)
                {
                    atLeastOneValidResult = true;
                    ReadData data = ProcessRow(rawPlate, column, readData, row, curWavelength);
                    data.Time = readTime;                    
                    readData[0][row][column] = data;

                    RowColumn rowColumn = new RowColumn(row, column);
                    if (!rowColumnsRead.Contains(rowColumn))
                    {
                        rowColumnsRead.Add(rowColumn);
                    }
                }
            }

            // Built before the measured check, because a column with no results still reports
            // progress.
            string lineOfMacroConsole = FillItemOfReading(args);

            if (!atLeastOneValidResult)
            {
                var updateData = new DataReadyEventArgs(new StatusUpdateData(lineOfMacroConsole));
                OnDataReady(updateData);
                return;
            }

            // The cycle index given here is the 0-based index of the cycle being processed.
            var newData = new ReadAcquiredData(readData, cycle,  0f, rowColumnsRead, curWavelength, lineOfMacroConsole);
            var args1 = new DataReadyEventArgs(newData);
            OnDataReady(args1);
        }

        private static ReadData ProcessRow(PlateData rawPlate, int column, ReadData[][][] readDataArray, int row, int wavelength)
        {
            if (readDataArray[0] == null)
            {
                // The outer arrays are sized to the whole plate, not to the requested range, so
                // the real row and column indices fit.
                readDataArray[0] = new ReadData[rawPlate.Rows][];
            }
            if (readDataArray[0][row] == null)
            {
                readDataArray[0][row] = new ReadData[rawPlate.Columns];
            }

            var readData = new ReadData();
            FillReadDataWithProperValue(readData, rawPlate.WellArray[row, column].get(0, wavelength), rawPlate.WellArray[row, column].getStatus(0, wavelength));

            return readData;
        }

        private string FillItemOfReading(RunMethodEventArgs args)
        {
            const int maxWellCount = 96;
            const int wellsPerRow = 12;

            // Counts wells row-major at 12 per row, so StartRow 2 and StartColumn 3 give 15. Only
            // 96, the last well of an 8×12 plate, bumps wellCount to XPoints + 1.
            int wellNumberWithinCapturedCycle = (args.StartRow - 1) * wellsPerRow + args.StartColumn;
            int wellCount = wellNumberWithinCapturedCycle == maxWellCount ? args.XPoints + 1 : args.XPoints;
            if (mReadType != ReadType.Spectrum)
            {
                // The format arguments are wellCount, ValuesPerWellX and wellCount again, in that
                // order.
                return string.Format(CultureInfo.InvariantCulture,
                                     ((int)RawData.MeasType & LmMeasurementTypeFlag) == 0 
                                       ? Resources.ReadingWellXofN 
                                       : Resources.ReadingLmWellXofN,
                                     wellCount,
                                     RawData.ValuesPerWellX,
                                     wellCount);
            }

            // StartCycle converted to a 0-based index; GetItemOfReading turns it back for display.
            int data = args.StartCycle - 1;

            // This holds when the read reaches row 8, column 12 with every X point covered and
            // cycles remain. The shown cycle then moves on and the well count restarts at 1. For
            // example, StartCycle 2, EndCycle 2 and Cycles 5 give data 2.
            bool incrementCyclePointer = (RawData.ValuesPerWellX == args.XPoints) && (args.EndColumn == wellsPerRow) &&
                                         (args.EndRow == 8) && (args.EndCycle != RawData.Cycles);

            if (incrementCyclePointer)
            {
                data = data + 1;
                wellCount = 1;
            }

            return GetItemOfReading(((int)RawData.MeasType & LmMeasurementTypeFlag) == 0 
                                        ? Resources.ReadingCycleXofN 
                                        : Resources.ReadingLmCycleXofN,
                                    data,
                                    RawData.Cycles, 
                                    wellCount);
        }

        private static void FillReadDataWithProperValue(ReadData readData, double value2Set, WellStatus status)
        {
            // Real values pass through unchanged. Only a NaN is replaced by a coded NaN that
            // carries the reason.
            if(!double.IsNaN(value2Set))
            {
                readData.Value = value2Set;
                return;
            }

            readData.Value = status == WellStatus.Overflow ? ReasonForNaNConversionUtility.MakeNAN(WellOutOfDynamicRangeReason) : ReasonForNaNConversionUtility.MakeNAN(BadOrNoDataReason);
        }

        private static string GetItemOfReading(string text, int number, int count, int lm)
        {
            // The number is shown 1-based but capped at count. With count 5, number 3 shows 4, and
            // number 5 shows 5.
            return string.Format(CultureInfo.InvariantCulture,
                                 text,
                                 number == count ? number : number + 1,
                                 count,
                                 lm);
        }
    }
}
