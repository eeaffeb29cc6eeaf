/*
 * Registers RootDesigner as the designer of RootActivity, under the base class's category, shown
 * as Home.
 */
namespace GALRARIX.Workflow.Presentation.Activities.RootActivity
{
    /// <summary>
    /// Root designer metadata
    /// </summary>
    public class RootDesignerMetadata : ActivityDesignerMetadata<RootActivity>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public RootDesignerMetadata()
            : base("Timing")
        {
            DisplayName = "Home";
            DesignerType = typeof(RootDesigner);

            // Keeps it out of the toolbox.
            ListInToolBox = false;
        }
    }
}
