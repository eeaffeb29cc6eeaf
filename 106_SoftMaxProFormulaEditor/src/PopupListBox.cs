/*
 * Keeps a chain of cascading popup list boxes side by side. Each measure pass records the list's
 * own width. If the list has a neighbour popup, it then walks the SiblingListBox chain and places
 * each neighbour popup just right of its owner's popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SoftMaxPro.FormulaEditor
{
    public class PopupListBox : ListBox
    {
        public double PopupWidth { get; set; }

        public Popup PopupContainer { get; set; }

        public Popup SiblingPopup { get; set; }

        public PopupListBox SiblingListBox { get; set; }

        protected override Size MeasureOverride( Size availableSize )
        {
            var rEvent = base.MeasureOverride( availableSize );

            // MinWidth wins only when it is larger than the measured width; e.g. MinWidth 150 and
            // a measured 120 give PopupWidth 150.
            if ( !double.IsNaN( MinWidth ) && MinWidth > rEvent.Width )
                PopupWidth = MinWidth;
            else
                PopupWidth = rEvent.Width;

            if ( SiblingPopup != null )
            {
                // The walk ends only at a null SiblingListBox, so the links must not form a cycle.
                for ( var pParent = this; pParent != null; pParent = pParent.SiblingListBox )
                {
                    if ( pParent.PopupContainer != null )
                    {
                        // Rect is a struct, so pRect is a copy and the owner's own placement is
                        // untouched; an owner rect at X 10 with PopupWidth 150 puts the sibling at
                        // X 160.
                        var pRect = pParent.PopupContainer.PlacementRectangle;

                        if ( !pRect.IsEmpty )
                        {
                            pRect.X = pRect.Left + pParent.PopupWidth;

                            if ( pParent.SiblingPopup != null )
                                pParent.SiblingPopup.PlacementRectangle = pRect;
                        }
                    }
                }
            }

            return rEvent;
        }
    }
}
