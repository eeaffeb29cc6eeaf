/*
 * Builds the list of acquisition plan steps for the LMB reader, backed by one settings pane view
 * model that every creator reads and that several steps change while building. The parameterless
 * CreateSteps builds a default, view-only plan from the current settings: optimization, first
 * shake, well loop start, fluidic steps and acquisition for the first injector, then the same for
 * the second. The other CreateSteps rebuilds editable steps from saved step arguments. It first
 * pushes acquisition settings and the wavelength count into the view model, then maps each step
 * name to a creator. Each creator goes through CreateStepAndAddToList, which skips a null creator
 * or a null step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Apex.Extensibility.Interfaces;
using AcquisitionPlanLib;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.Fluidics;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;

namespace LmbAcquisitionPlanManager
{
    internal class LmbStepsFactory : IStepsFactory
    {
        /// <summary>
        /// The constructor is private, so this is the only way to obtain a factory; a null wrapper
        /// is rejected before any step is built.
        /// </summary>
        internal static IStepsFactory Generate(ISettingsPaneViewModelWrapper paneViewModelWrapper)
        {
            if (paneViewModelWrapper == null)
            {
                throw new ArgumentNullException("paneViewModelWrapper");
            }

            return new LmbStepsFactory(paneViewModelWrapper);
        }

        private LmbStepsFactory(ISettingsPaneViewModelWrapper paneViewModelWrapper)
        {
            SettingsPaneViewModel = paneViewModelWrapper;
        }
        public ISettingsPaneViewModelWrapper SettingsPaneViewModel { get; private set; }

        /// <summary>
        /// The order of calls is the order of steps in the plan, and all steps are created
        /// view-only.
        /// </summary>
        public IList<IAcquisitionPlanStep> CreateSteps()
        {
            var timeNeededToCreateSteps = Stopwatch.StartNew();
            var stepList = new List<IAcquisitionPlanStep>();
            CreateStepAndAddToList(PreReadOptimizationCreator.Generate(SettingsPaneViewModel), stepList, true);

            // First Shake
            CreateStepAndAddToList(ShakeStepCreator.Generate(SettingsPaneViewModel, 0), stepList, true);

            //create begin well loop node
            CreateWellLoopStep(stepList, true, true);

            //fluidic for first injector
            SetFluidicSteps(stepList, 0);

            //acquisition step
            AddAcquisitionAndPossibleEndShake(0, stepList);

            //fluidic for second injector
            SetFluidicSteps(stepList, 1);

            //acquisition step for second injector (if needed)
            if (SettingsPaneViewModel.Settings.Fluidics.Settings.ElementAt(1).IsUsed)
            {
                // The second acquisition is added only when the second fluidic entry is in use;
                // ElementAt(1) needs the fluidics list to hold at least two entries.
                AddAcquisitionAndPossibleEndShake(1, stepList);
            }
            //create end well loop node 
            CreateWellLoopStep(stepList, false, true);

            // Elapsed time is read before Stop, so the trace covers the whole build.
            Trace.WriteLine("Creating Steps from existing Protocol: " + timeNeededToCreateSteps.ElapsedMilliseconds.ToString("0 ms"));
            timeNeededToCreateSteps.Stop();
            return stepList;
        }

        /// <summary>
        /// Index selects the injector sequence (0 or 1). The acquisition step is given a shake
        /// creator generated with the extra true flag, used for its possible end shake.
        /// </summary>
        private void AddAcquisitionAndPossibleEndShake(int index, IList<IAcquisitionPlanStep> list)
        {
            if (SettingsPaneViewModel.Settings.DetectMethod != null &&
                SettingsPaneViewModel.Settings.DetectMethod.MeasTech == MeasureTech.Chemiluminescence)
            {
                // For chemiluminescence the method selector is hidden and no acquisition step is
                // added for either injector.
                SettingsPaneViewModel.MethodVisible = false;
                return;
            }

            // The bottom-fluorescence limits are checked only for the first injector's
            // acquisition.
            if (index == 0)
                CheckFlBottomSettings();

            CheckReadTypeSettings();
            var acquisitionStep = AcquisitionStepCreator.Generate(SettingsPaneViewModel,
                ShakeStepCreator.Generate(SettingsPaneViewModel, index, true), index);
            CreateStepAndAddToList(acquisitionStep, list, true);
        }

        // If two sequences are selected, kinetic is not supported, so select endpoint
        private void CheckReadTypeSettings()
        {
            // The kinetic read type is detected by its display name "Kinetic".
            if (SettingsPaneViewModel.Settings.Fluidics.NumberOfUsedSequences == 2 && SettingsPaneViewModel.SelectedReadTypeObject.Name == "Kinetic")
            {
                SettingsPaneViewModel.SelectReadType(ReadType.Endpoint);
            }
        }

        // For bottom fluorescence with injectors in use, only one wavelength pair is allowed
        private void CheckFlBottomSettings()
        {
            if (SettingsPaneViewModel.Settings.DetectMethod == null ||
                SettingsPaneViewModel.Settings.DetectMethod.MeasTech != MeasureTech.FluorescenceIntensityBottom)
                return;

            // Without fluidics, wavelength pairs 1 to 4 are allowed.
            if (!SettingsPaneViewModel.Settings.Fluidics.IsUsed)
            {
                SetAllowedPairs(new[] { 1, 2, 3, 4 });
                return;
            }

            var lmbSensitivitySettings = SettingsPaneViewModel.Settings.SensitivitySettings as LmbSensitivitySettings;
            if (lmbSensitivitySettings == null)
                return;

            // When the current method cannot be read from the top, bottom reading is forced on and
            // marked as not supported.
            if (!SettingsPaneViewModel.CanReadFromTop(SettingsPaneViewModel.Settings.DetectMethod.MeasTech))
            {
                lmbSensitivitySettings.IsReadFromBottom = true;
                lmbSensitivitySettings.IsReadFromBottomSupported = false;
            }

            // With injectors in use only a single wavelength pair is allowed.
            SetAllowedPairs(new[] { 1 });
        }

        private void SetAllowedPairs(int[] pairs)
        {
            var newWavelengthSettings = SettingsPaneViewModel.Settings.WavelengthSettings as ParadigmTuneWavelengthSettings;
            if (newWavelengthSettings == null)
                return;

            // The pair count is reset to 1, not to the allowed count: allowed {1} with 3 pairs set
            // gives 1 < 3, so it becomes 1; allowed {1,2,3,4} with 3 pairs set leaves 3.
            if (pairs.Count() < newWavelengthSettings.NrOfWavelengthPairs)
                newWavelengthSettings.NrOfWavelengthPairs = 1;

            newWavelengthSettings.WavelengthPairsSupported = pairs;
        }

        /// <summary>
        /// Adds, for one injector sequence, a baseline, an inject, a post-inject shake and a delay
        /// step, in that order.
        /// </summary>
        private void SetFluidicSteps(List<IAcquisitionPlanStep> list, int index)
        {
            //create Baseline step
            AddBaseLineStep(list, index);

            //create Inject step
            CreateStepAndAddToList(InjectStepCreator.Generate(SettingsPaneViewModel, index), list, true);

            // These two properties are passed to the shake creator so the shake is built as a
            // post-inject shake with SetDefaults off.
            var argument = AcquisitionPlanStepCreateArgs.CreateProperties(new Hashtable
            {
                { "ShakeType", "PostInject" },
                { "SetDefaults", "False" }
            });

            //create post inject shake
            CreateStepAndAddToList(ShakeStepCreator.Generate(SettingsPaneViewModel, index), list, true, argument);

            //create delay step
            CreateStepAndAddToList(DelayStepCreator.Generate(SettingsPaneViewModel, index), list, true);
        }

        // Add BaseLine step
        private void AddBaseLineStep(List<IAcquisitionPlanStep> list, int index)
        {
            CreateStepAndAddToList(BaselineStepCreator.Generate(SettingsPaneViewModel, index), list, true);
        }

        /// <summary>
        /// A null argument yields an empty list without touching the view model; otherwise the read
        /// order is set to row first.
        /// </summary>
        public IList<IAcquisitionPlanStep> CreateSteps(IEnumerable<AcquisitionPlanStepCreateArgs> stepArgs)
        {
            var steps = new List<IAcquisitionPlanStep>();
            if (stepArgs == null)
            {
                return steps;
            }
            SettingsPaneViewModel.SetReadOrder(ProcModes.Row);
            // Materialized once because the arguments are enumerated three times below.
            var stepCreateArgses = stepArgs as AcquisitionPlanStepCreateArgs[] ?? stepArgs.ToArray();

            // Loop through steps to find the Read Settings items (2nd loop)
            // Done before 2nd loop to be sure the no. of wavelengths are set before reading waveLengths
            foreach (var acquisitionPlanStepCreateArgses in stepCreateArgses)
            {
                // First pass: every Acquisition entry writes its cartridge, method, read type,
                // integration time and kinetic timing into the view model before any step is
                // created.
                if (acquisitionPlanStepCreateArgses.Category == "Acquisition")
                {
                    SetAcquisitionProperties(acquisitionPlanStepCreateArgses);
                }
            }

            // Runs after the first pass and before the step loop, so the wavelength count is in
            // place before the steps read wavelengths.
            CheckNrOfSequencesAndUpdateWavelengths(stepCreateArgses);
            int index = 0;
            foreach (var args in stepCreateArgses)
            {
                // The sequence number is worked out by LmbAcquisitionPlanManager.GetSequenceNumber
                // from the args, the steps made so far and the last step's position, which is -1
                // while the list is still empty.
                index = LmbAcquisitionPlanManager.GetSequenceNumber(args, steps, steps.Count - 1);
                // Step names not listed below create no step; each created step is editable
                // (viewOnly false) and receives its saved args.
                switch (args.StepName)
                {
                    case "Optimization":
                        CreateStepAndAddToList(PreReadOptimizationCreator.Generate(SettingsPaneViewModel), steps, false, args);
                        break;
                    case "StartWell":
                        CreateStepAndAddToList(WellLoopStepCreator.Generate(SettingsPaneViewModel, true), steps, false, args);
                        break;
                    case "EndWell":
                        CreateStepAndAddToList(WellLoopStepCreator.Generate(SettingsPaneViewModel, false), steps, false, args);
                        break;
                    case "SmartInject":
                    case "Inject":
                        CreateStepAndAddToList(InjectStepCreator.Generate(SettingsPaneViewModel, index), steps, false, args);
                        break;
                    case "Shake":
                        CreateStepAndAddToList(ShakeStepCreator.Generate(SettingsPaneViewModel, index), steps, false, args);
                        break;
                    case "ShakeStart":
                    case "ShakeEnd":
                        CreateStepAndAddToList(ShakeLoopStepCreator.Generate(SettingsPaneViewModel, index), steps, false, args);
                        // The end node is detected by comparing with the ShakeEnd resource string
                        // rather than the literal case label.
                        if (args.StepName == Properties.Resources.ShakeEnd)
                            index += 1; // Only on end node is the index increased.
                        break;
                    case "Delay":
                        CreateStepAndAddToList(DelayStepCreator.Generate(SettingsPaneViewModel, index), steps, false, args);
                        break;
                    case "FL":
                    case "LUM":
                    case "ABS":
                        // Fills Hardware, ReadType and MeasTech on the args from their child steps
                        // before the acquisition step is created.
                        GetHardwareReadTypeFromArgs(args);
                        CreateStepAndAddToList(AcquisitionStepCreator.Generate(SettingsPaneViewModel,
                            ShakeStepCreator.Generate(SettingsPaneViewModel, index, true), index), steps, false, args);
                        break;
                    case "Baseline":
                        // A baseline is always created for sequence 0, whatever the computed index
                        // is.
                        CreateStepAndAddToList(BaselineStepCreator.Generate(SettingsPaneViewModel, 0), steps, false, args);
                        break;
                }
            }
            return steps;
        }

        /// <summary>
        /// Default hardware name used for acquisition steps whose args have no Hardware child step;
        /// virtual so a subclass can return another name.
        /// </summary>
        protected virtual string GetInjectorHardwareName()
        {
            return "INJECTOR";
        }

        private void GetHardwareReadTypeFromArgs(AcquisitionPlanStepCreateArgs planStepEventArgs)
        {
            // Each value is the name of the first child step in that category, otherwise the given
            // default; ReadType defaults to "Endpoint".
            planStepEventArgs.Hardware = GetChildStepValueOfCategory(planStepEventArgs.ChildSteps, GetInjectorHardwareName(), "Hardware");
            planStepEventArgs.ReadType = GetChildStepValueOfCategory(planStepEventArgs.ChildSteps, "Endpoint", "ReadType");

            MeasureTech measTech;
            // A missing or unparseable measure technique falls back to Luminescence.
            if (!Enum.TryParse(GetChildStepValueOfCategory(planStepEventArgs.ChildSteps, "Luminescence", "MeasureTech"),
                out measTech))
                measTech = MeasureTech.Luminescence;
            planStepEventArgs.MeasTech = measTech.ToString();
        }

        private void CheckNrOfSequencesAndUpdateWavelengths(IEnumerable<AcquisitionPlanStepCreateArgs> stepArgs)
        {
            // Only steps named exactly "Inject" are counted, not "SmartInject"; for example, two
            // Inject entries set two wavelengths.
            var numberOfInjects = stepArgs.Count(step => step.StepName.Equals("Inject"));
            if (numberOfInjects == 0)
            {
                return;
            }
            // The count is applied only when the wavelength settings are the luminescence tuning
            // type; otherwise nothing changes.
            var settings = SettingsPaneViewModel.Settings.WavelengthSettings as ParadigmTuneLumiWavelengthSettings;
            if (settings != null)
            {
                settings.SetNumberOfWavelengths(numberOfInjects);                    
            }
        }

        private void SetAcquisitionProperties(AcquisitionPlanStepCreateArgs planStepEventArgs)
        {
            // Defaults used when no child step overrides them: endpoint read, integration time
            // 140, and zero kinetic run time and interval.
            var readType = ReadType.Endpoint;
            var integrationTime = 140;
            var kineticRunTime = 0;
            var kineticInterval = 0.0;

            foreach (var planStepCreateArgse in planStepEventArgs.ChildSteps)
            {
                if (planStepCreateArgse.Category == "ReadType")
                {
                    // Enum.Parse throws if the ReadType child step's name is not a ReadType
                    // member.
                    readType = (ReadType)Enum.Parse(typeof(ReadType), planStepCreateArgse.StepName);
                    foreach (var properite in planStepCreateArgse.Properties)
                    {
                        if (properite.Name == "Interval")
                        {
                            kineticInterval = Convert.ToDouble(properite.ObjectValue);
                        }
                        if (properite.Name == "TotalRunTime")
                        {
                            kineticRunTime = Convert.ToInt32(properite.ObjectValue);
                        }
                    }
                }

                if (planStepCreateArgse.StepName == "PMT")
                {
                    // If several IntegrationTime properties appear, the last one read wins.
                    foreach (var properite in planStepCreateArgse.Properties.Where(propertie => propertie.Name == "IntegrationTime"))
                    {
                        integrationTime = Convert.ToInt32(properite.ObjectValue);
                    }
                }
            }

            MeasureTech measTech;
            // If parsing fails, measTech keeps its default enum value, and that value is still
            // passed on.
            Enum.TryParse(planStepEventArgs.MeasTech, out measTech);
            SetCartridgeAndMethodInViewModel(planStepEventArgs, measTech, readType);

            if (SettingsPaneViewModel.Settings.SensitivitySettings != null)
            {
                SettingsPaneViewModel.Settings.SensitivitySettings.IntegrationTime = integrationTime;
            }

            if (readType == ReadType.Kinetic)
            {
                // Kinetic timing is applied only for a kinetic read; other read types leave the
                // time settings as they are.
                SetKineticProperties(kineticRunTime, kineticInterval);
            }
        }

        private void SetKineticProperties(int kineticRunTime, double kineticInterval)
        {
            var timeBased = SettingsPaneViewModel.Settings.TimeBasedSettings as ParadigmKineticSettings;
            if (timeBased != null)
            {
                // The milliseconds option is enabled before the interval is set, since the
                // interval is a double and may be fractional.
                timeBased.SetAllowMilliSecondsOptionFlag(true);
                timeBased.RunTimeInSeconds = kineticRunTime;
                timeBased.TimeIntervalInSeconds = kineticInterval;
            }
        }

        private void SetCartridgeAndMethodInViewModel(AcquisitionPlanStepCreateArgs planStepEventArgs,
                                                     MeasureTech readMode, ReadType readType)
        {
            // Hardware from the args is used when present; otherwise the first Hardware child
            // step's name, or "MONO" if there is none.
            var hardWareName = string.IsNullOrEmpty(planStepEventArgs.Hardware)
                ? GetChildStepValueOfCategory(planStepEventArgs.ChildSteps, "MONO", "Hardware")
                : planStepEventArgs.Hardware;
            SettingsPaneViewModel.SelectCartridge(hardWareName);
            SettingsPaneViewModel.SelectReadMode(readMode);
            SettingsPaneViewModel.SelectReadType(readType);
        }

        private static string GetChildStepValueOfCategory(IEnumerable<AcquisitionPlanStepCreateArgs> enumerable,
                                                         string defaultName, string category)
        {
            if (enumerable == null)
            {
                return defaultName;
            }

            // Returns at the first match; a null enumerable or no matching category gives the
            // default name.
            foreach (var acquisitionPlanStepCreateArgs in enumerable.Where(arg => arg.Category.Equals(category)))
            {
                return acquisitionPlanStepCreateArgs.StepName;
            }

            return defaultName;
        }

        private void CreateStepAndAddToList(IStepCreator stepCreator,
                                 ICollection<IAcquisitionPlanStep> list, bool viewOnly, AcquisitionPlanStepCreateArgs properties = null)
        {
            // A null creator or a null created step is skipped, so the list only ever gains real
            // steps.
            if (stepCreator == null)
            {
                return;
            }
            var step = stepCreator.CreateStep(SettingsPaneViewModel.Settings, viewOnly, properties);
            if (step != null)
            {
                list.Add(step);
            }
        }

        /// <summary>
        /// Unlike CreateStepAndAddToList, the creator is used without a null check. The start or
        /// end role is passed in through the IsStart properties.
        /// </summary>
        internal void CreateWellLoopStep(List<IAcquisitionPlanStep> list, bool startNode, bool viewOnly)
        {
            var stepCreator = WellLoopStepCreator.Generate(SettingsPaneViewModel, startNode);

            var stepLoop = stepCreator.CreateStep(SettingsPaneViewModel.Settings, viewOnly, AcquisitionPlanStepCreateArgs.CreatePropertiesForIsStart(startNode));
            if (stepLoop != null)
            {
                list.Add(stepLoop);
            }
        }

        /// <summary>
        /// Same pattern as CreateWellLoopStep, for the shake loop of one injector sequence selected
        /// by index.
        /// </summary>
        internal void CreateShakeLoopStep(IList<IAcquisitionPlanStep> list, bool startNode, int index, bool viewOnly)
        {
            var stepCreator = ShakeLoopStepCreator.Generate(SettingsPaneViewModel, index);

            var stepLoop = stepCreator.CreateStep(SettingsPaneViewModel.Settings, viewOnly, AcquisitionPlanStepCreateArgs.CreatePropertiesForIsStart(startNode));
            if (stepLoop != null)
            {
                list.Add(stepLoop);
            }
        }
    }
}
