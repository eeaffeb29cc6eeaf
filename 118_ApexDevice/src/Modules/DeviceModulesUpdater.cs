/*
 * Reads an XML update description and finds the device entries whose type matches. For each listed
 * unit that has a registered updater, it asks the updater whether each module needs new firmware,
 * then streams the matching file to the instrument. UpdateNeeded only counts such modules. The
 * first UpdateAllModules overload repeats the same walk and downloads. The second wraps it for a
 * background task, lowering the global send wait and turning exceptions into a returned message.
 * The count is kept in a field so the download progress handler can scale per-module percentages
 * into one overall figure.
 */
namespace Apex.Device.Modules
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using Nordanix.Controls;
    using Apex.Extensibility.Interfaces;
    using Apex.Remoting;
    using GALRARIX.CommonComponents.Logging;
    public class DeviceModulesUpdater : IDeviceModulesUpdater
    {
        /// <summary>
        /// The same channel is handed to every module updater built in the constructor, so all
        /// version queries and downloads share it.
        /// </summary>
        private readonly Apex.Extensibility.Interfaces.IDirectCommunication mCommunication;
        private readonly ICartridgeHolder mCartridges;
        /// <summary>
        /// Set only by the background-task overload; while it is null, FileDwnlOnDownloadInProgress
        /// drops every progress report.
        /// </summary>
        private IBackgroundTaskCallback mBackgroundTaskCallback;
        /// <summary>
        /// Percent of the module currently downloading, reset to 0 whenever a download reports 100.
        /// </summary>
        private int mCurentModulePercentageDone;
        /// <summary>
        /// Incremented once for each download that reports 100 percent, giving the finished-module
        /// part of the overall progress.
        /// </summary>
        private int mTotalNrOfModulesCompleted;

        /// <summary>
        /// Factory method for <see cref="DeviceModulesUpdater"/> class
        /// </summary>
        /// <param name="communication">direct communication channel which should be used with the update</param>
        /// <param name="cartridges">Tip holder to use for the Cartridge module</param>
        /// <returns>instance of <see cref="DeviceModulesUpdater"/> class</returns>
        public static IDeviceModulesUpdater Generate(IDirectCommunication communication, ICartridgeHolder cartridges)
        {
            return new DeviceModulesUpdater(communication, cartridges);
        }

        /// <summary>
        /// Keyed by unit type cast to int so lookups match the integer unit.Type read from the
        /// update file; units without an entry are skipped.
        /// </summary>
        private readonly IDictionary<int, IModuleUpdate> mModuleUpdates = new Dictionary<int, IModuleUpdate>();
        /// <summary>
        /// -1 marks "not counted yet"; UpdateAllModules recounts whenever the value is zero or
        /// less.
        /// </summary>
        private int mNrOfModulesToUpdate = -1;

        private DeviceModulesUpdater(IDirectCommunication communication, ICartridgeHolder cartridges)
        {
            this.mCommunication = communication;
            this.mCartridges = cartridges;
            // Main firmware gets MainFwModuleUpdate, which expects "erase OK" on start; only the
            // tip loader receives the cartridge holder.
            this.mModuleUpdates.Add((int)UnitTypes.MainFW, MainFwModuleUpdate.Generate((int)UnitTypes.MainFW, communication));
            this.mModuleUpdates.Add((int)UnitTypes.ActuatorBoard, StandardModuleUpdate.Generate((int)UnitTypes.ActuatorBoard, communication));
            this.mModuleUpdates.Add((int)UnitTypes.TipLoader, CartridgeModuleUpdate.Generate((int)UnitTypes.TipLoader, communication, cartridges));
            this.mModuleUpdates.Add((int)UnitTypes.AdapterBoard, StandardModuleUpdate.Generate((int)UnitTypes.AdapterBoard, communication));
        }

        /// <summary>
        /// Invokes a check to see how many modules need update
        /// </summary>
        /// <param name="deviceType">device type defined in the update file</param>
        /// <param name="updateFile">Update file path</param>
        /// <returns>How many modules need update</returns>
        public int UpdateNeeded(int deviceType, string updateFile)
        {
            // With no connection it returns 0 without reading the file, and leaves
            // mNrOfModulesToUpdate unchanged.
            if (!this.mCommunication.Connected)
            {
                return 0;
            }

            int modulesCount = 0;
            DSModuleUpdate updateInfo = new DSModuleUpdate();
            updateInfo.ReadXml(updateFile);
            LoggerFactory.Logger.Info("ModuleUpdater: checking if any modules need update");
            // Every device row whose Type equals deviceType is walked, so several matching rows
            // add up.
            foreach (DSModuleUpdate.DeviceRow device in updateInfo.Device.Rows)
            {
                if (device.Type != deviceType)
                {
                    continue;
                }

                foreach (DSModuleUpdate.UpdateUnitRow unit in device.GetUpdateUnitRows())
                {
                    if (!this.mModuleUpdates.ContainsKey(unit.Type))
                    {
                        continue;
                    }

                    IModuleUpdate moduleUpdate = this.mModuleUpdates[unit.Type];
                    foreach (DSModuleUpdate.UpdateModuleRow row in unit.GetUpdateModuleRows())
                    {
                        // Parameters are applied before NeedsUpdate so the updater can use them in
                        // its check; StandardModuleUpdate ignores them.
                        if (!row.IsParametersNull())
                        {
                            moduleUpdate.SetParameters(row.Parameters);
                        }

                        // NeedsUpdate is evaluated first and sends a version query even for rows
                        // without a file name. Example: three rows, two reported older, one of
                        // them lacking FileName, gives a count of 1.
                        if (moduleUpdate.NeedsUpdate(row.Type, row.FwVersion, row.HwVersion) && !row.IsFileNameNull()
                            && !(row.FileName == string.Empty))
                        {
                            modulesCount++;
                        }
                    }
                }
            }

            // Stored so download progress can be divided across the modules that will actually be
            // sent.
            this.mNrOfModulesToUpdate = modulesCount;
            LoggerFactory.Logger.Info("ModuleUpdater: number of modules need update is " + modulesCount);
            return modulesCount;
        }

        /// <summary>
        /// Determines which modules need update (based on the update file) and performs an update of all required modules
        /// </summary>
        /// <param name="deviceType">device type defined in the update file</param>
        /// <param name="updateFile">Update file path</param>
        public void UpdateAllModules(int deviceType, string updateFile)
        {
            // Used only for DirectoryName, so each row's FileName is resolved relative to the
            // update file's folder.
            FileInfo updateFileInfo = new FileInfo(updateFile);
            DSModuleUpdate updateInfo = new DSModuleUpdate();
            updateInfo.ReadXml(updateFile);
            // When UpdateNeeded has not run or found nothing, it is run here, which sends a second
            // round of version queries to the instrument.
            if (this.mNrOfModulesToUpdate <= 0)
            {
                this.mNrOfModulesToUpdate = this.UpdateNeeded(deviceType, updateFile);
            }

            foreach (DSModuleUpdate.DeviceRow device in updateInfo.Device.Rows)
            {
                if (device.Type != deviceType)
                {
                    continue;
                }

                foreach (DSModuleUpdate.UpdateUnitRow unit in device.GetUpdateUnitRows())
                {
                    if (!this.mModuleUpdates.ContainsKey(unit.Type))
                    {
                        continue;
                    }

                    IModuleUpdate moduleUpdate = this.mModuleUpdates[unit.Type];
                    foreach (DSModuleUpdate.UpdateModuleRow row in unit.GetUpdateModuleRows())
                    {
                        if (!row.IsParametersNull())
                        {
                            moduleUpdate.SetParameters(row.Parameters);
                        }

                        if (moduleUpdate.NeedsUpdate(row.Type, row.FwVersion, row.HwVersion))
                        {
                            // Rows without a file name are skipped, matching the counting rule in
                            // UpdateNeeded.
                            if (row.IsFileNameNull() || row.FileName == string.Empty)
                            {
                                continue; 
                            }

                            LoggerFactory.Logger.Info(string.Format("ModuleUpdater: starting update for unit {0} / module {1}", unit.Name, row.Name));
                            // A missing RestartTimeout becomes 0, so FileBasedDownload skips its
                            // restart wait; a missing RestartInstrument becomes false, so no "RES"
                            // is sent.
                            var restartTimeOut = row.IsRestartTimeoutNull() ? 0 : row.RestartTimeout;
                            var restartInstrument = !row.IsRestartInstrumentNull() && row.RestartInstrument;
                            IModuleDownload fileDwnl = FileBasedDownload.Generate(
                                updateFileInfo.DirectoryName + "\\" + row.FileName,
                                row.CheckSum,
                                restartTimeOut,
                                restartInstrument);
                            // A file absent from disk is logged and skipped, but it still counts
                            // in mNrOfModulesToUpdate.
                            if (!fileDwnl.IsSourceValid)
                            {
                                LoggerFactory.Logger.Info(string.Format("ModuleUpdater Error: file not found for unit {0} / module {1}", unit.Name, row.Name));
                                continue;
                            }

                            // Subscribed before Execute so every progress event of this module
                            // reaches the callback handler.
                            fileDwnl.DownloadInProgress += this.FileDwnlOnDownloadInProgress;
                            // The file is sent only when the instrument gives the expected start
                            // reply; otherwise the module is skipped without logging.
                            if (moduleUpdate.StartUpdate(row.Type))
                            {
                                fileDwnl.Execute(this.mCommunication);
                                // Pauses one second after each download before the next module row
                                // is queried.
                                Thread.Sleep(1000);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines which modules need update (based on the update file) and performs an update of all required modules
        /// </summary>
        /// <param name="callBack">Callback handler for the progress info</param>
        /// <param name="args">click handler</param>
        /// <returns>empty if everything went ok, or error message</returns>
        public string UpdateAllModules(IBackgroundTaskCallback callBack, object args)
        {
            // Stored so FileDwnlOnDownloadInProgress can forward progress during the nested call.
            this.mBackgroundTaskCallback = callBack;
            // WaitBeforeSendTime is a shared static; the saved value is restored in finally even
            // when the update throws.
            int defSendWait = CommunicationDialog.WaitBeforeSendTime;
            try
            {
                var moduleUpdateArguments = args as DeviceModuleUpdaterArgs;
                // Any argument that is not DeviceModuleUpdaterArgs raises an exception, which the
                // catch below turns into the returned message.
                if (moduleUpdateArguments == null)
                {
                    throw new ArgumentNullException("DeviceModuleUpdaterArgs");
                }

                CommunicationDialog.WaitBeforeSendTime = 1;
                this.UpdateAllModules(moduleUpdateArguments.DeviceType, moduleUpdateArguments.UpdateFile);
            }
            catch (Exception e)
            {
                // Every failure becomes its message string; an empty return means success.
                return e.Message;
            }
            finally
            {
                CommunicationDialog.WaitBeforeSendTime = defSendWait;    
            }

            return string.Empty;
        }

        private void FileDwnlOnDownloadInProgress(object sender, DownloadInProgressArgs downloadInProgressArgs)
        {
            if (this.mBackgroundTaskCallback == null) return;
            // A report of 100 marks one module finished and clears the current-module share.
            if (downloadInProgressArgs.PercentageDone == 100)
            {
                this.mTotalNrOfModulesCompleted++;
                this.mCurentModulePercentageDone = 0;
            }
            else
            {
                this.mCurentModulePercentageDone = downloadInProgressArgs.PercentageDone;
            }

            // Example: 4 modules to update, 1 finished, current at 50 gives (50 + 100) / 4 = 37.
            // Math.Max avoids division by zero when the count is 0 or -1, and the result is capped
            // at 100.
            int percentageDone = (this.mCurentModulePercentageDone + this.mTotalNrOfModulesCompleted * 100) / Math.Max(1, this.mNrOfModulesToUpdate);
            this.mBackgroundTaskCallback.ReportProgress(percentageDone > 100 ? 100 : percentageDone);
        }
    }
}
