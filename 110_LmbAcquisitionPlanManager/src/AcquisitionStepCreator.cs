using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using AcquisitionPlanLib;
using Apex.Extensibility.Interfaces;
using LmbAcquisitionPlanManager.Properties;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;

namespace LmbAcquisitionPlanManager
{
    /// <summary>
    /// This class creates the AcquisitionPlanStep and its children steps for
    /// the acquisition step.
    /// </summary>
    internal class AcquisitionStepCreator : IStepCreator
    {
        /// <summary>
        /// This field holds the ISettingsPaneViewModelWrapper instance. This is
        /// the wrapper over the ISettingsPaneViewModel implementation and 
        /// exposes all the functionality that is needed to create
        /// the steps and their children.
        /// </summary>
        private readonly ISettingsPaneViewModelWrapper mPaneViewModel;

        /// <summary>
        /// This field holds the IStepCreator instance which creates 
        /// the RPM steps.
        /// </summary>
        private readonly IStepCreator mShakeStepCreator;

        /// <summary>
        /// This field holds the injector index.
        /// </summary>
        private readonly int mIndex;

        /// <summary>
        /// This field holds the instance of acquisition step settings
        /// </summary>
        private LmbAcquisitionPlanStepSettings mPlanAcqStep;

        /// <summary>
        /// This field holds the instance of the wavelength settings
        /// </summary>
        private WavelengthSettings mWlSettings;

        /// <summary>
        /// This factory method creates the instance of this implementation.
        /// </summary>
        /// <param name="paneViewModel">
        /// The ISettingsPaneViewModelWrapper instance. This is a wrapper class 
        /// over the ISettingsPaneViewModel implementation and exposes all the
        /// functionality that is needed to create the acquisition 
        /// plan steps.
        /// See AcquisitionPlanEditor.ViewModels.SettingsPane.SettingsPaneViewModel 
        /// for the complete implementation.
        /// </param>
        /// <param name="shakeCreator">
        /// The IStepCreator instance which creates hte RPM step.
        /// </param>
        /// <param name="index">
        /// The injector index.
        /// </param>
        /// <returns>
        /// The instance of this implementation.
        /// </returns>
        internal static IStepCreator Generate(
            ISettingsPaneViewModelWrapper paneViewModel,
            IStepCreator shakeCreator,
            int index)
        {
            if (paneViewModel == null)
            {
                throw new ArgumentNullException("paneViewModel");
            }

            return new AcquisitionStepCreator(
                paneViewModel, shakeCreator, index);
        }

        /// <summary>
        /// Constructs the instance of this class.
        /// </summary>
        /// <param name="paneViewModel">
        /// The ISettingsPaneViewModelWrapper instance.
        /// </param>
        /// <param name="shakeCreator">
        /// The IStepCreator instance which creates hte RPM step.
        /// </param>
        /// <param name="index">
        /// The injector index.
        /// </param>
        private AcquisitionStepCreator(
            ISettingsPaneViewModelWrapper paneViewModel,
            IStepCreator shakeCreator, 
            int index)
        {
            mPaneViewModel = paneViewModel;
            mShakeStepCreator = shakeCreator;
            mIndex = index;
        }

        /// <summary>
        /// The CreateStep method creates the acquisition plan steps and 
        /// their children.
        /// </summary>
        /// <param name="paradigmSettings">
        /// The instance of IParadigmSettings.
        /// </param>
        /// <param name="viewOnly">
        /// If true then the method returns the step tree for viewing only.
        /// If false then the method must return a functional acquisition
        /// plan step for the acquisition plan editor.
        /// </param>
        /// <param name="properties">
        /// The instance of AcquisitionPlanStepCreateArgs 
        /// A custom data type that defines the structure of the acquisition
        /// step and its children.
        /// </param>
        /// <returns>
        /// The instance of IAcquisitionPlanStep.
        /// </returns>
        public IAcquisitionPlanStep CreateStep(
            IParadigmSettings paradigmSettings, 
            bool viewOnly,
            AcquisitionPlanStepCreateArgs properties)
        {
            // In edit mode the incoming args are applied to the pane first, so the read mode, read
            // type and cartridge read below already reflect them; in view-only mode the pane is
            // left untouched.
            if (!viewOnly)
            {
                SetAcquisition(properties);
            }

            var readOrderObject = mPaneViewModel.GetReadOrder;

            var readViewControlObject = mPaneViewModel.GetNavigationObject(
                "Wavelengths");

            var selectedReadMode = mPaneViewModel.GetSelectedReadMode();

            // Any of these missing means there is no acquisition to show; null tells the caller to
            // add no step at all, and nothing has been subscribed or changed yet beyond
            // SetAcquisition.
            if (selectedReadMode == null 
                || !mPaneViewModel.MethodVisible
                || readViewControlObject == null)
            {
                return null;
            }

            if (!viewOnly)
            {
                // Done only after the early return so the second injector's volume is not altered
                // for a step that is never created.
                EnableInjectorTwo();
            }

            mWlSettings = paradigmSettings.WavelengthSettings;

            UserControl wlContentPane = 
                StepUtility.CreateUserControlInstance(
                    readViewControlObject.Tag, mPaneViewModel.WrappedObject);

            var wavelengthSettingsHelp =
                new ReaderSettingsHelpProvider(
                    SoftMaxPro.Readers.ReaderSettingsTabType.Wavelength,
                    paradigmSettings);

            // Only the first injector (index 0) gets the editable wavelength pane in its summary;
            // later injectors get a summary without one.
            var readStepSummary = DisplayableSettingsStepSummary.Generate(
                mWlSettings,
                mIndex > 0 ? null : wlContentPane as ISettingsUserControl,
                mPaneViewModel.NotifyPropertyChanged,
                string.Format("{0} {1}", 
                    selectedReadMode.ImageText, Resources.Read),
                wavelengthSettingsHelp);

            var children = new List<IAcquisitionPlanStep>();

            // There is no difference between viewOnly and Non-viewOnly steps 
            // at this level.
            IAcquisitionPlanStep hardwareStep = CreateHardwareStep();
            StepUtility.AddStepToChildList(hardwareStep, children);
            // Null properties means a fresh add, so the read type step is always built; with args
            // present it is built only when a read type was supplied.
            if (properties == null || !string.IsNullOrEmpty(properties.ReadType))
            {
                // Read type is not available in this view so create the step
                // only if it is available.
                var createReadTypeStep = CreateReadTypeStep(paradigmSettings);
                StepUtility.AddStepToChildList(createReadTypeStep, children);
                // The shake step is created view-only and only for kinetic reads, and its null
                // result is skipped rather than added.
                if (mPaneViewModel.SelectedReadType == ReadType.Kinetic
                    && mShakeStepCreator != null)
                {
                    var rpmStep = mShakeStepCreator.CreateStep(
                        paradigmSettings,
                        true,
                        null);

                    if (rpmStep != null)
                    {
                        children.Add(rpmStep);
                    }
                }
            }
            
            // Children are appended in this order, which is the order they appear under the
            // acquisition step: hardware, read type, shaking, speed read, path check, optics,
            // advanced.
            IAcquisitionPlanStep createSpeedReadStep =
                CreateSpeedReadStep(paradigmSettings);
            StepUtility.AddStepToChildList(createSpeedReadStep, children);

            IAcquisitionPlanStep createPathCheckStep =
                CreatePathCheckStep(paradigmSettings);
            StepUtility.AddStepToChildList(createPathCheckStep, children);

            IAcquisitionPlanStep createPmtAndOpticsStep =
                CreatePmtAndOpticsStep(paradigmSettings);
            StepUtility.AddStepToChildList(createPmtAndOpticsStep, children);

            var advancedSettingsStep = AdvancedSettingsStepCreator.Generate(mPaneViewModel)
                .CreateStep(paradigmSettings, viewOnly, null);

            StepUtility.AddStepToChildList(advancedSettingsStep, children);

            // This check runs after the children are built because it depends on which hardware
            // step was chosen; clearing the pane here keeps the injector hardware step from
            // showing the wavelength view a second time.
            if (hardwareStep != null
                && hardwareStep.ButtonElement.Name.Equals(
                    "INJECTOR",
                    StringComparison.OrdinalIgnoreCase))
            {
                // Fluidics step is there so
                // avoid adding Wavelength's view control again.
                wlContentPane = null;
            }

            mPlanAcqStep = new LmbAcquisitionPlanStepSettings(
                     wlContentPane,
                     readStepSummary,
                     mWlSettings,
                     mPaneViewModel.NotifyPropertyChanged,
                     true);

            // The handler detaches itself when it runs, so each created step resets the pane at
            // most once on delete.
            mPlanAcqStep.OnDeleted += PlanAcqStepOnDeleted;

            // Called last so the maximum reflects the read mode, read type and cartridge settled
            // above.
            mPaneViewModel.SetAbsWavelengthMaximum();

            // The selected method must be a key of ReadModeResourceKeyMapPlugIn, or the indexer
            // throws; the same entry serves as both title and tooltip.
            return StepUtility.CreateAcquisitionPlanStep(
                selectedReadMode.Image,
                StepUtility.ReadModeResourceKeyMapPlugIn[
                    paradigmSettings.SelectedMethod],
                StepUtility.ReadModeResourceKeyMapPlugIn[
                    paradigmSettings.SelectedMethod],
                mPlanAcqStep,
                children);
        }

        /// <summary>
        /// Sets the Inject Volume of the second injector to 25
        /// if that injector is not used.
        /// </summary>
        private void EnableInjectorTwo()
        {
            // Only the creator for injector index 1 touches the second injector, and only while it
            // is unused, so a volume the user already set is never overwritten. Requires at least
            // two fluidics settings.
            if (mIndex == 1 && !mPaneViewModel.Settings.Fluidics.Settings.ElementAt(1).IsUsed)
            {

                mPaneViewModel.Settings.Fluidics.Settings.ElementAt(1).InjectVolume = 25;
            }
        }

        /// <summary>
        /// Creates a dummy step with the supplied arguments.
        /// </summary>
        /// <param name="readModeName">
        /// The text that would display on the step tree.
        /// </param>
        /// <param name="readMode">
        /// The MeasureTech instance.
        /// </param>
        /// <param name="readType">
        /// The read type accepntable by the driver.
        /// </param>
        /// <param name="cartridge">
        /// The instance of CartridgeTypeObject.
        /// </param>
        /// <returns>
        /// The instance of IAcquisitionPlanStep created for dummy usages.
        /// </returns>
        public IAcquisitionPlanStep CreateDummyStep(
            string readModeName,
            MeasureTech readMode,
            string readType,
            CartridgeTypeObject cartridge)
        {
            // Without a cartridge there is no hardware step to root the tree, so no dummy step is
            // produced.
            if (cartridge == null)
            {
                return null;
            }

            var children = new List<IAcquisitionPlanStep>();

            var hardwareStep = StepUtility.CreateAcquisitionPlanStep(
                cartridge.Image,
                cartridge.Alias,
                null,
                new LmbAcquisitionPlanStepSettings(
                    null,
                    NonDisplayableStepSummary.Generate(string.Empty),
                    null,
                    null));

            hardwareStep.Category = "Hardware";

            AcquisitionPlanStep readTypeStep = null;

            // An empty read type yields a tree with only the hardware step under the acquisition
            // step.
            if (!string.IsNullOrEmpty(readType))
            {
                readTypeStep = StepUtility.CreateAcquisitionPlanStep(
                    IconProvider.GetReadTypeIcon(readType),
                    readType,
                    string.Empty,
                    new LmbAcquisitionPlanStepSettings(
                        null,
                        NonDisplayableStepSummary.Generate(string.Empty),
                        null,
                        null));
            }

            if (readTypeStep != null)
            {
                readTypeStep.Category = "ReadType";
            }

            StepUtility.AddStepToChildList(hardwareStep, children);
            if (readTypeStep != null)
            {
                StepUtility.AddStepToChildList(readTypeStep, children);
            }

            var acqStep = StepUtility.CreateAcquisitionPlanStep(
                IconProvider.GetMeasTechImageResourceName(readModeName),
                readModeName,
                string.Empty,
                new LmbAcquisitionPlanStepSettings(
                    null,
                    NonDisplayableStepSummary.Generate(
                        string.Empty,
                        new BasicStepHelpProvider(readType)),
                    null,
                    null),
                children);

            acqStep.Category = "Acquisition";

            return acqStep;
        }

        /// <summary>
        /// This method creates the actual acquisition step if the action 
        /// is "Add Acquisition" and its properties are non-empty.
        /// </summary>
        /// <param name="args">
        /// The instance of AcquisitionPlanStepCreateArgs 
        /// A custom data type that defines the structure of the acquisition
        /// step and its children.
        /// </param>
        private void SetAcquisition(
            AcquisitionPlanStepCreateArgs args)
        {
            // Set before the null check so that even an empty add makes the method visible;
            // PlanAcqStepOnDeleted reverses this for index 0.
            mPaneViewModel.MethodVisible = true;
            if (args == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(args.Hardware))
            {
                mPaneViewModel.SelectCartridge(args.Hardware);
            }

            // Fl is only the starting value; when MeasTech is given but does not parse, TryParse
            // sets readMode to the enum default rather than keeping Fl.
            var readMode = MeasureTech.FluorescenceIntensityTop;
            if (!string.IsNullOrEmpty(args.MeasTech))
            {
                Enum.TryParse(args.MeasTech, out readMode);
            }
            else
            {
                // Without MeasTech the read mode comes from the step name's abbreviation; no match
                // gives the enum default.
                readMode = StepUtility.GetMeasureTechsFromAbbreviation(args.StepName).ElementAtOrDefault(0);
            }

            // Guards against a numeric string such as "99", which Enum.TryParse accepts even
            // though no member has that value.
            if (Enum.IsDefined(typeof(MeasureTech), readMode))
            {
                mPaneViewModel.SelectReadMode(readMode);
            }

            if (!string.IsNullOrEmpty(args.ReadType))
            {
                mPaneViewModel.SelectReadType(GetReadTypeFromString(args.ReadType));
            }

            // Only properties named IntegrationTime are applied; every other child property is
            // ignored here.
            foreach (var childStep in args.ChildSteps)
            {
                if (childStep.Properties == null
                    || childStep.Properties.Count == 0)
                {
                    continue;
                }

                foreach (
                    IAcquisitionPlanStepProperty property in childStep.Properties)
                {
                    if (property.Name == "IntegrationTime")
                    {
                        // The value is parsed with the invariant culture, so "1.5" reads as 1.5
                        // regardless of the machine's locale.
                        mPaneViewModel.Settings.Fluidics.Settings.ElementAt(mIndex).IntegrationTime =
                           Convert.ToDouble(property.ObjectValue,
                           CultureInfo.InvariantCulture);

                        // For the first injector the sensitivity integration time is kept in step,
                        // truncated to int: 1.9 becomes 1.
                        if (mIndex == 0 && mPaneViewModel.Settings.SensitivitySettings is LmbSensitivitySettings)
                        {
                            (mPaneViewModel.Settings.SensitivitySettings as LmbSensitivitySettings).IntegrationTime =
                                mPaneViewModel.Settings.SensitivitySettings.IntegrationTime =
                                (int)mPaneViewModel.Settings.Fluidics.Settings.ElementAt(mIndex).IntegrationTime;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method returns the ReadType based on the parameter value.
        /// </summary>
        /// <param name="readTypeString">The string that defines the ReadType.
        /// </param>
        /// <returns>Returns the ReadType that matches the parameter value.
        /// </returns>
        private static ReadType GetReadTypeFromString(string readTypeString)
        {
            ReadType readType;
            // Parsing ignores case, so "kinetic" matches Kinetic; anything unrecognised, including
            // null, falls back to EndPoint.
            return Enum.TryParse(readTypeString, true, out readType) 
                ? readType 
                : ReadType.Endpoint;
        }

        /// <summary>
        /// This method handles the Deleted event of the 
        /// LmbAcquisitionPlanStepSettings instance used for the acquisition
        /// step's IStepSettings implementation to reset the 
        /// MethodVisible property of the ISettingsPaneViewModelWrapper 
        /// instance.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The instance of StepAddedDeleteEventArgs.</param>
        private void PlanAcqStepOnDeleted(
            object sender, StepAddedDeleteEventArgs e)
        {
            mPlanAcqStep.OnDeleted -= PlanAcqStepOnDeleted;

            // Deleting the first injector's step hides the method; deleting any other index only
            // zeroes the second injector's volume.
            if (mIndex == 0)
            {
                mPaneViewModel.MethodVisible = false;
            }
            else
            {
                mPaneViewModel.Settings.Fluidics.Settings.ElementAt(1).InjectVolume = 0;
            }
        }

        /// <summary>
        /// This method creates the IAcquisitionPlanStep instance 
        /// representing the cartridge step.
        /// </summary>
        /// <returns>
        /// The instance of IAcquisitionPlanStep implementation to 
        /// represent the cartridge.
        /// </returns>
        private IAcquisitionPlanStep CreateHardwareStep()
        {
            // Built-in cartridges take priority; the user cartridge list is consulted only when no
            // built-in one is selected.
            AcquisitionPlanStep step =
                CreateHardwareStepFromList(mPaneViewModel.BuiltInCartridges)
                ?? CreateHardwareStepFromList(mPaneViewModel.Cartridges);

            if (step != null)
            {
                step.Category = Resources.Hardware;
            }

            return step;
        }

        /// <summary>
        /// This method creates the IAcquisitionPlanStep instance representing
        /// the "Pmt And Optics" child step of an Acquisition step.
        /// </summary>
        /// <param name="paradigmSettings">
        /// The instance of IParadigmSettings.
        /// </param>
        /// <returns>
        /// The instance of IAcquisitionPlanStep.
        /// </returns>
        private IAcquisitionPlanStep CreatePmtAndOpticsStep(
            IParadigmSettings paradigmSettings)
        {
            return PmtOpticsStepCreator.Generate(mPaneViewModel, mIndex)
                .CreateStep(paradigmSettings, true, null);
        }

        /// <summary>
        /// This method creates the IAcquisitionPlanStep instance 
        /// representing the "Path Check" child step of an Acquisition 
        /// step.
        /// </summary>
        /// <param name="paradigmSettings">
        /// The instance of IParadigmSettings.
        /// </param>
        /// <returns>
        /// The instance of IAcquisitionPlanStep.
        /// </returns>
        private IAcquisitionPlanStep CreatePathCheckStep(
            IParadigmSettings paradigmSettings)
        {
            return PathCheckStepCreator.Generate(mPaneViewModel).CreateStep(
                paradigmSettings, true, null);
        }

        /// <summary>
        /// This method creates the IAcquisitionPlanStep instance 
        /// representing the "Speed Read" child step of an Acquisition
        /// step.
        /// </summary>
        /// <param name="paradigmSettings">
        /// The instance of IParadigmSettings instance.
        /// </param>
        /// <returns>
        /// The instance of IAcquisitionPlanStep.
        /// </returns>
        private IAcquisitionPlanStep CreateSpeedReadStep(
            IParadigmSettings paradigmSettings)
        {
            return SpeedReadStepCreator.Generate(mPaneViewModel).CreateStep(
                paradigmSettings, true, null);
        }

        /// <summary>
        /// This method creates the IAcquisitionPlanStep instance 
        /// representing the "Read Type" step which is the child step of
        /// the Acquisition step.
        /// </summary>
        /// <param name="paradigmSettings">
        /// The instance of IParadigmSettings instance.
        /// </param>
        /// <returns>
        /// The instance of IAcquisitionPlanStep.
        /// </returns>
        private IAcquisitionPlanStep CreateReadTypeStep(
            IParadigmSettings paradigmSettings)
        {
            var readTypeObject = mPaneViewModel.SelectedReadTypeObject;

            // The first navigation item found among these names drives a read type step with an
            // editable timing pane; otherwise a summary-only step is built.
            var readViewControlObject = mPaneViewModel.GetNavigationObject(
             new List<string> { "Timing", 
                "Well Scan Settings", "Membran"
         });

            if (readViewControlObject != null)
            {
                readViewControlObject.IsSelected = true;

                mPaneViewModel.NavigateTo(readViewControlObject);
                // The process mode is copied from the read order before the timing pane is
                // created, so the pane opens with the current order.
                if (mPaneViewModel.Settings.MoreSettings is ParadigmMoreSettings)
                {
                    mPaneViewModel.Settings.DetectMethod.ProcessMode =
                        (mPaneViewModel.Settings.MoreSettings as ParadigmMoreSettings).ReadOrder;
                }
                UserControl timingContentPane =
                    StepUtility.CreateUserControlInstance(
                        readViewControlObject.Tag, mPaneViewModel.WrappedObject);

                var timingStepSummary = DisplayableSettingsStepSummary.Generate(
                    paradigmSettings.TimeBasedSettings,
                    timingContentPane as ISettingsUserControl,
                    mPaneViewModel.NotifyPropertyChanged,
                    string.Empty,
                    GetReadTypeHelp(readTypeObject.ReadType));

                return StepUtility.CreateAcquisitionPlanStep(
                    readTypeObject.Image,
                    readViewControlObject.DisplayName,
                    readViewControlObject.DisplayName,
                    new LmbAcquisitionPlanStepSettings(
                        timingContentPane,
                        timingStepSummary,
                        paradigmSettings.TimeBasedSettings,
                        mPaneViewModel.NotifyPropertyChanged));
            }

            return StepUtility.CreateAcquisitionPlanStep(
                readTypeObject.Image,
                readTypeObject.Name,
                string.IsNullOrEmpty(readTypeObject.ToolTipString) 
                    ? null : readTypeObject.ToolTipString,
                new LmbAcquisitionPlanStepSettings(
                    null,
                    NonDisplayableStepSummary.Generate(
                        readTypeObject.Name, 
                        StepUtility.GetHeaderName("ReadType"),
                        GetReadTypeHelp(readTypeObject.ReadType)),
                    null,
                    null));
        }

        /// <summary>
        /// Maps a read type to its help text; a read type not listed here throws.
        /// </summary>
        private BasicStepHelpProvider GetReadTypeHelp( ReadType readType )
        {
            switch (readType)
            {
                case ReadType.Endpoint:
                    return new BasicStepHelpProvider(Resources.StepHelp_ReadType_EndPoint);
                case ReadType.Kinetic:
                    return new BasicStepHelpProvider(Resources.StepHelp_ReadType_Kinetic);
                case ReadType.Spectrum:
                    return new BasicStepHelpProvider(Resources.StepHelp_ReadType_Spectrum);
                case ReadType.WellScan:
                    return new BasicStepHelpProvider(Resources.StepHelp_ReadType_WellScan);
                case ReadType.MembraneScan:
                    return new BasicStepHelpProvider(Resources.StepHelp_ReadType_MembraneScan);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// This helper method creates the AcquisitionPlanStep instance
        /// respresenting the fetched cartridge.
        /// </summary>
        /// <param name="cartridges">
        /// An IEnumerable of CartridgeTypeObject instances.
        /// </param>
        /// <returns>
        /// An instance of the AcquisitionPlanStep class.
        /// </returns>
        private static AcquisitionPlanStep CreateHardwareStepFromList(
            IEnumerable<CartridgeTypeObject> cartridges)
        {
            // Only the first selected cartridge becomes a step; none selected gives null.
            return cartridges
                .Where((cart) => cart.IsSelected)
                .Select((cart) => new
                    {
                        cart,
                        serial = string.Format(
                           CultureInfo.InvariantCulture,
                            " ({0})", 
                            cart.SerialNumber)
                    })
                .Select(
                    (t) =>
                        new
                        {
                            t,
                            str = string.Format(
                                CultureInfo.InvariantCulture,
                                "{0}{1}",
                                t.cart.Alias,
                                t.serial.Length > 4
                                    ? t.serial : string.Empty)
                        })
                .Select(
                    (t) =>
                        StepUtility.CreateAcquisitionPlanStep(
                            t.t.cart.Image, 
                            t.t.cart.DisplayName,
                            null,
                            new LmbAcquisitionPlanStepSettings(
                                null,
                                NonDisplayableStepSummary.Generate(
                                    t.str,
                                    t.str == "MONO" 
                                        ? StepUtility.GetHeaderName("Monochromator")
                                        :StepUtility.GetHeaderName("Hardware"),
                                    new BasicStepHelpProvider(
                                        Resources.StepHelp_Cartridge)),
                                null, 
                                null)))
                .FirstOrDefault();
        }
    }
}
