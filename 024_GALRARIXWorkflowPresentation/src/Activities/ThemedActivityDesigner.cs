/*
 * Base designer for themed workflow activities. It mirrors the ModelItem's display name, selection
 * and validation state into its own dependency properties through bindings, and it tracks the
 * editing context's read-only state in IsEditableState. When no Style is set by the time the
 * template is applied, it takes one from a StyleLoadingHelper. Derived designers change the look
 * by replacing StyleLoading in their constructor, which runs after this one and before
 * OnApplyTemplate. DeleteCommand removes the designer's ModelItem from the Activities collection
 * of the nearest ancestor whose item type is an IActivityHost.
 */
using System;
using System.Activities.Presentation;
using System.Activities.Presentation.Hosting;
using System.Activities.Presentation.Model;
using System.Activities.Presentation.Validation;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GALRARIX.Workflow.Presentation.ViewModels;

namespace GALRARIX.Workflow.Presentation.Activities
{
    public class ThemedActivityDesigner: ActivityDesigner, ISelectableItem
    {
        public static readonly DependencyProperty IsEditableStateProperty =
            DependencyProperty.Register(nameof(IsEditableState), typeof(bool), typeof(ThemedActivityDesigner), new PropertyMetadata(default(bool)));
        public static readonly DependencyProperty ShowEditContentProperty =
            DependencyProperty.Register(nameof(ShowEditContent), typeof(bool), typeof(ThemedActivityDesigner), new PropertyMetadata(default(bool)));
        
        public static readonly DependencyProperty DisplayNameProperty =
            DependencyProperty.Register(nameof(DisplayName), typeof(string), typeof(ThemedActivityDesigner), new PropertyMetadata(default(string)));

        /// <summary>
        /// The metadata default is null. The constructor gives every instance its own empty
        /// collection instead, because a reference-type default in metadata would be one object
        /// shared by all instances.
        /// </summary>
        public static readonly DependencyProperty PropertiesProperty =
            DependencyProperty.Register(nameof(Properties), typeof(Collection<FrameworkElement>), typeof(ThemedActivityDesigner), new PropertyMetadata(default(Collection<UIElement>)));

        public static readonly DependencyProperty SummaryProperty =
            DependencyProperty.Register(nameof(Summary), typeof(object), typeof(ThemedActivityDesigner), new PropertyMetadata(default(object)));

        public static readonly DependencyProperty EditContentProperty =
            DependencyProperty.Register(nameof(EditContent), typeof(object), typeof(ThemedActivityDesigner), new PropertyMetadata(default(object)));

        public static readonly DependencyProperty IsItemSelectedProperty =
            DependencyProperty.Register(nameof(IsItemSelected), typeof(bool), typeof(ThemedActivityDesigner), new PropertyMetadata(default(bool)));

        public static readonly DependencyProperty ValidationStateProperty =
            DependencyProperty.Register(nameof(ValidationState), typeof(ValidationState), typeof(ThemedActivityDesigner), new PropertyMetadata(System.Activities.Presentation.Validation.ValidationState.Valid));

        public static readonly DependencyProperty ValidationMessageProperty =
            DependencyProperty.Register(nameof(ValidationMessage), typeof(string), typeof(ThemedActivityDesigner), new PropertyMetadata(default(string)));

        public static readonly DependencyProperty ValidStateTooltipProperty =
            DependencyProperty.Register(nameof(ValidStateTooltip), typeof(object), typeof(ThemedActivityDesigner), new PropertyMetadata(default(object)));

        /// <summary>
        /// Protected and settable so that a derived constructor can replace the helper.
        /// OnApplyTemplate reads whichever helper is set at that moment.
        /// </summary>
        protected StyleLoadingHelper StyleLoading { get; set; }
        public ThemedActivityDesigner()
        {
            this.Properties = new Collection<FrameworkElement>();

            // These bindings have no explicit source, so their paths resolve against the
            // DataContext. Where a path cannot be resolved, the bound property falls back to its
            // registered default.
            this.SetBinding(
                DisplayNameProperty,
                new Binding("ModelItem.DisplayName"));

            this.SetBinding(
                IsItemSelectedProperty,
                new Binding("ModelItem.IsSelection"));

            this.SetBinding(
                ValidationStateProperty,
                new Binding("ModelItem.ValidationState"));
            this.SetBinding(
                ValidationMessageProperty,
                new Binding("ModelItem.ValidationMessage"));

            StyleLoading = new StyleLoadingHelper("ActivityStyle");

            // Collapsible, Properties and IsEditableState are set here as local values, which take
            // precedence over setters in the style loaded later.
            this.Collapsible = false;

            DataContextChanged+=OnDataContextChanged;

            IsEditableState = true;
        }

        /// <summary>
        /// Each DataContext change subscribes to ReadOnlyState on the designer's editing context.
        /// The callback sets IsEditableState to the inverse of IsReadOnly, so a read-only context
        /// gives false. Until a callback fires, the value true from the constructor stands.
        /// </summary>
        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            Context.Items.Subscribe<ReadOnlyState>(instance => { IsEditableState = !instance.IsReadOnly; });
        }

        /// <summary>
        /// A left-button double click is marked handled and the base ActivityDesigner handling is
        /// skipped, so it does nothing through this designer. Every other press, including a single
        /// left click, goes on to the base class.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 2)
            {
                e.Handled = true;
                return;
            }
            base.OnMouseDown(e);
        }

        public bool IsEditableState { get { return (bool) GetValue(IsEditableStateProperty); } set{SetValue(IsEditableStateProperty,value);} }
        public bool ShowEditContent { get { return (bool) GetValue(ShowEditContentProperty); } set { SetValue(ShowEditContentProperty, value); } }

        /// <summary>
        /// A Style that is already set is kept. Only when Style is null is the one from the current
        /// StyleLoading helper assigned.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (this.Style != null)
            {
                return;
            }

            this.Style = StyleLoading.GetStyle();
        }

        public string DisplayName
        {
            get
            {
                return (string)this.GetValue(DisplayNameProperty);
            }
            set
            {
                this.SetValue(DisplayNameProperty, value);
            }
        }

        public Collection<FrameworkElement> Properties
        {
            get
            {
                return (Collection<FrameworkElement>)this.GetValue(PropertiesProperty);
            }
            set
            {
                this.SetValue(PropertiesProperty, value);
            }
        }

        /// <summary>
        /// Computed from Properties on each read and not a dependency property, so it raises no
        /// change notification when items are added. It throws if Properties has been set to null.
        /// </summary>
        public bool AnyProperties
        {
            get
            {
                return this.Properties.Count > 0;
            }
        }

        public object Summary
        {
            get
            {
                return this.GetValue(SummaryProperty);
            }
            set
            {
                this.SetValue(SummaryProperty, value);
            }
        }

        public object EditContent
        {
            get
            {
                return this.GetValue(EditContentProperty);
            }
            set
            {
                this.SetValue(EditContentProperty, value);
            }
        }

        public bool IsItemSelected
        {
            get
            {
                return (bool)this.GetValue(IsItemSelectedProperty);
            }
            set
            {
                this.SetValue(IsItemSelectedProperty, value);
            }
        }

        public ValidationState ValidationState
        {
            get
            {
                return (ValidationState)this.GetValue(ValidationStateProperty);
            }
            set
            {
                this.SetValue(ValidationStateProperty, value);
            }
        }

        public string ValidationMessage
        {
            get
            {
                return (string)this.GetValue(ValidationMessageProperty);
            }
            set
            {
                this.SetValue(ValidationMessageProperty, value);
            }
        }

        public object ValidStateTooltip
        {
            get
            {
                return this.GetValue(ValidStateTooltipProperty);
            }
            set
            {
                this.SetValue(ValidStateTooltipProperty, value);
            }
        }

        /// <summary>
        /// Each read builds a new RelayCommand. When it runs, the search starts at ModelItem's
        /// parent. For example, if ModelItem's parent is P1 and P1's parent is a host H, the loop
        /// runs once, leaving item at P1 and parent at H.
        /// </summary>
        public ICommand DeleteCommand {
            get {
                return new RelayCommand(o =>
                {
                    ModelItem item = ModelItem;
                    ModelItem parent = item.Parent;
                    if (parent == null)
                        return;

                    // Walks up from the item's parent until the next ancestor is an IActivityHost.
                    // An item without a parent is left as it is.
                    do
                    {
                        item = item.Parent;
                        parent = item.Parent;
                    } while (parent != null && !typeof (IActivityHost).IsAssignableFrom(parent.ItemType));

                    // The walk reached the root without meeting an IActivityHost, so nothing is
                    // removed.
                    if (parent == null)
                        return;

                    // The designer's own ModelItem is removed, not the walked-up item. The
                    // null-conditionals skip the removal when the host has no Activities value or
                    // that value has no collection.
                    var xActivities = parent.Properties["Activities"];
                    xActivities?.Collection?.Remove(ModelItem);

                });
            }
        }
    }
}
