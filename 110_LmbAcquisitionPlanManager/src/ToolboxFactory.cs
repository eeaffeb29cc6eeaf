/*
 * Builds the toolbox offered by the plan editor, with three categories. Acquisition gets one item
 * for each measurement technique that has at least one cartridge with its acronym. Action gets
 * shaking and plate optimization always, plus injector-only actions when includeInjector is true.
 * Iteration gets a StartWell item. Every item is made by CreateAcquisitionPlanElement, which turns
 * an icon resource name into an image and looks up a display name for the item name.
 */
using System.Linq;
using AcquisitionPlanLib;
using LmbAcquisitionPlanManager.Properties;
using SoftMaxPro.ParadigmPlugIn;

namespace LmbAcquisitionPlanManager
{
    internal static class ToolboxFactory
    {
        /// <summary>
        /// AddItem calls must pass the same key string that AddCategory registered; the Iteration
        /// category uses the literal "Iteration" in both places.
        /// </summary>
        private const string AcquisitionName = "Acquisition";
        private const string Action = "Action";

        internal static IToolBoxItems CreateToolboxItems(bool includeInjector,
                                                         ModeCartridgeTypeClass cartridgeObjects)
        {
            var planToolBoxItems = new ToolBoxItems();

            // Each category gets a key plus a display name and tooltip from the resources; items
            // added later are grouped under these keys.
            planToolBoxItems.AddCategory(AcquisitionName, Resources.DisplayNameAcquisition, Resources.ToolTipAcquisition);
            planToolBoxItems.AddCategory(Action, Resources.DisplayNameAction, Resources.ToolTipAction);
            planToolBoxItems.AddCategory("Iteration", Resources.DisplayNameIteration, Resources.ToolTipIteration);

            // An acquisition item is added only when the cartridge collection holds at least one
            // cartridge with that technique's acronym. The acronym serves as the item name, the
            // icon lookup key and the display-name key.
            if (cartridgeObjects.GetCartridgesByAcronym(Resources.Abs).Any())
            {
                planToolBoxItems.AddItem(AcquisitionName, CreateAcquisitionPlanElement(
                    IconProvider.GetMeasTechImageResourceName(Resources.Abs), Resources.Abs,
                    Resources.ToolTipDragAndDrop));
            }

            if (cartridgeObjects.GetCartridgesByAcronym(Resources.Fl).Any())
            {
                planToolBoxItems.AddItem(AcquisitionName, CreateAcquisitionPlanElement(
                    IconProvider.GetMeasTechImageResourceName(Resources.Fl), Resources.Fl,
                    Resources.ToolTipDragAndDrop));
            }

            if (cartridgeObjects.GetCartridgesByAcronym(Resources.FRET).Any())
            {
                planToolBoxItems.AddItem(AcquisitionName, CreateAcquisitionPlanElement(
                IconProvider.GetMeasTechImageResourceName(Resources.FRET), Resources.FRET,
                Resources.ToolTipDragAndDrop));
            }

            if (cartridgeObjects.GetCartridgesByAcronym(Resources.Lum).Any())
            {
                planToolBoxItems.AddItem(AcquisitionName, CreateAcquisitionPlanElement(
                    IconProvider.GetMeasTechImageResourceName(Resources.Lum),
                    Resources.Lum,
                    Resources.ToolTipDragAndDrop));
            }

            // The techniques are checked in a fixed sequence, and each one is added at most once,
            // however many cartridges share its acronym.
            if (cartridgeObjects.GetCartridgesByAcronym(Resources.LUMDUAL).Any())
            {
                planToolBoxItems.AddItem(AcquisitionName, CreateAcquisitionPlanElement(
                IconProvider.GetMeasTechImageResourceName(Resources.LUMDUAL), Resources.LUMDUAL,
                Resources.ToolTipDragAndDrop));
            }

            if (cartridgeObjects.GetCartridgesByAcronym(Resources.FP).Any())
            {
                planToolBoxItems.AddItem(AcquisitionName, CreateAcquisitionPlanElement(
                    IconProvider.GetMeasTechImageResourceName(Resources.FP), Resources.FP,
                    Resources.ToolTipDragAndDrop));
            }

            if (cartridgeObjects.GetCartridgesByAcronym(Resources.TRF).Any())
            {
                planToolBoxItems.AddItem(AcquisitionName, CreateAcquisitionPlanElement(
                    IconProvider.GetMeasTechImageResourceName(Resources.TRF), Resources.TRF,
                    Resources.ToolTipDragAndDrop));
            }

            if (cartridgeObjects.GetCartridgesByAcronym(Resources.TRFRET).Any())
            {
                planToolBoxItems.AddItem(AcquisitionName, CreateAcquisitionPlanElement(
                    IconProvider.GetMeasTechImageResourceName(Resources.TRFRET), Resources.TRFRET,
                    Resources.ToolTipDragAndDrop));
            }

            if (cartridgeObjects.GetCartridgesByAcronym(Resources.TRFDUAL).Any())
            {
                planToolBoxItems.AddItem(AcquisitionName, CreateAcquisitionPlanElement(
                    IconProvider.GetMeasTechImageResourceName(Resources.TRFDUAL), Resources.TRFDUAL,
                    Resources.ToolTipDragAndDrop));
            }

            if (cartridgeObjects.GetCartridgesByAcronym(Resources.Alpha).Any())
            {
                planToolBoxItems.AddItem(AcquisitionName, CreateAcquisitionPlanElement(
                    IconProvider.GetMeasTechImageResourceName(Resources.Alpha), Resources.Alpha,
                    Resources.ToolTipDragAndDrop));
            }

            // Shake and plate optimization are offered regardless of cartridges or injector.
            planToolBoxItems.AddItem(Action, CreateAcquisitionPlanElement(
                Resources.Icon_Shake, Resources.ItemShake, Resources.ToolTipDragAndDrop));
            planToolBoxItems.AddItem(Action, CreateAcquisitionPlanElement(
                Resources.Icon_PlateOptimizer, Resources.ItemOptimization, Resources.ToolTipDragAndDrop));

            // Delay, Inject and SmartInject use literal names rather than resource strings, so
            // those literals are both the item names and the display-name lookup keys. Baseline
            // uses the ItemBaseline resource, as BaselineStepCreator does for its step.
            if (includeInjector)
            {
                planToolBoxItems.AddItem(Action, CreateAcquisitionPlanElement(
                  Resources.Icon_Delay,   "Delay", Resources.ToolTipDragAndDrop));
                planToolBoxItems.AddItem(Action, CreateAcquisitionPlanElement(
                    Resources.Icon_Inject,   "Inject", Resources.ToolTipDragAndDrop));
                planToolBoxItems.AddItem(Action, CreateAcquisitionPlanElement(
                    Resources.Icon_SmartInject,   "SmartInject", Resources.ToolTipDragAndDrop));

                planToolBoxItems.AddItem(Action, CreateAcquisitionPlanElement(Resources.Icon_Baseline,
                     Resources.ItemBaseline,  Resources.ToolTipDragAndDrop));

            }

            // StartWell is always offered, under the Iteration category.
            planToolBoxItems.AddItem("Iteration", CreateAcquisitionPlanElement(
                Resources.Icon_StartWell, "StartWell", Resources.ToolTipDragAndDrop));


            return planToolBoxItems;
        }

        /// <summary>
        /// The tooltip is passed through as given, whereas step tooltips are resolved from
        /// resources by StepUtility.
        /// </summary>
        private static IAcquisitionPlanElement CreateAcquisitionPlanElement(string imageResourceName, string name,
                                                                             string tooltip)
        {
            var image = IconProvider.GetOtherThanAcqIcon(imageResourceName);

            // The display name comes from a "DisplayName" resource keyed by the item name: "Delay"
            // looks up DisplayNameDelay and falls back to "Delay" when no such resource exists.
            var displayName = StepUtility.GetDisplayName(name);

            return new AcquisitionPlanElement(image, tooltip, name, displayName);
        }
    }
}
