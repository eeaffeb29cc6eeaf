/*
 * Wraps a FluoroNG instrument, obtained from an instrument detector, behind the IParadigmReader
 * interface. When it is not automated, the constructor writes remoting port settings: SiLA
 * exclusion and five custom device IP entries. Initialize connects or replaces the reader,
 * subscribes to its status changes so that ReaderWentOffline can be raised, and then runs the
 * firmware update check. Cartridge queries flow from GetInstalledCartridgePool to
 * GetVisibleCartridgePool to FindCartrige, and detection methods are resolved from the reader's
 * method providers by cartridge and technique. Many members dereference Reader or Config with no
 * null check, so a reader must be set by Initialize first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;
using Nordanix.Controls;
using Nordanix.Controls.IInteractionServices;
using Nordanix.Controls.InteractionServices;
using Nordanix.ResourceReader;
using Apex.Device;
using Apex.Device.Cartridges;
using Apex.Device.Methods;
using SoftMaxPro.Logger;
using GALRARIX.ExceptionLogging;
using System.Windows.Forms;
using SoftMaxPro.ParadigmPlugIn.DeviceDetection;
using System.Diagnostics;
using System.Globalization;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.Utilities;
namespace SoftMaxPro.ParadigmPlugIn
{
    /// <summary>
    /// Paradigm reader
    /// </summary>
    public class ParadigmReader : ParadigmFilterMaxReader, IParadigmReader
    {
        /// <summary>
        /// The Paradigm reader is always a FluoroNG instrument.
        /// </summary>
        protected new FluoroNG Reader
        {
            // The as cast yields null when the base reader is not a FluoroNG, so every null check
            // on Reader also covers a reader of another type.
            get { return base.Reader as FluoroNG; }
            set { base.Reader = value; }
        }

        /// <summary>
        /// Paradigm Factory
        /// </summary>
        public static IParadigmReader CreateReader(bool automated, IInstrumentDetector detector)
        {
            // Only the detector is checked, and the exception carries no parameter name.
            if (detector == null)
                throw new ArgumentNullException();
            return new ParadigmReader(automated, detector);
        }

        /// <summary>
        /// Can be changed later through IsAutomated, but the constructor reads it only once, to
        /// decide whether ports are configured; Initialize and CheckUpdateFW_PIC read the current
        /// value.
        /// </summary>
        protected bool mAutomated;
        protected readonly IInstrumentDetector mParadigmDetector;
        protected readonly IInteractionService mInteractionService;
        
        /// <summary>
        /// constructor
        /// </summary>
        protected ParadigmReader(bool automated, IInstrumentDetector detector)
        {
            this.mAutomated = automated;
            this.mParadigmDetector = detector;
            // Each construction registers a freshly generated interaction service and then reads
            // the registered one back into mInteractionService.
            DependencyManager.SetDependency<IInteractionService>(InteractionService.Generate());
            mInteractionService = DependencyManager.GetDependency<IInteractionService>();

            // In automated mode all port configuration below is skipped.
            if (this.mAutomated)
                return;
            // True only when the DisableSiLASupport setting reads "false" in any casing; a missing
            // setting defaults to "True", which gives false.
            bool excludeSiLAPorts = bool.FalseString.ToLower(CultureInfo.CurrentCulture) == SettingsUtility.GetAppSetting("DisableSiLASupport", true.ToString()).ToLower(CultureInfo.CurrentCulture);
            // Property writes must happen between OpenConfig and CloseConfig, which bracket the
            // edits to the listener config in the template directory.
            Apex.Remoting.ConnectablePort.OpenConfig(DirectoryLookup.GetTemplateDir + "\\Listener.exe.config");
            Apex.Remoting.ConnectablePort.SetCustomProperty("NET", "exclude", excludeSiLAPorts.ToString());
            Apex.Remoting.ConnectablePort.SetCustomProperty("NETLEGACY", "exclude", excludeSiLAPorts.ToString());
            // The loop runs for i = 1 to 5, writing customDeviceId1 through customDeviceId5.
            for (int i = 1; i < 6; i++)
                ReadAndSetIpAddresses(i);
            Apex.Remoting.ConnectablePort.CloseConfig(true, false);
        }

        private void ReadAndSetIpAddresses(int i)
        {
            // A missing setting yields an empty string, which is still written as the ip property.
            string appSetting = SettingsUtility.GetAppSetting("customDeviceId" + i, "");
            Apex.Remoting.ConnectablePort.SetCustomProperty("customDeviceId" + i, "ip", appSetting.ToString());
        }

        /// <summary>
        /// Empty hook for subclasses; isSimulation is not used here.
        /// </summary>
        public virtual void AddCustomCartridges(bool isSimulation)
        {
         
        }

        public void Uninitialize()
        {
            Trace.WriteLine("ParadigmReader::Uninitialize().");
            // Releases the instrument connection through the base SilentDisconnect.
            this.SilentDisconnect();
        }

        public bool IsTopDrawerCartridgeInstalled(Cartridge cartridge)
        {
            // Config itself reads Reader.V2Config, so this requires Reader to be set; a null
            // Reader throws rather than returning false. PositionOf above -1 means the top keeper
            // holds the cartridge.
            if (this.Config == null || this.Config.TopKeeper == null)
                return false;
            else 
                return this.Config.TopKeeper.PositionOf(cartridge) > -1;
        }

        /// <summary>
        /// Same Reader precondition as Config; the base implementation is used only when the
        /// V2Config is null.
        /// </summary>
        public override string GetInstrumentSerialNumber()
        {
            if(Config != null)
                return this.Config.SerialNr;

            return base.GetInstrumentSerialNumber();
        }

        public override bool IsMeasTechSupported(string cartridgeName, MeasureTech measTech)
        {   
            // A technique counts as supported exactly when GetDetectMethod resolves a method,
            // including its cartridge-level technique swap.
            IDetectMethod detectionMethod = this.GetDetectMethod(cartridgeName, measTech);
            return detectionMethod != null;
        }

        public virtual Cartridge[] GetInstalledCartridgePool()
        {
            // Returns null rather than an empty array when there is no reader, and callers such as
            // GetVisibleCartridgePool pass that null on.
            if (this.Reader == null)
                return null;

            var installed = new List<Cartridge>();
            var supported = new List<Cartridge>();

            // While disconnected, the configured cartridge pool is used; while connected, the pool
            // is built from the top keeper's installed cartridges followed by the bottom keeper's.
            if (!Reader.Connected)
            {
                installed.AddRange(Reader.V2Config.CartridgePool);
            }
            else
            {
                installed.AddRange(Reader.V2Config.TopKeeper.Installed);
                installed.AddRange(Reader.V2Config.BottomKeeper.Installed);
            }

            foreach (var cart in installed)
            {
                // Only recognized cartridges are kept, in their original order; the result can be
                // empty.
                if (cart.Recognized)
                    supported.Add(cart);
            }
            return supported.ToArray();
        }

        public virtual Cartridge[] GetVisibleCartridgePool()
        {
            // A null pool, meaning no reader, propagates as null.
            var installedCarts = GetInstalledCartridgePool();
            if (installedCarts == null)
                return null;
            var visibleCarts = new List<Cartridge>();
            foreach(var cart in installedCarts)
            {
                if (ShouldCartBeVisible(cart,installedCarts))
                    visibleCarts.Add(cart);
            }
            return visibleCarts.ToArray();
        }

        protected virtual bool ShouldCartBeVisible(Cartridge cart, Cartridge[] pool)
        {
            // Hidden cartridges are never visible and non-Puffer cartridges always are. A Puffer
            // is visible only when the pool also holds a DTALower with the same serial number, so
            // a Puffer with serial 7 shows only if a DTALower with serial 7 is present.
            if (cart.IsHidden)
                return false;
            else if (cart.Type != CartridgeType.Puffer)
                return true;
            else
            {
                foreach(var otherCart in pool)
                {
                    if (otherCart.Type == CartridgeType.DTALower && cart.SerialNr == otherCart.SerialNr)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// GetCartridgeNames
        /// </summary>
        public string[] GetCartridgeNames()
        {
            // Returns null with no reader; otherwise it returns the aliases of the visible pool in
            // order, possibly as an empty array.
            Cartridge[] cartPool = this.GetVisibleCartridgePool();
            string[] carts = null;
            if (cartPool != null)
            {
                carts = new string[cartPool.Length];
                for (int index = 0; index < cartPool.Length; ++index)
                    carts[index] = cartPool[index].Alias;
            }
            return carts;
        }

        /// <summary>
        /// WaitForInactiveConnectionThenGetDrawerStatus
        /// </summary>
        /// <param name="maxRetries"></param>
        /// <param name="msPerRetry"></param>
        public void WaitForInactiveConnectionThenGetDrawerStatus(int maxRetries, int msPerRetry)
        {
            // The pre-increment limits the wait to maxRetries − 1 sleeps; with maxRetries 3 it
            // sleeps at most twice, and with 1 or less it never sleeps. The connector is re-read
            // on each pass, and nothing follows the loop.
            int retries = 0;
            while (this.DirectAccess.Connector != null && this.DirectAccess.Connector.Active && ++retries < maxRetries)
                Thread.Sleep(msPerRetry);
        }

        public virtual MethodProvider[] GetMethodsFromSelectedCartridge(string cartridge)
        {
            // Reader is dereferenced with no null check.
            MethodProvider[] methodPool = this.Reader.DetectionMethodProviders;
            var methodList = new List<MethodProvider>();
            // An unknown alias gives an empty array, not null.
            Cartridge selectedCart = this.FindCartrige(cartridge);
            if (selectedCart != null)
            {
                foreach (var method in methodPool)
                {
                    if (method.IsUsing(selectedCart))
                        methodList.Add(method);
                }
            }
            return methodList.ToArray();
        }
    
        
        
        /// <summary>
        /// GetDetectMethod
        /// </summary>
        public IDetectMethod GetDetectMethod(string cartridge, MeasureTech measTech)
        {
            // The lookup goes through the visible pool, so a hidden or unmatched Puffer cartridge
            // resolves to null here.
            Cartridge selectedCartridge = this.FindCartrige(cartridge);
            if (selectedCartridge == null)
                return null;

            // Swaps between the two alpha techniques to match the cartridge level: a LuminecentA
            // cartridge asked for AlphaFC uses FluoroNGAlpha, and a Solid cartridge asked for
            // FluoroNGAlpha uses AlphaFC. Other combinations pass through unchanged.
            if (selectedCartridge.Level == CartridgeLevel.LuminecentA && measTech == MeasureTech.AlphaFC)
                measTech = MeasureTech.FluoroNGAlpha;
            else if (selectedCartridge.Level == CartridgeLevel.Solid && measTech == MeasureTech.FluoroNGAlpha)
                measTech = MeasureTech.AlphaFC;

            var selectedTechniqueProvider = this.GetMethodProvider(selectedCartridge, measTech);

            if (selectedTechniqueProvider == null)
                return null;
            else
            {
                // There are three cases. With no filter sets, a single method is built with an
                // empty filter. With the alias exactly "TUNE", the "Selectable Wavelength" filter
                // is used. Otherwise one method is built per filter set and merged by
                // DetectionMethodUtil.MergeFilters, so a provider with two sets yields two methods
                // merged into one.
                if (selectedTechniqueProvider.FilterSets.Length == 0)
                    return selectedTechniqueProvider.GetMethod("", this.Reader, "");
                else if (cartridge == "TUNE")
                    return selectedTechniqueProvider.GetMethod("", this.Reader, "Selectable Wavelength");
                else
                {
                    List<IDetectMethod> allFilters = 
                        selectedTechniqueProvider.FilterSets.Select(
                            fset => selectedTechniqueProvider.GetMethod("", this.Reader, fset)
                        ).ToList();

                    return DetectionMethodUtil.MergeFilters(allFilters);
                }
            }
            
        }

        protected MethodProvider GetMethodProvider(Cartridge cart, MeasureTech measTech, string methodName ="")
        {
            // Returns the first provider, in pool order, that uses the cartridge, has the
            // technique and whose MethodType contains methodName as an ordinal substring. An empty
            // name matches any provider, and null is returned when none match.
            MethodProvider[] methodPool = this.Reader.DetectionMethodProviders;
            foreach (MethodProvider method in methodPool)
            {
                if (method.IsUsing(cart) && method.Technique == measTech)
                {
                    if (string.IsNullOrEmpty(methodName) || method.MethodType.Contains(methodName))
                        return method;
                }
            }
            return null;
        }

        protected virtual Cartridge FindCartrige(string cartridge)
        {
            // The loop has no break, so when aliases repeat, the last matching cartridge wins. The
            // comparison is an exact string match.
            Cartridge selectedCartridge = null;
            Cartridge[] cartPool = GetVisibleCartridgePool();
            if (cartPool != null)
            {
                foreach (var c in cartPool)
                {
                    if (cartridge == c.Alias)
                        selectedCartridge = c;
                }
            }

            return selectedCartridge;
        }

        /// <summary>
        /// CreateDetectionMethod
        /// </summary>
        public virtual IDetectMethod CreateDetectionMethod(string cartridge, SoftMaxPro.ParadigmPlugIn.Settings.IMultimodeSettings readerSettings)
        {
            if (this.Reader == null)
                return null;

            // SelectedMethod supplies the technique; a null result is passed on and tolerated by
            // SetDefaultWavelengths.
            IDetectMethod detectionMethod = GetDetectMethod(cartridge, readerSettings.SelectedMethod);
            SetDefaultWavelengths(detectionMethod);
            return detectionMethod;
        }

        protected void SetDefaultWavelengths(IDetectMethod method)
        {
            if (method == null) return;

            // Each parameter whose description contains "wavelength" in any case is set to its
            // first legal value; such parameters with no legal values keep their value.
            foreach (var param in method.Parameters)
            {
                if (param.Description.ToLower().Contains("wavelength"))
                {
                    if (param.LegalValues.Count > 0)
                        param.Value = param.LegalValues[0];
                }
            }
        }

        /// <summary>
        /// OpenDrawer
        /// </summary>
        public void OpenDrawer()
        {
            // Equivalent to the three-argument overload with -1 for both positions and locked set
            // to false.
            this.Reader.Eject(-1, -1, false);
        }

        public Cartridge GetTopKeeperCartridge(int index)
        {
            // The index goes straight to the keeper's indexer, so out-of-range handling is the
            // keeper's.
            if (this.Config == null)
                return null;
            else
                return this.Config.TopKeeper[index];
        }

        public Cartridge GetBottomKeeperCartridge(int index)
        {
            if (this.Config == null)
                return null;
            else
                return this.Config.BottomKeeper[index];
        }

        /// <summary>
        /// Open the Drawer
        /// </summary>
        /// <param name="xPosition">x location of drawer</param>
        /// <param name="yPosition">y location of drawer</param>
        /// <param name="locked">Lock or Unlock Instrument</param>
        public void OpenDrawer(int xPosition, int yPosition, bool locked)
        {
            Reader.Eject(xPosition, yPosition, locked);
        }

        /// <summary>
        /// Returns a ready to use maintenance operation object for the filtermax paradigm
        /// </summary>
        public virtual IMaintenanceOperations Maintenance
        {
            get
            {
                // A new maintenance object is generated on every get.
                return MultimodeMaintenanceOperations.Generate(Reader);
            }
        }

        public void CloseDrawer()
        {
            // Closing the drawer is done by the reader's Load call.
            Reader.Load();
        }


        public bool DiagnosticsModeEnabled 
        { 
            get
            {
                // With no reader, the getter reports false and the setter does nothing.
                if (Reader == null)
                    return false;
                else
                    return this.Config.ReadDiagnostic;
            } 
            
            set
            {
                if(Reader != null)
                    this.Config.ReadDiagnostic = value;
            } 
        
        
        }

        public V2Config Config
        {
            get
            {
                // No null check on Reader, so callers that test Config for null still need a
                // reader.
                return this.Reader.V2Config;
            }
        }

        /// <summary>
        /// Copies the current method and makes the appropriate changes for the current type of plate (optimization method)
        /// </summary>
        /// <param name="method">The method we are gonna copy</param>
        /// <param name="cartridge">Name of the selected cartridge</param>
        /// <returns>A copy of the method ready for optimization</returns>
        public virtual IDetectMethod GetMethodForOptimization(IDetectMethod method, string cartridge)
        {
            // Changes below go to the object returned by CopyOfDetectionMethod, which is built
            // through GetDetectMethod for the given cartridge with the original's settings
            // applied.
            IDetectMethod copy = CopyOfDetectionMethod(method, cartridge);

            switch (copy.MeasTech)
            {
                case MeasureTech.FluorescenceIntensityTop:
                    // For top fluorescence intensity, wavelength scans and any read with the
                    // Kinetic bit set become single monochromatic reads at "400" in the first
                    // parameter. Path check is then switched off when the method has one.
                    if (copy.IsWavelengthScan || (copy.MeasType & MeasureTypes.Kinetic) != MeasureTypes.None)
                    {
                        copy.MeasType = MeasureTypes.Monochromatic;
                        copy.Parameters[0].Value = "400";
                    }
                    if (copy is IPathCheck && ((IPathCheck)copy).PathCheck != null)
                        ((IPathCheck)copy).PathCheck.Value = false;
                    break;
                case MeasureTech.Luminescence:
                case MeasureTech.Absorbance:
                case MeasureTech.FluorescenceRET:
                case MeasureTech.TimeResolvedFRET:
                    // For these techniques only wavelength scans change: the first parameter
                    // becomes "1" or 1, depending on whether the legal values hold a string or a
                    // number; if neither is present, it is left unchanged.
                    if (copy.IsWavelengthScan)
                    {
                        copy.MeasType = MeasureTypes.Monochromatic;
                        if (copy.Parameters[0].LegalValues.Contains("1"))
                            copy.Parameters[0].Value = "1";
                        else if (copy.Parameters[0].LegalValues.Contains(1))
                            copy.Parameters[0].Value = 1;
                    }
                    break;
                case MeasureTech.FluoroNGAlpha:
                case MeasureTech.AlphaFC:
                    // Only an exact Kinetic type is converted here, not a combined flag value.
                    // Interval and duration are read before the type change and written back after
                    // it, so they keep their values across the switch to Monochromatic.
                    if (copy.MeasType == MeasureTypes.Kinetic)
                    {
                        double interval = (double)copy.Parameters[0];
                        double duration = (double)copy.Parameters[1];
                        copy.MeasType = MeasureTypes.Monochromatic;
                        copy.Parameters[0].Value = interval;
                        copy.Parameters[1].Value = duration;
                    }
                    break;
            }

            return copy;
        }

        /// <summary>
        /// Returns True if the pair <<Reader-Method>> supports measurement optimization
        /// </summary>
        public bool SupportsOptimization(IParadigmSettings readerSettings)
        {
            // The settings' method is converted for optimization; any wavelength scan still left,
            // in techniques the switch does not handle, is forced to Monochromatic next.
            IDetectMethod copy = GetMethodForOptimization(readerSettings.DetectMethod, readerSettings.SelectedCartridge);

            if(copy.IsWavelengthScan) 
                copy.MeasType = MeasureTypes.Monochromatic;

            // A bottom read on a reader with a lower Z transport is rejected outright; otherwise
            // either read-height or labware optimization is enough.
            bool fromBottom = readerSettings.SensitivitySettings != null && readerSettings.SensitivitySettings.IsReadFromBottom;
            if (fromBottom && Reader.HasLowerZTransport)
                return false;

            return DoesMethodSupportReadHeightOptimization(copy, fromBottom) || DoesMethodSupportLabwareOptimization(copy, readerSettings.Plate);
        }

        public bool DoesMethodSupportReadHeightOptimization(IDetectMethod method, bool readFromBottom)
        {
            // A null method yields false before the reader is asked.
            return method != null && Reader.CanOptimizeReadHeight(method.MeasTech, new List<IDetectMethod>{method}, readFromBottom);
        }

        public bool DoesMethodSupportLabwareOptimization(IDetectMethod method, Readers.SettingsModel.PlateDescriptor plate)
        {
            // The plate is cast to ParadigmPlateDescriptorSettings, so a different PlateDescriptor
            // type throws InvalidCastException.
            return method != null && Reader.CanDoLabwareOptimization(method, LabwareUtil.CreateLabware((Settings.ParadigmPlateDescriptorSettings)plate, this, null), null);
        }

        public virtual bool CanReadFromBottom(string selectedCartridge, ReaderInterface.ReadMode readMode, ReaderInterface.ReadType readType)
        {
            // Matches by Name, not Alias as FindCartrige does, over the configured pool regardless
            // of connection state. The first match decides: true when its supported level includes
            // the LuminecentA bit. With no match, the result is false.
            foreach (var cart in this.Reader.V2Config.CartridgePool)
            {
                if (cart.Name == selectedCartridge)
                    return (Reader.GetSupportedLevelByCartridge(cart) & CartridgeLevel.LuminecentA) > 0;
            }
            return false;
        }

        

        public bool IsPMT2Installed()
        {
            // True only when all bits of the high-sensitivity PMT feature are set.
            return (Config.Features & FluoroFeatures.MultimodeHighSensitivityPMT) == FluoroFeatures.MultimodeHighSensitivityPMT;
        }

        public void LockInstrument()
        {
            try
            {
                // The dialog is shown modally; once it closes, a reader whose transport is locked
                // is disconnected via Uninitialize. Any exception is logged and not rethrown.
                RQProcedure rq = new RQProcedure(this.Reader);
                rq.ShowDialog();
                if (Reader.TransportLocked)
                {
                    Uninitialize();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.LogException(ex);
            }
        }

        public bool IsAutomated
        {
            get
            {
                return this.mAutomated;
            }

            set
            {
                this.mAutomated = value;
            }
        }

        public bool IsTransmittedLightCartridgeInstalled()
        {
            Cartridge[] installedCarts = GetInstalledCartridgePool();
            if (installedCarts == null)
                return false;
            foreach (Cartridge cart in installedCarts)
            {
                // Null entries are skipped, and the first TA cartridge returns true.
                if (cart != null && cart.Type == CartridgeType.TA)
                    return true;
            }
            return false;
        }

        public IInstrument GetInstrument()
        {
            return DirectAccess;
        }

        public bool IsConnected(out List<string> port)
        {
            // Delegates entirely to the detector, which fills the port list.
            return mParadigmDetector.IsConnected(out port);
        }

        public virtual ReaderInterface.ReaderStatus Initialize(string communicationName, int version)
        {
            try
            {
                Trace.WriteLine("ParadigmReader::Initialize().");
                // An existing reader is reused only if it has a comm device, is connected and is
                // on the same port; otherwise the old reader is unhooked and disconnected, and a
                // new one comes from the detector.
                if (this.Reader == null || this.Reader.CommDevice == null || !this.Reader.Connected || this.Reader.CommDevice.Port != communicationName)
                {
                    if (this.Reader != null)
                    {
                        // Removing the handler first means later status changes from the old
                        // reader no longer reach ReaderOnStatusChanged.
                        this.Reader.StatusChanged -= new InstrumentStatusChangedHandler(ReaderOnStatusChanged);
                        this.Reader.Disconnect();
                    }
                    this.Reader = this.mParadigmDetector.GetReaderObject(communicationName, version) as FluoroNG;
                }
                // Connects only when the comm device is Online, then subscribes and returns the
                // firmware update status; any other state falls through to Disconnected.
                if (this.Reader != null && this.Reader.CommDevice != null && this.Reader.CommDevice.State == DeviceStates.Online)
                {
                    this.Reader.Connect();
                    this.Reader.StatusChanged += new InstrumentStatusChangedHandler(ReaderOnStatusChanged);
                    return CheckUpdateFW_PIC("SystemUpdater");
                }
            }
            catch (DeviceException ex)
            {
                Trace.WriteLine("Error on Connect: " + ex.Message);
                GALRARIX.ExceptionLogging.ExceptionLogger.LogException(ex);
                // In automated mode, the logged DeviceException is rethrown; interactive mode
                // handles two specific cases and otherwise reports Disconnected.
                if (IsAutomated)
                    throw;
                else if (ex.ExtInfo.Contains("- Reader not connected"))
                {
                    SmpLogger.Error("GimliReader exception on Initialize: Simulator and Offline");
                    this.Reader = this.mParadigmDetector.GetReaderObject("", version) as FluoroNG;
                    return ReaderInterface.ReaderStatus.Disconnected;
                }
                else if (ex.Message == PropertieClass.GetText("InstrumentLockedError"))
                {
                    this.Reader.StartUnlockProcedure();
                    bool locked = true;
                    try
                    {
                        locked = Reader.TransportLocked;
                    }
                    catch (Exception exc)
                    {
                        ExceptionLogger.LogException(exc);
                    }
                    return locked ? ReaderInterface.ReaderStatus.Disconnected : CheckUpdateFW_PIC("SystemUpdater");
                }
            }
            // Reached for unhandled DeviceExceptions and for a device that is not Online; other
            // exception types propagate to the caller.
            return ReaderInterface.ReaderStatus.Disconnected;
        }

        private void ReaderOnStatusChanged(InstrumentStatusArgs args)
        {
            // Only a Closed status raises ReaderWentOffline, and all other statuses are ignored.
            if (args.Status == ConnectionStatus.Closed)
                OnReaderWentOffline();
        }

        public event EventHandler ReaderWentOffline;

        protected void OnReaderWentOffline()
        {
            // With no subscribers, nothing happens.
            if (ReaderWentOffline != null)
                ReaderWentOffline(this, new EventArgs());
        }

        protected virtual ReaderInterface.ReaderStatus CheckUpdateFW_PIC(string filename)
        {
            // Passes the current reader and automated flag so the updater can decide how to run;
            // callers here pass "SystemUpdater".
            return UpdateUtility.UpdateInstrument.UpdateIt(this.Reader, mAutomated, filename);
        }

        /// <summary>
        /// Gets a copy of the specified method.
        /// </summary>
        /// <param name="original">Method we want to duplicate.</param>
        /// <param name="cartridge">Cartridge name.</param>
        /// <returns>A copy of the method.</returns>
        public IDetectMethod CopyOfDetectionMethod(IDetectMethod original, string cartridge)
        {
            IDetectMethod detValue;
            // The destination is resolved for the cartridge using the original's technique. A null
            // destination, or any other exception in InitializeMethod, is swallowed and null is
            // returned.
            var destination = GetDetectMethod(cartridge, original.MeasTech);
            try
            {
                // Forced assignment is requested, so parameter values go through ForceAssignment
                // instead of the Value setter.
                InitializeMethod(original, destination, true);
                detValue = destination;
            }
            catch (Exception)
            {
                detValue = null;
            }

            return detValue;
        }

        /// <summary>
        /// Copies the gains from the original method.
        /// </summary>
        /// <param name="source">Original method.</param>
        /// <param name="destination">Copied method.</param>
        protected virtual IDetectMethod SetPmtAndOtherSettings(IDetectMethod source, IDetectMethod destination)
        {
            //copy the gain and attenuation
            if (source.PmtGain != null)
            {
                // Copies the attenuation selection, attenuation level and gain type in that order.
                // An exception part way leaves earlier assignments in place and is swallowed,
                // including one from a destination without PmtGain.
                try
                {
                    destination.PmtGain.Attenuation.IsSelected = source.PmtGain.Attenuation.IsSelected;
                    destination.PmtGain.Attenuation.SelectedAttenuationLevel.Value =
                        source.PmtGain.Attenuation.SelectedAttenuationLevel.Value;
                    destination.PmtGain.GainType = source.PmtGain.GainType;
                }
                catch (Exception) { }
            }

            IBottomReading source_botRead = source as IBottomReading;
            IBottomReading destination_botRead = destination as IBottomReading;

            if (source_botRead != null && destination_botRead != null)
            {
                // Bottom reading is first cleared and then copied only when the destination
                // supports it, so an unsupported destination always ends up unselected. Both
                // methods must implement IBottomReading.
                destination_botRead.IsBottomReadingSelected = false;
                if (destination_botRead.IsBottomReadingSupported)
                    destination_botRead.IsBottomReadingSelected = source_botRead.IsBottomReadingSelected;
            }

            return destination;
        }

        /// <summary>
        /// Performs all the parameter assignation / method overwriting
        /// </summary>
        private void InitializeMethod(IDetectMethod source, IDetectMethod destination, bool forceParameterAssignment)
        {
            // A LuciferaseFlash source that allows Monochromatic is forced to Monochromatic; every
            // other source passes its own type through.
            destination.MeasType =
                (source.MeasTech == MeasureTech.LuciferaseFlash && source.AllTypes.HasFlag(MeasureTypes.Monochromatic))
                ? MeasureTypes.Monochromatic : source.MeasType;
            destination.DateCreated = source.DateCreated;
            destination.DateEdited = source.DateEdited;
            destination.UserCreated = source.UserCreated;
            destination.UserEdited = source.UserEdited;
            destination = SetPmtAndOtherSettings(source, destination);

            IAdvancedWavelengthSelection source_wl = source as IAdvancedWavelengthSelection;
            IAdvancedWavelengthSelection destination_wl = destination as IAdvancedWavelengthSelection;
            // Without wavelength selection on both sides, the copy stops after type, dates, users,
            // PMT and bottom settings; no parameters are copied.
            if (source_wl == null || destination_wl == null)
            {
                return;
            }

            // Each light source is copied only if the source's own selector lists it as supported;
            // the destination's list is not checked.
            if (source_wl.GetSelector().SupportedExcitationSources.Contains(source_wl.GetSelector().SelectedExcitationSource))
                destination_wl.GetSelector().ChangeExcitationSource(source_wl.GetSelector().SelectedExcitationSource);
            if (source_wl.GetSelector().SupportedEmissionSources.Contains(source_wl.GetSelector().SelectedEmissionSource))
                destination_wl.GetSelector().ChangeEmissionSource(source_wl.GetSelector().SelectedEmissionSource);

            // Parameters are copied by index over the source's length, so a destination with fewer
            // parameters throws IndexOutOfRangeException, which CopyOfDetectionMethod catches.
            for (int i = 0; i < source.Parameters.Length; i++)
            {
                if (forceParameterAssignment)
                {
                    destination.Parameters[i].ForceAssignment(source.Parameters[i].Value);
                }
                else
                {
                    destination.Parameters[i].Value = source.Parameters[i].Value;
                }
            }
            return;
        }

        public virtual bool IsSelectedCartridgeInInstrument(Settings.IMultimodeSettings paradigmSettings, out string missingCartridge)
        {
            // missingCartridge stays empty on success and when there is no pool; it holds the
            // selected name only when the pool lacks that alias.
            missingCartridge = string.Empty;
            Cartridge[] installedCartridgePool = GetVisibleCartridgePool();
            if (installedCartridgePool == null) return false;
            bool foundCartridge = installedCartridgePool.Any(cartridge => cartridge.Alias.Equals(paradigmSettings.SelectedCartridge));
            if (!foundCartridge) missingCartridge = paradigmSettings.SelectedCartridge;
            return foundCartridge;
        }

        public virtual IParadigmRead SetupNewRead(IParadigmSettings paradigmSettings, IDataReady dataReady)
        {
            // Construction of the read is delegated to the factory, which receives this reader.
            return ParadigmReadFactory.GenerateParadigmRead(this, paradigmSettings, dataReady);
        }

        public virtual bool IsSelectedCartridgeInCorrectPosition(Settings.IMultimodeSettings paradigmSettings, out string message)
        {
            // The CartridgeMissing message stands when there is no pool, no alias match or no
            // sensitivity settings; on success it is set to null.
            message = string.Format(Properties.Resources.CartridgeMissing, paradigmSettings.SelectedCartridge);
            Cartridge[] installedCartridgePool = GetVisibleCartridgePool();

            if(installedCartridgePool == null)
                return false;

            foreach (Cartridge cartridge in installedCartridgePool)
            {
                if (paradigmSettings.SensitivitySettings != null
                    && cartridge.Alias.Equals(paradigmSettings.SelectedCartridge))
                {
                    // Built-in cartridges skip both position checks. A non-built-in Solid
                    // cartridge with a bottom read, or a non-built-in LuminecentA cartridge with a
                    // top read, returns false with the matching mismatch message.
                    if (paradigmSettings.SensitivitySettings.IsReadFromBottom
                        && cartridge.Level == CartridgeLevel.Solid
                        && !cartridge.IsBuiltIn)
                    {
                        message = string.Format(Properties.Resources.CartridgeInTopButBottomSelected, paradigmSettings.SelectedCartridge);
                        return false;
                    }
                    if (!paradigmSettings.SensitivitySettings.IsReadFromBottom
                        && cartridge.Level == CartridgeLevel.LuminecentA
                        && !cartridge.IsBuiltIn)
                    {
                        message = string.Format(Properties.Resources.CartridgeInBottomButTopSelected, paradigmSettings.SelectedCartridge);
                        return false;
                    }
                    message = null;
                    return true;
                }
            }
            return false;
        }
     
        protected override Shaker Shaker
        {
            // The null-conditional yields a null Shaker when there is no FluoroNG reader.
            get { return this.Reader?.Shaker; }
        }
    }
}
