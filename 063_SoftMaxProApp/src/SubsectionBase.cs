/*
 * Base for subsection controls that builds the shared UI once in its constructor and shows or
 * hides the header button border from the IsExpanded and IsSelected values through a multi-value
 * converter. A left mouse press anywhere in the subsection selects it, and activation is
 * suppressed while it is collapsed.
 */
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
    public abstract class SubsectionBase : SectionBase
    {
        protected SubsectionBase()
        {
            CommonConstructor();
        }

        private void CommonConstructor()
        {
            this.InitializeComponent();
            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

            // The bindings name no source, so IsExpanded and IsSelected are read from the
            // DataContext.
            ButtonBorder.SetBinding(System.Windows.UIElement.VisibilityProperty, this.GetHeaderButtonVisibilityBinding());  // attachment of data binding (-->):  ButtonBorder.Visibility to -->  IsExpanded,IsSelected
            // Passing true makes the handler run even when a child control has already marked the
            // event handled, so clicks on inner controls still select the subsection.
            this.AddHandler(System.Windows.UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(this.SubsectionBaseMouseLeftButtonHandler), true); // attachment of routedevent (==>) from Subsection:PreviewMouseLeftButtonDown  to ==>  SubsectionBaseMouseLeftButtonHandler
            this.AddHandler(System.Windows.UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(this.SubsectionBaseMouseLeftButtonHandler), true); // attachment of routedevent (==>) from Subsection:MouseLeftButtonUp        to ==>  SubsectionBaseMouseLeftButtonHandler 
        }

        private void SubsectionBaseMouseLeftButtonHandler(object sender, MouseButtonEventArgs e)
        {
            // Both events reach this handler, but only the press selects; on MouseLeftButtonUp the
            // state is Released, so that event does nothing.
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
            {
                SelectSection(ClickedOn.TreeTab);
            }
        }

        /// <summary>
        /// Returns true, which suppresses activation, when the subsection is collapsed.
        /// </summary>
        protected override bool SuppressActivate()
        {
            if (IsExpanded)
            {
                return false;
            }
            return true;
        }

        protected MultiBinding GetHeaderButtonVisibilityBinding()
        {
            MultiBinding multiBinding = new MultiBinding { Converter = new SoftMaxPro.ViewController.MultipleBooleanToVisibilityConverter() };
            Binding binding1 = new Binding("IsExpanded");
            binding1.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            Binding binding2 = new Binding("IsSelected");
            binding2.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            multiBinding.Bindings.Add(binding1);
            multiBinding.Bindings.Add(binding2);
            return multiBinding;
        }
    }
}
