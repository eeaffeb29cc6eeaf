/*
 * Themed user control that holds the values for a loop shown in two parts. The loop start has an
 * icon, a display name, property elements and a valid-state tooltip. The loop end has an icon, a
 * summary, a display name with a show flag, and its own tooltip. The class only stores these
 * values in dependency properties; its one piece of logic is loading a Style keyed
 * "LoopControlStyle" when none is set by template time. Property designers nested inside it bind
 * to its IsItemSelected when it is their closest ISelectableItem ancestor.
 */
using System.Activities.Presentation.Validation;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GALRARIX.Workflow.Presentation.Activities
{
    public class ThemedLoopControl : UserControl, ISelectableItem
    {
        /// <summary>
        /// Protected and settable, so a derived constructor, which runs after this one, can replace
        /// the helper before OnApplyTemplate reads it.
        /// </summary>
        protected StyleLoadingHelper StyleLoading { get; set; }
        public ThemedLoopControl()
        {
            StyleLoading = new StyleLoadingHelper("LoopControlStyle");
        }

        public static readonly DependencyProperty LoopContentProperty =
            DependencyProperty.Register(nameof(LoopContent), typeof(object), typeof(ThemedLoopControl), new PropertyMetadata(default(object)));

        public static readonly DependencyProperty LoopStartIconProperty =
            DependencyProperty.Register(nameof(LoopStartIcon), typeof(DrawingBrush), typeof(ThemedLoopControl), new PropertyMetadata(null));

        public object LoopContent
        {
            get
            {
                return GetValue(LoopContentProperty);
            }
            set
            {
                SetValue(LoopContentProperty, value);
            }
        }

        public object EditContent
        {
            get
            {
                return GetValue(EditContentProperty);
            }
            set
            {
                SetValue(EditContentProperty, value);
            }
        }

        /// <summary>
        /// Registered after the EditContent property that reads it. The order is harmless because
        /// the accessors run only on instances, after all static fields are initialized.
        /// </summary>
        public static readonly DependencyProperty EditContentProperty =
            DependencyProperty.Register(nameof(EditContent), typeof(object), typeof(ThemedLoopControl), new PropertyMetadata(default(object)));

        /// <summary>
        /// Defaults to Valid, so a control with nothing set or bound reads as valid.
        /// </summary>
        public static readonly DependencyProperty ValidationStateProperty =
            DependencyProperty.Register(nameof(ValidationState), typeof(ValidationState), typeof(ThemedLoopControl), new PropertyMetadata(System.Activities.Presentation.Validation.ValidationState.Valid));

        public static readonly DependencyProperty ValidationMessageProperty =
            DependencyProperty.Register(nameof(ValidationMessage), typeof(string), typeof(ThemedLoopControl), new PropertyMetadata(default(string)));

        public static readonly DependencyProperty SummaryProperty =
            DependencyProperty.Register(nameof(Summary), typeof(object), typeof(ThemedLoopControl), new PropertyMetadata(default(object)));

        public static readonly DependencyProperty LoopEndIconProperty =
            DependencyProperty.Register(nameof(LoopEndIcon), typeof(DrawingBrush), typeof(ThemedLoopControl), new PropertyMetadata(null));

        public static readonly DependencyProperty LoopEndSummaryProperty =
            DependencyProperty.Register(nameof(LoopEndSummary), typeof(object), typeof(ThemedLoopControl), new PropertyMetadata(default(object)));

        public static readonly DependencyProperty LoopEndDisplayNameProperty =
            DependencyProperty.Register(nameof(LoopEndDisplayName), typeof(string), typeof(ThemedLoopControl), new PropertyMetadata(default(string)));

        public static readonly DependencyProperty LoopEndShowDisplayNameProperty =
            DependencyProperty.Register(nameof(LoopEndShowDisplayName), typeof(bool), typeof(ThemedLoopControl), new PropertyMetadata(default(bool)));

        /// <summary>
        /// Defaults to null. Unlike ThemedActivityDesigner.Properties, it is not given a collection
        /// in the constructor, so LoopStartProperties stays null until assigned. Code that
        /// enumerates it must allow for that.
        /// </summary>
        public static readonly DependencyProperty LoopStartPropertiesProperty =
            DependencyProperty.Register(nameof(LoopStartProperties), typeof(Collection<FrameworkElement>), typeof(ThemedLoopControl), new PropertyMetadata(default(Collection<UIElement>)));
        
        public static readonly DependencyProperty LoopStartDisplayNameProperty =
            DependencyProperty.Register(nameof(LoopStartDisplayName), typeof(string), typeof(ThemedLoopControl), new PropertyMetadata(default(string)));

        public ValidationState ValidationState
        {
            get
            {
                return (ValidationState)GetValue(ValidationStateProperty);
            }
            set
            {
                SetValue(ValidationStateProperty, value);
            }
        }

        public string ValidationMessage
        {
            get
            {
                return (string)GetValue(ValidationMessageProperty);
            }
            set
            {
                SetValue(ValidationMessageProperty, value);
            }
        }

        public object Summary
        {
            get
            {
                return GetValue(SummaryProperty);
            }
            set
            {
                SetValue(SummaryProperty, value);
            }
        }

        public DrawingBrush LoopStartIcon
        {
            get
            {
                return (DrawingBrush)GetValue(LoopStartIconProperty);
            }
            set
            {
                SetValue(LoopStartIconProperty, value);
            }
        }

        public DrawingBrush LoopEndIcon
        {
            get
            {
                return (DrawingBrush)GetValue(LoopEndIconProperty);
            }
            set
            {
                SetValue(LoopEndIconProperty, value);
            }
        }

        public object LoopEndSummary
        {
            get
            {
                return GetValue(LoopEndSummaryProperty);
            }
            set
            {
                SetValue(LoopEndSummaryProperty, value);
            }
        }

        public string LoopEndDisplayName
        {
            get
            {
                return (string)GetValue(LoopEndDisplayNameProperty);
            }
            set
            {
                SetValue(LoopEndDisplayNameProperty, value);
            }
        }

        public bool LoopEndShowDisplayName
        {
            get
            {
                return (bool)GetValue(LoopEndShowDisplayNameProperty);
            }
            set
            {
                SetValue(LoopEndShowDisplayNameProperty, value);
            }
        }

        public Collection<FrameworkElement> LoopStartProperties
        {
            get
            {
                return (Collection<FrameworkElement>)this.GetValue(LoopStartPropertiesProperty);
            }
            set
            {
                this.SetValue(LoopStartPropertiesProperty, value);
            }
        }

        public string LoopStartDisplayName
        {
            get
            {
                return (string)this.GetValue(LoopStartDisplayNameProperty);
            }
            set
            {
                this.SetValue(LoopStartDisplayNameProperty, value);
            }
        }

        /// <summary>
        /// This control binds nothing to it, so it holds whatever a caller, style or binding sets.
        /// Property designers nested inside the control bind to it as their closest ISelectableItem
        /// ancestor.
        /// </summary>
        public static readonly DependencyProperty IsItemSelectedProperty =
            DependencyProperty.Register(nameof(IsItemSelected), typeof(bool), typeof(ThemedLoopControl), new PropertyMetadata(default(bool)));

        public bool IsItemSelected
        {
            get
            {
                return (bool)GetValue(IsItemSelectedProperty);
            }
            set
            {
                SetValue(IsItemSelectedProperty, value);
            }
        }

        /// <summary>
        /// The loop start and the loop end each have a separate tooltip, in place of the single
        /// ValidStateTooltip on ThemedActivityDesigner.
        /// </summary>
        public static readonly DependencyProperty LoopStartValidStateTooltipProperty =
         DependencyProperty.Register(nameof(LoopStartValidStateTooltip), typeof(object), typeof(ThemedLoopControl), new PropertyMetadata(default(object)));

        public static readonly DependencyProperty LoopEndValidStateTooltipProperty =
            DependencyProperty.Register(nameof(LoopEndValidStateTooltip), typeof(object), typeof(ThemedLoopControl), new PropertyMetadata(default(object)));
   
        public object LoopStartValidStateTooltip
        {
            get
            {
                return GetValue(LoopStartValidStateTooltipProperty);
            }
            set
            {
                SetValue(LoopStartValidStateTooltipProperty, value);
            }
        }

        public object LoopEndValidStateTooltip
        {
            get
            {
                return GetValue(LoopEndValidStateTooltipProperty);
            }
            set
            {
                SetValue(LoopEndValidStateTooltipProperty, value);
            }
        }

        /// <summary>
        /// A Style that is already set is kept. Otherwise the helper's style is assigned, so a
        /// replacement helper set by a derived constructor also takes effect.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (Style != null)
            {
                return;
            }

            Style = StyleLoading.GetStyle();
        }
    }
}
