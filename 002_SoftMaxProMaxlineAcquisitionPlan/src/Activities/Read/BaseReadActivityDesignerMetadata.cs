/*
 * Supplies toolbox metadata for one read mode, derived from that mode's element. The constructor
 * takes the display name and the bitmap from the element's icon URI. It asks the factory for the
 * activity type that matches the element's read mode. Every instance pairs that type with
 * BaseReadActivityDesigner and is listed in the toolbox.
 */
using System;
using System.Drawing;
using GALRARIX.Workflow.Presentation;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;


namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read
{
    public class BaseReadActivityDesignerMetadata : IActivityDesignerMetadata
    {

        private readonly ReadModeElementFactory _readModeElementFactory = new ReadModeElementFactory();
        private readonly Bitmap _toolBoxImageBitmap;
        private readonly string _displayName;
        private readonly string _category;
        private readonly Type _typeOfActivity;

        public BaseReadActivityDesignerMetadata(IReadModeElement readModeElement, string category)
        {
            _displayName = readModeElement.Name;
            // The bitmap is loaded once here and returned by ToolboxBitmap on every call.
            _toolBoxImageBitmap = IconProvider.GetImageBitmap(readModeElement.BitmapIconUri);
            _category = category;
            // The mode reported by the element selects the concrete read activity class placed on
            // the canvas when this entry is dragged.
            _typeOfActivity = _readModeElementFactory.CreateReadActivityType(readModeElement.GetReadMode());
        }

        public string Category
        {
            get { return _category; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        public Type ActivityType
        {
            get { return _typeOfActivity; }
        }

        public Type DesignerType
        {
            // Every read mode shares the same designer, which adapts its display from the bound
            // mode and type.
            get { return typeof(BaseReadActivityDesigner); }
        }

        public string Description { get; }

        public Bitmap ToolboxBitmap
        {
            get { return _toolBoxImageBitmap; }
        }

        public bool ListInToolBox
        {
            get { return true; }
        }
    }
}
