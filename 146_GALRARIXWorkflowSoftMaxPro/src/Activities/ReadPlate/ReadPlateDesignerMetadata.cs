/*
 * Describes the plate-read activity to the workflow designer. Category, display name and
 * description come from resources. It pairs ReadPlateActivity with ReadPlateActivityDesigner,
 * gives it the Plate bitmap as its icon and lists it in the toolbox.
 */
using System;
using System.Drawing;
using GALRARIX.Workflow.Presentation;

namespace GALRARIX.Workflow.SoftMaxPro.Activities.ReadPlate
{
    public class ReadPlateDesignerMetadata : IActivityDesignerMetadata
    {
        public string Category
        {
            get { return Properties.Resources.Category_Operations; }
        }

        public string DisplayName
        {
            get { return Properties.Resources.ReadActivity_DisplayName; }
        }

        public Type ActivityType { get; } = typeof(ReadPlateActivity);

        public Type DesignerType { get; } = typeof(ReadPlateActivityDesigner);

        public string Description { get; } = Properties.Resources.ReadActivity_ToolTip;

        public Bitmap ToolboxBitmap { get; } = Properties.Resources.Plate;

        public bool ListInToolBox { get; } = true;
    }
}
