/*
 * Describes how one activity type is offered in the workflow designer: its toolbox category,
 * display name, optional custom designer type, description and bitmap, and whether it gets a
 * toolbox entry. The generic subclass only passes typeof(T) to the non-generic constructor.
 */
#pragma warning disable 1591
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using System.Drawing;

namespace GALRARIX.Workflow.Presentation
{
    public class ActivityDesignerMetadata<T>
        : ActivityDesignerMetadata
        where T : class
    {
        public ActivityDesignerMetadata(string category)
            : base(typeof(T), category)
        { }
    }

    public class ActivityDesignerMetadata
        : IActivityDesignerMetadata
    {
        public ActivityDesignerMetadata(Type activityType, string category)
        {
            ActivityType = activityType;
            Category = category;
            // Defaults to the short type name without namespace; subclasses may replace it through
            // the protected setter.
            DisplayName = activityType.Name;
            // Entries are listed by default; ToolboxViewModel drops any whose flag is cleared,
            // while RegisterMetadata still gives them designer attributes.
            ListInToolBox = true;
        }

        public string Category { get; private set; }
        public string DisplayName { get; protected set; }
        public Type ActivityType { get; private set; }
        public Type DesignerType { get; set; }
        public string Description { get; set; }
        public Bitmap ToolboxBitmap { get; set; }
        public bool ListInToolBox { get; set; }
    }
}
