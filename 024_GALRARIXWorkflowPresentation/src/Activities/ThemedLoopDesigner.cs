/*
 * Activity designer for loop activities. It inherits the ModelItem bindings, read-only tracking,
 * double-click handling and DeleteCommand of ThemedActivityDesigner. It adds dependency properties
 * for a loop start and a loop end, registered on this type with the same names as those on
 * ThemedLoopControl. Nothing in the class links these properties to each other or to the model;
 * they hold whatever callers, styles or bindings put there.
 */
using System.Activities.Presentation.Validation;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace GALRARIX.Workflow.Presentation.Activities
{
    /// <summary>
    /// Designer for loop activity types.
    /// </summary>
    public class ThemedLoopDesigner : ThemedActivityDesigner
    {
        /// <summary>
        /// The base constructor has already run and created an "ActivityStyle" helper. Replacing it
        /// here, before any template is applied, makes the inherited OnApplyTemplate load the loop
        /// style instead.
        /// </summary>
        public ThemedLoopDesigner()
        {
            StyleLoading = new StyleLoadingHelper("ActivityLoopStyle");
            // This equals the registered default, but as a local value it outranks any style
            // setter for LoopEndShowDisplayName, so the loaded style cannot turn it on. An
            // explicit set or a binding still can.
            LoopEndShowDisplayName = false;
        }

        /// <summary>
        /// These loop properties are registered with ThemedLoopDesigner as owner, so they are
        /// separate from the like-named properties of ThemedLoopControl. A value set on one type
        /// does not reach the other unless something binds them.
        /// </summary>
        public static readonly DependencyProperty LoopContentProperty =
            DependencyProperty.Register(nameof(LoopContent), typeof(object), typeof(ThemedLoopDesigner), new PropertyMetadata(default(object)));

        public static readonly DependencyProperty LoopStartIconProperty =
            DependencyProperty.Register(nameof(LoopStartIcon), typeof(DrawingBrush), typeof(ThemedLoopDesigner), new PropertyMetadata(null));

        public static readonly DependencyProperty LoopEndIconProperty =
            DependencyProperty.Register(nameof(LoopEndIcon), typeof(DrawingBrush), typeof(ThemedLoopDesigner), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to null and is not filled in the constructor, unlike the inherited Properties
        /// collection, so it stays null until assigned.
        /// </summary>
        public static readonly DependencyProperty LoopStartPropertiesProperty =
            DependencyProperty.Register(nameof(LoopStartProperties), typeof(Collection<FrameworkElement>), typeof(ThemedLoopDesigner), new PropertyMetadata(default(Collection<UIElement>)));
        
        public static readonly DependencyProperty LoopStartDisplayNameProperty =
            DependencyProperty.Register(nameof(LoopStartDisplayName), typeof(string), typeof(ThemedLoopDesigner), new PropertyMetadata(default(string)));

        public static readonly DependencyProperty LoopEndSummaryProperty =
            DependencyProperty.Register(nameof(LoopEndSummary), typeof(object), typeof(ThemedLoopDesigner), new PropertyMetadata(default(object)));

        public static readonly DependencyProperty LoopEndDisplayNameProperty =
            DependencyProperty.Register(nameof(LoopEndDisplayName), typeof(string), typeof(ThemedLoopDesigner), new PropertyMetadata(default(string)));

        public static readonly DependencyProperty LoopEndShowDisplayNameProperty =
            DependencyProperty.Register(nameof(LoopEndShowDisplayName), typeof(bool), typeof(ThemedLoopDesigner), new PropertyMetadata(default(bool)));

        /// <summary>
        /// The loop start and the loop end each have a separate tooltip. The inherited
        /// ValidStateTooltip also remains available.
        /// </summary>
        public static readonly DependencyProperty LoopStartValidStateTooltipProperty =
            DependencyProperty.Register(nameof(LoopStartValidStateTooltip), typeof(object), typeof(ThemedLoopDesigner), new PropertyMetadata(default(object)));

        public static readonly DependencyProperty LoopEndValidStateTooltipProperty =
            DependencyProperty.Register(nameof(LoopEndValidStateTooltip), typeof(object), typeof(ThemedLoopDesigner), new PropertyMetadata(default(object)));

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

        public Collection<FrameworkElement> LoopStartProperties
        {
            get
            {
                return (Collection<FrameworkElement>)GetValue(LoopStartPropertiesProperty);
            }
            set
            {
                SetValue(LoopStartPropertiesProperty, value);
            }
        }

        public string LoopStartDisplayName
        {
            get
            {
                return (string)GetValue(LoopStartDisplayNameProperty);
            }
            set
            {
                SetValue(LoopStartDisplayNameProperty, value);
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
    }
}
