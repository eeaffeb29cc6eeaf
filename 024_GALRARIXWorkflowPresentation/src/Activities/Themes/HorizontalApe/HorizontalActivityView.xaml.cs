/*
 * Code-behind for an ItemsControl that renders one workflow activity in the horizontal theme,
 * mostly through dependency properties that the markup and callers set. ShowDisplayName,
 * ShowProperties, ShowEditButton and Icon have change callbacks that push their value straight
 * onto named elements from the markup, so those elements must exist before any of these values
 * changes. Callers do not drive ShowProperties: the constructor binds it to the view's own
 * Properties collection through PropertiesToShowPropertiesFlagConverter, so the properties panel
 * and its connectors show only when that collection has items. The other properties only hold
 * values, and nothing in this class reacts to them.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GALRARIX.Workflow.Presentation.Activities.Themes.HorizontalApe
{
    /// <summary>
    /// Interaction logic for HorizontalActivityView.xaml
    /// </summary>
    public partial class HorizontalActivityView : ItemsControl, ISelectableItem
    {
        /// <summary>
        /// The default is false, and the callback maps true to Visible and false to Collapsed on
        /// DisplayNameTextBox, so a hidden label takes no layout space.
        /// </summary>
        public static readonly DependencyProperty ShowDisplayNameProperty =
            DependencyProperty.Register("ShowDisplayName", typeof(bool), typeof(HorizontalActivityView),
                                        new PropertyMetadata(false, (o, args) =>
                                            ((HorizontalActivityView)o).DisplayNameTextBox.Visibility = (bool)args.NewValue ? Visibility.Visible : Visibility.Collapsed));

        /// <summary>
        /// Both property connectors and the property container get the same visibility from this
        /// one value, so they always appear or collapse together.
        /// </summary>
        public static readonly DependencyProperty ShowPropertiesProperty =
            DependencyProperty.Register("ShowProperties", typeof(bool), typeof(HorizontalActivityView),
                                        new PropertyMetadata(false, (o, args) =>
                                        {
                                            var view = (HorizontalActivityView)o;
                                            bool show = (bool)args.NewValue;

                                            view.PropertiesConnectorHorizontal.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
                                            view.PropertiesConnectorVertical.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
                                            view.PropertyContainer.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
                                        }));

        /// <summary>
        /// Copies the brush onto IconBorder's background, so setting null clears that background.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(DrawingBrush), typeof(HorizontalActivityView),
                                        new PropertyMetadata(null, (o, args) =>
                                            (o as HorizontalActivityView).IconBorder.Background = args.NewValue as DrawingBrush));

        /// <summary>
        /// The default is true, the same value the constructor assigns, so that assignment does not
        /// change the effective value and does not run this callback.
        /// </summary>
        public static readonly DependencyProperty ShowEditButtonProperty =
            DependencyProperty.Register("ShowEditButton", typeof(bool), typeof(HorizontalActivityView),
                                        new PropertyMetadata(true, (o, args) =>
                                            ((HorizontalActivityView)o).EditButton.Visibility = (bool)args.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public static readonly DependencyProperty ShowEditContentProperty =
            DependencyProperty.Register("ShowEditContent", typeof(bool), typeof(HorizontalActivityView),
                                        new PropertyMetadata(false));

        /// <summary>
        /// A null default keeps instances from sharing one collection object, which would happen
        /// with a non-null reference default in the metadata.
        /// </summary>
        public static readonly DependencyProperty PropertiesProperty =
            DependencyProperty.Register("Properties", typeof(Collection<FrameworkElement>), typeof(HorizontalActivityView), new PropertyMetadata(null));

        public static readonly DependencyProperty DisplayNameProperty =
            DependencyProperty.Register("DisplayName", typeof(string), typeof(HorizontalActivityView), new PropertyMetadata(null));

        public static readonly DependencyProperty SummaryContentProperty =
            DependencyProperty.Register("SummaryContent", typeof(object), typeof(HorizontalActivityView), new PropertyMetadata(null));

        public static readonly DependencyProperty EditContentProperty =
            DependencyProperty.Register("EditContent", typeof(object), typeof(HorizontalActivityView), new PropertyMetadata(null));

        public static readonly DependencyProperty IsItemSelectedProperty =
            DependencyProperty.Register("IsItemSelected", typeof(bool), typeof(HorizontalActivityView), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to Valid, so a new view shows no validation problem until a state is assigned.
        /// </summary>
        public static readonly DependencyProperty ValidationStateProperty =
            DependencyProperty.Register("ValidationState", typeof(System.Activities.Presentation.Validation.ValidationState), typeof(HorizontalActivityView),
                                        new PropertyMetadata(System.Activities.Presentation.Validation.ValidationState.Valid));

        public static readonly DependencyProperty ValidationMessageProperty =
            DependencyProperty.Register("ValidationMessage", typeof(string), typeof(HorizontalActivityView), new PropertyMetadata(null));

        public static readonly DependencyProperty ValidStateTooltipProperty =
            DependencyProperty.Register("ValidStateTooltip", typeof(object), typeof(HorizontalActivityView), new PropertyMetadata(null));

        public HorizontalActivityView()
        {
            // This must run before the assignments below, because their change callbacks
            // dereference DisplayNameTextBox and the property elements, which exist only after the
            // markup loads.
            InitializeComponent();

            DataContextChanged += OnDataContextChanged;

            // ShowDisplayName and ShowProperties default to false in the metadata, so setting them
            // to true here runs their callbacks and makes the label and property parts visible.
            ShowDisplayName = true;
            ShowProperties = true;
            ShowEditButton = true;

            // This binding replaces the local true set above. It tracks this control's Properties
            // value, so it is re-evaluated when a new collection is assigned. Collection<T> raises
            // no change notifications, so items added later to the same instance do not re-run the
            // converter. For example, assigning a collection of two elements yields true and shows
            // the panel, and assigning an empty one yields false and collapses it.
            SetBinding(ShowPropertiesProperty, new Binding
            {
                Path = new PropertyPath("Properties"),
                Converter = new PropertiesToShowPropertiesFlagConverter(),
                RelativeSource = new RelativeSource(RelativeSourceMode.Self),
                Mode = BindingMode.OneWay
            });
        }

        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
        }

        public bool ShowDisplayName
        {
            get { return (bool)GetValue(ShowDisplayNameProperty); }
            set { SetValue(ShowDisplayNameProperty, value); }
        }

        public bool ShowProperties
        {
            get { return (bool)GetValue(ShowPropertiesProperty); }
            set { SetValue(ShowPropertiesProperty, value); }
        }

        public DrawingBrush Icon
        {
            get { return (DrawingBrush)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public bool ShowEditButton
        {
            get { return (bool)GetValue(ShowEditButtonProperty); }
            set { SetValue(ShowEditButtonProperty, value); }
        }

        public bool ShowEditContent
        {
            get { return (bool)GetValue(ShowEditContentProperty); }
            set { SetValue(ShowEditContentProperty, value); }
        }

        public Collection<FrameworkElement> Properties
        {
            get { return (Collection<FrameworkElement>)GetValue(PropertiesProperty); }
            set { SetValue(PropertiesProperty, value); }
        }

        /// <summary>
        /// Computed on each read and not a dependency property, so it raises no change
        /// notification; a null collection and an empty one both give false.
        /// </summary>
        public bool AnyProperties
        {
            get { return Properties != null && Properties.Count > 0; }
        }

        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        public object SummaryContent
        {
            get { return GetValue(SummaryContentProperty); }
            set { SetValue(SummaryContentProperty, value); }
        }

        public object EditContent
        {
            get { return GetValue(EditContentProperty); }
            set { SetValue(EditContentProperty, value); }
        }

        public bool IsItemSelected
        {
            get { return (bool)GetValue(IsItemSelectedProperty); }
            set { SetValue(IsItemSelectedProperty, value); }
        }

        public System.Activities.Presentation.Validation.ValidationState ValidationState
        {
            get { return (System.Activities.Presentation.Validation.ValidationState)GetValue(ValidationStateProperty); }
            set { SetValue(ValidationStateProperty, value); }
        }

        public string ValidationMessage
        {
            get { return (string)GetValue(ValidationMessageProperty); }
            set { SetValue(ValidationMessageProperty, value); }
        }

        public object ValidStateTooltip
        {
            get { return GetValue(ValidStateTooltipProperty); }
            set { SetValue(ValidStateTooltipProperty, value); }
        }
    }

    // show properties only if some are defined
    public class PropertiesToShowPropertiesFlagConverter : IValueConverter
    {
        /// <summary>
        /// Returns Any() on the bound value when it is an IEnumerable&lt;FrameworkElement&gt;, and
        /// a boxed null otherwise, for example when Properties is null. Any() stops at the first
        /// element, so a collection with a single item already gives true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var properties = value as System.Collections.Generic.IEnumerable<FrameworkElement>;

            return value is System.Collections.Generic.IEnumerable<FrameworkElement> ? properties.Any() : (bool?)null;
        }

        /// <summary>
        /// The constructor's binding is OneWay, so it never calls this.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
