/*
 * Builds shake-loop start or end steps tied to one fluidics entry, chosen by index. In edit mode,
 * creating the step turns on smart shake for that entry; in view-only mode, the step is made only
 * if smart shake is already on. The step name decides start versus end, or an "IsStart" property
 * when there is no name, and the same choice picks the help text. Deleting the step detaches its
 * handler and turns smart shake off again.
 */
using System;
using AcquisitionPlanLib;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Fluidics;
using SoftMaxPro.ReaderInterface;

namespace LmbAcquisitionPlanManager
{
    internal class ShakeLoopStepCreator : IStepCreator
    {
        private readonly ISettingsPaneViewModelWrapper mPaneViewModel;
        private LmbAcquisitionPlanStepSettings mPlanStepSettings;
        private readonly int mIndex;
        private IFluidicSettings mFluidic;


        internal static IStepCreator Generate(ISettingsPaneViewModelWrapper paneViewModel, int index)
        {
            if (paneViewModel == null)
            {
                throw new ArgumentNullException("paneViewModel");
            }

            return new ShakeLoopStepCreator(paneViewModel, index);
        }

        private ShakeLoopStepCreator(ISettingsPaneViewModelWrapper paneViewModel, int index)
        {
            mPaneViewModel = paneViewModel;
            mIndex = index;
        }

        /// <summary>
        /// Returns null when there is no fluidics entry at the index, smart shake is off, or start
        /// versus end cannot be determined.
        /// </summary>
        public IAcquisitionPlanStep CreateStep(IParadigmSettings paradigmSettings, bool viewOnly, AcquisitionPlanStepCreateArgs properties)
        {
            mFluidic = StepUtility.GetFluidics(paradigmSettings, mIndex);
            if (mFluidic == null)
            {
                return null;
            }

            if (!viewOnly)
            {
                mFluidic.Shake.IsSmartShakeSelected = true;
            }

            if (!mFluidic.Shake.IsSmartShakeSelected)
            {
                return null;
            }

            // With properties null, GetIconName returns null and no step is made.
            var nameIcon = GetIconName(properties);
            if (string.IsNullOrEmpty(nameIcon))
            {
                return null;
            }

            mPlanStepSettings = new LmbAcquisitionPlanStepSettings(null, NonDisplayableStepSummary.Generate(
                StepUtility.GetDisplayName(nameIcon), StepUtility.GetHeaderName(nameIcon), GetHelpProvider(properties)), null, null, false);

            mPlanStepSettings.OnDeleted += PlanStepSettingsOnDeleted;
            // The icon key is "Icon_" followed by the ShakeStart or ShakeEnd resource text.
            return StepUtility.CreateAcquisitionPlanStep("Icon_" + nameIcon, nameIcon, null, mPlanStepSettings);
        }

        /// <summary>
        /// Uses ShakeStart for the icon, name and tooltip regardless of the arguments, and attaches
        /// no help provider.
        /// </summary>
        public IAcquisitionPlanStep CreateDummyStep(string readModeName, MeasureTech readMode, string readType, CartridgeTypeObject cartridge)
        {
            return StepUtility.CreateAcquisitionPlanStep(Properties.Resources.ShakeStart, Properties.Resources.ShakeStart, Properties.Resources.ShakeStart,
                new LmbAcquisitionPlanStepSettings(null, NonDisplayableStepSummary.Generate(
                StepUtility.GetDisplayName(readModeName), StepUtility.GetHeaderName(readModeName), null), null, null, false));
        }

        /// <summary>
        /// Any step name other than ShakeStart counts as the end, e.g. a name "Foo" gives ShakeEnd.
        /// Without a name, the text of the IsStart value is parsed as a bool. A missing property or
        /// non-boolean text throws, and the method returns null.
        /// </summary>
        private string GetIconName(AcquisitionPlanStepCreateArgs args)
        {
            if (args == null)
            {
                return null;
            }
            try
            {
                return !string.IsNullOrEmpty(args.StepName) ? (args.StepName.Equals(Properties.Resources.ShakeStart) ?
                    Properties.Resources.ShakeStart : Properties.Resources.ShakeEnd) :
                    bool.Parse(args.Properties.GetPropertyByName("IsStart").ObjectValue.ToString()) ? Properties.Resources.ShakeStart : Properties.Resources.ShakeEnd;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Makes the same start/end decision as GetIconName. A failure returns null, which leaves
        /// the step without help.
        /// </summary>
        private BasicStepHelpProvider GetHelpProvider(AcquisitionPlanStepCreateArgs args)
        {
            if (args == null)
            {
                return null;
            }
            try
            {
                string helpText;
                if (!string.IsNullOrEmpty(args.StepName))
                {
                    helpText = args.StepName.Equals(Properties.Resources.ShakeStart) ? Properties.Resources.StepHelp_ShakeLoop_Start : Properties.Resources.StepHelp_ShakeLoop_End;
                }
                else
                {
                    helpText = bool.Parse(args.Properties.GetPropertyByName("IsStart").ObjectValue.ToString()) ? Properties.Resources.StepHelp_ShakeLoop_Start : Properties.Resources.StepHelp_ShakeLoop_End;
                }
               
                return new BasicStepHelpProvider(helpText, null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Unsubscribes first, so the handler does not run again on a later delete notification for
        /// the same settings.
        /// </summary>
        private void PlanStepSettingsOnDeleted(object sender, EventArgs e)
        {
            mPlanStepSettings.OnDeleted -= PlanStepSettingsOnDeleted;
            //This setting is used to determine if we need to use shake in the layout, silently change the setting to false
            mFluidic.Shake.IsSmartShakeSelected = false;
        }
    }
}
