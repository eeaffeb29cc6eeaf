/*
 * Code-behind for a user control that draws a loop activity in the horizontal theme as a start
 * part and an end part around the loop content. It only declares dependency properties and their
 * wrappers. Unlike HorizontalActivityView, it registers no change callbacks and sets up no
 * bindings in code, so each value here takes effect only through what the markup binds to it. The
 * start and end each have their own display name, icon and valid-state tooltip. Validation state,
 * validation message, edit content and loop content exist once for the whole control.
 */
using System.Activities.Presentation.Validation;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace GALRARIX.Workflow.Presentation.Activities.Themes.HorizontalApe
{
    /// <summary>
    /// Interaction logic for LoopView.xaml
    /// </summary>
    public partial class LoopView : UserControl, ISelectableItem
    {
        #region Dependency Properties
        /// <summary>
        /// Typed object so it can hold any element or data object; it defaults to null.
        /// </summary>
        public static readonly DependencyProperty LoopContentProperty =
            DependencyProperty.Register("LoopContent", typeof(object), typeof(LoopView), new PropertyMetadata(null));

        public static readonly DependencyProperty EditContentProperty =
            DependencyProperty.Register("EditContent", typeof(object), typeof(LoopView), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to Valid. This state and ValidationMessage are single values shared by the loop
        /// start and end, not one per part.
        /// </summary>
        public static readonly DependencyProperty ValidationStateProperty =
            DependencyProperty.Register("ValidationState", typeof(ValidationState), typeof(LoopView),
                                        new PropertyMetadata(ValidationState.Valid));

        public static readonly DependencyProperty ValidationMessageProperty =
            DependencyProperty.Register("ValidationMessage", typeof(string), typeof(LoopView), new PropertyMetadata(null));

        /// <summary>
        /// Summary and LoopEndSummary are separate, so the start and end of the loop can show
        /// different summary content.
        /// </summary>
        public static readonly DependencyProperty SummaryProperty =
            DependencyProperty.Register("Summary", typeof(object), typeof(LoopView), new PropertyMetadata(null));

        public static readonly DependencyProperty LoopEndSummaryProperty =
            DependencyProperty.Register("LoopEndSummary", typeof(object), typeof(LoopView), new PropertyMetadata(null));

        public static readonly DependencyProperty LoopStartIconProperty =
            DependencyProperty.Register("LoopStartIcon", typeof(DrawingBrush), typeof(LoopView), new PropertyMetadata(null));

        public static readonly DependencyProperty LoopEndIconProperty =
            DependencyProperty.Register("LoopEndIcon", typeof(DrawingBrush), typeof(LoopView), new PropertyMetadata(null));

        /// <summary>
        /// Only the start has a property collection. The null default keeps instances from sharing
        /// one collection object, which a non-null reference default in the metadata would cause.
        /// Nothing in this class derives a visibility flag from the collection.
        /// </summary>
        public static readonly DependencyProperty LoopStartPropertiesProperty =
            DependencyProperty.Register("LoopStartProperties", typeof(Collection<FrameworkElement>), typeof(LoopView), new PropertyMetadata(null));

        public static readonly DependencyProperty LoopStartDisplayNameProperty =
            DependencyProperty.Register("LoopStartDisplayName", typeof(string), typeof(LoopView), new PropertyMetadata(null));

        public static readonly DependencyProperty LoopEndDisplayNameProperty =
            DependencyProperty.Register("LoopEndDisplayName", typeof(string), typeof(LoopView), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false. The start display name has no matching flag in this class.
        /// </summary>
        public static readonly DependencyProperty LoopEndShowDisplayNameProperty =
            DependencyProperty.Register("LoopEndShowDisplayName", typeof(bool), typeof(LoopView), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to false, and nothing in this class sets it, so selection is assigned from
        /// outside the control.
        /// </summary>
        public static readonly DependencyProperty IsItemSelectedProperty =
            DependencyProperty.Register("IsItemSelected", typeof(bool), typeof(LoopView), new PropertyMetadata(false));

        /// <summary>
        /// Typed object, so a tooltip can be a plain string or a full element; the start and the
        /// end each keep their own.
        /// </summary>
        public static readonly DependencyProperty LoopStartValidStateTooltipProperty =
            DependencyProperty.Register("LoopStartValidStateTooltip", typeof(object), typeof(LoopView), new PropertyMetadata(null));

        public static readonly DependencyProperty LoopEndValidStateTooltipProperty =
            DependencyProperty.Register("LoopEndValidStateTooltip", typeof(object), typeof(LoopView), new PropertyMetadata(null));
        #endregion

        /// <summary>
        /// Only loads the markup. All defaults come from the metadata above, so a new instance has
        /// null content, a false LoopEndShowDisplayName and a Valid state.
        /// </summary>
        public LoopView()
        {
            InitializeComponent();
        }

        #region Properties
        public object LoopContent
        {
            get { return GetValue(LoopContentProperty); }
            set { SetValue(LoopContentProperty, value); }
        }

        public object EditContent
        {
            get { return GetValue(EditContentProperty); }
            set { SetValue(EditContentProperty, value); }
        }

        public ValidationState ValidationState
        {
            get { return (ValidationState)GetValue(ValidationStateProperty); }
            set { SetValue(ValidationStateProperty, value); }
        }

        public string ValidationMessage
        {
            get { return (string)GetValue(ValidationMessageProperty); }
            set { SetValue(ValidationMessageProperty, value); }
        }

        public object Summary
        {
            get { return GetValue(SummaryProperty); }
            set { SetValue(SummaryProperty, value); }
        }

        public object LoopEndSummary
        {
            get { return GetValue(LoopEndSummaryProperty); }
            set { SetValue(LoopEndSummaryProperty, value); }
        }

        public DrawingBrush LoopStartIcon
        {
            get { return (DrawingBrush)GetValue(LoopStartIconProperty); }
            set { SetValue(LoopStartIconProperty, value); }
        }

        public DrawingBrush LoopEndIcon
        {
            get { return (DrawingBrush)GetValue(LoopEndIconProperty); }
            set { SetValue(LoopEndIconProperty, value); }
        }

        public Collection<FrameworkElement> LoopStartProperties
        {
            get { return (Collection<FrameworkElement>)GetValue(LoopStartPropertiesProperty); }
            set { SetValue(LoopStartPropertiesProperty, value); }
        }

        public string LoopStartDisplayName
        {
            get { return (string)GetValue(LoopStartDisplayNameProperty); }
            set { SetValue(LoopStartDisplayNameProperty, value); }
        }

        public string LoopEndDisplayName
        {
            get { return (string)GetValue(LoopEndDisplayNameProperty); }
            set { SetValue(LoopEndDisplayNameProperty, value); }
        }

        public bool LoopEndShowDisplayName
        {
            get { return (bool)GetValue(LoopEndShowDisplayNameProperty); }
            set { SetValue(LoopEndShowDisplayNameProperty, value); }
        }

        public bool IsItemSelected
        {
            get { return (bool)GetValue(IsItemSelectedProperty); }
            set { SetValue(IsItemSelectedProperty, value); }
        }

        public object LoopStartValidStateTooltip
        {
            get { return GetValue(LoopStartValidStateTooltipProperty); }
            set { SetValue(LoopStartValidStateTooltipProperty, value); }
        }

        public object LoopEndValidStateTooltip
        {
            get { return GetValue(LoopEndValidStateTooltipProperty); }
            set { SetValue(LoopEndValidStateTooltipProperty, value); }
        }
        #endregion
    }
}
