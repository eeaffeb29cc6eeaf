using System;
using System.Windows;
using AcquisitionPlanLib;

namespace AcquisitionPlanUI.DragDrop
{
    /// <summary>
    /// An element dragged or dropped at a plan index. Handlers set Handled and IsValid to accept
    /// it. Two arguments are equal when they carry the same element at the same index, whatever the
    /// mouse position, so a drag-over at an unchanged place can reuse the last answer.
    /// </summary>
    public class CreateElementDragDropActionEventArgs : EventArgs
    {
        public CreateElementDragDropActionEventArgs(IAcquisitionPlanElement element, int index, Point dropPosition)
        {
            Element = element;
            Index = index;
            DropPosition = dropPosition;
        }

        public IAcquisitionPlanElement Element { get; private set; }

        public int Index { get; private set; }

        public Point DropPosition { get; private set; }

        public bool IsValid { get; set; }

        public bool Handled { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as CreateElementDragDropActionEventArgs;
            return other != null && Equals(Element, other.Element) && Index == other.Index;
        }

        public override int GetHashCode()
        {
            return (Element == null ? 0 : Element.GetHashCode()) ^ Index;
        }
    }
}
