/*
 * Design surface for a ShakeActivity. When the model item becomes a ShakeActivity, the designer
 * takes the shared settings-pane view model from the editing context's
 * IMaxlineAcquisitionPlanManager service and subscribes to it. It then shows the step's settings
 * in a MaxlineSettingsControlWrapper as EditContent, together with a short summary. Whenever the
 * pane reports IsError or SettingsSummary, the designer refreshes the summary and derives a child
 * error state and message from the wrapper. These flow one way into the activity's
 * ChildValidationState and ChildValidationMessage, which ShakeActivity's validation reports. If
 * the settings were missing at first, later model item property changes retry creating the
 * wrapper.
 */
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Utilities;
using System.Activities.Presentation.Validation;
using System.Activities.Presentation.View;
using System.Windows;
using System.Windows.Data;
using GALRARIX.Workflow.Presentation.Activities;
using System.ComponentModel;
using SoftMaxPro.Readers.SettingsUI;
using System.Activities.Presentation;
using System.Activities.Presentation.Model;
using System.Windows.Markup;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Shake
{
    // Interaction logic for ShakeDesigner.xaml
    public partial class ShakeDesigner
    {
        /// <summary>
        /// Assigned in OnModelItemChanged. The callback is attached only after this is set.
        /// </summary>
        private IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        /// <summary>
        /// The same Handler instance is used for subscribing and unsubscribing, so the -= in the
        /// callback matches the +=.
        /// </summary>
        private readonly WeakEventReference<PropertyChangedEventArgs> _weakEventReference;
        private bool _inPropertyChangeHandler;

        public ShakeDesigner()
        {
            InitializeComponent();
            _weakEventReference = new WeakEventReference<PropertyChangedEventArgs>(MaxlineSettingsPaneViewModelPropertyChangedCallback);

            SetBinding(ValidStateTooltipProperty, new Binding("ModelItem.ActivityDescription"));
            // OneWayToSource: values this designer sets are written to the ShakeActivity's
            // properties and are never read back.
            SetBinding(ChildValidationStateProperty, new Binding("ModelItem.ChildValidationState") { Mode = BindingMode.OneWayToSource });
            SetBinding(ChildValidationMessageProperty, new Binding("ModelItem.ChildValidationMessage") { Mode = BindingMode.OneWayToSource });
        }

        private void MaxlineSettingsPaneViewModelPropertyChangedCallback(object sender, PropertyChangedEventArgs e)
        {
            if (_inPropertyChangeHandler)
            {
                return;
            }

            _inPropertyChangeHandler = true;
            // Detached during the refresh so that changes raised while it runs are not handled
            // again; it is reattached before the guard is cleared.
            _maxlineSettingsPaneViewModel.PropertyChanged -= _weakEventReference.Handler;

            if (e.PropertyName.Equals("IsError") ||
                e.PropertyName.Equals("SettingsSummary"))
            {
                var shakeActivity = ModelItem.GetCurrentValue() as ShakeActivity;
                // Null if the model item is not a ShakeActivity or any link down to the summary is
                // null.
                Summary = shakeActivity?.ShakePlateStep?.GetSettings()?.Summary?.ShortSummary();

                var childError = false;
                var validationMessageArg = string.Empty;

                // If no wrapper has been created yet, the result is an empty message and Valid.
                var activity = EditContent as MaxlineSettingsControlWrapper;

                if (activity != null)
                {
                    var isInErrorState = activity.IsUserControlInErrorState(out validationMessageArg);

                    // Either signal marks an error. For example, a wrapper state of Error makes
                    // childError true even when IsUserControlInErrorState returns false.
                    if (activity.ValidationState == ValidationState.Error || isInErrorState)
                    {
                        childError = true;
                    }
                }

                // The wrapper's out message is passed on whether or not there is an error.
                ChildValidationMessage = validationMessageArg;
                ChildValidationState = childError ? ValidationState.Error : ValidationState.Valid;
            }

            _maxlineSettingsPaneViewModel.PropertyChanged += _weakEventReference.Handler;
            _inPropertyChangeHandler = false;
        }

        protected override void OnModelItemChanged(object newItem)
        {
            base.OnModelItemChanged(newItem);

            // For any model item other than a ShakeActivity, nothing is wired and EditContent
            // stays empty.
            var shakeActivity = ModelItem.GetCurrentValue() as ShakeActivity;

            if (shakeActivity != null)
            {
                var services = ModelItemExtensions.GetEditingContext(ModelItem).Services;
                ModelItem.PropertyChanged += ModelItemOnPropertyChanged;

                var manager = services.GetService<IMaxlineAcquisitionPlanManager>();
                _maxlineSettingsPaneViewModel = manager.GetPaneViewModel();
                _maxlineSettingsPaneViewModel.PropertyChanged += _weakEventReference.Handler;

                // Without settings, EditContent stays null, and ModelItemOnPropertyChanged tries
                // again later.
                if (shakeActivity.ShakePlateStep?.GetSettings() != null)
                {
                    EditContent = new MaxlineSettingsControlWrapper(shakeActivity.ShakePlateStep.GetSettings(), _maxlineSettingsPaneViewModel);
                }

                Summary = shakeActivity?.ShakePlateStep?.GetSettings()?.Summary?.ShortSummary();
            }
        }

        private void ModelItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var shakeActivity = ModelItem.GetCurrentValue() as ShakeActivity;

            // Builds the wrapper at most once; existing content is kept.
            if (EditContent == null)
            {
                if (shakeActivity?.ShakePlateStep?.GetSettings() != null)
                {
                    EditContent = new MaxlineSettingsControlWrapper(shakeActivity.ShakePlateStep.GetSettings(), _maxlineSettingsPaneViewModel);
                }
            }
        }

        /// <summary>
        /// Defaults to Valid, so ShakeActivity passes its child check until the pane reports
        /// otherwise.
        /// </summary>
        public static readonly DependencyProperty ChildValidationStateProperty = DependencyProperty.Register("ChildValidationState", typeof(ValidationState),
          typeof(ShakeDesigner), new PropertyMetadata(ValidationState.Valid));

        public static readonly DependencyProperty ChildValidationMessageProperty = DependencyProperty.Register("ChildValidationMessage", typeof(string), typeof(ShakeDesigner), new PropertyMetadata(null));

        public ValidationState ChildValidationState
        {
            get
            {
                return (ValidationState)GetValue(ChildValidationStateProperty);
            }
            set
            {
                SetValue(ChildValidationStateProperty, value);
            }
        }

        public string ChildValidationMessage
        {
            get
            {
                return (string)GetValue(ChildValidationMessageProperty);
            }
            set
            {
                SetValue(ChildValidationMessageProperty, value);
            }
        }
    }
}
