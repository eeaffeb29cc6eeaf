/*
 * Registers ShakeActivity in the designer toolbox under "Action" as "Shake", with ShakeDesigner as
 * its designer. The icon bitmap is loaded once from its pack URI into a static field shared by all
 * instances. Description has no setter, so it stays null.
 */
using System;
using System.Drawing;
using GALRARIX.Workflow.Presentation;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Shake
{
    public class ShakeDesignerMetadata : IActivityDesignerMetadata
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_Shake.png";
        public string Description { get; }

        public string Category => "Action";
        public string DisplayName => "Shake";

        public Type ActivityType => typeof(ShakeActivity);

        private static readonly Bitmap ToolBoxImageBitmap = IconProvider.GetImageBitmap(ImageResourceName);
        public Bitmap ToolboxBitmap => ToolBoxImageBitmap;
        public Type DesignerType => typeof(ShakeDesigner);
        public bool ListInToolBox => true;
    }
}
