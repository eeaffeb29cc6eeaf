/*
 * Toolbox entry for the delay step: it is listed under control flow, is built through DelayFactory
 * rather than by naming the Delay activity directly, and is drawn by DelayDesigner.
 */
using System;
using System.Drawing;
using GALRARIX.Workflow.Presentation;
using GALRARIX.Workflow.SoftMaxPro.Properties;

namespace GALRARIX.Workflow.SoftMaxPro.Activities.Delay
{
    public class DelayActivityDesignerMetadata : IActivityDesignerMetadata
    {
        public string Category => Resources.Category_ControlFlow;

        public string DisplayName => Resources.DelayActivity_DisplayName;
        /// <summary>
        /// Dropping this entry runs DelayFactory, so the new Delay starts with a zero duration.
        /// </summary>
        public Type ActivityType => typeof( DelayFactory );

        public Type DesignerType => typeof( DelayDesigner );
        public bool ListInToolBox => true;
        public string Description { get; } = Resources.DelayActivity_ToolTip;
        public Bitmap ToolboxBitmap { get; } = Resources.Delay;
    }
}
