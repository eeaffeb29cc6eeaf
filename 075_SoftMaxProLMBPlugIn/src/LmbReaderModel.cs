/*
 * Provides the abstract reader model for LMB-family multimode instruments, layered on the Paradigm
 * reader model and reaching the device through the inherited mParadigm. At construction it builds
 * the toolbar command list, whose enabled state follows Status at that moment. Incoming settings
 * flow through CheckAndExtractReaderSettings, which accepts LMB settings directly, rejects some
 * Maxline settings and converts others into fresh LMB settings; SetReaderSettings falls back to
 * newly built settings when that fails. New settings objects are filled from the connected
 * instrument's cartridges and passed through a throwaway settings-pane view model before use. The
 * class also gates reads on imaging-settings version and settings type, picks connection images,
 * lists connected devices, and on Uninitialize stops and disposes any current read before
 * disconnecting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using Nordanix.Utilities;
using Apex.Device;
using Apex.Device.Cartridges;
using Apex.Extensibility.Interfaces;
using GALRARIX.DeviceInterface;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.Utilities;
using BelleRo.Utilities;
using SoftMaxPro.LMBPlugIn.Converter;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.MultiModeReadersInterfaces;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon;
using SoftMaxPro.ReadersCommon.Properties;
using SoftMaxPro.Utilities;
using ResourcesCommon = SoftMaxPro.ReadersCommon.Properties.Resources;

namespace SoftMaxPro.LMBPlugIn
{
    using SoftMaxPro.ReaderFramework;

    /// <summary>
    /// Reader model for a Multimode reader.
    /// </summary>
    public abstract class LmbReaderModel : ParadigmReaderModel, ILmbReaderModel, IReaderModel
    {
        internal const string ImagingCartridgeNameOrAlias = "IMG-PELLALIN";
        /// <summary>
        /// Returned by GetFamilyName to identify this family of readers.
        /// </summary>
        internal const string FamilyName = "LMB";

        /// <summary>
        /// Initializes a new instance of the <see cref="LmbReaderModel"/> class.
        /// </summary>
        protected LmbReaderModel(ILmbReader lmbReader)
            : base(lmbReader)
        {
            // The instrument name comes from the base class's static model-name lookup before the
            // command list is built.
            mInstrumentName = ParadigmReaderModel.GetModelName();
            // Commands are created once here, so their initial enabled state reflects Status as it
            // is during construction.
            this.CreateInternalCommandsList();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="LmbReaderModel"/> class.
        /// </summary>
        ~LmbReaderModel()
        {
            // Runs when the garbage collector finalizes the object, at no set time and on the
            // finalizer thread, so the timer stop and settings save happen late rather than at
            // Uninitialize.
            _tempTime.Stop();
            AppSetting.Save();
        }

        /// <summary>
        /// Uninitialize the reader should release acquired resources.
        /// </summary>
        /// <returns>Instrument Name</returns>
        public override string Uninitialize()
        {
            // A read that is still held is stopped only when the reader is not Ready, that is,
            // while it may still be running; it is then disposed either way.
            if (mCurrentRead != null)
            {
                if (Status != ReaderStatus.Ready)
                {
                    mCurrentRead.StopRead();
                }

                mCurrentRead.Dispose();
                // Clearing the field lets a repeated Uninitialize skip the read teardown.
                mCurrentRead = null;
            }

            // The device is disconnected silently before the base teardown, which supplies the
            // returned instrument name.
            this.LmbReader.SilentDisconnect();
            return base.Uninitialize();
        }

        /// <summary>
        /// Executes the specified reader command.
        /// </summary>
        /// <param name="command">The reader command.</param>
        /// <param name="parameters">The parameters associated with the command. The type depends on the command.</param>
        /// <returns>
        /// A <see cref="CommandResponse" />
        /// </returns>
        public override CommandResponse ExecuteCommand(DeviceCommand command, object parameters)
        {
            // Shutdown is answered here as NotSupported with a false response and is never passed
            // to the base handler; every other command goes to the base.
            if (command == DeviceCommand.ShutDown)
            {
                return new CommandResponse { Result = CommandResult.NotSupported, Response = false };
            }

            return base.ExecuteCommand(command, parameters);
        }

        #region Properties

        /// <summary>
        /// Gets the multimode Reader from the base class and casts to a ILmbReader.
        /// </summary>
        public ILmbReader LmbReader
        {
            // Null when the inherited device object does not implement ILmbReader.
            get { return mParadigm as ILmbReader; }
        }

        #endregion // Properties


        /// <summary>
        /// Gets the assembly containing the reader.  This will need to override the default assembly.
        /// </summary>
        public override Assembly ReaderAssembly
        {
            get
            {
                // GetExecutingAssembly returns the assembly holding this code, so it is this
                // plug-in's assembly even for derived models defined elsewhere.
                return Assembly.GetExecutingAssembly();
            }
        }

        /// <summary>
        /// Gets the name of the family.
        /// </summary>
        /// <returns>
        /// System.String.
        /// </returns>
        public override string GetFamilyName()
        {
            return LmbReaderModel.FamilyName;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is online.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is online; otherwise, <c>false</c>.
        /// </value>
        public override bool IsOnline
        {
            get
            {
                // Online status is the same as the live connection check, so a disconnected device
                // reads as offline whatever its Status.
                return this.IsConnected();
            }
        }

        /// <summary>
        /// Each reader model should have a way of creating an empty settings file.
        /// </summary> 
        /// <param name="settingsType">Indicates the settings type to use when creating defaults.</param>
        /// <returns> Returns a valid reader settings instance.</returns>
        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            // The settingsType argument is not used; the object comes from
            // GetEmptySettingsOfReaderModel, so derived models get their own settings type filled
            // with device data.
            return ProcessNewSettings(this.GetEmptySettingsOfReaderModel());
        }

        /// <summary>
        /// Gets a value indicating whether [can start read].
        /// </summary>
        /// <value></value>
        public override bool CanStartRead
        {
            get
            {
                // Reads may start only from Ready; Busy, Reading and every other status block
                // them.
                return this.Status == ReaderStatus.Ready;
            }
        }

        /// <summary>
        /// Returns an empty settings of this reader model
        /// </summary>
        /// <returns>Empty Settings</returns>
        protected virtual ILMBSettings GetEmptySettingsOfReaderModel()
        {
            // Derived models override this to supply their own settings type; LMBSettings is the
            // default.
            return new LMBSettings();
        }

        /// <summary>
        /// Gets the new reader settings.
        /// </summary>
        /// <param name="readerSettingsToModify">The reader settings to modify.</param>
        /// <returns></returns>
        private ILMBSettings NewReaderSettings(ReaderSettingsBase readerSettingsToModify)
        {
            // Always builds LMBSettings, not the derived empty type, unlike ProcessNewSettings.
            var newSettings = (ILMBSettings)new LMBSettings();

            newSettings.SupportedCartridges = mParadigm.GetCartridgeNames();

            ILMBSettings currentLmbSettings = readerSettingsToModify as ILMBSettings;
            // The top mono cartridge alias, or an empty string when the instrument is not a
            // FluoroLmb or has none fitted.
            string newApexConfigCartridge = GetTopMonoName(mParadigm.GetInstrument());

            if (currentLmbSettings != null)
            {
                // Previous cartridge and read mode carry over only when that cartridge is still in
                // the device's list; for example a previous "A" with list {"A","B"} keeps "A" and
                // its mode, while a previous "C" gets the top alias and the default read mode.
                if (newSettings.SupportedCartridges.Any(cartridge => string.Equals(cartridge, currentLmbSettings.SelectedCartridge)))
                {
                    newSettings.SelectedCartridge = currentLmbSettings.SelectedCartridge;
                    newSettings.ReadMode = currentLmbSettings.ReadMode;
                }
                else
                {
                    newSettings.SelectedCartridge = newApexConfigCartridge;
                }
            }
            else
            {
                newSettings.SelectedCartridge = newApexConfigCartridge;
            }

            // Methods are set after the cartridge is chosen.
            this.SetMethods(newSettings);

            // Use a using to ensure settings model is disposed.
            using (var tempview = (MaxlineSettingsPaneViewModel)SettingsViewController.LMBSettingsPaneViewModel.Generate(ref newSettings, this))
            {
            }

            return newSettings;
        }

        /// <summary>
        /// Get's the top cartridge from the LMB. If an error occurs, empty string is returned.
        /// </summary>
        /// <param name="instrument"></param>
        /// <returns></returns>
        private static string GetTopMonoName(IInstrument instrument)
        {
            // Any instrument that is not a FluoroLmb yields the empty string instead of an
            // exception.
            FluoroLmb lmb = instrument as FluoroLmb;

            if (lmb?.LmbConfig.TopMono != null)
            {
                return lmb.LmbConfig.TopMono.Alias;
            }

            return "";
        }

        /// <summary>
        /// Processes new settings.
        /// </summary>
        private ReaderSettingsBase ProcessNewSettings(ILMBSettings lmbSettings)
        {
            try
            {
                // The model is attached first, then cartridge list, injector support, top
                // cartridge and methods are filled from the live instrument.
                lmbSettings.SetCurrentReaderModel(this);
                lmbSettings.SupportedCartridges = this.Paradigm.GetCartridgeNames();
                // Whether the device is connected is passed as the inserted flag, so a connected
                // device is checked for an injector among its top-level cartridges and a
                // disconnected one among its whole cartridge pool.
                lmbSettings.Fluidics.IsSupported = this.IsInjectorCartridgeInstalled(this.IsConnected());
                lmbSettings.SelectedCartridge = GetTopMonoName(this.Paradigm.GetInstrument());
                this.SetMethods(lmbSettings);
            }
            catch
            {
                // A failing step only triggers a debug assertion; later steps are skipped and the
                // partly filled settings are still returned.
                Debug.Assert(false, "Error trying to make new settings file");
            }

            // As in the other overload, the pane view model is generated against the settings by
            // reference and disposed at once.
            using (var tempview = (MaxlineSettingsPaneViewModel)SettingsViewController.LMBSettingsPaneViewModel.Generate(ref lmbSettings, this))
            {
            }

            return lmbSettings;
        }

        /// <summary>
        /// Determines whether [is injector cartridge installed].
        /// </summary>
        /// <param name="inserted">if set to <c>true</c> [inserted].</param>
        public virtual bool IsInjectorCartridgeInstalled(bool inserted)
        {
            // Looks up the cartridge aliased "INJECTOR".
            return IsCartridgeInstalled(this.Paradigm.GetInstrument(), "INJECTOR", inserted);
        }

        private static bool IsCartridgeInstalled(IInstrument instrument, string alias, bool inserted)
        {
            FluoroLmb lmb = instrument as FluoroLmb;

            // A non-FluoroLmb instrument never reports any cartridge as installed.
            if (lmb == null)
            {
                return false;
            }

            // With inserted false the whole cartridge pool is searched, so a cartridge that exists
            // but is not fitted still counts.
            List<Cartridge> cartridgesToSearch = lmb.LmbConfig.CartridgePool.ToList();

            if (inserted)
            {
                cartridgesToSearch = lmb.LmbConfig.GetCartridges(CartridgeLevel.Top).ToList();
                cartridgesToSearch.AddRange(lmb.LmbConfig.GetCartridges(CartridgeLevel.Top).ToList());
            }

            foreach (Cartridge cartridge in cartridgesToSearch)
            {
                // Aliases are compared with ordinal, case-sensitive equality.
                if (cartridge.Alias == alias)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// commandClick becomes CommandExecute, commandDown CommandStart and commandUp CommandStop;
        /// position and width are set after the initializer.
        /// </summary>
        private static InternalReaderCommand CreateNewReaderCommand(string name, string caption, ButtonSize size, object commandClick, object commandDown, object commandUp, int position, double width, string smallImageUri, string largeImageUri)
        {
            InternalReaderCommand newInternalCommands = new InternalReaderCommand(name, caption)
            {
                LargeImage = smallImageUri,
                SmallImage = largeImageUri,
                ButtonSize = size,
                CommandExecute = commandClick,
                CommandStop = commandUp,
                CommandStart = commandDown,
            };

            newInternalCommands.CommandPosition = position;
            newInternalCommands.Width = width;
            return newInternalCommands;
        }

        /// <summary>
        /// Create the commands list for the LMBDevice
        /// </summary>
        private void CreateInternalCommandsList()
        {
            /// 1. Instrument settings command.
            InternalReaderCommand internalCommands = CreateNewReaderCommand(
                StringConstants.Const_CommandOpenSettings,
                StringConstants.Const_Instrument,
                ButtonSize.Small,
                new CommandExecutor { Execute = this.OpenInstrumentSettings },
                commandDown: null,
                commandUp: null,
                position: 1,
                width: 0,
                smallImageUri: "/SoftMaxPro.ReadersCommon;component/Resources/Settings.png",
                largeImageUri: "/SoftMaxPro.ReadersCommon;component/Resources/Settings.png");

            // The instrument settings command is hidden from the toolbar and reached only through
            // its keyboard shortcut.
            internalCommands.Shortcut = "CtrlAltShiftSpace";
            internalCommands.IsVisible = false;
            mInternalReaderCommandsList.AddInternalCommand(internalCommands);

            /// 2. Create a Separator after the above command.
            InternalReaderSeparator internalSeparator = new InternalReaderSeparator("Separator1") { CommandPosition = 0, Group = CommandGroup.Action };
            mInternalReaderCommandsList.AddInternalCommand(internalSeparator);

            /// 3. Temperature settings command.
            internalCommands = CreateNewReaderCommand(
                StringConstants.Const_CommandIncubator,
                ResourcesCommon.Incubator,
                ButtonSize.Large,
                new CommandExecutor { Execute = this.TemperatureControl },
                commandDown: null,
                commandUp: null,
                position: 0,
                width: 90,
                smallImageUri: "/SoftMaxPro.ReadersCommon;component/Resources/Incubator.png",
                largeImageUri: "/SoftMaxPro.ReadersCommon;component/Resources/Incubator.png");
            internalCommands.Group = CommandGroup.Action;
            internalCommands.ToolTip = new CommandToolTip(ResourcesCommon.Incubator, ResourcesCommon.IncubatorToolTipContent);
            mInternalReaderCommandsList.AddInternalCommand(internalCommands);

            /// 4. Open/Close Drawers.
            internalCommands = CreateNewReaderCommand(
                StringConstants.Const_CommandInternalDrawer,
                ParadigmPlugIn.Properties.Resources.DrawerOpen,
                ButtonSize.Large,
                new CommandExecutor { Execute = this.OpenOrCloseDrawer },
                commandDown: null,
                commandUp: null,
                position: 0,
                width: 90,
                smallImageUri: "/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png",
                largeImageUri: "/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png");
            internalCommands.Group = CommandGroup.Action;
            internalCommands.ToolTip = new CommandToolTip(ResourcesCommon.DrawerOpen, ResourcesCommon.OpenCloseDrawerToolTipContent);
            mInternalReaderCommandsList.AddInternalCommand(internalCommands);

            /// 5. Show information UI Query
            internalCommands = CreateNewReaderCommand(
                StringConstants.Const_CommandInfo,
                ParadigmPlugIn.Properties.Resources.InstrumentInfo,
                ButtonSize.Large,
                new CommandExecutor { Execute = this.InstrumentInfo },
                commandDown: null,
                commandUp: null,
                position: 0,
                width: 0.0,
                smallImageUri: "/SoftMaxPro.ParadigmPlugIn;component/Resources/Info.png",
                largeImageUri: "/SoftMaxPro.ParadigmPlugIn;component/Resources/Info.png");
            // This command has no group set, unlike the incubator, drawer and diagnostics
            // commands.
            internalCommands.ToolTip = new CommandToolTip(ParadigmPlugIn.Properties.Resources.InstrumentInfo, ParadigmPlugIn.Properties.Resources.InstrumentInfoToolTipContent);
            mInternalReaderCommandsList.AddInternalCommand(internalCommands);

            internalCommands = CreateNewReaderCommand(
                StringConstants.Const_CommandDiagnosticsMode,
                ResourcesCommon.DiagnosticsMode,
                ButtonSize.Small,
                new CommandExecutor { Execute = this.DiagnosticsModeSwitch },
                commandDown: null,
                commandUp: null,
                position: 0,
                width: 0.0,
                smallImageUri: "/SoftMaxPro.ReadersCommon;component/Resources/DiagnosticsModeDisabled.png",
                largeImageUri: "/SoftMaxPro.ReadersCommon;component/Resources/DiagnosticsModeDisabled.png");
            // The diagnostics toggle goes in the Advanced group, apart from the Action commands.
            internalCommands.Group = CommandGroup.Advanced;
            internalCommands.ToolTip = new CommandToolTip(ResourcesCommon.DiagnosticsMode, ResourcesCommon.DiagnosticsModeToolTipContent);
            mInternalReaderCommandsList.AddInternalCommand(internalCommands);

            // All commands are enabled only if the reader is Ready at construction; later status
            // changes must update them elsewhere.
            mInternalReaderCommandsList.SetAllIsEnabled(this.Status == ReaderStatus.Ready);
        }

        /// <summary>
        /// Gets the reader config user interface.
        /// </summary>
        /// <returns>The reader configuration user interface.</returns>
        public override object GetReaderConfigUI()
        {
            // A new configuration UI object is built on each call, bound to this model.
            return new ConfigUI(this);
        }

        /// <summary>
        /// Determines whether the Reader is connected.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is connected.
        /// </returns>
        public override bool IsConnected()
        {
            // A missing device counts as disconnected rather than throwing.
            return mParadigm != null && mParadigm.IsConnected();
        }

        /// <summary>
        /// Gets the connected device image uri.
        /// </summary>
        /// <returns>
        /// The URI.
        /// </returns>
        public override Uri GetReaderConnectedImageUri()
        {
            // Simulation is checked first, so a simulated reader shows the simulated image even
            // when not connected.
            if (IsSimulated)
            {
                return new Uri("/SoftMaxPro.LMBPlugIn;component/Resources/LMB_Simulated.png", UriKind.RelativeOrAbsolute);
            }

            if (!this.IsConnected())
            {
                return new Uri("/SoftMaxPro.LMBPlugIn;component/Resources/LMB_Disconnected.png", UriKind.RelativeOrAbsolute);
            }

            // A connected reader shows the connected image only in Ready, Reading, Busy or
            // BarcodeReading; any other status shows the disconnected image.
            switch (Status)
            {
                case ReaderStatus.Ready:
                case ReaderStatus.Reading:
                case ReaderStatus.Busy:
                case ReaderStatus.BarcodeReading:
                    return new Uri("/SoftMaxPro.LMBPlugIn;component/Resources/LMB_Connected.png", UriKind.RelativeOrAbsolute);
                default:
                    return new Uri("/SoftMaxPro.LMBPlugIn;component/Resources/LMB_Disconnected.png", UriKind.RelativeOrAbsolute);
            }
        }

        /// <summary>
        /// Gets all available Settings Factories.
        /// </summary>
        /// <returns>An instance of a <see cref="IEnumerable{ReaderSettingsFactory}"/></returns>
        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            // The base factories come first, followed by factories for LMBSettings and
            // MaxlineConverter.
            return new List<IReaderSettingsFactory>(base.GetSettingsFactories())
            {
                new BasicReaderSettingsFactory<LMBSettings>(),
                new BasicReaderSettingsFactory<MaxlineConverter>()
            };
        }

        /// <summary>
        /// Setting if compatible settings of Imaging.
        /// </summary>
        /// <returns>True: compatible / False: incompatible.</returns>
        private static bool IsCompatibleImagingSettings(ILMBSettings settings)
        {
            // Imaging settings saved before version 60401 are incompatible; for example an imaging
            // read mode with OriginalVersion 60400 gives false, 60401 gives true, and non-imaging
            // modes are always compatible.
            if (ReadModeHelper.IsImagingKind(settings.ReadMode) &&
                settings.OriginalVersion < 60401)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true with updatedSettings set when the settings can be used, or false with
        /// updatedSettings null; both message flags are passed on to ProcessErrors only on the
        /// conversion path.
        /// </summary>
        private bool CheckAndExtractReaderSettings(ReaderSettingsBase inReaderSettings, bool showConvertMessage, bool showIncompMessage, out IParadigmSettings updatedSettings)
        {
            updatedSettings = null;
            var lmbSettings = inReaderSettings as ILMBSettings;
            
            // LmbSettings Type.
            if (lmbSettings != null)
            {
                // Imaging LMB settings need imaging wavelength settings whose chosen wavelengths
                // the pair-support table allows, and a valid image setup; failing any check
                // rejects them.
                if (ReadModeHelper.IsImagingKind(lmbSettings.ReadMode))
                {
                    if (lmbSettings.WavelengthSettings is ParadigmImagingWavelengthSettings wavelengthSettings)
                    {
                        if (wavelengthSettings.IsSelectedWavelengthsSupported(WavelengthPairSupportFactory.GetWavelengthPairSupport()) == false)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    if (lmbSettings.IsImageSetupValidForRead() == false)
                    {
                        return false;
                    }
                }

                // Accepted LMB settings are used as they are, with no copy; the cast requires them
                // to also be ParadigmSettings.
                updatedSettings = (ParadigmSettings)inReaderSettings;
                return true;
            }

            // Maxline settings whose type name contains none of the listed instrument names are
            // rejected; those that match one of them go on to conversion below.
            if (inReaderSettings is MaxlineSettings &&
                !inReaderSettings.GetType().ToString().Contains(StringConstants.Const_InstrumentSpectraMaxM2) &&
                !inReaderSettings.GetType().ToString().Contains(StringConstants.Const_InstrumentSpectraMaxM3) &&
                !inReaderSettings.GetType().ToString().Contains(StringConstants.Const_InstrumentSpectraMaxM4) &&
                !inReaderSettings.GetType().ToString().Contains(StringConstants.Const_InstrumentSpectraMaxM5) &&
                !inReaderSettings.GetType().ToString().Contains(StringConstants.Const_InstrumentSpectraMax190) &&
                !inReaderSettings.GetType().ToString().Contains(StringConstants.Const_InstrumentVersaMax) &&
                !inReaderSettings.GetType().ToString().Contains(StringConstants.Const_InstrumentSpectraMax340) &&
                !inReaderSettings.GetType().ToString().Contains(StringConstants.Const_InstrumentEmax) &&
                !inReaderSettings.GetType().ToString().Contains(StringConstants.Const_InstrumentVmax) &&
                !inReaderSettings.GetType().ToString().Contains(StringConstants.Const_InstrumentGemini) &&
                !inReaderSettings.GetType().ToString().Contains(StringConstants.Const_InstrumentParadigm) &&
                !inReaderSettings.GetType().ToString().Contains(StringConstants.Const_InstumentFilterMax) &&
                !inReaderSettings.GetType().ToString().Contains(StringConstants.Const_InstumentSpectraMaxPlus384))
            {
                return false;
            }

            // LMB Type
            var currentReaderSettings = this.NewReaderSettings(inReaderSettings);
            try
            {
                currentReaderSettings = (ILMBSettings)currentReaderSettings.ExtractValuesFromExistingReaderSettings(inReaderSettings);
                // A non-empty conversion error text counts as failure even though extraction
                // returned normally.
                if (!string.IsNullOrEmpty(currentReaderSettings.GetConvertErrors))
                {
                    this.ProcessErrors(currentReaderSettings, showConvertMessage, showIncompMessage);
                    return false;
                }
            }
            catch
            {
                // On an exception the errors are read from the fresh settings built before
                // extraction, since the extracted result was never assigned.
                this.ProcessErrors(currentReaderSettings, showConvertMessage, showIncompMessage);
                return false;
            }
            finally
            {
            }

            updatedSettings = currentReaderSettings;
            return true;
        }

        private void ProcessErrors(ILMBSettings currentReaderSettings, bool showConvertMessage, bool showIncompMessage)
        {
            // The two messages are independent: one flags an incompatible conversion, the other
            // shows the conversion error text; both, one or neither may be raised.
            if (showIncompMessage && currentReaderSettings.GetConvertErrorOccured)
            {
                OnReaderMessage(new ReaderMessageEventArgs(Properties.Resources.IncompatibleReaderSettingsEdit));
            }

            if (showConvertMessage && !string.IsNullOrEmpty(currentReaderSettings.GetConvertErrors))
            {
                OnReaderMessage(new ReaderMessageEventArgs("Error converting protocol:\r\n" + currentReaderSettings.GetConvertErrors));
            }
        }

        /// <summary>
        /// Displays the settings user interface.
        /// </summary>
        /// <param name="readerSettingsToModify">The reader settings to modify.</param>
        /// <param name="info">The Plate Information.</param>
        /// <returns>
        /// ReaderSettingsUIWrapper instance
        /// </returns>
        public override ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify, IPlateInfo info)
        {
            // The UI works on a copy built through NewReaderSettings and ProcessNewSettings and
            // then filled from the given settings, so the caller's object is left as it was; the
            // copy is null if extraction does not yield ILMBSettings.
            ILMBSettings settingsCopy = this.NewReaderSettings(readerSettingsToModify.SettingsType).ExtractValuesFromExistingReaderSettings(readerSettingsToModify) as ILMBSettings;

            ILMBSettings currentLmbSettings = readerSettingsToModify as ILMBSettings;
            if (currentLmbSettings != null)
            {
                // For imaging settings older than the supported version the user must confirm; a
                // cancel surfaces as OperationCanceledException and returns null, so no settings
                // UI opens.
                if (IsCompatibleImagingSettings(currentLmbSettings) == false)
                {
                    try
                    {
                        OnConfirmReaderMessage(new ReaderMessageEventArgs(Properties.Resources.Message_ImageAnalysisSettingsIncomaptibe));
                    }
                    catch (OperationCanceledException)
                    {
                        return null;
                    }

                    if (settingsCopy != null)
                    {
                        // Image analysis is reset only on the copy, after the user has confirmed.
                        settingsCopy.ResetImageAnalysis();
                    }
                }
            }

            // check cartridge on settings
            if (settingsCopy != null && settingsCopy.SupportedCartridges == null)
            {
                this.SetCartridges(settingsCopy);
            }

            if (settingsCopy != null)
            {
                ParadigmMoreSettings moreSettings = settingsCopy.MoreSettings as ParadigmMoreSettings;
                // Barcode availability is taken from the instrument configuration only when the
                // device is a FluoroGimli and the copy carries Paradigm more-settings.
                FluoroGimli gimli = this.Paradigm?.GetInstrument() as FluoroGimli;
                if (moreSettings != null && gimli != null)
                {
                    moreSettings.IsBarcodeAvailable = gimli.Config.BarCode;
                }
            }

            this.SetMethods(settingsCopy);
            settingsCopy.PlateInfo = info;
            // The copy is kept under this name because ConvertSettingsToRightType writes its error
            // message onto the settings it receives, not onto the ones it returns.
            ILMBSettings currentReaderSettings = settingsCopy;

            settingsCopy = this.ConvertSettingsToRightType(settingsCopy);
            if (!string.IsNullOrEmpty(currentReaderSettings.GetConvertErrors))
            {
                // Conversion errors are shown only when the reader is not running automated.
                if (!this.IsAutomated)
                {
                    // Show Error Mesage.
                    this.OnReaderMessage(new ReaderMessageEventArgs(currentReaderSettings.GetConvertErrors));
                }
            }

            // The device is attached to the settings actually shown in the UI, after any type
            // conversion.
            settingsCopy.ParadigmReader = mParadigm;

            var readerSettingsUI = this.GetSettingsUIWrapper(settingsCopy);
            // The settings window is recorded as the foreground activity with this reader.
            this.ForegroundActivityWithReader = readerSettingsUI.GetSettingsWindow() as UIElement;

            return readerSettingsUI;
        }

        protected virtual ILMBSettings ConvertSettingsToRightType(ILMBSettings settings)
        {
            // Only the short type name is compared, without namespace, so any type named
            // LMBSettings or MaxlineConverter is returned unchanged.
            string typeName = settings.GetType().Name;
            if (typeName.Equals(typeof(LMBSettings).Name) || typeName.Equals(typeof(MaxlineConverter).Name))
            {
                return settings;
            }
            else
            {
                // Other types are rebuilt as the model's empty settings, copying only plate,
                // cartridge, read area, read mode, read type and time-based settings; everything
                // else stays at defaults.
                var newSettings = this.GetEmptySettingsOfReaderModel();
                try
                {
                    newSettings.Plate = settings.Plate;
                    newSettings.SelectedCartridge = settings.SelectedCartridge;
                    ((MaxlineSettings)newSettings).ReadAreaSettings = settings.ReadAreaSettings;
                    newSettings.ReadMode = settings.ReadMode;
                    newSettings.ReadType = settings.ReadType;
                    newSettings.TimeBasedSettings = settings.TimeBasedSettings;

                    // The incompatibility message is stored on the source settings, which callers
                    // read through their own reference.
                    settings.GetConvertErrors = string.Format(CultureInfo.CurrentCulture, Properties.Resources.IncompatibleReaderSettingsEdit);
                }
                catch (Exception ex)
                {
                    // If a copy fails, for example because the empty settings are not
                    // MaxlineSettings, the error is traced and the partly filled settings are
                    // still returned.
                    Trace.WriteLine("ConvertSettingsToRightType: " + ex.Message);
                }

                return newSettings;
            }
        }

        /// <summary>
        /// Sets current reader settings.
        /// </summary>
        /// <param name="inReaderSettings">The new reader settings.</param>
        public override void SetReaderSettings(ReaderSettingsBase inReaderSettings)
        {
            IParadigmSettings updatedReaderSettings = null;

            // Both the conversion and incompatibility messages may be shown while the settings are
            // checked.
            if (this.CheckAndExtractReaderSettings(inReaderSettings, true, true, out updatedReaderSettings) == false)
            {
                // On rejection the current settings are rebuilt through NewReaderSettings, keeping
                // the input's cartridge and read mode when the device still supports that
                // cartridge.
                this.mCurrentReaderSettings = this.NewReaderSettings(inReaderSettings);
            }
            else
            {
                this.mCurrentReaderSettings = updatedReaderSettings;
            }

            if (this.mCurrentReaderSettings != null)
            {
                // Whichever branch ran, the stored settings are bound back to this model.
                this.mCurrentReaderSettings.SetCurrentReaderModel(this);
            }
        }

        /// <summary>
        /// Determines whether this is a valid type of settings
        /// </summary>
        /// <param name="readerSettings">The reader settings.</param>
        /// <returns>
        ///   <c>true</c> if this [is valid settings for read] [the specified reader settings]; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings)
        {
            // Checks run in order: imaging version, then FullR type, then settings type name.
            ILMBSettings lmbSettings = readerSettings as ILMBSettings;
            if (lmbSettings != null && IsCompatibleImagingSettings(lmbSettings) == false)
            {
                return false;
            }

            // Any settings type other than FullR is never readable here.
            if (readerSettings.SettingsType != SettingsType.FullR)
            {
                return false;
            }

            string readerSettingsName = readerSettings.GetType().Name;
            string readerModelSettingsName = this.GetEmptySettingsOfReaderModel().GetType().Name;

            // Names are compared without namespace; for example FullR settings whose type is named
            // MaxlineConverter pass even when the model's own empty settings type differs.
            if (readerSettingsName.Equals(readerModelSettingsName))
            {
                return true;
            }

            if (readerSettingsName.Equals(typeof(MaxlineConverter).Name))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Calls internal implementation of the method.
        /// </summary>
        /// <returns>
        /// Temperature
        /// </returns>
        public override double GetMinimumTemperature()
        {
            // The temperature range is fixed at 15 to 45 whatever the device reports.
            return 15d;
        }

        /// <summary>
        /// Calls internal implementation of the method.
        /// </summary>
        /// <returns>
        /// Temperature
        /// </returns>
        public override double GetMaximumTemperature()
        {
            return 45d;
        }

        /// <summary>
        /// Determines whether [is device connected] [the specified connected devices].
        /// </summary>
        /// <param name="connectedDevices">The connected devices.</param>
        /// <returns></returns>
        public override bool IsDeviceConnected(out ConnectedDevice[] connectedDevices)
        {
            List<ConnectedDevice> connecteds = new List<ConnectedDevice>();
            // The communication and version lists are read in parallel by index, so versions must
            // hold at least as many entries as communications.
            bool isConnected = this.LmbReader.IsConnected(out var communications, out var versions);

            if (isConnected)
            {
                for (int i = 0; i < communications.Count; ++i)
                {
                    connecteds.Add(new ConnectedDeviceInfo
                    {
                        mCommunication = communications[i],
                        mReaderModel = LmbReaderModelVersions.GetModelName(versions[i], this)
                    });
                }
            }

            // The output array is empty when nothing is connected, never null.
            connectedDevices = connecteds.ToArray();
            return isConnected;
        }


        public IReadSpaceRequirements ReadSpaceRequirements(ReaderSettingsBase settingsIn)
        {
            // Disk space requirements apply only to imaging read modes; other settings, including
            // non-LMB ones, get null.
            if (settingsIn is ILMBSettings lmbSettings && ReadModeHelper.IsImagingKind(lmbSettings.ReadMode))
            {
                return ReadSpaceRequirementsImpl.CreateReadSpaceRequirements();
            }

            return null;
        }

        /// <summary>
        /// Any static initialization should and must be done here. 
        /// </summary>
        public override void OneTimeIntialize()
        {
            // Initializes the imaging API runtime controller through its shared instance.
            ImagingAPIRuntimeController.Instance.Init();
        }

        public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            // Settings from 5.x readers are not converted here; null is returned for every input.
            return null;
        }

        private class ReadSpaceRequirementsImpl : IReadSpaceRequirements
        {
            /// <summary>
            /// Every call returns the same shared instance.
            /// </summary>
            internal static IReadSpaceRequirements CreateReadSpaceRequirements()
            {
                return s_readSpaceRequirements;
            }

            /// <summary>
            /// Both limits are read from the plug-in settings at each access, so changes to those
            /// settings show up without a new instance.
            /// </summary>
            public int MinSpaceRequiredInMB => LMBPlugInSettings.Default.MinSpaceRequiredForReadMB;

            public int WarningSpaceRequiredInMB => LMBPlugInSettings.Default.WarningSpaceRequiredForRead;

            /// <summary>
            /// The single instance is created when the nested class's static fields are
            /// initialized.
            /// </summary>
            private static IReadSpaceRequirements s_readSpaceRequirements = new ReadSpaceRequirementsImpl();
        }

        #region ILmbReaderModel Explicit Implementation

        /// <summary>
        /// The explicit interface members forward to the inherited members, giving interface
        /// callers access to them.
        /// </summary>
        string ILmbReaderModel.Method { get => base.Method; set => base.Method = value; }

        DrawerStatus ILmbReaderModel.UpperDrawerStatus => base.UpperDrawerStatus;

        DrawerStatus ILmbReaderModel.LowerDrawerStatus => base.LowerDrawerStatus;

        string ILmbReaderModel.CurrentInstrument => base.CurrentInstrument;

        /// <summary>
        /// Handlers are added to and removed from the inherited TemperatureControlChanged event, so
        /// both interfaces share one subscriber list.
        /// </summary>
        event System.EventHandler<SoftMaxPro.ReaderInterface.TemperatureControlChangedEventArgs> SoftMaxPro.ReaderInterface.IReaderModel.TemperatureControlChanged
        {
            add => base.TemperatureControlChanged += value;
            remove => base.TemperatureControlChanged -= value;
        }


        void ILmbReaderModel.SendMessage(string msg)
        {
            base.SendMessage(msg);
        }

        void ILmbReaderModel.SendMessage(ChangeNameEventMessage msg)
        {
            base.SendMessage(msg);
        }

        void ILmbReaderModel.SetAlias(InstrumentInfo instrumentInfo)
        {
            base.SetAlias(instrumentInfo);
        }

        /// <summary>
        /// Calling through base binds to the base Initialize non-virtually, so an override of
        /// Initialize in a derived model is skipped when called through this interface.
        /// </summary>
        bool IReaderModel.Initialize(Communication communication)
        {
            return base.Initialize(communication);
        }
        #endregion
    }
}
