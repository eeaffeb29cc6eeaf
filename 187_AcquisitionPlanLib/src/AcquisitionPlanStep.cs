/*
 * Represents one step of an acquisition plan: a button element built from the constructor's icon,
 * tooltip and names, plus optional settings, optional child steps and a list of extra properties.
 * When the settings raise OnChanged, the step forwards a "Changed" action to each child's
 * settings. The static FindDifferingProperty compares a set of steps level by level, first the
 * steps themselves and then their children by index, to find the category where they diverge.
 */
using System.Linq;
using System.Windows.Media;
using System;
using System.Collections.Generic;
namespace AcquisitionPlanLib
{
    public sealed class AcquisitionPlanStep:IAcquisitionPlanStep
    {
        #region Fields
        
        private readonly IStepSettings mSettings;

        #endregion

        #region Constructors

        public AcquisitionPlanStep(ImageSource icon, string toolTip, IStepSettings settings, string name, string displayName)
            : this(icon, toolTip, settings,name,displayName,null)
        {

        }

        /// <summary>
        /// A null settings object means no change notifications are wired, and the shorter overload
        /// passes null children.
        /// </summary>
        public AcquisitionPlanStep(ImageSource icon, string toolTip, IStepSettings settings, string name, string displayName, IEnumerable<IAcquisitionPlanStep> children)
        {
            ButtonElement = new AcquisitionPlanElement(icon, toolTip,name,displayName);
            mSettings = settings;
            ChildSteps = children;
            DisplayName = displayName;
            if (mSettings != null)
            {
                mSettings.OnChanged += SettingsOnChangedEvent;
            }
        }

        /// <summary>
        /// Handler for the settings' OnChanged event. Steps without children do nothing; otherwise
        /// each child's settings receive the "Changed" action with a null argument.
        /// </summary>
        private void SettingsOnChangedEvent(object sender, EventArgs eventArgs)
        {
            if (ChildSteps == null) return;

            foreach (var acquisitionPlanStep in ChildSteps)
            {
                acquisitionPlanStep.GetSettings().PerformeAction("Changed",null);
            }
        }

        #endregion

        #region Public Properties

        public IAcquisitionPlanElement ButtonElement
        {
            get;
            private set;
        }

        public IStepSettings GetSettings()
        {
            return mSettings;
        }

        public IEnumerable<IAcquisitionPlanStep> ChildSteps
        {
            get;
            private set;
        }

        public string DisplayName
        {
            get; 
            private set;
        }

        public string Category
        {
            get;
            set;
        }
        public bool IsIterationStart { get; set; }

        public bool IsIterationEnd { get; set; }

        /// <summary>
        /// Level 0 compares each step's own Category and button Name, and level n compares every
        /// step's child at index n-1. One shared non-null category with one shared name means the
        /// steps agree, so the level is raised through the ref parameter and the search recurses.
        /// One shared category with differing names returns that category, and anything else, an
        /// empty list included, returns empty. Example: two steps of category Read named Abs move
        /// to level 1; if their first children share category Filter but are named F1 and F2, the
        /// result is Filter with searchAtLevel left at 1.
        /// </summary>
        public static string FindDifferingProperty(IEnumerable<IAcquisitionPlanStep> listOfSteps, ref int searchAtLevel)
        {
            if (listOfSteps == null)
            {
                return string.Empty;
            }

            var categoriesFound = new List<string>();
            var namesFound = new List<string>();
            foreach (var item in listOfSteps)
            {
                // Below the top level every step needs at least searchAtLevel children, or the
                // result is empty. This also ends the recursion when the steps agree all the way
                // down.
                if (searchAtLevel > 0)
                {
                    if (item.ChildSteps == null || item.ChildSteps.Count() < searchAtLevel)
                    {
                        return string.Empty;
                    }
                }
                var categoryFoundAtThisLevel = GetStepCategory(item, searchAtLevel);

                if (!categoriesFound.Contains(categoryFoundAtThisLevel))
                {
                    categoriesFound.Add(categoryFoundAtThisLevel);
                }

                var stepNameFoundAtThisLevel = GetStepName(item, searchAtLevel);

                if (!namesFound.Contains(stepNameFoundAtThisLevel))
                {
                    namesFound.Add(stepNameFoundAtThisLevel);
                }
            }

            if (categoriesFound.Count == 1 && categoriesFound[0] != null)
            {
                if (namesFound.Count == 1)
                {
                    searchAtLevel = searchAtLevel + 1;
                    return FindDifferingProperty(listOfSteps, ref searchAtLevel);
                }
                return categoriesFound[0];
            }
            return string.Empty;
        }

        private static string GetStepCategory(IAcquisitionPlanStep item, int level)
        {
            if (level == 0)
            {
                return item.Category;
            }

            return item.ChildSteps.ElementAt(level - 1).Category;
        }

        private static string GetStepName(IAcquisitionPlanStep item, int level)
        {
            if (level == 0)
            {
                return item.ButtonElement.Name;
            }

            return item.ChildSteps.ElementAt(level - 1).ButtonElement.Name;
        }

        private readonly List<IAcquisitionPlanStepProperty> mProperties = new List<IAcquisitionPlanStepProperty>();
        
        public List<IAcquisitionPlanStepProperty> Properties
        {
            get { return mProperties; }
        }

        public void AddProperies(List<IAcquisitionPlanStepProperty> properties)
        {
            mProperties.AddRange(properties);
        }        
        #endregion
    }
}
