/*
 * Themed content control for one property row inside an activity designer. When no Style is set by
 * template time, it loads one from a StyleLoadingHelper keyed "ActivityPropertyStyle". On each
 * DataContext change it binds IsItemSelected to the closest ISelectableItem ancestor.
 * ValidationState changes are forwarded to a virtual hook for subclasses.
 * ActivityPropertyContainer collapses NextPropertyConnectionVisibility on the last property
 * designer among its items and makes it visible on the rest.
 */
using System.Activities.Presentation.Validation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace GALRARIX.Workflow.Presentation.Activities
{
    /// <summary>
    /// Designer of an activity property
    /// </summary>
    public class ThemedActivityPropertyDesigner : ContentControl, GALRARIX.Workflow.Presentation.Activities.ISelectableItem
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register(nameof(Header), typeof(string), typeof(ThemedActivityPropertyDesigner), new PropertyMetadata(default(string)));

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register(nameof(Description), typeof(string), typeof(ThemedActivityPropertyDesigner), new PropertyMetadata(default(string)));

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(nameof(Icon), typeof(Brush), typeof(ThemedActivityPropertyDesigner), new PropertyMetadata(null));

        /// <summary>
        /// Internal and visible by default. ActivityPropertyContainer rewrites it whenever its
        /// items change, so a value set elsewhere on a contained designer is overwritten at that
        /// point.
        /// </summary>
        internal static readonly DependencyProperty NextPropertyConnectionVisibilityProperty =
            DependencyProperty.Register(nameof(NextPropertyConnectionVisibility), typeof(Visibility), typeof(ThemedActivityPropertyDesigner), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty IsItemSelectedProperty =
            DependencyProperty.Register(nameof(IsItemSelected), typeof(bool), typeof(ThemedActivityPropertyDesigner), new PropertyMetadata(default(bool)));

        /// <summary>
        /// Registered with a change callback, so every change in ValidationState reaches
        /// OnValidationStateChanged.
        /// </summary>
        public static readonly DependencyProperty ValidationStateProperty =
            DependencyProperty.Register(nameof(ValidationState), typeof(ValidationState), typeof(ThemedActivityPropertyDesigner), new PropertyMetadata(System.Activities.Presentation.Validation.ValidationState.Valid, ValidationStatePropertyChangedCallback));

        public static readonly DependencyProperty ValidationMessageProperty =
            DependencyProperty.Register(nameof(ValidationMessage), typeof(string), typeof(ThemedActivityPropertyDesigner), new PropertyMetadata(default(string)));

        private readonly StyleLoadingHelper _styleLoading;

        public ThemedActivityPropertyDesigner()
        {
            _styleLoading = new StyleLoadingHelper("ActivityPropertyStyle");

            this.DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// FindAncestor starts at the parent, so this designer, itself an ISelectableItem, never
        /// binds to its own IsItemSelected. Level 1 picks the closest matching ancestor. A later
        /// DataContext change calls SetBinding again, which replaces the earlier binding on the
        /// same property.
        /// </summary>
        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            SetBinding(IsItemSelectedProperty, new Binding("IsItemSelected") { RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(ISelectableItem), 1) });
        }

        public string Header
        {
            get
            {
                return (string)GetValue(HeaderProperty);
            }
            set
            {
                SetValue(HeaderProperty, value);
            }
        }

        public string Description
        {
            get
            {
                return (string)GetValue(DescriptionProperty);
            }
            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

        public Brush Icon
        {
            get
            {
                return (Brush)GetValue(IconProperty);
            }
            set
            {
                SetValue(IconProperty, value);
            }
        }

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
        /// PropertyMetadata requires a static callback, so this one routes the change to the
        /// instance. The null-conditional skips objects of other types.
        /// </summary>
        private static void ValidationStatePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            ((dependencyObject) as ThemedActivityPropertyDesigner)?.OnValidationStateChanged();
        }

        /// <summary>
        /// Empty here. Derived designers override it to react after ValidationState has changed.
        /// </summary>
        protected virtual void OnValidationStateChanged()
        {
            
        }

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

        internal Visibility NextPropertyConnectionVisibility
        {
            get
            {
                return (Visibility)GetValue(NextPropertyConnectionVisibilityProperty);
            }
            set
            {
                SetValue(NextPropertyConnectionVisibilityProperty, value);
            }
        }

        /// <summary>
        /// A Style that is already set is kept. Otherwise the style keyed "ActivityPropertyStyle"
        /// is loaded through the helper.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (Style != null)
            {
                return;
            }

            Style = _styleLoading.GetStyle();
        }
    }
}
