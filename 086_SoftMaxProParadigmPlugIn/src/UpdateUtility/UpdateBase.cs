/*
 * Base for package-driven instrument updaters. Initialize loads the XML package from the
 * SystemUpdater folder and hands the first row whose DeviceName matches the reader to the
 * subclass's ParseDatsSetRow. That method fills MVersion and MFile, and CompareVersions then sets
 * MNeedsUpdate. A subclass's Update later calls StartUpdate, which sends the file or a reset
 * command. StartUpdate then blocks the calling thread, pumping UI messages, until a timer sets a
 * flag. Initialize must run before Update, and Dispose releases the timer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Timers;
using System.Windows.Forms;
using Apex.Device;
using Apex.Remoting;
using Nordanix.ResourceReader;
using GALRARIX.ExceptionLogging;
using SoftMaxPro.ParadigmPlugIn.Properties;
using Resources = SoftMaxPro.ParadigmPlugIn.Properties.Resources;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using Nordanix.Controls;

namespace SoftMaxPro.ParadigmPlugIn.UpdateUtility
{
    /// <summary>
    /// Responsible for carrying out all actions necessary for an instrument Firmware upgrade.
    /// 
    /// This class will:
    /// 1. Notify the user of the need to upgrade.
    /// 2. Parse the data set supplied with the
    ///    upgrade files to determine the appropriate file to use.
    /// 3. Perform the update.
    /// 4. Sleep for a pre-determined timeout period, while the
    ///    instrument reads the new firmware and re-initializes.
    /// </summary>
    internal abstract class UpdateBase : IDisposable
    {
        #region Properties
        /// <summary>
        /// Set by Initialize, the VersionNew setter or a subclass. Callers read it through
        /// NeedsUpdate.
        /// </summary>
        protected bool MNeedsUpdate;
        /// <summary>
        /// Passed to FWUpdate to select which device component receives the file.
        /// </summary>
        protected FWTypes MFwType;
        /// <summary>
        /// Target version from the package. Empty means no matching row or no version column, and
        /// Initialize then reports no update.
        /// </summary>
        protected string MVersion = string.Empty;
        /// <summary>
        /// Full path of the update file. StartUpdate silently does nothing if this file does not
        /// exist.
        /// </summary>
        protected string MFile = string.Empty;
        protected string MCurrentVersion = string.Empty;
        /// <summary>
        /// Package name given to Initialize, kept so subclasses can build further updaters from the
        /// same package.
        /// </summary>
        protected string MUpdateFileName;
        #endregion

        #region Private member variables

        /// <summary>
        /// Polled by StartUpdate's wait loop and set by the timer handler, which runs on a
        /// thread-pool thread.
        /// </summary>
        private bool mRestarted;
        /// <summary>
        /// The 29 000 ms interval is only the initial value; StartUpdate replaces it with each
        /// call's timeout.
        /// </summary>
        private readonly System.Timers.Timer mStartUpTimer = new System.Timers.Timer(29000);

        #endregion

        #region Constructor

        protected UpdateBase()
        {
            AddSecondsForInit = 0;
            // Subscribed once per instance, so every StartUpdate call reuses the same handler.
            mStartUpTimer.Elapsed += StartUpTimerElapsed;
        }

        #endregion

        #region Public interface
        public abstract string UpdateInfoText { get; }
        public abstract void Update(Fluoro reader);
        #endregion
        #region Helper methods

        public string VersionCurrent => MCurrentVersion;

        /// <summary>
        /// The setter recomputes NeedsUpdate immediately against the current version, so a caller
        /// can test any target version after Initialize.
        /// </summary>
        public string VersionNew
        {
            get { return MVersion; }
            set
            {
                MVersion = value;
                MNeedsUpdate = CompareVersions();
            }
        }

        public string FileName => MFile;


        public bool NeedsUpdate => MNeedsUpdate;

        /// <summary>
        /// Subclasses add this to their base wait. For example, 110 gives 29000 + 110 × 1000 = 139
        /// 000 ms.
        /// </summary>
        public int AddSecondsForInit { get; set; }

        /// <summary>
        /// Virtual so a subclass can add its own check after the package is read, as EepromClass
        /// does.
        /// </summary>
        public virtual void Initialize(string fileName, Fluoro reader, string currentVersion)
        {
            Initialize(fileName, reader.Name, currentVersion);
        }

        public void Initialize(string fileName, string readerName, string currentVersion)
        {
            MUpdateFileName = fileName;
            MCurrentVersion = currentVersion;
            using (DSSysItems dsSysItems = LoadConfigFile(fileName))
            {
                // Only the first row for this reader is used. If none matches, MVersion and MFile
                // keep their previous values.
                foreach (DSSysItems.UpdatePackageRow updrow in dsSysItems.UpdatePackage.Rows)
                {
                    if (updrow.DeviceName != readerName)
                    {
                        continue;
                    }
                    ParseDatsSetRow(updrow);
                    break;
                }
            }
            // The empty-version guard keeps subclasses from comparing against a missing target.
            MNeedsUpdate = !string.IsNullOrEmpty(MVersion) && CompareVersions();
        }

        protected abstract void ParseDatsSetRow(DSSysItems.UpdatePackageRow updrow);
        protected abstract bool CompareVersions();


        /// <summary>
        /// Expects "V&lt;major.minor&gt; &lt;token&gt; &lt;dd.mm.yyyy&gt;". For "V1.2 b32
        /// 14.01.2009", this gives 1.2, build 32 (the token contains a B), and 14 January 2009 in
        /// German date order. A token without a B leaves build 0.
        /// </summary>
        protected static void GetVersionSubInfo(string version, out double majmin, out int build, out DateTime date)
        {
            // The split is outside the try, so a null version throws NullReferenceException
            // instead of ArgumentException.
            var vers = version.Split(' ');
            try
            {
                majmin = double.Parse(vers[0].Substring(1), System.Globalization.CultureInfo.InvariantCulture);
                build = 0;
                if (vers[1].ToUpperInvariant().Contains("B")) //old scheme for beta versions
                    build = int.Parse(vers[1].Substring(1), System.Globalization.CultureInfo.InvariantCulture);
                date = DateTime.Parse(vers[2], new System.Globalization.CultureInfo("de-DE", false));
            }
            catch
            {
                // Missing tokens, a bad number or a bad date all become the same
                // ArgumentException.
                throw new ArgumentException("Illegal version format");
            }
        }


        [ExcludeFromCodeCoverage]
        protected void StartUpdate(Fluoro reader, int timeout, bool runUpdate)
        {
            // The update is skipped without error unless the link is online or already in
            // firmware-update mode.
            if (reader.CommDevice.State != DeviceStates.Online && reader.CommDevice.State != DeviceStates.FWUpdate)
                    return;

            if (!System.IO.File.Exists(MFile))
                return;

            BusyDialog bd = null;
            try
            {
                // When runUpdate is false, no file is sent; only a reset command is issued and the
                // wait follows.
                if (runUpdate) reader.FWUpdate(MFwType, MFile);
                else reader.SendSimpleCmd("RES", 6, 30);
                // The flag is cleared before the timer starts, so a value left from an earlier
                // call cannot end this wait early.
                mRestarted = false;
                mStartUpTimer.Interval = timeout;
                mStartUpTimer.Start();

                // The step count matches the 250 ms loop. For example, 29 000 ms gives 116 steps,
                // so the bar fills when the timer fires.
                bd = new BusyDialog((int) (mStartUpTimer.Interval/250), true)
                    {DisplayText = Resources.ParadigmReader_Initializing_Instrument};

                do
                {
                    // Pumping messages keeps the UI responsive while this thread waits. The loop
                    // ends only when StartUpTimerElapsed sets the flag.
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(250);
                    bd.PerformStep();
                } while (!mRestarted);
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                ExceptionLogger.LogException(e);
                // The error is shown and logged, then rethrown so the caller can abort the
                // remaining updates.
                throw;
            }
            finally
            {
                // Stopping here also covers the failure path, so the timer cannot fire after the
                // method returns.
                mStartUpTimer.Stop();
                if (bd != null)
                {
                    bd.Close();
                    bd.Dispose();
                }
            }
        }

        private static DSSysItems LoadConfigFile(string filename)
        {
            DSSysItems dsSysItems = new DSSysItems();
            try
            {
                // Builds "<base>SystemUpdater\<filename>.xml". A missing file yields an empty data
                // set, and Initialize then finds no row.
                string xmlFile = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}\\{2}.xml", DirectoryLookup.GetAllUsersBaseDir, "SystemUpdater", filename);
                if (System.IO.File.Exists(xmlFile)) dsSysItems.ReadXml(xmlFile);
            }
            catch (Exception e)
            {
                // Read errors are logged and not rethrown; the data set is still returned to
                // Initialize.
                System.Diagnostics.Trace.WriteLine("Error loading configuration file: " + e.Message);
                ExceptionLogger.LogException(e);
                dsSysItems.Dispose();
            }
            return dsSysItems;
        }
        #endregion
        #region Eventhandler and callbacks
        [ExcludeFromCodeCoverage]
        private void StartUpTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping here makes the timer fire once per StartUpdate, because System.Timers.Timer
            // repeats by default.
            mStartUpTimer.Stop();
            System.Diagnostics.Trace.WriteLine("StartUpTimer elapsed. Instrument initialization finished!");
            mRestarted = true;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only the timer is released. Call this after the last StartUpdate, because a disposed
        /// timer cannot be restarted.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)mStartUpTimer).Dispose();
        }

        #endregion
    }
}
