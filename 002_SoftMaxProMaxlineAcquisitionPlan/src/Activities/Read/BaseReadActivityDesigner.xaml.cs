/*
 * Designer for read activities on the workflow canvas. Dependency properties bound one-way from
 * the model's mode and type drive a shared callback. That callback sets the icon from the mode and
 * shows the edit content only while no type is chosen. When the model item changes, the designer
 * subscribes to the settings pane's view model and binds its property list to the read step's
 * child steps through a converter. Pane notifications about errors or the summary trigger a scan
 * of those property designers. The result lands in ChildValidationState, which a one-way-to-source
 * binding pushes into the activity's validation.
 */
using System;
using System.Activities.Presentation.Model;
using System.Activities.Presentation.Validation;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using GALRARIX.Workflow.Presentation.Activities;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Converters;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read
{
    public partial class BaseReadActivityDesigner
    {
        public static readonly DependencyProperty ReadModeArgumentProperty
            = DependencyProperty.Register("ReadModeArgument", typeof(ReadMode?), typeof(BaseReadActivityDesigner),
                                          new PropertyMetadata(null, ReadModeArgumentPropertyChangedCallback));

        public static readonly DependencyProperty ReadTypeArgumentProperty
            = DependencyProperty.Register("ReadTypeArgument", typeof(ReadType?), typeof(BaseReadActivityDesigner),
                                          new PropertyMetadata(null, ReadTypePropertyChangedCallback));

        /// <summary>
        /// Defaults to Valid, so a new designer reports no child errors until the first scan.
        /// </summary>
        public static readonly DependencyProperty ChildValidationStateProperty =
            DependencyProperty.Register("ChildValidationState", typeof(ValidationState), typeof(BaseReadActivityDesigner), new PropertyMetadata(ValidationState.Valid));

        private readonly ReadModeElementFactory _readModeElementFactory = new ReadModeElementFactory();

        /// <summary>
        /// Set while the pane callback runs, so that a notification raised during the scan is
        /// ignored.
        /// </summary>
        private bool _inPropertyChangeHandler;
        private IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
        /// <summary>
        /// Subscription and unsubscription must both use this wrapper's Handler, or the removal
        /// would not match the added handler.
        /// </summary>
        private readonly WeakEventReference<PropertyChangedEventArgs> _weakEventReference;
        
        public BaseReadActivityDesigner()
            
        {
            InitializeComponent();
            SetBinding(ReadTypeArgumentProperty, new Binding("ModelItem.ReadTypeArg"){Mode = BindingMode.OneWay});
            SetBinding(ReadModeArgumentProperty, new Binding("ModelItem.ReadModeArg") { Mode = BindingMode.OneWay });
            // OneWayToSource: the designer only writes this value into the model, and the model's
            // value never flows back.
            SetBinding(ChildValidationStateProperty, new Binding("ModelItem.ChildValidationState") { Mode = BindingMode.OneWayToSource });
            // Shows the activity's description as the tooltip while the designer is in a valid
            // state.
            SetBinding(ValidStateTooltipProperty, new Binding("ModelItem.ActivityDescription"));
            _weakEventReference = new WeakEventReference<PropertyChangedEventArgs>(MaxlineSettingsPaneViewModelPropertyChangedCallback);
                
        }

        protected override void OnModelItemChanged(object newItem)
        {

            base.OnModelItemChanged(newItem);
            // Only read activities get the pane subscription and the property binding; any other
            // model item leaves them unset.
            var readActivity = ModelItem.GetCurrentValue() as BaseReadActivity;
            if (readActivity != null)
            {
                var pm =
                    ModelItemExtensions.GetEditingContext(ModelItem)
                        .Services.GetService<IMaxlineAcquisitionPlanManager>();

                // The pane view model is stored because the callback unsubscribes and resubscribes
                // on this same instance.
                _maxlineSettingsPaneViewModel = pm.GetPaneViewModel();

                _maxlineSettingsPaneViewModel.PropertyChanged += _weakEventReference.Handler;

                // Properties tracks the ChildSteps of the step created when the read mode was
                // assigned. The converter uses the pane view model to build the property
                // designers.
                SetBinding(PropertiesProperty, new Binding("ChildSteps"){Source = readActivity.ReadActivityStep,
                    Converter = new ChildStepsConverter(_maxlineSettingsPaneViewModel)});
            }

        }

        private void MaxlineSettingsPaneViewModelPropertyChangedCallback(object sender, PropertyChangedEventArgs e)
        {
            if (_inPropertyChangeHandler)
            {
                return;
            }

            _inPropertyChangeHandler = true;
            // Unsubscribing during the scan, together with the flag, keeps pane changes raised by
            // the update from re-entering this handler.
            _maxlineSettingsPaneViewModel.PropertyChanged -= _weakEventReference.Handler;

            // Only the IsError and SettingsSummary notifications trigger a rescan; all other
            // property names fall through to resubscription.
            if (e.PropertyName.Equals("IsError") || e.PropertyName.Equals("SettingsSummary"))
            {
                bool hasError = false;

                if (Properties != null)
                {
                    foreach (var prop in Properties.OfType<MaxlinePropertyDesigner>())
                    {
                        string tooltip;
                        var hasPropError = prop.IsUserControlInErrorState(out tooltip);
                        // A property counts as failed if its designer state is not Valid or its
                        // control reports an error. The first failure stops the scan.
                        if(prop.ValidationState != ValidationState.Valid || hasPropError)
                        {
                            hasError = true;
                            break;
                        }

                    }
                }

                // With no properties, or none failing, the state becomes Valid. Otherwise it
                // becomes Error, and BaseReadActivity then reports the standard workflow error
                // text.
                ChildValidationState = hasError ? ValidationState.Error : ValidationState.Valid;
            }

            // Resubscribes before clearing the flag, restoring the state from before the handler
            // ran.
            _maxlineSettingsPaneViewModel.PropertyChanged += _weakEventReference.Handler;
            _inPropertyChangeHandler = false;
        }

        private static void ReadModeArgumentPropertyChangedCallback
            (DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var me = dependencyObject as BaseReadActivityDesigner;
            // The mode and type callbacks both call SetReadSettingProperties, so either change
            // recomputes the icon and the edit-content visibility.
            me?.SetReadSettingProperties();
            
        }

        public ReadMode? ReadModeArgument
        {
            get
            {
                return (ReadMode?)GetValue(ReadModeArgumentProperty);
            }

            set
            {
                SetValue(ReadModeArgumentProperty, value);
            }
        }

        private static void ReadTypePropertyChangedCallback
           (DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var me = dependencyObject as BaseReadActivityDesigner;
            me?.SetReadSettingProperties();
        }

        public ReadType? ReadTypeArgument
        {
            get
            {
                return (ReadType?)GetValue(ReadTypeArgumentProperty);
            }

            set
            {
                SetValue(ReadTypeArgumentProperty, value);
            }
        }

        private void SetReadSettingProperties()
        {
            if (ReadModeArgument != null)
            {
                var readModeElement =
                    _readModeElementFactory.CreateReadModeElement(ReadModeArgument.Value);

                // The icon is drawn at the element's own image size, with the origin at the top
                // left.
                Icon = new DrawingBrush( new ImageDrawing(readModeElement.Icon,new Rect(0,0,readModeElement.Icon.Width,readModeElement.Icon.Height)));
            }

            // Edit content is shown while the read type is null and hidden once a type is chosen.
            ShowEditContent = ReadTypeArgument == null;

        }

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
    }
}
