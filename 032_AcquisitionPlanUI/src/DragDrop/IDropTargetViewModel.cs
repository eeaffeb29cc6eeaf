namespace AcquisitionPlanUI.DragDrop
{
    /// <summary>
    /// A view model that accepts elements dragged onto it.
    /// </summary>
    public interface IDropTargetViewModel
    {
        /// <summary>
        /// True when the dragged data may be dropped at the drop info's insert index.
        /// </summary>
        bool DragOver(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);

        void EndDrop();

        /// <summary>
        /// Drops the object at the first position that accepts it, without dragging.
        /// </summary>
        void AutoDrop(object dropObject);
    }
}
