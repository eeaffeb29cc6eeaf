using System.Windows;

namespace AcquisitionPlanUI.DragDrop
{
    /// <summary>
    /// What is being dropped on the plan, where in the list it would go, and where the mouse is.
    /// </summary>
    public interface IDropInfo
    {
        object Data { get; }

        int InsertIndex { get; }

        Point DropPosition { get; }
    }
}
