/*
 * Turns activity metadata into toolbox content: entries whose ListInToolBox is false are dropped,
 * the rest are grouped by Category, and each becomes a ToolboxItemWrapper carrying its activity
 * type and display name. GroupBy keeps categories in first-seen order, so metadata in categories
 * A, B, A yields category A with two items followed by B with one. The result is built once in the
 * constructor; a changed set needs a new instance.
 */
using System.Activities.Presentation.Toolbox;
using System.Collections.Generic;
using System.Linq;

namespace GALRARIX.Workflow.Presentation.ViewModels
{
    class ToolboxViewModel : ViewModelBase
    {
        public ToolboxViewModel(IEnumerable<IActivityDesignerMetadata> availableActivities)
        {
            var categories = new List<ToolboxCategory>();
            var availableToolboxMetadatas = availableActivities
                .Where(metadata => metadata.ListInToolBox);

            foreach (var availableCategory in
                availableToolboxMetadatas.GroupBy(metadata => metadata.Category))
            {
                var categoryWrapper = new ToolboxCategory(availableCategory.Key);
                foreach (var activityDesignerMetadata in availableCategory)
                {
                    var toolboxItem = new ToolboxItemWrapper(activityDesignerMetadata.ActivityType, activityDesignerMetadata.DisplayName);
                    categoryWrapper.Add(toolboxItem);
                }
                categories.Add(categoryWrapper);
            }

            ToolboxContent = categories;
        }

        public IEnumerable<ToolboxCategory> ToolboxContent
        {
            get;
            private set;
        }
    }
}
