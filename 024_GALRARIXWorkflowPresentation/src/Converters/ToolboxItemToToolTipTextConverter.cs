/*
 * Converts a toolbox item into tooltip text by finding the first designer metadata entry whose
 * ActivityType equals the item's type and returning its Description. It returns null when no
 * metadata is bound, when the value is not a toolbox item, or when no entry matches.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Activities.Presentation;
using System.Activities.Presentation.Toolbox;

namespace GALRARIX.Workflow.Presentation.Converters
{
    public class ToolboxItemToToolTipTextConverter : FrameworkBridgedValueConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DesignerMetadata == null)
            {
                return null;
            }

            var item = value as ToolboxItemWrapper;
            if (item == null)
            {
                return null;
            }

            var activityType = item.Type;
            // Exact type equality, so derived or closed generic types need their own entry;
            // FirstOrDefault takes the first match if several exist.
            var metadata = DesignerMetadata.FirstOrDefault(m => m.ActivityType == activityType);

            return metadata?.Description;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
