/*
 * Describes how an activity shows in the designer: category, names, activity and designer types,
 * description, bitmap and toolbox listing.
 */
using System;
using System.Drawing;

namespace GALRARIX.Workflow.Presentation
{

    public interface IActivityDesignerMetadata
    {
        string Category { get; }
        string DisplayName { get; }
        Type ActivityType { get; }
        Type DesignerType { get; }
        string Description { get; }
        Bitmap ToolboxBitmap { get; }
        bool ListInToolBox { get; }
    }
}
