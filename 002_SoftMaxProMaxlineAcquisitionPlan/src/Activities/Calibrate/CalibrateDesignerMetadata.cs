/*
 * Toolbox metadata for the Calibrate activity. It pairs the activity and designer types with the
 * "Action" category and the display name. The toolbox bitmap is loaded once into a static field
 * and shared by every metadata instance.
 */
using System;
using System.Drawing;
using GALRARIX.Workflow.Presentation;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Calibrate
{
    public class CalibrateDesignerMetadata : IActivityDesignerMetadata
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Calibration.png";
        private static readonly Bitmap ToolBoxImageBitmap = IconProvider.GetImageBitmap(ImageResourceName);

        public string Category => "Action";

        public string DisplayName => "Calibrate";

        /// <summary>
        /// Get-only with no initializer and no constructor that sets it, so it is always null.
        /// </summary>
        public string Description { get; }

        public Type ActivityType => typeof(CalibrateActivity);

        public Type DesignerType => typeof(CalibrateDesigner);

        public Bitmap ToolboxBitmap => ToolBoxImageBitmap;

        /// <summary>
        /// Always true, so the activity is always listed in the toolbox.
        /// </summary>
        public bool ListInToolBox => true;
    }
}
