using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Nordanix.ResourceReader;
using Apex.Device;
using Apex.Device.Cartridges;
using Apex.Extensibility.Interfaces;
using GALRARIX.ExceptionLogging;
using SoftMaxPro.LMBPlugIn.DeviceDetection;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.DeviceDetection;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.UpdateUtility;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon.Interfaces;
using MeasureTypes = Apex.Extensibility.Interfaces.MeasureTypes;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// The class that controls the LMB firmware.
    /// </summary>
    public class LmbReader : ParadigmReader, ILmbReader
    {
        #region Inheritance from ParadigmReader

        private bool _isSimulation;

        /// <summary>
        /// Constructor
        /// </summary>
        public LmbReader(bool automated, IInstrumentDetector detector)
            : base(automated, detector)
        {
            // The base constructor runs first, so these two assignments replace whatever it set;
            // 110 extra seconds are allowed for initialization.
            mAutomated = automated;
            mAddSecondsForInit = 110;
        }

        /// <summary>
        /// Creates and object that is taking care of the read.
        /// Derived classes that need another read object need to overwrite this.
        /// </summary>
        /// <param name="paradigmSettings">The settings for teh read.</param>
        /// <param name="dataReady"></param>
        /// <returns>The read object for the coming read.</returns>
        public override IParadigmRead SetupNewRead(IParadigmSettings paradigmSettings, IDataReady dataReady)
        {
            // While the reader is in inject mode no read object is built and the caller receives
            // null instead of a read.
            if (IsInInjectmode(true, IsAutomated)) return null;

            // Settings that are not LMB settings fall through to the base read, so this reader can
            // still run generic reads.
            var lmbSettings = paradigmSettings as ILMBSettings;
            if (lmbSettings == null)
                return base.SetupNewRead(paradigmSettings, dataReady);

            return ReadFactory.GetLmbRead(this, lmbSettings, dataReady);
        }

        /// <summary>
        /// Gets the serial number of the LMB.
        /// </summary>
        /// <returns>The serial number. The central serial number if existing, if not the serial number of the main looper.</returns>
        public override string GetInstrumentSerialNumber()
        {
            // A loaded configuration's serial number takes precedence; the base lookup is used
            // only while Config is null.
            if (Config != null)
                return Config.SerialNr;

            return base.GetInstrumentSerialNumber();
        }

        /// <summary>
        /// Gets the Reader as LMB.
        /// </summary>
        private FluoroLmb Lmb { get { return (FluoroLmb)Reader; } }

        /// <summary>
        /// Gets the visible cartridge pool including the Pellalin cartridge.
        /// </summary>
        public override Cartridge[] GetVisibleCartridgePool()
        {
            Cartridge[] cartridges = base.GetVisibleCartridgePool();

            // With no Pellalin cartridge configured the base pool is returned unchanged.
            if (Lmb.LmbConfig.Pellalin == null)
                return cartridges;

            // IsSame guards against listing the Pellalin cartridge twice when the base pool already
            // holds it.
            foreach (Cartridge foundCartridge in cartridges)
                if (foundCartridge.IsSame(Lmb.LmbConfig.Pellalin))
                    return cartridges;

            // A fresh array one slot longer is built so the base pool is not modified; e.g. a pool
            // of 3 becomes 4 with Pellalin at index 3.
            Cartridge[] cartridgesAndPellalinCartridge = new Cartridge[cartridges.Length + 1];
            cartridges.CopyTo(cartridgesAndPellalinCartridge, 0);
            cartridgesAndPellalinCartridge[cartridgesAndPellalinCartridge.Length - 1] = Lmb.LmbConfig.Pellalin;
            return cartridgesAndPellalinCartridge;
        }

        /// <summary>
        /// Checks if the LMB is connected.
        /// </summary>
        /// <param name="port">Connected port(s).</param>
        /// <param name="lmbVersions">Detected LMBVersions.</param>
        /// <returns>True if connected, else false.</returns>
        public bool IsConnected(out List<string> port, out List<LmbVersion> lmbVersions)
        {
            return LmbDetector.IsConnected(out port, out lmbVersions);
        }

        #region Pellalin Stuff

        /// <summary>
        /// Get's the settings for the read 'One Well'
        /// </summary>
        /// <param name="settings">Setting context</param>
        /// <returns>Settings for read</returns>
        public IMethodController GetControllerForReadingOneWell(ILMBSettings settings)
        {
            // The process mode is set to AUTOMATED before the layout is created, so the layout is
            // built from the updated settings.
            settings.DetectMethod.ProcessMode = ProcModes.AUTOMATED;

            var procedure = LayoutUtil.CreateLayout(settings);

            procedure.MeasurementDirection = ProcModes.AUTOMATED;
            return DirectAccess.GetMethodController(settings.DetectMethod, procedure);
        }
        #endregion Pellalin Stuff

        public virtual bool InjectorsSupported
        {
            get
            {
                // Readers whose config does not implement IInjectorSupport count as having no
                // injectors.
                var supportInterface = Reader.Config as IInjectorSupport;
                if (supportInterface == null || supportInterface.InjectorsSupported == false)
                    return false;

                return true;
            }
        }
        #endregion Inheritance from ParadigmReader

        #region Detection
        /// <summary>
        /// The detector.
        /// </summary>
        private LmbDetector LmbDetector { get { return mParadigmDetector as LmbDetector; } }

        /// <summary>
        /// Creates the detectmethod.
        /// </summary>
        /// <param name="cartridge">The cartridge.</param>
        /// <param name="readerSettings">The reader settings.</param>
        /// <returns>The detect method.</returns>
        public override IDetectMethod CreateDetectionMethod(string cartridge, IMultimodeSettings readerSettings)
        {
            // Only the exact, case-sensitive name "MONO" takes the mono path; every other
            // cartridge goes to the base class.
            if (!"MONO".Equals(cartridge))
                return base.CreateDetectionMethod(cartridge, readerSettings);

            // The absorbance technique is swapped between its top and bottom variants to match the
            // read side; other techniques pass through unchanged.
            var measTech = readerSettings.SelectedMethod;
            if (readerSettings.SensitivitySettings != null)
            {
                if (readerSettings.SensitivitySettings.IsReadFromBottom)
                {
                    // measure technique conversion just needed for absorbance
                    if (measTech == MeasureTech.MEASTC_ABSTC)
                        measTech = MeasureTech.MEASTC_ABSBOTTOMTC;
                    
                    // Bottom reads always use the bottom mono, even for Bandwith reads, because
                    // this return comes before the Bandwith check.
                    return GetMonoDetectMethod(Lmb.LmbConfig.BottomMono, measTech);
                }
                else
                {
                    // measure technique conversion just needed for absorbance
                    if (measTech == MeasureTech.MEASTC_ABSBOTTOMTC)
                        measTech = MeasureTech.MEASTC_ABSTC;
                }
            }

            // Bandwith reads on the top mono request the "Membrane" method type.
            if (readerSettings.ReadType == ReadType.Bandwith)
            {
                return GetMonoDetectMethod(Lmb.LmbConfig.TopMono, measTech, "Membrane");
            }

            return GetMonoDetectMethod(Lmb.LmbConfig.TopMono, measTech);
        }

        /// <summary>
        /// Gets the DetectionMethod from the provider.
        /// </summary>
        /// <param name="cart">The cartridge.</param>
        /// <param name="measTech">The measurement technique.</param>
        /// <param name="type">The type (used for 'Membrane')</param>
        /// <returns>The detection method.</returns>
        private IDetectMethod GetMonoDetectMethod(Cartridge cart, MeasureTech measTech, string type = "")
        {
            // A missing mono cartridge yields null rather than an exception, so callers must
            // handle a null method.
            if (cart == null)
                return null;

            var spw = GetMethodProvider(cart, measTech, type);
            // Main-level cartridges are set to position 1; any other level is placed at the bottom
            // mono slot plus 6. This reads BottomMono even when cart is the top mono.
            spw.Cartridges[0].SetPosition(cart.Level == CartridgeLevel.Top ? 1 : Lmb.LmbConfig.BottomMono.Slot + 6);    //PELLALIN Fix only needed for LumiPilot
            return CreateMethodFromProvider(spw, type);
        }

        /// <summary>
        /// Creates the DetectMethod from the Provider.
        /// </summary>
        /// <param name="provider">The methodProvider.</param>
        /// <param name="type">The type.</param>
        /// <returns>The Method.</returns>
        protected virtual IDetectMethod CreateMethodFromProvider(MethodProvider provider, string type)
        {
            return provider.GetMethod(String.Empty, Lmb, StringConstants.Const_SelectableWavelength);
        }

        #endregion Detection

        #region CompleteMonoChecks
        /// <summary>
        /// Checking if the cartridge can read from bottom. Keep in mind that for certain cartridges readmode bottom isn't computed as a different read mode but as a sensitivity settings extension.
        /// </summary>
        /// <param name="selectedCartridge">The selected cartridge.</param>
        /// <param name="readMode">The Readmode.</param>
        /// <param name="readType">The Readtype.</param>
        /// <returns>True if can be read from bottom. Else: false.</returns>
        public override bool CanReadFromBottom(string selectedCartridge, ReadMode readMode, ReadType readType)
        {
            // The prefix test here ignores case, unlike the exact "MONO" match used in
            // CreateDetectionMethod.
            if (!selectedCartridge.StartsWith("MONO", StringComparison.OrdinalIgnoreCase))
                return base.CanReadFromBottom(selectedCartridge, readMode, readType);

            // Mono cartridges support bottom reading only for fluorescence intensity and
            // absorbance.
            if (readMode == ReadMode.Fluorescence || readMode == ReadMode.Absorbance)
                return true;

            return false;
        }
        #endregion CompleteMonoChecks

        #region CartridgeHandling
        /// <summary>
        /// Adds the mini max stage.
        /// </summary>
        /// <param name="isSimulation">The simulation flag.</param>
        public override void AddCustomCartridges(bool isSimulation)
        {
            // The flag is stored so that SilentDisconnect and drawer toggling can reuse it later.
            _isSimulation = isSimulation;

            base.AddCustomCartridges(isSimulation);

            var instrumentDetection = Lmb.V2Config.InstrumentIdentity;

            bool cartridgeFound = false;
            var cartridges = new List<Cartridge>();

            // The stage system is set up only when some cartridge of type PELLALINSystem is present.
            cartridges.AddRange(V2Config.GetAllCartridges(false, instrumentDetection));

            foreach (var foundCart in cartridges)
                if (foundCart.Type == CartridgeType.ImagingPellalin)
                {
                    cartridgeFound = true;
                    break;
                }

            if (!cartridgeFound) return;

            var zStageSystem = ZStageSystemFactory.GetPellalinSystem(isSimulation);
            const string errorLcdMessage = "MiniMax Firmware Upload";
            // The message box is handed to InitializeConnection rather than shown here, so it
            // appears only if that call invokes it.
            string message = string.Format(CultureInfo.InvariantCulture, "A MiniMax firmware update is needed. This will take a few minutes. Do not stop SoftMax Pro or disconnect the instrument while it is in progress.");

            Action showMessageBox = () => System.Windows.MessageBox.Show(message,
                                                                          errorLcdMessage,
                                                                          System.Windows.MessageBoxButton.OK,
                                                                          System.Windows.MessageBoxImage.Warning);

            // The Pellalin cartridge is added to the configuration only after the stage connects,
            // using the serial number the stage reports.
            if (zStageSystem.InitializeConnection(LoadConfigFile("SystemUpdaterLMB"), Lmb, showMessageBox))
                Lmb.LmbConfig.AddPellalinToConfig(zStageSystem.SerialNumber);
        }

        /// <summary>
        /// Loads the config file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns>The datastructure of content. On error: empty DSSysItem.</returns>
        private static DSSysItems LoadConfigFile(string filename)
        {
            // On a missing file or any read error an empty structure is returned, so callers
            // always receive a non-null object.
            var configurationDataStructure = new DSSysItems();

            try
            {
                // The path is the all-users base directory, then the SystemUpdater folder, then
                // the file name with .xml appended.
                var configFilePath = string.Format(CultureInfo.CurrentCulture, "{0}{1}\\{2}.xml",
                                                   DirectoryLookup.GetAllUsersBaseDir,
                                                   "SystemUpdater",
                                                   filename);

                if (File.Exists(configFilePath))
                    configurationDataStructure.ReadXml(configFilePath);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error loading configuration file: " + e.Message);
                ExceptionLogger.LogException(e);
            }

            return configurationDataStructure;
        }

        /// <summary>
        /// Disconnects the Reader if it is connected.
        /// </summary>
        public override void SilentDisconnect()
        {
            base.SilentDisconnect();
            // The stage system is disconnected on every silent disconnect, whether or not a Pellalin
            // cartridge was found.
            ZStageSystemFactory.GetPellalinSystem(_isSimulation).Disconnect();
        }

        public override ReaderStatus Initialize(string communicationName, int version)
        {
            var result = base.Initialize(communicationName, version);
            // Cartridges are added before measurement types are computed, because the update reads
            // the visible pool.
            AddCustomCartridges(result == ReaderStatus.Simulation);
            UpdateCartridgesWitheasType();

            return result;
        }

        private static void AddEnumToList(MeasureTypes measureTypes, MeasureTypes toAdd, List<MeasureTypes> resList)
        {
            // HasFlag is true for a zero-valued member, so a zero value such as Unknown would
            // always be added.
            if (measureTypes.HasFlag(toAdd))
                resList.Add(toAdd);
        }

        private static IEnumerable<MeasureTypes> IterateEnum(MeasureTypes allTypes)
        {
            var resultList = new List<MeasureTypes>();

            // The flag value is split into the individual enum members it contains, and each is
            // probed separately.
            foreach (var e in (MeasureTypes[])Enum.GetValues(typeof(MeasureTypes)))
                AddEnumToList(allTypes, e, resultList);

            return resultList;
        }

        protected void UpdateCartridgesWitheasType()
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            foreach (var provider in Apex.Device.Cartridges.MethodProvider.GetProviders(GetVisibleCartridgePool()))
            {
                if (provider.MainCartridge == null)
                    continue;

                // Measurement types are appended without clearing the list, so repeated refreshes
                // can add duplicate entries.
                if (provider.MainCartridge.MeasType == null)
                    provider.MainCartridge.MeasType = new List<MeasureTypes>();

                var spw = provider.GetMethod(String.Empty, Lmb, String.Empty);

                if (spw == null)
                    continue;

                var allTypes = IterateEnum(spw.AllTypes);
                MeasureTypes newMeasTyps = MeasureTypes.None;

                foreach (MeasureTypes mt in allTypes)
                {
                    // Each member is assigned to MeasType before the Can* properties are read,
                    // because their answers depend on the current type.
                    spw.MeasType = mt;

                    // Because cartridges may only implelement a part of the functionality given in IDetectMethod you must not catch exceptions, just check for supporting possibility
                    if (spw.CanInjectOnly)
                        newMeasTyps |= MeasureTypes.InjectOnly;
                    if (spw.CanKinetic)
                        newMeasTyps |= MeasureTypes.Kinetic;
                    if (spw.CanScan)
                        newMeasTyps |= MeasureTypes.AreaScan;
                    if (spw.CanWavelengthScan)
                        newMeasTyps |= MeasureTypes.WavelengthScan;
                }

                // A provider whose capabilities combine to nothing gets no entry at all.
                if (newMeasTyps != MeasureTypes.None)
                    provider.MainCartridge.MeasType.Add(newMeasTyps);
            }

            stopWatch.Stop();
            Trace.WriteLine("Creating MeasType via DetectionMethod from MeasTech: " + stopWatch.ElapsedMilliseconds.ToString("0 ms", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Gets the method providers of a instrument
        /// </summary>
        /// <param name="cartridge">Cartridge</param>
        /// <returns>All providers that are mapped to the cartridge</returns>
        public override MethodProvider[] GetMethodsFromSelectedCartridge(string cartridge)
        {
            // Only the exact name "MONO" is handled here; every other cartridge is delegated to
            // the base class.
            if (!"MONO".Equals(cartridge))
                return base.GetMethodsFromSelectedCartridge(cartridge);

            var methods = Reader.DetectionMethodProviders;
            var retVal = new List<MethodProvider>();

            var cart = FindCartrige(cartridge);
            if (cart != null)
            {
                foreach (var method in methods)
                {
                    if (method.IsUsing(cart))
                    {
                        retVal.Add(method);

                        // PELLALIN Fix only needed for LumiPilot
                        method.MainCartridge.SetPosition(1);
                    }
                }
            }

            return retVal.ToArray();
        }
        #endregion CartridgeHandling

        #region Firmware

        protected override ReaderStatus CheckUpdateFW_PIC(string configFileName)
        {
            // MiniMax-family instruments run the i3x updater config first and then the module
            // update; Online is returned only if that module update succeeds.
            if (Reader.FluoroConfig.InstrumentIdentity.Family == Apex.Remoting.InstrumentFamily.MiniMax)
            {
                // In inject mode no firmware update runs and Simulation is returned.
                if (IsInInjectmode(true, IsAutomated))
                    return ReaderStatus.Simulation;

                // The status returned by the base update is discarded here.
                base.CheckUpdateFW_PIC("SystemUpdateri3x");

                if (LmbXUpdater.UpdateInstrument(Reader, "Module.update"))
                    return ReaderStatus.Online;

                return ReaderStatus.Simulation;
            }

            // Every family other than MiniMax uses the LMB updater config.
            return base.CheckUpdateFW_PIC("SystemUpdaterLMB");
        }
        #endregion Firmware

        #region Check Functions
        /// <summary>
        /// Checks if the selected cartridge position in stage is the same as in the methodprovider.
        /// </summary>
        /// <param name="paradigmSettings">The settings.</param>
        /// <param name="message">Error message on <c>false</c>.</param>
        /// <returns>true if same position; false on error.</returns>
        public override bool IsSelectedCartridgeInCorrectPosition(IMultimodeSettings paradigmSettings, out string message)
        {
            // The message is prepared first so it is already set when the method returns false.
            message = string.Format(CultureInfo.InvariantCulture, Properties.Resources.CartridgeMissing, paradigmSettings.SelectedCartridge);

            // Position is not actually compared; any non-null cartridge pool counts as correct.
            if (GetVisibleCartridgePool() == null)
                return false;

            message = null;
            return true;
        }

        /// <summary>
        /// Checks if the selected cartridge is in the stage.
        /// </summary>
        /// <param name="paradigmSettings">The settings.</param>
        /// <param name="missingCartridge">The missing cartridge with error code.</param>
        /// <returns>true if the cartridge is there; false on error</returns>
        public override bool IsSelectedCartridgeInInstrument(IMultimodeSettings paradigmSettings, out string missingCartridge)
        {
            if (!base.IsSelectedCartridgeInInstrument(paradigmSettings, out missingCartridge))
                return false;

            var paradigm = paradigmSettings as IParadigmSettings;
            if (paradigm == null)   // Just possible until FilterMax is adapted
                return true;

            // Injector support is written into the settings before checking whether the fluidics
            // are used.
            paradigm.Fluidics.IsSupported = Lmb.LmbConfig.InjectorsSupported;

            if (paradigm.Fluidics.IsUsed && !paradigm.Fluidics.IsSupported)
            {
                missingCartridge = "INJECTOR";
                return false;
            }

            return true;
        }

        #endregion Check Functions

        #region (Un)Registering instr. events
        /// <summary>
        /// Toggel the drawer according to the logical drawer-state.
        /// </summary>            
        public override void OpenCloseUpperDrawer()
        {
            if (IsInInjectmode(true, IsAutomated)) return;

            base.OpenCloseUpperDrawer();
            // Opening the drawer can change the installed cartridges, so they are added again and
            // their measurement types recomputed.
            AddCustomCartridges(_isSimulation);        //Readd Cartridges after openings
            UpdateCartridgesWitheasType();
        }

        /// <summary>
        /// Refreshes reader.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            UpdateCartridgesWitheasType();
        }
        #endregion (Un)Registering instr. events
    }
}
