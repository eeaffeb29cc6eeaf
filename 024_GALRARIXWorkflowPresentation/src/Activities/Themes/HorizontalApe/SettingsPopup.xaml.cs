/*
 * A popup that shows settings content, with four arrow elements whose visibility is set one
 * quadrant at a time through the IPopup members. The constructor passes the popup and an arrow
 * offset to PopupPositioningHelper. IPopup is implemented explicitly, so those members are
 * reachable only through the interface. Setting PopupContent to null closes the popup.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using GALRARIX.Workflow.Presentation.Utilities;

namespace GALRARIX.Workflow.Presentation.Activities.Themes.HorizontalApe
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public partial class SettingsPopup : Popup, IPopup
    {
        public static readonly DependencyProperty PopupContentProperty =
            DependencyProperty.Register("PopupContent", typeof(object), typeof(SettingsPopup), new PropertyMetadata(null, PopupContentPropertyChangedCallback));
        /// <summary>
        /// Passed to PopupPositioningHelper at construction and used nowhere else in this class.
        /// </summary>
        private const int ArrowOffsetFactor = 15;

        public SettingsPopup()
        {
            InitializeComponent();

            // This class does not store the helper instance.
            new PopupPositioningHelper(this, ArrowOffsetFactor);
        }

        /// <summary>
        /// If the user clicks afterwards on another node the previous popup has close
        /// We use it to close it.
        /// </summary>
        private static void PopupContentPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // Only a change to null closes the popup. Assigning other content leaves IsOpen as it
            // is, and an object that is not a SettingsPopup is ignored.
            var popup = dependencyObject as SettingsPopup;

            if ((dependencyPropertyChangedEventArgs.NewValue == null) && (popup != null))
            {
                popup.IsOpen = false;
            }
        }

        public object PopupContent
        {
            get { return GetValue(PopupContentProperty); }
            set { SetValue(PopupContentProperty, value); }
        }

        #region Implementation of IPopup

        #region LogicalEvents

        private void SettingsPopupClosed(object sender, System.EventArgs e)
        {
        }
        #endregion

        void IPopup.SetQuadrantVisibility(int quadrant, bool isVisible)
        {
            // Quadrants are numbered 1 to 4 and map to QuadIArrow through QuadIVArrow. For
            // example, quadrant 3 with isVisible false collapses QuadIIIArrow. Any other number,
            // including 0, throws NotSupportedException before any arrow changes. Each call
            // changes one arrow only, so hiding the others takes separate calls.
            Visibility visible = isVisible ? Visibility.Visible : Visibility.Collapsed;

            switch (quadrant)
            {
                case 1:
                    QuadIArrow.Visibility = visible;
                    break;

                case 2:
                    QuadIIArrow.Visibility = visible;
                    break;

                case 3:
                    QuadIIIArrow.Visibility = visible;
                    break;

                case 4:
                    QuadIVArrow.Visibility = visible;
                    break;

                default:
                    throw new System.NotSupportedException("Quadrant " + quadrant + " is invalid");
            }
        }

        #region Implementation of IPopup

        event System.EventHandler IPopup.Opened
        {
            // Forwards handlers to Popup.Opened, so subscribing through IPopup is the same as
            // subscribing to the popup's own event.
            add { Opened += value; }
            remove { Opened -= value; }
        }

        /// <summary>
        /// Gets the relative popedUp position regarding the parent
        /// </summary>
        Point IPopup.GetRelativePopedUpPosition()
        {
            // Translates the origin of the popup's Child into the coordinate space of this popup's
            // visual parent; the as cast gives null when that parent is not a UIElement.
            var parentPopup = VisualTreeHelper.GetParent(this) as UIElement;

            return Child.TranslatePoint(new Point(), parentPopup);
        }

        #endregion

        System.Windows.Controls.Primitives.CustomPopupPlacementCallback IPopup.CustomPopupPlacementCallback
        {
            // Passes through to Popup's own CustomPopupPlacementCallback, so a callback set
            // through IPopup is the one the popup uses when its Placement is Custom.
            get { return CustomPopupPlacementCallback; }
            set { CustomPopupPlacementCallback = value; }
        }
        #endregion

    }
}
