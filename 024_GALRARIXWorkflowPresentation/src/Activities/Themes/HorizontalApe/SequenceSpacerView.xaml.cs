/*
 * Keeps IsDragingOver true while a drag hovers over this spacer control, setting it from the
 * control's drag, drop and focus overrides.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.Workflow.Presentation.Activities.Themes.HorizontalApe
{
    /// <summary>
    /// Interaction logic for SequenceSpacerView.xaml
    /// </summary>
    public partial class SequenceSpacerView : UserControl
    {
        /// <summary>
        /// Defaults to false and is set only by the overrides below.
        /// </summary>
        public static readonly DependencyProperty IsDragingOverProperty =
            DependencyProperty.Register("IsDragingOver", typeof(bool), typeof(SequenceSpacerView),
                                        new PropertyMetadata(false));

        public SequenceSpacerView()
        {
            InitializeComponent();
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);

            IsDragingOver = true;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);

            // Set again on every DragOver because DragLeave also bubbles up from child elements,
            // which would otherwise leave the flag false while the pointer is still inside.
            IsDragingOver = true;
        }

        protected override void OnDragLeave(DragEventArgs e)
        {
            base.OnDragLeave(e);

            IsDragingOver = false;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);

            // A drop ends the drag, so the flag is cleared here as well as on DragLeave.
            IsDragingOver = false;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            IsDragingOver = false;
        }

        public bool IsDragingOver
        {
            get { return (bool)GetValue(IsDragingOverProperty); }
            set { SetValue(IsDragingOverProperty, value); }
        }
    }
}
