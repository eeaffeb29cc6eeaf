using GALRARIX.Workflow.Presentation;
using System.Activities;
using System.Activities.Presentation.Model;
using System.ComponentModel;
using System.Windows;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Root
{
    /// <summary>
    /// Workflowactivity designer MaxlineRootActivity, renders the appearance
    ///  of the workflow activity in the activity toolbox and in the designer
    ///  surface.
    /// </summary>
    public class MaxlineRootDesignerMetadata : ActivityDesignerMetadata<MaxlineRootActivity>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public MaxlineRootDesignerMetadata()
            : base("Control Flow")
        {
            // Labelled as the home item and kept out of the toolbox, so it cannot be dragged in as
            // a second root.
            DisplayName = "Home";
            DesignerType = typeof(MaxlineRootActivityDesigner);
            ListInToolBox = false;
        }
    }
}
