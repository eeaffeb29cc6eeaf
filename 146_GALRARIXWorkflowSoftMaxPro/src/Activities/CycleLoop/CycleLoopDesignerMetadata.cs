/*
 * Toolbox registration for the cycle activity. It supplies a control-flow category, display name,
 * description and bitmap from resources, and pairs CycleLoopActivity with CycleLoopDesigner.
 * ListInToolBox is always true.
 */
namespace GALRARIX.Workflow.SoftMaxPro.Activities.CycleLoop
{
    using Microsoft.Win32;
    using GALRARIX.Workflow.Presentation;
    using System;
    using System.ComponentModel;
    using System.Drawing;

    public class CycleLoopDesignerMetadata: IActivityDesignerMetadata
    {
        public string Category
        {
            get
            {
                return Properties.Resources.Category_ControlFlow;
            }
        }
        public string DisplayName
        {
            get
            {
                return Properties.Resources.CycleActivity_DisplayName;
            }
        }

        /// <summary>
        /// Read from resources once, when the instance is created, whereas Category and DisplayName
        /// re-read the resource on each access.
        /// </summary>
        public string Description { get; } = Properties.Resources.CycleActivity_ToolTip;

        public Bitmap ToolboxBitmap { get; } = Properties.Resources.Cycle;

        public Type ActivityType
        {
            get
            {
                return typeof(CycleLoopActivity);
            }
        }
        public Type DesignerType
        {
            get
            {
                return typeof(CycleLoopDesigner);
            }
        }

        public bool ListInToolBox
        {
            get
            {
                return true;
            }
        }
    }
}
