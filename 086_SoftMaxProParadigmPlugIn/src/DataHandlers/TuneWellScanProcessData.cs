/*
 * Converts one tunable well-scan event into per-point data-ready events. It works out how many
 * X-sized detection blocks the horizontal points span, walks the fill-pattern points of the last
 * block, and for each point with a used pixel in any selected well sends the accumulated well
 * values, using the pattern index as the time. On the last event of a cycle-phase measurement it
 * sends one more empty acquisition carrying the highest pattern index. Its fields and constructor
 * are protected so MembraneScanProcessData can reuse them while overriding ProcessData.
 */
using System;
using System.Collections.ObjectModel;
using Apex.Device.Methods;
using Apex.Extensibility.Data;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ParadigmPlugIn.DataHandlers.Events;
using SoftMaxPro.ParadigmPlugIn.Properties;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ReadDataTypes;

namespace SoftMaxPro.ParadigmPlugIn.DataHandlers
{
    internal class TuneWellScanProcessData : IProcessData
    {
        /// <summary>
        /// Event arguments supplying the point counts, the event number and the 1-based selected
        /// row and column range.
        /// </summary>
        protected readonly RunMethodEventArgs mArgs;
        protected readonly IMethodController mMethodController;
        /// <summary>
        /// Starts as the constructor value and is overwritten with the cycle temperature whenever a
        /// point is sent, so the final marker carries the latest one.
        /// </summary>
        protected float mTemperature;
        protected const int c_depth = 16;
        protected readonly IDataReady mDataReady;
        protected readonly IPlateInfo mPlateInfo;
        protected IMultimodeSettings mCurrentReaderSettings;
        protected readonly int mCurrentWavelength;

        internal static IProcessData Generate(RunMethodEventArgs args, IMultimodeSettings readerSettings,
            IMethodController methodController, IDataReady dataReady, int currentWavelength, float temperature, IPlateInfo plateInfo)
        {
            return new TuneWellScanProcessData(args, readerSettings, methodController, dataReady, currentWavelength, temperature, plateInfo);
        }

        protected TuneWellScanProcessData(RunMethodEventArgs args, IMultimodeSettings readerSettings, IMethodController methodController,
            IDataReady dataReady, int currentWavelength, float temperature, IPlateInfo plateInfo)
        {
            mArgs = args;
            mCurrentReaderSettings = readerSettings;
            mMethodController = methodController;
            mDataReady = dataReady;
            mCurrentWavelength = currentWavelength;
            mTemperature = temperature;
            mPlateInfo = plateInfo;
        }

        public virtual void ProcessData()
        {
            if (mMethodController == null || mMethodController.Data == null)
                return;

            WellScanTuneIterateNewData();
        }

        /// <summary>
		/// Figures out if the newest data read from the instrument is new data for us, and if so pulls out
		/// the data, massage it and mark it as read.
		/// </summary>
        private void WellScanTuneIterateNewData()
        {
            int currentWavelengthIndex = 0;
            var wells = new Collection<RowColumnBase>();

            const int wellCount = 1;
            // One-slot outer array; slot 0 gets a row array sized to the container's Rows and each
            // touched row gets Columns entries, and these same arrays keep filling across all
            // events sent below.
            var wellArray = new ReadData[1][][];

            MethodParameter detectionX = mCurrentReaderSettings.DetectMethod.DetectionArea.X;
            int detectionY = (int)mCurrentReaderSettings.DetectMethod.DetectionArea.Y;
            var detectionLoop = 1;

            // detectionLoop is the number of X-sized blocks across the points: serpentine rounds
            // up, other modes round down. E.g. XPoints 10 and X 4 give 3 when serpentine and 2
            // otherwise.
            if (mCurrentReaderSettings.DetectMethod.ProcessMode == ProcModes.Serpentine)
                detectionLoop = (mArgs.XPoints - 1) / (int) mCurrentReaderSettings.DetectMethod.DetectionArea.X + 1;
            else
                detectionLoop = (mArgs.XPoints) / (int) mCurrentReaderSettings.DetectMethod.DetectionArea.X;

            // Points in the last block: with XPoints 10, X 4 and detectionLoop 3 this is 10 - 8 =
            // 2; with detectionLoop 2 it is 10 - 4 = 6.
            int firstDetectionPoints = mArgs.XPoints - ((int) detectionX*(detectionLoop - 1));

            int endVerticalSelectedWell = mArgs.YPoints;

            int startHorizontalSelectedWell = 0;
            int startVerticalSelectedWell = 0;

            // Serpentine starts at the last point of that block, so the horizontal loop runs once.
            if (mCurrentReaderSettings.DetectMethod.ProcessMode == ProcModes.Serpentine)
                startHorizontalSelectedWell = firstDetectionPoints - 1;

            // Linear modes start at YPoints - 1, so only the last vertical point is walked.
            if (mCurrentReaderSettings.DetectMethod.ProcessMode == ProcModes.Linear ||
                mCurrentReaderSettings.DetectMethod.ProcessMode == ProcModes.SecondLinear)
            {
                startVerticalSelectedWell = endVerticalSelectedWell - 1;
            }

            
            // Without well-scan timing settings nothing is sent, not even the final marker.
            ParadigmWellScanSettings wellScanSettings = mCurrentReaderSettings.TimeBasedSettings as ParadigmWellScanSettings;
            if (wellScanSettings == null)
                return;
            wellScanSettings.SelectedDensityVertical = detectionY;
            // Each pattern entry is a 1-based index per point; entries below 1 mark points that
            // are skipped.
            int[,] allMeasurements = wellScanSettings.GetPointArrayIndicesForFillPattern;
            string iterateValue = string.Empty;

            for (int currentVerticalSelectedWell = startVerticalSelectedWell;
                    currentVerticalSelectedWell < endVerticalSelectedWell;
                    currentVerticalSelectedWell++)
            {
                for (int currentHorizontalSelectedWell = startHorizontalSelectedWell;
                     currentHorizontalSelectedWell < firstDetectionPoints;
                     currentHorizontalSelectedWell++)
                {
                    bool isUseValueInCycle = false;
                    // Row and column bounds come from the 1-based selection, so StartColumn 1 to
                    // EndColumn 3 visits columns 0, 1 and 2.
                    for (int col = mArgs.StartColumn - 1; col < mArgs.EndColumn; col++)
                    {
                        if (allMeasurements[currentVerticalSelectedWell, currentHorizontalSelectedWell] < 1)
                            continue;
                        for (int row = mArgs.StartRow - 1; row < mArgs.EndRow; row++)
                        {
                            // The pixel column is offset by X times (detectionLoop - 1) to reach
                            // the last block; e.g. point 1 with X 4 and detectionLoop 3 reads
                            // pixel column 9.
                            if (mMethodController.Data.CycleDataArray[0].WellArray[row, col].getStatus(
                                currentVerticalSelectedWell,
                                currentHorizontalSelectedWell + ((int)detectionX * (detectionLoop - 1))) == WellStatus.Unused)
                            continue;

                            // Set once any selected well has a used pixel at this point; if none
                            // does, no event is sent for the point.
                            isUseValueInCycle = true;
                            if (wellArray[0] == null)
                            wellArray[0] = new ReadData[mMethodController.Data.CycleDataArray[0].Rows][];

                            if (wellArray[0][row] == null)
                            wellArray[0][row] = new ReadData[mMethodController.Data.CycleDataArray[0].Columns];

                            // The 1-based pattern index becomes 0-based here and serves as both
                            // the ReadData time and the acquisition index.
                            currentWavelengthIndex = allMeasurements[currentVerticalSelectedWell, currentHorizontalSelectedWell] - 1;
                            var wellPosition = new RowColumn(row, col);
                            // Wells are kept unique, so the list holds every well touched so far
                            // in this event.
                            if (!wells.Contains(wellPosition))
                            wells.Add(wellPosition);

                            var readData = new ReadData();

							// Raw values go through FillReadDataWithProperValue, so NaN and -115
							// are stored as SMP NaN codes.
							ParadigmDataHandlerHelper.FillReadDataWithProperValue(readData,
                            mMethodController.Data.CycleDataArray[0].WellArray[row, col].get(
                                currentVerticalSelectedWell,
                                currentHorizontalSelectedWell + ((int)detectionX * (detectionLoop - 1))));

                            readData.Time = currentWavelengthIndex;

                            wellArray[wellCount - 1][row][col] = readData;
                        }
                    }

                    if (!isUseValueInCycle)
                        continue;

                    // The label uses EventCount - 1 as the total.
                    iterateValue = ParadigmDataHandlerHelper.GetItemOfReading(Resources.Reading, mArgs.EventNr,
                            mMethodController.EventCount - 1);
                    mTemperature = (float)mMethodController.Data.CycleDataArray[0].Temperature;
                    var acquiredData = new ReadAcquiredData(wellArray, currentWavelengthIndex, 0, mTemperature, ChecksumResult.Pass,
                            mCurrentReaderSettings.SettingsType, wells, detectionLoop - 1, iterateValue);

                    DataReadyEventArgs dataReadyEvent = new DataReadyEventArgs(acquiredData);
                    mDataReady.DataReadyEvent(dataReadyEvent);
                }
            }

            // Final marker, sent only on the last event (EventCount equals EventNr + 1) of a
            // cycle-phase measurement, with empty data, no wells and the highest pattern index
            // minus one, e.g. a pattern up to 5 gives 4; iterateValue stays empty if no point was
            // sent.
            if ((mMethodController.EventCount == (mArgs.EventNr + 1)) && ((mMethodController.Data.MeasType & MeasurementType.ceCyclePhase) != 0))
            {
                var acquiredData = new ReadAcquiredData(new ReadData[1][][],
                                                        ParadigmDataHandlerHelper.GetHighestNumber(allMeasurements) - 1, 0,
                                                        mTemperature, ChecksumResult.Pass, mCurrentReaderSettings.SettingsType,
                                                        new Collection<RowColumnBase>(), 0, iterateValue);
                mDataReady.DataReadyEvent(new DataReadyEventArgs(acquiredData));
            }
        }
    }
}
