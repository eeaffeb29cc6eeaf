/*
 * Turns each membrane-scan event from the method controller into a series of data-ready events for
 * the host. When the running method has a detection area, ProcessData first rewrites the data
 * notes with its geometry. It then sends, in this order, a data-lost marker if any pixel status is
 * bad, the image path, and a "reading N of M" status string. Only a container that holds data goes
 * on to send the serialized scan as external data and, when the event number is 1, the cycle
 * temperature. On the event where EventCount equals EventNr + 1, two optional file outputs run,
 * each switched by a software setting. It reuses the fields and constructor of
 * TuneWellScanProcessData but replaces its processing entirely.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Nordanix.Utilities;
using Apex.Extensibility.Data;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.MembraneReadLibrary;
using SoftMaxPro.MembraneReadLibrary.ScanData;
using SoftMaxPro.ParadigmPlugIn.DataHandlers.Events;
using SoftMaxPro.ParadigmPlugIn.Properties;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ReadDataTypes;

namespace SoftMaxPro.ParadigmPlugIn.DataHandlers
{
    internal class MembraneScanProcessData: TuneWellScanProcessData
    {
        /// <summary>
        /// Backing store for TempFolder, shared by every instance; while null or empty, the getter
        /// falls back to a WesternBlot folder under the system temp path.
        /// </summary>
        static string mTempFolder;
        /// <summary>
        /// Factory entry used by ProcessDataFactory for membrane scans; the constructor is private,
        /// so instances are only made here.
        /// </summary>
        internal static IProcessData Generate(RunMethodEventArgs args, IMultimodeSettings readerSettings, IMethodController methodController,
            IDataReady dataReady, int currentWavelength, float temperature, IPlateInfo plateInfo)
        {
            return new MembraneScanProcessData(args, readerSettings, methodController, dataReady, currentWavelength, temperature, plateInfo);
        }

        private MembraneScanProcessData(RunMethodEventArgs args, IMultimodeSettings readerSettings, IMethodController methodController,
            IDataReady dataReady, int currentWavelength, float temperature, IPlateInfo plateInfo)
            : base(args, readerSettings, methodController, dataReady, currentWavelength, temperature, plateInfo)
        {

        }

        public override void ProcessData()
        {
            // Nothing at all is sent while there is no controller or no data container yet.
            if (mMethodController == null || mMethodController.Data == null)
                return;

            var detection = mMethodController.Method as IDetectMethod;
            if (detection != null)
            {
                // Aspect ratio is horizontal over vertical resolution; e.g. XRes 10 and YRes 20
                // give 0.5, written as "0.5" with one decimal.
                double aspectRatio = detection.DetectionArea.XRes.ToDouble() / detection.DetectionArea.YRes.ToDouble();
                // The first assignment replaces any earlier notes and the next three lines append,
                // so each call leaves one pipe-separated list of KEY:value pairs formatted with
                // the invariant culture.
                mMethodController.Data.Notes = string.Format(CultureInfo.InvariantCulture, "ASPECTRATIO_H/V:{0}", aspectRatio.ToString("0.0"));
                mMethodController.Data.Notes += string.Format(CultureInfo.InvariantCulture, "|RESOLUTION_HORIZONTAL:{0}|RESOLUTION_VERTICAL:{1}",
                    detection.DetectionArea.XRes.Value, detection.DetectionArea.YRes.Value);
                mMethodController.Data.Notes += string.Format(CultureInfo.InvariantCulture, "|POINTS_HORIZONTAL:{0}|POINTS_VERTICAL:{1}",
                    detection.DetectionArea.X.Value, detection.DetectionArea.Y.Value);
                mMethodController.Data.Notes += string.Format(CultureInfo.InvariantCulture, "|CENTER_HORIZONTAL:{0}|CENTER_VERTICAL:{1}", detection.DetectionArea.XCenter.Value, detection.DetectionArea.YCenter.Value);
            }

            // The data-lost marker goes out before the image path and status events of this same
            // call.
            if (ContainsDataContainerErrors(mMethodController.Data))
                NotifySmpAboutDataLostDuringRead(mArgs);

            MembraneScanSetContainerToPlateControl(mArgs);

            MembraneScanSetIndexStringToPlateSection(mArgs);

            // The image path and status above are sent even for an empty container; every step
            // after this needs real data.
            if (!mMethodController.Data.HasData)
                return;

            MembraneScanSetexternalDataToPlateSection(mMethodController.Data);

            // The temperature is sent only when the event number is 1, so other events do not
            // repeat it.
            if (mArgs.EventNr == 1)
                MembraneScanSetTemperatureToPlateSection();

            // EventCount equal to EventNr + 1 marks the last event, e.g. event 4 when the count is
            // 5; only then are the optional files written.
            if (mMethodController.EventCount == (mArgs.EventNr + 1))
            {
                // Stays off unless the MembraneScanExportDataOnReadComplete software setting
                // parses as true.
                if (ParadigmDataHandlerHelper.GetBoolValue("MembraneScanExportDataOnReadComplete", false))
                    ExportWesternBlotDataAsMatrix(mMethodController.Data);

                MembraneScanSaveRawDataContainerForSimulatedReading(mMethodController.Data);
            }
        }

        /// <summary>
        /// Looks only at the first cycle and the well at [0,0], scanning its pixels column by
        /// column; any status other than OK or Unused returns true at once. A null container, cycle
        /// array or well array gives false.
        /// </summary>
        public static bool ContainsDataContainerErrors(RawDataContainer rdc)
        {
            if (rdc == null || rdc.CycleDataArray == null || rdc.CycleDataArray[0].WellArray == null)
                return false;

            // The timing trace is written only when the scan finishes without finding an error,
            // since an early return skips it.
            DateTime checkStartTime = DateTime.Now;
            var wellData = rdc.CycleDataArray[0].WellArray[0, 0];

            for (int column = 0; column < wellData.Columns; column++)
                for (int row = 0; row < wellData.Rows; row++)
                {
                    WellStatus status = wellData.getStatus(row, column);
                    if (status != WellStatus.OK && status != WellStatus.Unused)
                        return true;
                }

            TimeSpan checkDuration = DateTime.Now.Subtract(checkStartTime);
            Trace.WriteLine("Time to check if data lost: " + string.Format(" - {0} ms", checkDuration.TotalMilliseconds.ToString("0")));
            return false;
        }

        /// <summary>
        /// Writes the whole container as a matrix text file named wb-&lt;stamp&gt;.txt in the
        /// results folder for this plate; the stamp is year, month, day, 12-hour hour and minute.
        /// </summary>
        private void ExportWesternBlotDataAsMatrix(RawDataContainer data)
        {
            if (data == null)
                return;

            string name = string.Format("{0}\\wb-{1}.txt", MembraneDataFolderUtility.GenerateResultsDataFolder(mPlateInfo), DateTime.Now.ToString("yyyyMMddhhmm"));
            data.SaveToMatrixFile(name);
        }

        /// <summary>
        /// Serializes the container to bytes, rebuilds it as scan data through
        /// MembraneScanDataFactory, and sends its external-data form to the host.
        /// </summary>
        void MembraneScanSetexternalDataToPlateSection(RawDataContainer rdc)
        {
            var cycleDataBytes = ParadigmDataHandlerHelper.DataToArray(rdc);
            IMembraneScanData scanData = MembraneScanDataFactory.Generate(cycleDataBytes);

            var args = new DataReadyEventArgs(new AcquiredExternalDataImp(scanData.GetExternalData()));
            mDataReady.DataReadyEvent(args);
        }

        /// <summary>
        /// Sends a minimal acquisition with one well at (0,0), one ReadData at time 0, zero index
        /// and temperature and a passing checksum, labelled with the same reading string as the
        /// status update.
        /// </summary>
        void NotifySmpAboutDataLostDuringRead(RunMethodEventArgs args)
        {
            var iterateValue = ParadigmDataHandlerHelper.GetItemOfReading(Resources.Reading, args.EventNr, mMethodController.EventCount - 1);
            var wells = new Collection<RowColumnBase> {new RowColumn(0, 0)};
            var readData = new ReadData { Time = 0.0 };
            var data = new[] { new[] { new[] { readData } } };
            var acquiredData = new ReadAcquiredData(data, 0, 0.0, 0.0f, ChecksumResult.Pass,
                mCurrentReaderSettings.SettingsType, wells, 0, iterateValue);
            mDataReady.DataReadyEvent(new DataReadyEventArgs(acquiredData));
        }

        /// <summary>
        /// Sends the image path from MembraneDataFolderUtility, which also prepares the folder
        /// before the path is returned.
        /// </summary>
        void MembraneScanSetContainerToPlateControl(RunMethodEventArgs args)
        {
            var dataReadyEvent = new DataReadyEventArgs(new ImagePathData(GetMembraneImageTempFolderAndName()));
            mDataReady.DataReadyEvent(dataReadyEvent);
        }

        /// <summary>
        /// The label uses EventCount - 1 as the total; see GetItemOfReading for how the current
        /// number is picked.
        /// </summary>
        void MembraneScanSetIndexStringToPlateSection(RunMethodEventArgs args)
        {
            var nameNumber = ParadigmDataHandlerHelper.GetItemOfReading(Resources.Reading, args.EventNr, mMethodController.EventCount - 1);
            var dataReadyEvent = new DataReadyEventArgs(new StatusUpdateData(nameNumber));
            mDataReady.DataReadyEvent(dataReadyEvent);
        }

        /// <summary>
        /// Takes the temperature of the first cycle and narrows it to float for the event payload.
        /// </summary>
        void MembraneScanSetTemperatureToPlateSection()
        {
            var temp = (float)mMethodController.Data.CycleDataArray[0].Temperature;
            var dataReadyEvent = new DataReadyEventArgs(new ReadTemperatureUpdateData(temp));
            mDataReady.DataReadyEvent(dataReadyEvent);
        }

        /// <summary>
        /// Every get, not just the first, calls CreateAndShareFolder before returning the path; a
        /// set takes effect on the next get.
        /// </summary>
        public static string TempFolder
        {
            get
            {
                if (String.IsNullOrEmpty(mTempFolder))
                    mTempFolder = Path.GetFullPath(Path.Combine(Path.GetTempPath(), "WesternBlot"));

                DirectoryUtility.CreateAndShareFolder(mTempFolder);

                return mTempFolder;
            }
            set { mTempFolder = value; }
        }

        string GetMembraneImageTempFolderAndName()
        {
            return MembraneDataFolderUtility.GetImagePathAndPrepareFolder(mPlateInfo);
        }

        /// <summary>
        /// Stays off unless MembraneScanSaveDataForSimulation parses as true; the name carries the
        /// first well's column and row counts, e.g. 640 columns by 480 rows gives
        /// MembraneImageSimulatorData_640x480.raw.
        /// </summary>
        private void MembraneScanSaveRawDataContainerForSimulatedReading(RawDataContainer data)
        {
            if (!ParadigmDataHandlerHelper.GetBoolValue("MembraneScanSaveDataForSimulation", false))
                return;

            string fileName = string.Format("{0}\\MembraneImageSimulatorData_{1}x{2}.raw",
                            MembraneDataFolderUtility.GenerateRawDataFolder(mPlateInfo),
                            data.CycleDataArray[0].WellArray[0,0].Columns,
                            data.CycleDataArray[0].WellArray[0,0].Rows);
            RawDataContainerDeSerializationUtil.SerializeAndSaveRawDataContainer(data, fileName);
        }
    }
}
