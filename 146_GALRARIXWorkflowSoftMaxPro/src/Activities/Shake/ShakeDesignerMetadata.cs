/*
 * Registers the shake activity with the designer toolbox by pairing ShakePauseActivity with
 * ShakeActivityDesigner. The category, display name, description, tooltip and bitmap all come from
 * the resource file.
 */
using System;
using System.Drawing;
using GALRARIX.Workflow.Presentation;
using GALRARIX.Workflow.Presentation.Activities;

namespace GALRARIX.Workflow.SoftMaxPro.Activities.Shake
{
    public class ShakeDesignerMetadata : IActivityDesignerMetadata
    {
        public string Category => Properties.Resources.Category_Operations;

        public Type ActivityType { get; } = typeof(ShakePauseActivity);

        public Type DesignerType { get; } = typeof(ShakeActivityDesigner);

        public string DisplayName => Properties.Resources.ShakeActivity_DisplayName;

        public string Description => Properties.Resources.ShakeActivity_ToolTip;

        public Bitmap ToolboxBitmap { get; } = Properties.Resources.Shake;

        public string Tooltip { get; } = Properties.Resources.ShakeActivity_ToolTip;

        /// <summary>
        /// This is constant true, so the shake activity is always offered in the toolbox.
        /// </summary>
        public bool ListInToolBox => true;
    }
}
