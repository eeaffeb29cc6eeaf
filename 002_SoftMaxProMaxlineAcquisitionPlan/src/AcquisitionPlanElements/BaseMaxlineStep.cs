/*
 * Base for plan steps that wrap an element and carry a growing list of step properties. Subclasses
 * supply the settings object and decide what happens when the step is inserted into the plan.
 * Removal is accepted by default.
 */
using System.Collections.Generic;
using AcquisitionPlanLib;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements
{
    public abstract class BaseMaxlineStep : NotifyPropertyChanged, IMaxlineAcquisitionPlanStep
    {
        /// <summary>
        /// The list is created once and never replaced, and Properties returns this same instance,
        /// so callers who change it change the step.
        /// </summary>
        private readonly List<IAcquisitionPlanStepProperty> mProperties = new List<IAcquisitionPlanStepProperty>();

        protected BaseMaxlineStep(IAcquisitionPlanElement element)
        {
            ButtonElement = element;
            // DisplayName comes from element.Name, not element.DisplayName, and is fixed once the
            // step is built.
            DisplayName = element.Name;
        }

        public IAcquisitionPlanElement ButtonElement { get; }

        public IEnumerable<IAcquisitionPlanStep> ChildSteps { get; protected set; }
        public string DisplayName { get; }
        public string Category { get; set; }
        public bool IsIterationStart { get; set; }
        public bool IsIterationEnd { get; set; }
        public List<IAcquisitionPlanStepProperty> Properties => mProperties;

        /// <summary>
        /// Appends to the existing list without checking for duplicates, so calling it twice with
        /// the same properties lists them twice.
        /// </summary>
        public void AddProperies(List<IAcquisitionPlanStepProperty> properties)
        {
            mProperties.AddRange(properties);
        }

        public abstract IStepSettings GetSettings();

        public abstract bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel);

        /// <summary>
        /// Returning true lets removal proceed; subclasses override this when removal needs work on
        /// the settings pane.
        /// </summary>
        public virtual bool ApplyRemove(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            return true;
        }
    }
}
