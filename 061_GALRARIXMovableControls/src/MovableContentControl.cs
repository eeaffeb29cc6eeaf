using System.Windows;
using System.Windows.Controls;
using System;
using System.Windows.Input;
using System.Windows.Data;
using GALRARIX.MovableControls.ViewModel;

namespace GALRARIX.MovableControls
{
    /// <summary>
    /// This is abstract movable content control. This control is placed on the content control
    /// to which we can apply resize. Resizing is applied by resize decorator control
    /// Our abstract movable content control is inherited from content control. 
    /// This control contains the basic properties of a movable content control.
    /// And this control can host any ui element. 
    /// </summary>
    [TemplatePart(Name = "PART_ResizeDecorator", Type = typeof(ResizeDecoratorControl))]
    public abstract class MovableContentControl : ContentControl, IMovableContent
    {
        #region FIELDS
        MovableControlViewModel mMovableControlViewModel;
        double mDefaultWidth = 110;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// constructor
        /// </summary>
        protected MovableContentControl(MovableControlViewModel movableControlViewModel, int defaultWidth = 110)
        {
            // A saved custom width takes priority over the type's default, so restored blocks keep
            // the width the user chose.
            mDefaultWidth = movableControlViewModel.IsCustomWidthApplied ? movableControlViewModel.Width : defaultWidth;
            this.mMovableControlViewModel = movableControlViewModel;
            
            // Loading the dictionary per instance keeps the style and context menu item style
            // available without relying on application-level resources.
            ResourceDictionary dic = Application.LoadComponent(new Uri("/GALRARIX.MovableControls;component/DesignerItem.xaml", UriKind.Relative)) as ResourceDictionary;

            // Sets the style for the movable control
            this.Style = dic["movableContentControlStyle"] as Style;

            // Sets the width for the movable object
            this.Width = mDefaultWidth;
           
            // Set before the binding so the property has a defined value; the two-way binding then
            // pushes it and later changes to the view model.
            this.IsSelected = false;

            // Sets binding for movableViewModel objects IsSelected property
            this.SetBinding(MovableContentControl.IsSelectedProperty, new Binding("IsSelected")
            {
                Source = this.mMovableControlViewModel
                , Mode = BindingMode.TwoWay
            });

            // Sets the binding for movableViewModel IsShowResizeDecoratorAlways property
            this.SetBinding(IsShowResizeDecoratorAlwaysProperty, new Binding("IsShowResizeDecoratorAlways")
            {
                Source = this.mMovableControlViewModel
            });

            // set up initial context menu for the MovableContentControl. This will bind to the 
            // ContextMenuItems property of the MovableControlViewModel.
            this.ContextMenu = new ContextMenu();
            // The context menu gets its item style from the same dictionary so items render from
            // ContextMenuItemViewModel entries.
            this.ContextMenu.ItemContainerStyle = dic["MovableContentControlContextMenuItemContainerStyle"] as Style;

            this.ContextMenu.SetBinding(ContextMenu.ItemsSourceProperty, new Binding("ContextMenuItems")
            {
                Source = this.mMovableControlViewModel,
            });

            // No Source is given, so this binding resolves against the menu's DataContext, not
            // directly against the view model.
            this.ContextMenu.SetBinding(UIElement.VisibilityProperty, new Binding("ContextMenuVisibility"));

            // The same delegate is removed in Dispose; removal works because delegates to the same
            // method and target compare equal.
            this.MouseDown += new MouseButtonEventHandler(MovableContentControl_MouseDown);
        }

        /// <summary>
        /// This event will be called when security has stolen control from us.  
        /// Set the event as handled so that we do not lose selected state when the control
        /// is clicked while security control is closing
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">The mouse button event args</param>
        void MovableContentControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops it from bubbling to the container, which would
            // otherwise change the selection.
            e.Handled = true;
        }
        #endregion

        #region PROPERTIES

        /// <summary>
        /// This abstract property will be overriden in inherited classes for image , rich text editor and formulas
        /// Purpose of this property is to get and set the content of a movable object as byte[].
        /// This will be called for serialization/deserialization of movable objects.
        /// </summary>
        public abstract byte[] MovableObjectsContent { get; set; }

        /// <summary>
        /// An DependencyProperty indicating whether this ResizeScreen is selected (used by MovableContentControl)
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
                                                        DependencyProperty.Register("IsSelected", typeof(bool), typeof(MovableContentControl));

        /// <summary>
        /// An DependencyProperty indicating whether ResizeDecorator should always shown.
        /// </summary>
        public static readonly DependencyProperty IsShowResizeDecoratorAlwaysProperty =
                                                    DependencyProperty.Register("IsShowResizeDecoratorAlways", typeof(bool), typeof(MovableContentControl));

        /// <summary>
        /// Gets the default width of a movable content control
        /// </summary>
        public double DefaultWidth
        {
            get { return mDefaultWidth; }
        }

        /// <summary>
        /// Gets/Sets ViewModel
        /// </summary>
        public MovableControlViewModel ViewModel
        {
            get { return mMovableControlViewModel; }
            set { this.mMovableControlViewModel = value; }
        }

        /// <summary>
        /// Gets or sets the IsSelected property value
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)this.GetValue(IsSelectedProperty); }
            set { this.SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the IsShowResizeDecoratorAlways property value
        /// </summary>
        public bool IsShowResizeDecoratorAlways
        {
            get { return (bool)this.GetValue(IsShowResizeDecoratorAlwaysProperty); }
            set { this.SetValue(IsShowResizeDecoratorAlwaysProperty, value); }
        }
        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        /// This virtual function needs to be overridden, if extra actions are needed other the destructing the object.
        /// As of now this will override only in image control for destructing and disposing streams caused by mouse event.
        /// </summary>
        public virtual bool OnDelete()
        {
            // Returning true lets the delete proceed; derived controls return false to keep the
            // block.
            return true;
        }

        /// <summary>
        /// Disposes all movable resources and nullifies the view model object
        /// </summary>
        public virtual void Dispose()
        {
            // The view model reference is dropped so the control no longer holds it after removal;
            // ViewModel returns null afterwards.
            mMovableControlViewModel = null;
            this.MouseDown -= new MouseButtonEventHandler(MovableContentControl_MouseDown);
        }
        #endregion
    }
}
