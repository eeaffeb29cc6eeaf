/*
 * Code-behind for the root's visual. It hosts two loop controls, OtherLoop and ReadOrderLoop, plus
 * an inner sequence. When either MaxlineAcquisitionPlanManager or ViewModel changes, a static
 * callback rewires the loops' data contexts, their selection bindings and the validation binding.
 * The selection flag comes from ModelItem.IsSelection and is forwarded to both loops through a
 * MultiBinding with MultiFlagConverter. The loops' validation state arrives one way from the view
 * model's LoopNodesChildValidationState into ChildLoopsValidationState, whose callback copies it
 * into ChildValidationState.
 */
using System;
using GALRARIX.Workflow.Presentation.Activities;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Converters;
using System.Windows;
using System.Activities.Presentation.Validation;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Root
{
    /// <summary>
    /// Root element of every workflow
    /// </summary>
    public partial class MaxlineRootActivityControl : ISelectableItem
    {
        /// <summary>
        /// Instance of maxline acquisition plan manager
        /// </summary>
        public static readonly DependencyProperty MaxlineAcquisitionPlanManagerProperty =
           DependencyProperty.Register("MaxlineAcquisitionPlanManager", typeof(IMaxlineAcquisitionPlanManager), typeof(MaxlineRootActivityControl),
           new PropertyMetadata(null, MaxlineAcquisitionPlanManagerPropertyChangedCallback));

        /// <summary>
        /// Context of "ViewModel" 
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(MaxlineSettingsWorkFlowViewModel), typeof(MaxlineRootActivityControl), new PropertyMetadata(null, PropertyChangedCallback));

        /// <summary>
        /// DrrawingBrush Icon of Read order loop
        /// </summary>
        public static readonly DependencyProperty ReadOrderLoopStartIconProperty =
            DependencyProperty.Register("ReadOrderLoopStartIcon", typeof(System.Windows.Media.DrawingBrush), typeof(MaxlineRootActivityControl), new PropertyMetadata(null));

        /// <summary>
        /// Mirrors the model item's selection through the binding set in the constructor, and feeds
        /// the loops' selection flag.
        /// </summary>
        public static readonly DependencyProperty IsItemSelectedProperty =
           DependencyProperty.Register("IsItemSelected", typeof(bool), typeof(MaxlineRootActivityControl),
                                       new PropertyMetadata(false));

        /// <summary>
        /// Set the activities validation result 
        /// </summary>
        public static readonly DependencyProperty ChildValidationStateProperty =
            DependencyProperty.Register("ChildValidationState", typeof(ValidationState), typeof(MaxlineRootActivityControl), new PropertyMetadata(ValidationState.Valid));

        /// <summary>
        /// Acts as a relay between the view model and ChildValidationState. It is bound one way
        /// from LoopNodesChildValidationState, and its change callback copies the value into
        /// ChildValidationState.
        /// </summary>
        public static readonly DependencyProperty ChildLoopsValidationStateProperty =
            DependencyProperty.Register("ChildLoopsValidationState", typeof(ValidationState), typeof(MaxlineRootActivityControl), new PropertyMetadata(ValidationState.Valid, ChildLoopsValidationStatePropertyChangedCallback));


        /// <summary>
        /// Constructor
        /// </summary>
        public MaxlineRootActivityControl()
        {
            InitializeComponent();

            // The path is resolved against this control's DataContext, so selection follows only
            // while that context exposes ModelItem.IsSelection.
            SetBinding(IsItemSelectedProperty, new System.Windows.Data.Binding("ModelItem.IsSelection"));
        }

        /// <summary>
        /// Updates the ViewModel property if MaxlineAcquisitionPlanManager is changed
        /// </summary>
        /// <param name="dependencyObject">Resource of the event</param>
        /// <param name="dependencyPropertyChangedEventArgs"></param>
        private static void MaxlineAcquisitionPlanManagerPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // The callbacks are static, so the instance is recovered by a cast; any other sender
            // is ignored.
            var wfActivityControl = dependencyObject as MaxlineRootActivityControl;
            if (wfActivityControl != null)
            {
                // This builds a new view model from the manager instead of using the ViewModel
                // property. So whichever of the two properties changed last decides the loops'
                // context. For example, if the manager is set after ViewModel, the loops show this
                // fresh object.
                var viewModel = new MaxlineSettingsWorkFlowViewModel(wfActivityControl.MaxlineAcquisitionPlanManager);

                wfActivityControl.OtherLoop.DataContext = viewModel;
                wfActivityControl.ReadOrderLoop.DataContext = viewModel;
                // The inner sequence keeps the control's own DataContext, not the view model.
                wfActivityControl.InnerLoopSequence.DataContext = wfActivityControl.DataContext;

                // The same MultiBinding object is applied to both loops, so both show one
                // selection flag taken from this control.
                var multiBinding = new System.Windows.Data.MultiBinding
                {
                    Bindings = { new System.Windows.Data.Binding("IsItemSelected") { Source = wfActivityControl } },
                    Converter = new MultiFlagConverter()
                };
                wfActivityControl.OtherLoop.SetBinding(ThemedLoopControl.IsItemSelectedProperty, multiBinding);
                wfActivityControl.ReadOrderLoop.SetBinding(ThemedLoopControl.IsItemSelectedProperty, multiBinding);

                // Setting this binding again replaces the earlier one, so validation tracks only
                // the most recent view model.
                wfActivityControl.SetBinding(ChildLoopsValidationStateProperty, new System.Windows.Data.Binding("LoopNodesChildValidationState") { Source = viewModel, Mode = System.Windows.Data.BindingMode.OneWay });
            }
        }
        
        /// <summary>
        /// Updates the loop data contexts if ViewModel is changed
        /// </summary>
        /// <param name="dependencyObject">Resource of the event</param>
        /// <param name="dependencyPropertyChangedEventArgs"></param>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var wfActivityControl = dependencyObject as MaxlineRootActivityControl;
            if (wfActivityControl != null)
            {
                // Here the loops take the ViewModel property value as it is, including null.
                wfActivityControl.OtherLoop.DataContext = wfActivityControl.ViewModel;
                wfActivityControl.ReadOrderLoop.DataContext = wfActivityControl.ViewModel;
                wfActivityControl.InnerLoopSequence.DataContext = wfActivityControl.DataContext;

                var multiBinding = new System.Windows.Data.MultiBinding
                {
                    Bindings = { new System.Windows.Data.Binding("IsItemSelected") { Source = wfActivityControl } },
                    Converter = new MultiFlagConverter()
                };
                wfActivityControl.OtherLoop.SetBinding(ThemedLoopControl.IsItemSelectedProperty, multiBinding);
                wfActivityControl.ReadOrderLoop.SetBinding(ThemedLoopControl.IsItemSelectedProperty, multiBinding);

                // This is the same rewiring as the manager callback, but the binding source is the
                // assigned ViewModel.
                wfActivityControl.SetBinding(ChildLoopsValidationStateProperty, new System.Windows.Data.Binding("LoopNodesChildValidationState") { Source = wfActivityControl.ViewModel, Mode = System.Windows.Data.BindingMode.OneWay });
            }
        }

        /// <summary>
        /// Gets or sets the Context of "ViewModel"
        /// </summary>
        public MaxlineSettingsWorkFlowViewModel ViewModel
        {
            get { return (MaxlineSettingsWorkFlowViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Maxline Acquisition Plan Manager
        /// </summary>
        public IMaxlineAcquisitionPlanManager MaxlineAcquisitionPlanManager
        {
            get { return (IMaxlineAcquisitionPlanManager)GetValue(MaxlineAcquisitionPlanManagerProperty); }
            set { SetValue(MaxlineAcquisitionPlanManagerProperty, value); }
        }

        /// <summary>
        /// Gets or sets the flag indicating whether item is selected
        /// </summary>
        public bool IsItemSelected
        {
            get { return (bool)GetValue(IsItemSelectedProperty); }
            set { SetValue(IsItemSelectedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ValidationState value set on the child actites
        /// </summary>
        public ValidationState ChildValidationState
        {
            get { return (ValidationState)GetValue(ChildValidationStateProperty); }
            set { SetValue(ChildValidationStateProperty, value); }
        }

        private static void ChildLoopsValidationStatePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var wfActivityControl = dependencyObject as MaxlineRootActivityControl;
            if (wfActivityControl != null)
            {
                // Copying the value raises ChildValidationState's own change notification, so
                // anything bound to ChildValidationState follows the loops' state.
                wfActivityControl.ChildValidationState = wfActivityControl.ChildLoopsValidationState;
            }
        }

        /// <summary>
        /// Gets or sets the ValidationState value set on the child actites
        /// </summary>
        public ValidationState ChildLoopsValidationState
        {
            get { return (ValidationState)GetValue(ChildLoopsValidationStateProperty); }
            set { SetValue(ChildLoopsValidationStateProperty, value); }
        }
    }
}
