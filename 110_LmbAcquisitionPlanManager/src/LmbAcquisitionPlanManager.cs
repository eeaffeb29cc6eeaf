/*
 * Builds and edits acquisition plans for a reader settings pane. Each plan is a container of
 * steps, made either from the current instrument settings or from a named plan read from an XML
 * data set located relative to the assembly. The constructor builds, in order, a plan validator
 * from the XML, the injector flag, a map from measurement technique to cartridge to read types,
 * and the first container. That map is shared by toolbox creation, insertion checks and step
 * creation. Inserting an element goes through Verify, GetStepsFromArgs and CreateStepDummy. The
 * result is either one step, rebuilt with settings by CreateStepWithSettingsInfrastructure, or
 * several candidates for a picker. Handlers on the plate-type and read-area settings reapply the
 * current steps and raise the plan events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using Apex.Extensibility.Interfaces;
using AcquisitionPlanLib;
using AcquisitionPlanUI.Utilities;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Fluidics;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.SettingsUI;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;

namespace LmbAcquisitionPlanManager
{
    /// <summary>
    /// Acquisition plan manager that keeps one current plan container and rebuilds it whenever
    /// settings, plate type or read order change.
    /// </summary>
    internal class LmbAcquisitionPlanManager : IAcquisitionPlanManager
    {
        /// <summary>
        /// Appended to the assembly directory by DataSetLocator unless the path already contains it
        /// or a "Standalone" segment.
        /// </summary>
        private const string PluginsFolder = "Plugins\\LmbAPE\\";
        /// <summary>
        /// Current plan; created lazily by GetCurrent and replaced by every call to Apply, and also
        /// handed to the plate-type settings as their container.
        /// </summary>
        private IAcquisitionPlanContainer mAcquisitionPlanContainer;
        private readonly IPlanValidator mPlanValidator;
        /// <summary>
        /// Technique to cartridge to read-type map filled by InitializeCartridgeInfo; may be only
        /// partly filled if that method throws, because the constructor logs the error and
        /// continues.
        /// </summary>
        private ModeCartridgeTypeClass mReadModesCartridgesTypes;
        private IPlateTypeSettings mPlateTypeSettings;
        private IReadAreaSettings mReadAreaSettings;

        /// <summary>
        /// Factory entry point; if the settings view model is not a ParadigmSettingsPaneViewModel,
        /// the "as" cast yields null and that null is passed on as is.
        /// </summary>
        public static IAcquisitionPlanManager Generate(IParadigmSettings settings)
        {
            ParadigmSettingsPaneViewModel paneViewModel =
                settings.GetSettingsViewModel() as ParadigmSettingsPaneViewModel;
            ISettingsPaneViewModelWrapper wrapper = LmbSettingsPaneViewModelWrapper.Generate(paneViewModel);
            return new LmbAcquisitionPlanManager(paneViewModel, "LmbAcquisitionPlanDataSet.xml", wrapper);
        }

        /// <summary>
        /// Stays true when there is no view model or no supported-cartridge list; otherwise the
        /// constructor sets it from IsInjectorInstalled. It controls the injector toolbox items and
        /// whether predefined plan names are offered.
        /// </summary>
        private readonly bool mIncludeInjectorRelated = true;
        /// <summary>
        /// The constructor overwrites this with its xmlName argument before anything reads it.
        /// </summary>
        private string XmlDataSetFileName = "LmbAcquisitionPlanDataSet.xml";

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check, as
        /// PlateTypeSettingsOnPlateTypeChanged does.
        /// </summary>
        public event EventHandler<EventArgs> PlanInvalidated = (b, e) => { };
        public event EventHandler<EventArgs> PlanValidationChanged = (b, e) => { };
        public event EventHandler<EventArgs> VerifyPlatePlanHasChanged = (b, e) => { };
        public event EventHandler<EventArgs> PlanHasChanged = (b, e) => { };
        public event EventHandler<EventArgs> ReadAreaPropertyChanged = (b, e) => { };

        /// <summary>
        /// Order matters: PaneViewModel and the wrapper must be set before InitializeCartridgeInfo,
        /// which reads both, and before GetCurrent, which builds steps from them.
        /// </summary>
        internal LmbAcquisitionPlanManager(ParadigmSettingsPaneViewModel paneviewModel, string xmlName, ISettingsPaneViewModelWrapper wrapper)
        {
            XmlDataSetFileName = xmlName;
            // The validator gets its own parser of the data set file, resolved by DataSetLocator
            // from this type's assembly location.
            mPlanValidator = PlanValidator.Generate(DataSetLocator.GetDataSetParser(GetType(), XmlDataSetFileName));
            PaneViewModel = paneviewModel;
            PaneViewModelWrapper = wrapper;
            // The injector check runs only when the supported-cartridge list exists; otherwise the
            // default of true is kept.
            if (PaneViewModel != null && PaneViewModel.CurrentSettings.SupportedCartridges != null)
            {
                mIncludeInjectorRelated = IsInjectorInstalled();
            }

            // A failure while reading cartridges is written to Trace and swallowed, so the manager
            // is still built, with a cartridge map that may be incomplete.
            try
            {
                InitializeCartridgeInfo();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Adding CartridgInfo Error: " + ex.Message);
            }
            // Builds the first container so that later calls such as Apply(planName) have steps to
            // work on.
            GetCurrent();
        }

        /// <summary>
        /// Rebuilds the cartridge map from scratch from the visible cartridges; cartridges with no
        /// measurement-technique list are skipped entirely.
        /// </summary>
        protected void InitializeCartridgeInfo()
        {
            var stopwatch = Stopwatch.StartNew();
            mReadModesCartridgesTypes = new ModeCartridgeTypeClass();
            foreach (var cartridge in PaneViewModel.GetListOfVisibleCartridges())
            {
                if (cartridge.MeasTech != null)
                {
                    AddReadTypeToCartridgeForTechniqueList(cartridge);
                }
            }
            var debug = "Retrieving all ReadTypes and Cartridges: ";
            var milliseconds = stopwatch.Elapsed.Milliseconds;
            Trace.WriteLine(debug + milliseconds.ToString("0 ms"));
            stopwatch.Stop();

        }

        /// <summary>
        /// Registers each technique index of the cartridge separately. Fluorescence lifetime is
        /// never registered. Radiometric is skipped when the upper-cased alias contains "1536";
        /// other techniques of that same cartridge are still registered.
        /// </summary>
        private void AddReadTypeToCartridgeForTechniqueList(Apex.Device.Cartridges.Cartridge cart)
        {
            for (int i = 0; i < cart.MeasTech.Count; i++)
            {
                if (cart.MeasTech[i] == MeasureTech.FluorescenceLifetime) //skip lifetime
                {
                    continue;
                }
                if ((cart.MeasTech[i] == MeasureTech.RADIOMETRIC) && (cart.Alias.ToUpperInvariant().Contains("1536")))
                {
                    continue;
                }
                AddReadTypeToCartridgeForTechnique(cart, i);
            }
        }

        /// <summary>
        /// Index i must be valid in MeasTech. MeasType is read at the same index only when it has
        /// more than i entries; otherwise the cartridge is registered with ReadType.Plate alone.
        /// </summary>
        private void AddReadTypeToCartridgeForTechnique(Apex.Device.Cartridges.Cartridge cart, int i)
        {
            MeasureTech cartMeasTech = cart.MeasTech[i];
            // Plate is always the first read type of every registered combination.
            var readTypes = new List<ReadType>{ ReadType.Plate };
            if (cart.MeasType != null && cart.MeasType.Count() > i)
            {
                // A MeasType of None at this index means the technique is not registered at all
                // for this cartridge.
                if (cart.MeasType[i] == MeasureTypes.None)
                {
                    return;
                }
                // MeasType is a flag set, so several read types can be added for one index.
                // Example: AreaScan|Filter gives Plate and WellScan for Absorbance, and Plate,
                // WellScan and Spectrum for any other technique.
                if ((cart.MeasType[i] & MeasureTypes.InjectOnly) != 0)
                {
                    readTypes.Add(ReadType.INJECTOR);
                }

                if ((cart.MeasType[i] & MeasureTypes.AreaScan) != 0)
                {
                    readTypes.Add(ReadType.WellScan);
                }

                if (((cart.MeasType[i] & MeasureTypes.LinearScan) != 0)
                    || (((cart.MeasType[i] & MeasureTypes.Filter) != 0)
                           && (cartMeasTech != MeasureTech.Absorbance)))
                {
                    readTypes.Add(ReadType.Spectrum);
                }
            }
            // FindCartridgeObject returns null for an alias that is in neither wrapper list; the
            // combination is still added, with that null.
            mReadModesCartridgesTypes.AddCartridgeWithType(cartMeasTech, FindCartridgeObject(cart.Alias), readTypes);
        }

        /// <summary>
        /// Looks up the cartridge object by exact, case-sensitive alias. Built-in cartridges are
        /// searched first, so an alias found in both lists resolves to the built-in one. Returns
        /// null when neither list has it.
        /// </summary>
        private CartridgeTypeObject FindCartridgeObject(string alias)
        {
            //First look at the buildInCartridges
            foreach (var builtInCartridge in PaneViewModelWrapper.BuiltInCartridges)
            {
                if (builtInCartridge.Alias == alias)
                    return builtInCartridge;
            }
            //next look at the cartridges
            foreach (var cartridge in PaneViewModelWrapper.Cartridges)
            {
                if (cartridge.Alias == alias)
                    return cartridge;
            }
            return null;
        }

        public ParadigmSettingsPaneViewModel PaneViewModel { get; protected set; }
        protected ISettingsPaneViewModelWrapper PaneViewModelWrapper { get; set; }

        /// <summary>
        /// Loads a named plan from the XML data set. An unknown name leaves the current container
        /// untouched and returns it. Without an injector, GetDefinedAcquisitionPlanNames is empty,
        /// so every name is refused.
        /// </summary>
        public IAcquisitionPlanContainer Apply(string planName)
        {
            using (new WaitCursor())
            {
                var stopwatch = Stopwatch.StartNew();
                if (!GetDefinedAcquisitionPlanNames().Contains(planName))
                {
                    return mAcquisitionPlanContainer;
                }
                // Existing steps are prepared for deletion before the replacement steps are
                // created and applied.
                StepUtility.PrepareForDeleteAllSteps(mAcquisitionPlanContainer.GetSteps());
                // The plan's steps go through Apply(IEnumerable), which applies its own rule on
                // which steps are kept.
                var acquisitionPlanContainer = Apply(CreateStepsFromPlan(planName));
                Trace.WriteLine("Applying predefined Plan tooks: " + stopwatch.Elapsed.Milliseconds.ToString("0 ms"));
                stopwatch.Stop();
                return acquisitionPlanContainer;
            }
        }

        /// <summary>
        /// Reapplies through Apply(IEnumerable), then raises PlanHasChanged; it always returns
        /// true.
        /// </summary>
        public bool RemoveSteps(IEnumerable<IAcquisitionPlanStep> steps)
        {
            Apply(steps);
            RaisePlanHasChanged();
            return true;
        }

        /// <summary>
        /// Parses the data set file again on every call and turns the items of the named plan into
        /// steps via the step factory.
        /// </summary>
        private IList<IAcquisitionPlanStep> CreateStepsFromPlan(string planName)
        {
            var args = DataSetLocator.GetDataSetParser(GetType(), XmlDataSetFileName).GetAllItemsInPlan(planName);
            return LmbStepsFactory.Generate(PaneViewModelWrapper).CreateSteps(args);
        }

        /// <summary>
        /// Rebuilds the container and its toolbox each time, so injector availability and the
        /// cartridge map are read afresh.
        /// </summary>
        public IAcquisitionPlanContainer Apply(IEnumerable<IAcquisitionPlanStep> steps)
        {
            using (new WaitCursor())
            {
                // The timing check and shake resolution on the settings run before the steps are
                // chosen.
                PaneViewModel.CheckTimingIsInError();
                PaneViewModelWrapper.ResolveShakeSettings();
                // Only an empty, non-null sequence is used as given, producing an empty plan. A
                // null or non-empty sequence is replaced by steps built from the current settings.
                if (steps == null || steps.Any())
                {
                    steps = CreateStepsFromSettings();
                }
                // Reads the backing field, not the lazy property; if PlateTypeSettings has not been
                // read yet, its getter sets the container on first access.
                var plateTypeSettings = mPlateTypeSettings;
                mAcquisitionPlanContainer = AcquisitionPlanContainer.Generate(steps,
                   ToolboxFactory.CreateToolboxItems(mIncludeInjectorRelated, mReadModesCartridgesTypes));
                if (plateTypeSettings != null)
                {
                    plateTypeSettings.Container = mAcquisitionPlanContainer;
                }
                return mAcquisitionPlanContainer;
            }
        }

        /// <summary>
        /// Returns the cached container, building it from settings only when none exists yet. Apply
        /// replaces it later.
        /// </summary>
        public IAcquisitionPlanContainer GetCurrent()
        {
            return mAcquisitionPlanContainer ?? (mAcquisitionPlanContainer = AcquisitionPlanContainer.Generate(CreateStepsFromSettings(),
                ToolboxFactory.CreateToolboxItems(mIncludeInjectorRelated, mReadModesCartridgesTypes)));
        }

        /// <summary>
        /// Returns an empty list when no injector is installed and null when no parser is obtained.
        /// Otherwise it returns the plan names from the data set as a list.
        /// </summary>
        public IEnumerable<string> GetDefinedAcquisitionPlanNames()
        {
            if (!mIncludeInjectorRelated)
            {
                return new List<string>();
            }
            IPlanParser planParser = DataSetLocator.GetDataSetParser(GetType(), XmlDataSetFileName);
            return planParser == null ? null : planParser.GetAllPlanNames().ToList();
        }

        /// <summary>
        /// The settings object is created and subscribed only once. Every read re-points its
        /// Container at the current plan, so it follows containers created by later Apply calls.
        /// </summary>
        public IPlateTypeSettings PlateTypeSettings
        {
            get
            {
                if (mPlateTypeSettings == null)
                {
                    mPlateTypeSettings = LmbPlateTypeSettings.Generate(PaneViewModel);
                    mPlateTypeSettings.PlateTypeChanged += PlateTypeSettingsOnPlateTypeChanged;
                    mPlateTypeSettings.PropertyChanged += PlateTypeSettingsPropertyChanged;
                }
                mPlateTypeSettings.Container = mAcquisitionPlanContainer;
                return mPlateTypeSettings;
            }
        }

        /// <summary>
        /// When the plate change asks for the plan to be deleted, Apply with an empty list installs
        /// an empty plan and PlanInvalidated is raised. PlanValidationChanged is raised in every
        /// case.
        /// </summary>
        private void PlateTypeSettingsOnPlateTypeChanged(object sender, PlateTypeChangedEventArgs plateTypeChangedEventArgs)
        {
            if (plateTypeChangedEventArgs.DeletePlan)
            {
                Apply(new List<IAcquisitionPlanStep>());
                PlanInvalidated(this, null);
            }
            PlanValidationChanged(this, null);
        }

        /// <summary>
        /// Handles "PlateEdited" separately and returns early. Any other property rebuilds the
        /// read-area control, reapplies the current steps and invalidates the plan.
        /// </summary>
        private void PlateTypeSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("PlateEdited"))
            {
                SetNewEditedPlate();
                return;
            }
            SetReadAreaSettinngsControl();
            if (mAcquisitionPlanContainer != null)
            {
                Apply(mAcquisitionPlanContainer.GetSteps());
            }
            PlanInvalidated?.Invoke(this, new EventArgs());
        }

        private void SetNewEditedPlate()
        {
        }

        /// <summary>
        /// The getter builds the read-area settings on first use. The setter only replaces the
        /// reference and does not attach ReadAreaSettingsOnPropertyChanged.
        /// </summary>
        public IReadAreaSettings ReadAreaSettings
        {
            get
            {
                if (mReadAreaSettings == null)
                {
                    SetReadAreaSettinngsControl();
                }
                return mReadAreaSettings;
            }
            set
            {
                mReadAreaSettings = value;
            }
        }

        /// <summary>
        /// Uses the instrument-specific resource prefix when there is one, and otherwise the
        /// table-of-contents topic key. It logs the key and its resolved string before asking the
        /// view model for the help ID.
        /// </summary>
        internal string GetTopicIdForSelectedReadMode()
        {
            var resKey = PaneViewModel.GetResourceHelper.GetResourceKeyPrefixForInstrumentSettings(PaneViewModel.CurrentSettings);
            if (string.IsNullOrEmpty(resKey))
            {
                resKey = PaneViewModel.GetResourceHelper.ContextSensitiveTopicHelperGetString("TopicIdOfTableOfContents");
            }
            Trace.WriteLine(string.Format("Topic: {0}, ID:{1}", resKey, PaneViewModel.GetResourceHelper.ContextSensitiveTopicHelperGetString(resKey)));
            var result = PaneViewModel.GetHelpTopicID(resKey);
            return result;
        }

        public void ShowHelp(string helpId)
        {
            // Null, empty or "0" all mean that no specific topic was asked for, so the topic of
            // the selected read mode is shown instead.
            if (string.IsNullOrEmpty(helpId) || helpId == "0")
            {
                helpId = GetTopicIdForSelectedReadMode();
            }
            DynamicHelp.ShowHelpTopic(null, helpId);
        }

        public void FinalizeCurrentPlan()
        {
            PaneViewModelWrapper.ResolveShakeSettings();
        }

        public void RaiseVerifyPlatePlanHasChanged()
        {
            VerifyPlatePlanHasChanged(this, new EventArgs());
        }

        public void RaisePlanHasChanged()
        {
            PlanHasChanged(this, null);
        }

        public void RaiseReadAreaPropertyChanged()
        {
            ReadAreaPropertyChanged(this, null);
        }

        /// <summary>
        /// Synchronises the read-area settings with the current read order. Enum.Parse throws if
        /// the read-order text is not a ProcModes member name. The chosen order is also written
        /// into the wrapper's settings before the control is built.
        /// </summary>
        private void SetReadAreaSettinngsControl()
        {
            string currentSelectionWellClearText = StepUtility.GetReadOrder(PaneViewModel.CurrentSettings);
            PaneViewModelWrapper.Settings.SetReadOrder((ProcModes)Enum.Parse(typeof(ProcModes), currentSelectionWellClearText));

            // Membrane scans get their own editing control; every other read type uses the
            // standard read-area control.
            UserControl readAreSettingsControl = PaneViewModelWrapper.Settings.ReadType == SoftMaxPro.ReaderInterface.ReadType.MembraneScan ?
                new ParadigmMembraneReadAreaSettingsUI(PaneViewModel) : (UserControl)new ReadAreaSettingsUI(PaneViewModel);
            // The read-area settings object is created on the first call; later calls only refresh
            // its list of supported read orders.
            if (mReadAreaSettings == null)
            {
                mReadAreaSettings = ReadAreaSettingsImpl.Generate(readAreSettingsControl, GetReadOrdersItems(currentSelectionWellClearText));
            } else {
                mReadAreaSettings.SupportedReadOrder = GetReadOrdersItems(currentSelectionWellClearText);
            }
            // Detaching before the assignments below keeps them from re-entering
            // ReadAreaSettingsOnPropertyChanged. Detaching and then attaching leaves exactly one
            // subscription, however often this runs.
            mReadAreaSettings.PropertyChanged -= ReadAreaSettingsOnPropertyChanged;
            mReadAreaSettings.EditingControl = readAreSettingsControl;
            mReadAreaSettings.PlateAreaFillType = PaneViewModel.CurrentSettings.ReadAreaSettings.GetSelectedRowColumnString();
            // The selection is updated only when the current order is among the supported ones;
            // otherwise the previous selection stays.
            if (mReadAreaSettings.SupportedReadOrder.Contains(currentSelectionWellClearText))
            {
                mReadAreaSettings.SelectedReadOrder = currentSelectionWellClearText;
                mReadAreaSettings.NotifyReadAreaSettingsChange();
            }
            mReadAreaSettings.PropertyChanged += ReadAreaSettingsOnPropertyChanged;
        }

        /// <summary>
        /// Lists the read orders offered in the UI. The list is empty when MoreSettings is not
        /// ParadigmMoreSettings. When Well is selected, only Well is offered; for any other
        /// selection, every read-order item is offered.
        /// </summary>
        private IEnumerable<string> GetReadOrdersItems(string selectedReadOrder)
        {
            var readOrders = new List<string>();
            if (!(PaneViewModel.Settings.MoreSettings is ParadigmMoreSettings moreSettings))
            {
                return readOrders;
            }
            var wellText = ProcModes.Well.ToString();
            readOrders.AddRange(moreSettings.ReadOrderItems.Where(readOrder => selectedReadOrder != wellText ||
                                                                               readOrder.Value.ToString() == wellText).Select(readOrder => readOrder.Value.ToString()));
            return readOrders;
        }

        /// <summary>
        /// Reacts only to SelectedReadOrder. The old order is read before the new one is stored. A
        /// selection that does not parse leaves the settings unchanged and leaves result at its
        /// default. The steps are reapplied only when the order text differs from the old one.
        /// </summary>
        private void ReadAreaSettingsOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == nameof(IReadAreaSettings.SelectedReadOrder))
            {
                var wellClearText = StepUtility.GetReadOrder(PaneViewModel.CurrentSettings);
                // Goes through the ReadAreaSettings property, which builds the settings if they
                // are still null.
                ReadAreaSettings.PlateAreaFillType = PaneViewModel.CurrentSettings.ReadAreaSettings.GetSelectedRowColumnString();
                if (Enum.TryParse(mReadAreaSettings.SelectedReadOrder, true, out ProcModes result))
                {
                    PaneViewModel.CurrentSettings.SetReadOrder(result);
                }
                if (wellClearText != result.ToString())
                {
                    Apply(mAcquisitionPlanContainer.GetSteps());
                }
                PaneViewModel.CheckTimingIsInError();
            }
        }

        /// <summary>
        /// Returns the name of the first child step whose category equals the argument. It returns
        /// an empty string for a null step, null children or no match.
        /// </summary>
        private string FindChildStepAndReturnName(IAcquisitionPlanStep existingStep, string argument)
        {
            if (existingStep == null || existingStep.ChildSteps == null)
            {
                return string.Empty;
            }
            foreach (IAcquisitionPlanStep childStep in existingStep.ChildSteps)
            {
                if (childStep.Category == argument)
                {
                    return childStep.ButtonElement.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the value text of the first property with the given name. It returns an empty
        /// string for a null step, null properties or no match.
        /// </summary>
        private string FindPropertyAndReturnName(IAcquisitionPlanStep existingStep, string argument)
        {
            if (existingStep == null || existingStep.Properties == null)
            {
                return string.Empty;
            }
            foreach (IAcquisitionPlanStepProperty propertyStep in existingStep.Properties)
            {
                if (propertyStep.Name == argument)
                {
                    return propertyStep.ObjectValue.ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks an existing step being inserted. Only Acquisition steps pass. A step that already
        /// has a ReadType child is the single candidate as it is. Otherwise there is one candidate
        /// per read type registered for its technique and hardware.
        /// </summary>
        private IEnumerable<IAcquisitionPlanStep> Verify(IEnumerable<IAcquisitionPlanStep> steps, IAcquisitionPlanStep elementToInsert, int insertAt)
        {
            if (elementToInsert.Category != "Acquisition")
            {
                return new List<IAcquisitionPlanStep>();
            }

            var hardware = FindChildStepAndReturnName(elementToInsert, "Hardware");
            var readType = FindChildStepAndReturnName(elementToInsert, "ReadType");
            var measTech = FindPropertyAndReturnName(elementToInsert, "MeasureTech");
            if (!string.IsNullOrEmpty(readType))
            {
                return new List<IAcquisitionPlanStep> { elementToInsert };
            }
            var arg = new AcquisitionPlanStepCreateArgs(elementToInsert.ButtonElement.Name,
                elementToInsert.Category, hardware, readType, measTech, 0, null, elementToInsert.Properties);
            var list = new List<AcquisitionPlanStepCreateArgs>();
            // If the MeasureTech text does not parse, cartMeasTech keeps the default value of the
            // enum and the lookup uses that.
            Enum.TryParse(measTech, out MeasureTech cartMeasTech);
            foreach (var read in mReadModesCartridgesTypes.GetReadTypeOfModeAndCartridge(cartMeasTech, hardware))
            {
                list.Add(new AcquisitionPlanStepCreateArgs(arg.StepName, arg.Category, hardware, read.ToString(), cartMeasTech.ToString(), arg.SequenceNumber, arg.ChildSteps, arg.Properties));
            }
            Trace.WriteLine("Number of created items: " + list.Count());
            return GetStepsFromArgs(list);
        }

        /// <summary>
        /// True when inserting the element would yield at least one candidate step; the check runs
        /// against the current container's steps.
        /// </summary>
        public bool VerifyInsertElement(IEnumerable<IAcquisitionPlanStep> steps, IAcquisitionPlanElement elementToInsert, int insertAt)
        {
            return Verify(GetCurrent().GetSteps(), elementToInsert, insertAt).ToList().Any();
        }

        /// <summary>
        /// There are three outcomes: no candidates gives an empty result, several give picker
        /// arguments at setting level 1, and exactly one gives the current steps with that step
        /// inserted.
        /// </summary>
        public IItemInsertResult InsertElement(IEnumerable<IAcquisitionPlanStep> steps, IAcquisitionPlanElement elementToInsert, int insertAt)
        {
            var stepsFound = Verify(GetCurrent().GetSteps(), elementToInsert, insertAt).ToList();
            if (!stepsFound.Any())
            {
                return new ItemInsertResult(stepsFound);
            }
            if (stepsFound.Count() > 1)
            {
                return new ItemInsertResult(new FloatingElementPickerArgs(stepsFound, AcquisitionPlanStep.FindDifferingProperty, 1));
            }
            return new ItemInsertResult(InsertStepsWithSettings(insertAt, stepsFound.ElementAt(0)));
        }


        /// <summary>
        /// Inserts into a copy of the current steps. The sequence index is 1 when a step of the
        /// same name already comes before insertAt, else 0. List.Insert throws when insertAt
        /// exceeds the list size.
        /// </summary>
        private IEnumerable<IAcquisitionPlanStep> InsertStepsWithSettings(int insertAt, IAcquisitionPlanStep stepToInsert)
        {
            var list = new List<IAcquisitionPlanStep>(GetCurrent().GetSteps());
            IAcquisitionPlanStep toInsert = CreateStepWithSettingsInfrastructure(stepToInsert, GetIndex(list, stepToInsert, insertAt));
            list.Insert(insertAt, toInsert);
            return list;
        }

        /// <summary>
        /// Same flow for an existing step, but the picker uses setting level 2. With a single
        /// candidate, the passed step itself is inserted rather than the candidate.
        /// </summary>
        public IItemInsertResult InsertElement(IEnumerable<IAcquisitionPlanStep> steps, IAcquisitionPlanStep elementStepToInsert, int insertAt)
        {
            var stepsFound = Verify(GetCurrent().GetSteps(), elementStepToInsert, insertAt).ToList();
            if (!stepsFound.Any())
            {
                return new ItemInsertResult(stepsFound);
            }
            if (stepsFound.Count() > 1)
            {
                return new ItemInsertResult(new FloatingElementPickerArgs(stepsFound, AcquisitionPlanStep.FindDifferingProperty, 2));
            }
            return new ItemInsertResult(InsertStepsWithSettings(insertAt, elementStepToInsert));
        }

        /// <summary>
        /// Scans only positions before indexToInsert. Example: steps [Delay, Read] with a Delay
        /// inserted at 2 give 1, and at 0 give 0. The result selects the Fluidics.Settings entry
        /// used in CreateStepWithSettingsInfrastructure.
        /// </summary>
        private int GetIndex(List<IAcquisitionPlanStep> listOfElements, IAcquisitionPlanStep toInsert, int indexToInsert)
        {
            for (int i = 0; i < listOfElements.Count && i < indexToInsert; i++)
            {
                if ((listOfElements.ElementAt(i)).ButtonElement.Name == toInsert.ButtonElement.Name)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Turns the validator's matches for a toolbox element into candidate steps. The category
        /// of the first match decides the branch. Acquisition matches are expanded by technique and
        /// cartridge. Well-loop iterations are refused when well mode is not allowed. All other
        /// matches pass through unchanged.
        /// </summary>
        private IEnumerable<IAcquisitionPlanStep> Verify(IEnumerable<IAcquisitionPlanStep> steps, IAcquisitionPlanElement elementToInsert, int insertAt)
        {
            var list = mPlanValidator.GetMatchingArgs(steps, elementToInsert, insertAt);
            if (list == null || !list.Any())
            {
                return new List<IAcquisitionPlanStep>();
            }
            IEnumerable<AcquisitionPlanStepCreateArgs> stepsFound = null;
            if (list.ElementAt(0).Category == "Acquisition")
            {
                Trace.WriteLine("Number of returned items: " + list.Count());
                var listNew = new List<AcquisitionPlanStepCreateArgs>();
                // If any match lacks hardware, every match is expanded into one argument per
                // cartridge; otherwise each match is kept as it is.
                var isNoHardwareUsed = false;
                foreach (var arg in list)
                {
                    if (string.IsNullOrEmpty(arg.Hardware))
                    {
                        isNoHardwareUsed = true;
                    }
                }
                foreach (var arg in list)
                {
                    if (!isNoHardwareUsed)
                    {
                        foreach (var tech in StepUtility.GetMeasureTechsFromAbbreviation(arg.StepName))
                        {
                            if (mReadModesCartridgesTypes.GetCartridges(tech).Count == 0)
                            {
                                continue;
                            }
                            // The argument object itself is changed. Example: with an empty
                            // MeasTech and techniques [A, B] that both have cartridges, A sets
                            // MeasTech to "A" and the argument is added. B no longer matches, so
                            // each argument is added at most once.
                            if (string.IsNullOrEmpty(arg.MeasTech) || arg.MeasTech.Equals(tech.ToString()))
                            {
                                arg.MeasTech = tech.ToString();
                                listNew.Add(arg);
                            }
                        }
                        continue;
                    }

                    foreach (var tech in StepUtility.GetMeasureTechsFromAbbreviation(arg.StepName))
                    {
                        AddCartridgeAlisToArgs(tech, listNew, arg, list);
                    }
                }
                // Several candidates become steps directly. A single candidate is instead expanded
                // into one per registered read type.
                if (listNew.Count > 1)
                {
                    Trace.WriteLine("Number of created items: " + listNew.Count());
                    return GetStepsFromArgs(listNew);
                }
                stepsFound = GetAllReadTypesOfAllTypes(listNew);
            }
            else if (list.ElementAt(0).Category == "Iteration")
            {
                if (list.ElementAt(0).StepName.Equals("StartWell", StringComparison.OrdinalIgnoreCase) ||
                    list.ElementAt(0).StepName.Equals("EndWell", StringComparison.OrdinalIgnoreCase))
                {
                    if (!WellLoopStepCreator.IsWellModeAllowed(PaneViewModelWrapper))
                    {
                        return new List<IAcquisitionPlanStep>();
                    }
                }
                stepsFound = list;
            }
            else
            {
                stepsFound = list;
            }

            return GetStepsFromArgs(stepsFound);
        }

        /// <summary>
        /// Adds one argument per cartridge of the technique, skipping cartridges that
        /// ContainsCartridge already finds in listNew. The read type is cleared when the validator
        /// returned more than one match and kept otherwise.
        /// </summary>
        private void AddCartridgeAlisToArgs(MeasureTech tech, List<AcquisitionPlanStepCreateArgs> listNew, AcquisitionPlanStepCreateArgs arg, IEnumerable<AcquisitionPlanStepCreateArgs> list)
        {
            foreach (var cartridgeAlias in mReadModesCartridgesTypes.GetCartridges(tech))
            {
                if (listNew.ContainsCartridge(cartridgeAlias))
                {
                    continue;
                }
                listNew.Add(new AcquisitionPlanStepCreateArgs(arg.StepName, arg.Category, cartridgeAlias,
                    list.Count() > 1 ? "" : arg.ReadType, tech.ToString(), arg.SequenceNumber, arg.ChildSteps, arg.Properties));
            }
        }

        /// <summary>
        /// Builds one step per argument, with the 0/1 sequence index from GetSequenceNumber over
        /// the current steps. Arguments for which CreateStepDummy returns null are dropped.
        /// </summary>
        private IEnumerable<IAcquisitionPlanStep> GetStepsFromArgs(IEnumerable<AcquisitionPlanStepCreateArgs> listType)
        {
            var steps = new List<IAcquisitionPlanStep>();
            foreach (var arg in listType)
            {
                var foundStep = CreateStepDummy(arg, GetSequenceNumber(arg, GetCurrent().GetSteps(), arg.SequenceNumber - 1));
                if (foundStep == null)
                {
                    continue;
                }
                steps.Add(foundStep);
            }
            return steps;
        }
        /// <summary>
        /// Same 0/1 rule as GetIndex, over the first lastPos steps. A lastPos of zero or less
        /// always gives 0.
        /// </summary>
        internal static int GetSequenceNumber(AcquisitionPlanStepCreateArgs arg, IEnumerable<IAcquisitionPlanStep> steps, int lastPos)
        {
            for (int i = 0; i < lastPos; i++)
            {
                if (steps.ElementAt(i).ButtonElement.Name == arg.StepName)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Expands only the first argument. Example: for hardware registered with [Plate, WellScan]
        /// and an empty ReadType, this gives two arguments. With ReadType "WellScan", it gives one,
        /// matched case-sensitively.
        /// </summary>
        private IEnumerable<AcquisitionPlanStepCreateArgs> GetAllReadTypesOfAllTypes(IEnumerable<AcquisitionPlanStepCreateArgs> list)
        {
            var arg = list.ElementAt(0);
            var steps = new List<AcquisitionPlanStepCreateArgs>();
            Enum.TryParse(arg.MeasTech, out MeasureTech measTech);
            foreach (var read in mReadModesCartridgesTypes.GetReadTypeOfModeAndCartridge(measTech, arg.Hardware))
            {
                if (!string.IsNullOrEmpty(arg.ReadType) && (!read.ToString().Equals(arg.ReadType)))
                {
                    continue;
                }
                steps.Add(new AcquisitionPlanStepCreateArgs(arg.StepName, arg.Category, arg.Hardware, read.ToString(), arg.MeasTech, arg.SequenceNumber, arg.ChildSteps, arg.Properties));
            }
            return steps;
        }

        /// <summary>
        /// Runs the validator over the steps of the current container, building that container
        /// first if needed.
        /// </summary>
        public bool Verify()
        {
            return mPlanValidator.Validate(GetCurrent().GetSteps());
        }

        /// <summary>
        /// Returns an empty list when there is no view model; otherwise the factory builds the
        /// steps from the current settings.
        /// </summary>
        private IList<IAcquisitionPlanStep> CreateStepsFromSettings()
        {
            var list = new List<IAcquisitionPlanStep>();
            if (PaneViewModel == null)
            {
                return list;
            }
            return LmbStepsFactory.Generate(PaneViewModelWrapper).CreateSteps();
        }

        /// <summary>
        /// Maps step names or categories to creators. ShakeStart and ShakeEnd share one creator
        /// instance. Shake always uses index 0, whatever index is passed.
        /// </summary>
        private static IDictionary<string, IStepCreator> GenerateFactories(ISettingsPaneViewModelWrapper paneViewModelWrapper, int index)
        {
            var shake = ShakeLoopStepCreator.Generate(paneViewModelWrapper, index);
            return new Dictionary<string, IStepCreator>
                {
                    { "Optimization", PreReadOptimizationCreator.Generate(paneViewModelWrapper)},
                    { "Delay", DelayStepCreator.Generate(paneViewModelWrapper, index)},
                    { "Baseline", BaselineStepCreator.Generate(paneViewModelWrapper, index)},
                    { "Shake", ShakeStepCreator.Generate(paneViewModelWrapper, 0, false)},
                    { "Temperature", TemperatureStepCreator.Generate(paneViewModelWrapper)},
                    { "ShakeStart", shake},
                    { "ShakeEnd", shake},
                    { "StartWell", WellLoopStepCreator.Generate(paneViewModelWrapper, true)},
                    { "EndWell", WellLoopStepCreator.Generate(paneViewModelWrapper, false)},
                    { "Inject", InjectStepCreator.Generate(paneViewModelWrapper, index)},
                    { "SmartInject", InjectStepCreator.Generate(paneViewModelWrapper, index)},
                    { "Acquisition", AcquisitionStepCreator.Generate(paneViewModelWrapper, null, index)},
                };
        }

        /// <summary>
        /// Makes a preview step for an argument. A category key overrides a step-name key, because
        /// it is checked second. Without a matching creator, a placeholder "not supported yet" step
        /// is returned.
        /// </summary>
        private IAcquisitionPlanStep CreateStepDummy(AcquisitionPlanStepCreateArgs args, int index)
        {
            var factories = GenerateFactories(PaneViewModelWrapper, index);
            IStepCreator stepFactory = null;
            if (factories.ContainsKey(args.StepName))
            {
                stepFactory = factories[args.StepName];
            }
            if (factories.ContainsKey(args.Category))
            {
                stepFactory = factories[args.Category];
            }
            if (stepFactory != null)
            {

                Enum.TryParse(args.ReadType, true, out SoftMaxPro.ReaderInterface.ReadType parsedReadType);
                var measureTech = MeasureTech.Absorbance;
                CartridgeTypeObject cartridge = null;
                Enum.TryParse(args.MeasTech, out MeasureTech outMeasureTech);
                // When the read type parses, the cartridge is looked up by technique, read type
                // and hardware; otherwise by technique and hardware only.
                CartridgeTypeObject tempCart = (Enum.TryParse(args.ReadType, true, out SoftMaxPro.ReaderInterface.ReadType parsedReadTypeIgnoreCase)) ?
                    mReadModesCartridgesTypes.GetCartridgeByModeAndTypeAndHardware(outMeasureTech, parsedReadTypeIgnoreCase, args.Hardware) :
                    mReadModesCartridgesTypes.GetCartridgeByModeAndHardware(outMeasureTech, args.Hardware);
                // Without a matching cartridge, the step is built with Absorbance and no
                // cartridge, whatever MeasTech said.
                if (tempCart != null)
                {
                    cartridge = tempCart;
                    measureTech = outMeasureTech;
                }
                // Returning null here makes GetStepsFromArgs drop the candidate.
                if (!InjectorIsSupported(args))
                {
                    return null;
                }
                if (!BaselineIsSupported(args))
                {
                    return null;
                }

                // The read type is passed in its normalised enum spelling, because parsing ignores
                // case. It is passed as empty text when it does not parse.
                var step = stepFactory.CreateDummyStep(args.StepName, measureTech, Enum.TryParse(args.ReadType, true, out SoftMaxPro.ReaderInterface.ReadType _) ? parsedReadType.ToString() : string.Empty, cartridge);
                step?.AddProperies(args.Properties);
                return step;
            }
            return StepUtility.CreateAcquisitionPlanStep(global::LmbAcquisitionPlanManager.Properties.Resources.Icon_Settings, args.StepName, args.StepName + ": not supported yet", null, null);
        }

        /// <summary>
        /// Applies the hardware check only to Inject-named steps in the Preparation category.
        /// </summary>
        private bool InjectorIsSupported(AcquisitionPlanStepCreateArgs args)
        {
            return StepIsSupported(args, "Preparation", "Inject");
        }

        /// <summary>
        /// Applies the hardware check only to Baseline-named steps in the PreRead category.
        /// </summary>
        private bool BaselineIsSupported(AcquisitionPlanStepCreateArgs args)
        {
            return StepIsSupported(args, "PreRead", "Baseline");
        }

        /// <summary>
        /// Overridable; true only when the supported-cartridge list contains the injector hardware
        /// name.
        /// </summary>
        protected virtual bool IsInjectorInstalled()
        {
            return PaneViewModel != null && PaneViewModel.CurrentSettings != null && PaneViewModel.CurrentSettings.SupportedCartridges != null && PaneViewModel.CurrentSettings.SupportedCartridges.Contains(GetInjectorHardwareName());
        }

        protected virtual string GetInjectorHardwareName()
        {
            return "INJECTOR";
        }

        /// <summary>
        /// Hardware fits when a LUM step uses injector hardware or an FL step uses the
        /// Monochromator.
        /// </summary>
        protected virtual bool IsCorrectHardwareUsed(IAcquisitionPlanStep childStep, string mode)
        {
            return (childStep.ButtonElement.Name.Contains(GetInjectorHardwareName()) && mode == "LUM") || (childStep.ButtonElement.Name == "Monochromator" && mode == "FL");
        }

        /// <summary>
        /// Any other category or step name, and an empty plan, count as supported. Otherwise the
        /// children of every step are walked in order. A Hardware child updates the flag, which
        /// carries over to later steps. A Spectrum or Scan child rejects at once. Endpoint, except
        /// for Baseline, or Timing accepts while the flag holds.
        /// </summary>
        private bool StepIsSupported(AcquisitionPlanStepCreateArgs args, string category, string stepName)
        {
            if (args.Category != category)
            {
                return true;
            }
            if (!args.StepName.Contains(stepName))
            {
                return true;
            }
            var isCorrectHardwareUsed = true;
            // Example: a LUM step with children [Hardware "INJECTOR…", Endpoint] accepts an
            // Inject. An FL step with non-Monochromator hardware sets the flag false, so the
            // Inject is rejected.
            if (!GetCurrent().GetSteps().Any())
            {
                return true;
            }
            foreach (var step in GetCurrent().GetSteps())
            {
                var mode = step.ButtonElement.Name;
                foreach (var childStep in step.ChildSteps)
                {
                    if (childStep.Category == "Hardware")
                    {
                        isCorrectHardwareUsed = IsCorrectHardwareUsed(childStep, mode);
                    }
                    if (childStep.ButtonElement.Name == "Spectrum" ||
                        childStep.ButtonElement.Name.Contains("Scan"))
                    {
                        return false;
                    }
                    if (childStep.ButtonElement.Name == "Endpoint" && stepName != "Baseline" &
                        isCorrectHardwareUsed)
                    {
                        return true;
                    }
                    if (childStep.ButtonElement.Name == "Timing" & isCorrectHardwareUsed)
                    {
                        return true;
                    }
                }
            }
            return isCorrectHardwareUsed;
        }

        /// <summary>
        /// Replaces a preview step with a real one bound to the settings. The arguments are rebuilt
        /// from the step's Hardware and ReadType children and its MeasureTech property; the last
        /// matching property wins. Dispatch is by step name, then by category.
        /// </summary>
        private IAcquisitionPlanStep CreateStepWithSettingsInfrastructure(IAcquisitionPlanStep dummy, int index)
        {
            if (dummy == null)
            {
                return null;
            }
            var hardware = PlanValidator.FindStepNameForCategory("Hardware", dummy);
            var readType = PlanValidator.FindStepNameForCategory("ReadType", dummy);
            var techType = string.Empty;
            foreach (var prop in dummy.Properties)
            {
                if (prop.Name == "MeasureTech")
                {
                    techType = prop.ObjectValue.ToString();
                }
            }
            var argument = new AcquisitionPlanStepCreateArgs(dummy.ButtonElement.Name, dummy.Category,
                hardware, readType, techType, 0, null, dummy.Properties);
            switch (argument.StepName)
            {
                case "Optimization":
                    return
                        PreReadOptimizationCreator.Generate(PaneViewModelWrapper).CreateStep(
                            PaneViewModel.Settings as IParadigmSettings, false, null);
                case "Delay":
                    return
                        DelayStepCreator.Generate(PaneViewModelWrapper, index).CreateStep(
                            PaneViewModel.Settings as IParadigmSettings, false, argument);
                case "Baseline":
                    // A baseline step needs at least one baseline read, so a zero count in that
                    // fluidics entry is raised to 1.
                    if (PaneViewModel.CurrentSettings.Fluidics.Settings.ElementAt(index).NumberOfBaselineReads == 0)
                    {
                        PaneViewModel.CurrentSettings.Fluidics.Settings.ElementAt(index).NumberOfBaselineReads = 1;
                    }
                    return
                        BaselineStepCreator.Generate(PaneViewModelWrapper, index).CreateStep(
                            PaneViewModel.Settings as IParadigmSettings, false, argument);
                case "Shake":
                    return
                        ShakeStepCreator.Generate(PaneViewModelWrapper, index, false).CreateStep(
                            PaneViewModel.Settings as IParadigmSettings, false, argument);
                case "Temperature":
                    return
                        TemperatureStepCreator.Generate(PaneViewModelWrapper).CreateStep(
                            PaneViewModel.Settings as IParadigmSettings, false, null);
                case "ShakeStart":
                case "ShakeEnd":
                    // The wrapper's fluidics entry at this index is switched to smart shake before
                    // the loop step is made. Start or end is decided by whether the name contains
                    // the ShakeStart resource text.
                    PaneViewModelWrapper.Settings.Fluidics.Settings.ElementAt(index).Shake.IsSmartShakeSelected = true;
                    var start = argument.StepName.Contains(Properties.Resources.ShakeStart);
                    return
                        ShakeLoopStepCreator.Generate(PaneViewModelWrapper, index).CreateStep(
                            PaneViewModel.Settings as IParadigmSettings, start, argument);
                case "StartWell":
                case "EndWell":
                    var isStart = argument.StepName.Contains("StartWell");
                    return
                        WellLoopStepCreator.Generate(PaneViewModelWrapper, isStart).CreateStep(
                            PaneViewModel.Settings as IParadigmSettings, false, AcquisitionPlanStepCreateArgs.CreatePropertiesForIsStart(isStart));
                case "Inject":
                case "SmartInject":
                    return
                        InjectStepCreator.Generate(PaneViewModelWrapper, index).CreateStep(
                            PaneViewModel.Settings as IParadigmSettings, false, argument);
                default:
                    switch (argument.Category)
                    {
                        case "Acquisition":
                            // Acquisition steps get their own shake creator, built with the flag
                            // set to true, for this index.
                            return
                                AcquisitionStepCreator.Generate(PaneViewModelWrapper, ShakeStepCreator.Generate(PaneViewModelWrapper, index, true), index).CreateStep(
                                    PaneViewModel.Settings as IParadigmSettings, false, argument);
                    }
                    return StepUtility.CreateAcquisitionPlanStep("settings", argument.StepName, argument.StepName + ": not supported yet", null, null);
            }
        }

        /// <summary>
        /// Carries one of two results: a list of steps, or picker arguments when a choice is
        /// needed. Whichever constructor is not used leaves the other field null.
        /// </summary>
        public class ItemInsertResult : IItemInsertResult
        {
            private readonly IEnumerable<IAcquisitionPlanStep> _resultingSteps;
            private readonly IFloatingElementPickerArgs _elementPickerArgs;

            public ItemInsertResult(IEnumerable<IAcquisitionPlanStep> resultingSteps)
            {
                _resultingSteps = resultingSteps;
            }

            public ItemInsertResult(IFloatingElementPickerArgs elementPickerArgs)
            {
                _elementPickerArgs = elementPickerArgs;
            }

            public IEnumerable<IAcquisitionPlanStep> GetResultingSteps()
            {
                return _resultingSteps;
            }

            public bool IsAnyStepsCreated()
            {
                return _resultingSteps != null && _resultingSteps.Any();
            }

            public IFloatingElementPickerArgs GetElementPickerArgs()
            {
                return _elementPickerArgs;
            }

            public bool IsAnyElementsToBePicked()
            {
                // Picking is offered only when there is more than one element.
                return _elementPickerArgs != null && (_elementPickerArgs.GetElements() != null &&
                                                      _elementPickerArgs.GetElements().Any() && _elementPickerArgs.GetElements().Count() > 1);
            }
        }

        /// <summary>
        /// Tells the picker UI which child steps of each candidate supply its icons and text,
        /// through the major and minor indices.
        /// </summary>
        internal class FloatingElementPickerArgs : IFloatingElementPickerArgs
        {
            private readonly IEnumerable<IAcquisitionPlanStep> _elements;
            private readonly string _selectionTitle;
            private readonly int _minorIndex;
            private readonly int _majorIndex;

            /// <summary>
            /// The finder returns the selection title and can change the level through the ref
            /// argument.
            /// </summary>
            internal delegate string DifferingPropertyFinder(IEnumerable<IAcquisitionPlanStep> listOfSteps,
                ref int searchAtLevel);

            private readonly int _settingLevel;

            public FloatingElementPickerArgs(IEnumerable<IAcquisitionPlanStep> elements,
                DifferingPropertyFinder differingPropertyFinder, int settingLevel)
            {
                _elements = elements;
                _settingLevel = settingLevel;
                // At level 1 the finder may change the level. If it stays 1, major is child 0 and
                // minor is child 1; otherwise they are swapped. At level 2 the indices are fixed
                // at 1 and 0. Any other level leaves the title null and both indices 0.
                if (_settingLevel == 1)
                {
                    _selectionTitle = differingPropertyFinder(_elements, ref _settingLevel);
                    _majorIndex = _settingLevel == 1 ? 0 : 1;
                    _minorIndex = _settingLevel == 1 ? 1 : 0;
                }
                else if (_settingLevel == 2)
                {
                    _selectionTitle = differingPropertyFinder(_elements, ref _settingLevel);
                    _majorIndex = 1;
                    _minorIndex = 0;
                }
            }

            public IEnumerable<IAcquisitionPlanStep> GetElements()
            {
                return _elements;
            }

            public int MajorIndex()
            {
                return _majorIndex;
            }

            public int MinorIndex()
            {
                return _minorIndex;
            }

            public string SelectionTitle()
            {
                return _selectionTitle;
            }

            public ImageSource GetMinorIconForeground(IAcquisitionPlanStep element)
            {
                // A missing minor child gives a null icon, whereas GetMajorIcon and ForegroundText
                // need the major child to exist.
                var foregroundElement = element.ChildSteps.ElementAtOrDefault(MinorIndex());
                return foregroundElement?.ButtonElement.Icon;
            }

            public ImageSource GetMajorIcon(IAcquisitionPlanStep element)
            {
                return element.ChildSteps.ElementAt(MajorIndex()).ButtonElement.Icon;
            }

            public ImageSource GetMinorIconBackground(IAcquisitionPlanStep element)
            {
                return element.ButtonElement.Icon;
            }

            public string ForegroundText(IAcquisitionPlanStep element)
            {
                return element.ChildSteps.ElementAt(MajorIndex()).ButtonElement.Name;
            }
        }

        /// <summary>
        /// Finds the XML plan data set next to the loaded assembly and builds a parser for it.
        /// </summary>
        protected class DataSetLocator
        {

            /// <summary>
            /// Example: an assembly at &lt;dir&gt;\Mgr.dll gives &lt;dir&gt;\Plugins\LmbAPE\ plus
            /// the file name. A missing file is only logged as an error, and the path is still
            /// returned.
            /// </summary>
            private static string GetFullFileName(Type loadingType, string fileName)
            {
                var fileNameFinal = loadingType.Assembly.Location;
                fileNameFinal = fileNameFinal.Replace(loadingType.Module.Name, "");
                if (!fileNameFinal.Contains("Standalone") && !fileNameFinal.ToUpperInvariant().Contains(PluginsFolder.ToUpperInvariant()))
                {
                    fileNameFinal += PluginsFolder;
                }
                fileNameFinal += fileName;
                if (!File.Exists(fileNameFinal) && LoggerFactory.Logger != null)
                {
                    LoggerFactory.Logger.Error("Acquisition View - loading plan file from: " + fileNameFinal);
                }
                return fileNameFinal;
            }

            /// <summary>
            /// A new parser is created for each call, so every caller gets its own parse of the
            /// file.
            /// </summary>
            internal static IPlanParser GetDataSetParser(Type loadingType, string fileName)
            {

                return PlanParser.Generate(GetFullFileName(loadingType, fileName));
            }
        }
    }
}
