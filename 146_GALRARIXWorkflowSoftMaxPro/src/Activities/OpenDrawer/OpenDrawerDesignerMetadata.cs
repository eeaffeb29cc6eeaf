/*
 * Toolbox entry shown as the open-drawer step, listed under operations. It actually creates
 * OpenDrawerWithWaitActivity and is drawn by OpenDrawerWithWaitActivityDesigner. Description and
 * Tooltip give the same resource text.
 */
using System;
using System.Drawing;
using GALRARIX.Workflow.Presentation;
using GALRARIX.Workflow.SoftMaxPro.Properties;

namespace GALRARIX.Workflow.SoftMaxPro.Activities.OpenDrawer
{
    public class OpenDrawerDesignerMetadata : IActivityDesignerMetadata
    {
        public string Category => Resources.Category_Operations;
        public Type ActivityType { get; } = typeof(OpenDrawerWithWaitActivity);
        public Type DesignerType { get; } = typeof(OpenDrawerWithWaitActivityDesigner);
        public string DisplayName => Resources.OpenDrawerActivity_DisplayName;
        public bool ListInToolBox => true;
        public string Description => Resources.OpenDrawerActivity_ToolTip;
        public Bitmap ToolboxBitmap { get; } = Resources.OpenDrawer;
        public string Tooltip { get; } = Resources.OpenDrawerActivity_ToolTip;
    }
}
