/*
 * Converts one plain well-scan event into per-point data-ready events. It decides how many
 * wavelength passes the data holds, divides the larger of the two point counts to get the points
 * per pass, and walks the fill-pattern points once per pass, moving the pixel column X further
 * along for each pass. For fluorescence reads each ReadData also gets a B value and takes its A
 * value from the pixel X columns on. As in the tuning handler, the last event of a cycle-phase
 * measurement ends with an empty acquisition carrying the highest pattern index.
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
    internal class WellScanProcessData : IProcessData
    {
        private readonly RunMethodEventArgs mArgs;
        private readonly IMethodController mMethodController;
        /// <summary>
        /// Starts as the constructor value and is overwritten with the cycle temperature whenever a
        /// point is sent, so the final marker carries the latest one.
        /// </summary>
        protected float mTemperature;
        private const int c_depth = 16;
        private readonly IDataReady mDataReady;
        private readonly IPlateInfo mPlateInfo;
        private IMultimodeSettings mCurrentReaderSettings;
        private readonly int mCurrentWavelength;

        internal static IProcessData Generate(RunMethodEventArgs args, IMultimodeSettings readerSettings, IMethodController methodController,
            IDataReady dataReady, int currentWavelength, float temperature, IPlateInfo plateInfo)
        {
            return new WellScanProcessData(args, readerSettings, methodController, dataReady, currentWavelength, temperature, plateInfo);
        }

        private WellScanProcessData(RunMethodEventArgs args, IMultimodeSettings readerSettings, IMethodController methodController,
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

        public void ProcessData()
        {
            if (mMethodController == null || mMethodController.Data == null)
                return;

            WellScanIterateNewData();
        }

        /// <summary>
		/// Figures out if the newest data read from the instrument is new data for us, and if so pulls out
		/// the data, massage it and mark it as read.
		/// </summary>
        private void WellScanIterateNewData()
        {
            // Fluorescence counts as a bottom read: it keeps one wavelength pass but fills both
            // the A and B values of each ReadData.
            var bottomRead = mCurrentReaderSettings.ReadMode == ReadMode.Fluorescence;

            int currentWavelengthIndex = 0;
            var wells = new Collection<RowColumnBase>();

            const int wellCount = 1;
            var wellArray = new ReadData[1][][];

            MethodParameter detectionX = mCurrentReaderSettings.DetectMethod.DetectionArea.X;
            int wavelengthLoop = 1;

            // Two passes only for dual-wavelength data that is not a fluorescence read.
            if ((mMethodController.Data.MeasType & MeasurementType.DualWavelength) != 0 && !bottomRead)
                wavelengthLoop = 2;
            // detectionYInverse starts as XPoints and bounds the horizontal loop;
            // detectionXInverse starts as YPoints and bounds the vertical loop.
            int detectionYInverse = mArgs.XPoints;
            int detectionXInverse = mArgs.YPoints;

            int startHorizontalSelectedWell = 0;
            int startVerticalSelectedWell = 0;

            // Only the larger count is divided, and equal counts divide the horizontal side. E.g.
            // XPoints 20 and YPoints 10 with two passes give 10 horizontal points per pass; a
            // fluorescence read with the same counts also gives 10, since it divides by 1 + 1.
            if (detectionXInverse > detectionYInverse)
            {
                detectionXInverse = mArgs.YPoints / wavelengthLoop;
            }
            else
            {
                detectionYInverse = mArgs.XPoints / (wavelengthLoop + (bottomRead ? 1 : 0));
            }

            // Serpentine walks only the last horizontal point, and linear modes only the last
            // vertical point.
            if (mCurrentReaderSettings.DetectMethod.ProcessMode == ProcModes.Serpentine)
                startHorizontalSelectedWell = detectionYInverse - 1;

            if (mCurrentReaderSettings.DetectMethod.ProcessMode == ProcModes.Linear ||
                mCurrentReaderSettings.DetectMethod.ProcessMode == ProcModes.SecondLinear)
            {
                startVerticalSelectedWell = detectionXInverse - 1;
            }


            // Without well-scan timing settings nothing is sent, not even the final marker.
            ParadigmWellScanSettings settings = mCurrentReaderSettings.TimeBasedSettings as ParadigmWellScanSettings;
            if (settings == null)
                return;
            int[,] allMeasurements = settings.GetPointArrayIndicesForFillPattern;
            string iterateValue = "";

            // Each pass reads pixels X columns further along; e.g. with X 8, pass 1 reads pixel
            // column point + 8.
            for (int wavelengthCounter = 0; wavelengthCounter < wavelengthLoop; wavelengthCounter++)
            {
                for (int currentVerticalSelectedWell = startVerticalSelectedWell;
                    currentVerticalSelectedWell < detectionXInverse;
                    currentVerticalSelectedWell++)
                {
                    for (int currentHorizontalSelectedWell = startHorizontalSelectedWell;
                        currentHorizontalSelectedWell < detectionYInverse;
                        currentHorizontalSelectedWell++)
                    {
                        bool isUseValueInCycle = false;
                        for (int col = mArgs.StartColumn - 1; col < mArgs.EndColumn; col++)
                        {
                            // Pattern entries below 1 mark points that are skipped for every
                            // column.
                            if (allMeasurements[currentVerticalSelectedWell, currentHorizontalSelectedWell] < 1)
                                continue;
                            for (int row = mArgs.StartRow - 1; row < mArgs.EndRow; row++)
                            {
                                // Unused pixels are skipped; a point with no used pixel in any
                                // selected well sends no event.
                                if (mMethodController.Data.CycleDataArray[0].WellArray[row, col].getStatus(
                                    currentVerticalSelectedWell,
                                    currentHorizontalSelectedWell + ((int)detectionX * wavelengthCounter)) == WellStatus.Unused)
                                    continue;

                                isUseValueInCycle = true;
                                // Slot 0 and each touched row are created lazily with the
                                // container's Rows and Columns sizes and keep filling across all
                                // events below.
                                if (wellArray[0] == null)
                                    wellArray[0] = new ReadData[mMethodController.Data.CycleDataArray[0].Rows][];

                                if (wellArray[0][row] == null)
                                    wellArray[0][row] = new ReadData[mMethodController.Data.CycleDataArray[0].Columns];

                                // The 1-based pattern index becomes 0-based and serves as the time
                                // and the acquisition index.
                                currentWavelengthIndex = allMeasurements[currentVerticalSelectedWell, currentHorizontalSelectedWell] - 1;
                                RowColumn wellPosition = new RowColumn(row, col);
                                if (!wells.Contains(wellPosition))
                                    wells.Add(wellPosition);

                                var readData = new ReadData();

                                ParadigmDataHandlerHelper.FillReadDataWithProperValue(readData,
                                    mMethodController.Data.CycleDataArray[0].WellArray[row, col].get(
                                        currentVerticalSelectedWell,
                                        currentHorizontalSelectedWell + ((int)detectionX * wavelengthCounter)));

                                readData.Time = currentWavelengthIndex;

                                // With one pass the B value comes from pixel column p and A is
                                // then overwritten from column p + X, each only when that pixel is
                                // not Unused; if column p + X is Unused, A keeps the value already
                                // read from column p.
                                if (bottomRead)
                                {
                                    if (mMethodController.Data.CycleDataArray[0].WellArray[row, col].getStatus(
                                        currentVerticalSelectedWell,
                                        currentHorizontalSelectedWell + ((int)detectionX * wavelengthCounter)) !=
                                        WellStatus.Unused)
                                    {
                                        ParadigmDataHandlerHelper.FillReadDataBWithProperValue(readData,
                                            mMethodController.Data.CycleDataArray[0].WellArray[row, col].get(
                                                currentVerticalSelectedWell,
                                                currentHorizontalSelectedWell + ((int)detectionX * wavelengthCounter)));
                                    }
                                    if (mMethodController.Data.CycleDataArray[0].WellArray[row, col].getStatus(
                                        currentVerticalSelectedWell,
                                        currentHorizontalSelectedWell + ((int)detectionX)) !=
                                        WellStatus.Unused)
                                    {
                                        ParadigmDataHandlerHelper.FillReadDataWithProperValue(readData,
                                            mMethodController.Data.CycleDataArray[0].WellArray[row, col].get(
                                                currentVerticalSelectedWell,
                                                currentHorizontalSelectedWell + ((int)detectionX)));
                                    }

                                    // The B value shares the same pattern index as its time.
                                    readData.TimeB = currentWavelengthIndex;
                                }

                                wellArray[wellCount - 1][row][col] = readData;
                            }
                        }

                        if (!isUseValueInCycle)
                            continue;

                        iterateValue = ParadigmDataHandlerHelper.GetItemOfReading(Resources.Reading, mArgs.EventNr,
                            mMethodController.EventCount - 1);
                        mTemperature = (float)mMethodController.Data.CycleDataArray[0].Temperature;
                        // The value passed after the wells is mCurrentWavelength plus the pass
                        // counter, e.g. 3 and then 4 for a two-pass read starting at 3.
                        var acquiredData = new ReadAcquiredData(wellArray, currentWavelengthIndex,
                            0, mTemperature, ChecksumResult.Pass,
                            mCurrentReaderSettings.SettingsType, wells, mCurrentWavelength + wavelengthCounter, iterateValue);

                        DataReadyEventArgs dataReadyEvent = new DataReadyEventArgs(acquiredData);
                        mDataReady.DataReadyEvent(dataReadyEvent);
                    }
                }
            }
            // Final marker, sent only on the last event (EventCount equals EventNr + 1) of a
            // cycle-phase measurement, with empty data, no wells and the highest pattern index
            // minus one; iterateValue stays empty if no point was sent.
            if ((mMethodController.EventCount == (mArgs.EventNr + 1)) && (mMethodController.Data.MeasType & MeasurementType.ceCyclePhase) != 0)
            {
                var acquiredData = new ReadAcquiredData(new ReadData[1][][], ParadigmDataHandlerHelper.GetHighestNumber(allMeasurements) - 1, 0,
                    mTemperature, ChecksumResult.Pass, mCurrentReaderSettings.SettingsType, new Collection<RowColumnBase>(), 0, iterateValue);
                mDataReady.DataReadyEvent(new DataReadyEventArgs(acquiredData));
            }
        }
    }
}
