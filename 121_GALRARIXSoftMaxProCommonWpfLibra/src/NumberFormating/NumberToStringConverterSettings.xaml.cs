/*
 * A WPF control that lets the user pick one of several number-to-string converters, edit its
 * decimal places or significant figures, and see a sample number formatted with the current
 * settings. The Converters dependency property is handed to the settings view model, which wraps
 * each model in a NumberToStringConverterViewModel. The SelectedConverter property and the view
 * model's SelectedConverterModel feed each other: a change on either side travels to the other
 * through a change callback or through VmOnPropertyChanged. The view model listens to the selected
 * converter's ConfigurationChanged event to refresh Sample. Converters must be set before a
 * SelectedConverter can be matched, because selection searches the wrapped list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;
using SoftMaxPro.Utilities;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary.NumberFormating
{
    /// <summary>
    /// Interaction logic for NumberToStringConverterSettings.xaml
    /// </summary>
    public partial class NumberToStringConverterSettings : UserControl
    {
        #region Fields

        /// <summary>
        /// Plain string with no change callback, so setting it has no effect in the code-behind.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(string), typeof(NumberToStringConverterSettings), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false, which docks the sample to the right; the callback re-docks
        /// GroupBoxSample only when the value changes.
        /// </summary>
        public static readonly DependencyProperty SampleOnBottomProperty =
            DependencyProperty.Register("SampleOnBottom", typeof(bool), typeof(NumberToStringConverterSettings), new PropertyMetadata(false, SampleOnBottomPropertyChangedCallback));

        /// <summary>
        /// A null new value is ignored by SetConverters, so the previous list and selection stay in
        /// place.
        /// </summary>
        public static readonly DependencyProperty ConvertersProperty =
            DependencyProperty.Register("Converters", typeof(IEnumerable<INumberToStringConverter>), typeof(NumberToStringConverterSettings), new PropertyMetadata(null, ConvertersItemsPropertyChangedCallback));

        /// <summary>
        /// Two-way bridge to the view model: the callback pushes into it, and VmOnPropertyChanged
        /// writes the view model's selection back here.
        /// </summary>
        public static readonly DependencyProperty SelectedConverterProperty =
            DependencyProperty.Register("SelectedConverter", typeof(INumberToStringConverter), typeof(NumberToStringConverterSettings), new PropertyMetadata(null, SelectedConverterPropertyChangedCallback));

        /// <summary>
        /// Fraction of ActualWidth given to the sample box when it is docked right; a 600-wide
        /// control gives a 300-wide box.
        /// </summary>
        private const double SampleGroupBoxWidthPercentWhenOnRight = 0.5;
        private readonly NumberToStringConverterSettingsViewModel _vm;
        #endregion // Fields.

        /// <summary>
        /// Default constructor
        /// </summary>
        public NumberToStringConverterSettings()
        {
            InitializeComponent();

            // False equals the default, so no change callback runs here; that is why the
            // constructor docks GroupBoxSample to the right explicitly below.
            SampleOnBottom = false;
            _vm = new NumberToStringConverterSettingsViewModel();
            // The view model is set on the inner grid rather than on the control, so the control's
            // own DataContext is not replaced.
            InternalGrid.DataContext = _vm;
            _vm.PropertyChanged += VmOnPropertyChanged;

            DockPanel.SetDock(GroupBoxSample, Dock.Right);
        }


        #region Properties

        /// <summary>
        /// Gets if there are some errors in the number text boxes
        /// </summary>
        public bool HasErrors
        {
            get
            {
                // True while either numeric text box fails a validation rule, for example a value
                // outside the range set in VmOnPropertyChanged.
                return Validation.GetHasError(DoubleTextBoxDecimalPlaces) ||
                       Validation.GetHasError(DoubleTextBoxSigFigures);
            }
        }

        /// <summary>
        /// The header of the settings
        /// </summary>
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        private static void SampleOnBottomPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            NumberToStringConverterSettings settings = (NumberToStringConverterSettings)dependencyObject;
            // True gives Dock.Bottom and false gives Dock.Right.
            Dock dock = (bool)dependencyPropertyChangedEventArgs.NewValue ? Dock.Bottom : Dock.Right;
            DockPanel.SetDock(settings.GroupBoxSample, dock);
        }
        /// <summary>
        /// Gets or sets if the 'Sample' will appear on the bottom or at the right of the 'Settings'
        /// </summary>
        public bool SampleOnBottom
        {
            get { return (bool)GetValue(SampleOnBottomProperty); }
            set { SetValue(SampleOnBottomProperty, value); }
        }

        private static void ConvertersItemsPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // The "as" cast turns a value of any other type into null, which SetConverters
            // ignores.
            IEnumerable<INumberToStringConverter> converters =
                dependencyPropertyChangedEventArgs.NewValue as IEnumerable<INumberToStringConverter>;
            ((NumberToStringConverterSettings)dependencyObject)._vm.SetConverters(converters);
        }
        /// <summary>
        /// Gets or sets the converters to configure
        /// </summary>
        public IEnumerable<INumberToStringConverter> Converters
        {
            get { return (IEnumerable<INumberToStringConverter>)GetValue(ConvertersProperty); }
            set { SetValue(ConvertersProperty, value); }
        }

        /// <summary>
        /// Gets or sets the selected converter
        /// </summary>
        public INumberToStringConverter SelectedConverter
        {
            get { return (INumberToStringConverter)GetValue(SelectedConverterProperty); }
            set { SetValue(SelectedConverterProperty, value); }
        }

        private static void SelectedConverterPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            NumberToStringConverterSettings settings = (NumberToStringConverterSettings)dependencyObject;
            INumberToStringConverter converter = (INumberToStringConverter)dependencyPropertyChangedEventArgs.NewValue;
            // The view model finds the wrapper whose model equals this one and copies this model's
            // configuration into it. The resulting notification returns through
            // VmOnPropertyChanged, and the round trip ends once the view model sees no further
            // selection or configuration change.
            settings._vm.SelectedConverterModel = converter;
        }

        private void VmOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only selection or model changes matter here; Sample and other notifications are
            // ignored.
            if (propertyChangedEventArgs.PropertyName != "SelectedConverterModel")
            {
                return;
            }

            // Mirrors a selection made inside the control back to the dependency property so
            // outside bindings see it.
            SelectedConverter = _vm.SelectedConverterModel;

            // With no selection, the validation rules keep whatever range they had before.
            if (_vm.SelectedConverter == null)
            {
                return;
            }

            // Rule bounds are strings, so each byte range is converted; a converter allowing 0 to
            // 15 places gives "0" and "15".
            decimalValidationRule.MinimumValue = _vm.SelectedConverter.MinDecimalPlaces.ToString();
            decimalValidationRule.MaximumValue = _vm.SelectedConverter.MaxDecimalPlaces.ToString();
            sigFigsValidationRule.MinimumValue = _vm.SelectedConverter.MinSignificantFigures.ToString();
            sigFigsValidationRule.MaximumValue = _vm.SelectedConverter.MaxSignificantFigures.ToString();
        }

        #endregion // Properties.

        #region Methods

        /// <summary>
        /// Runs on every layout pass. Docked right, the sample takes half of ActualWidth; docked at
        /// the bottom, NaN returns the width to automatic sizing.
        /// </summary>
        private void NumberToStringConverterSettings_OnLayoutUpdated(object sender, EventArgs e)
        {
            if (SampleOnBottom)
            {
                GroupBoxSample.Width = double.NaN;
            }
            else
            {
                GroupBoxSample.Width = ActualWidth * SampleGroupBoxWidthPercentWhenOnRight;
            }
        }
        #endregion // Methods.
    }

    #region ViewModel

    /// <summary>
    /// Holds the wrapped converters, the current selection and the sample value, and raises
    /// notifications so the bound grid and the owning control stay in step.
    /// </summary>
    internal sealed class NumberToStringConverterSettingsViewModel : NotifyPropertyChanged
    {
        #region Fields

        private const double DefaultSampleValue = 123.456789;
        /// <summary>
        /// Two distinct sample values a user would enter differ by far more than this, so in
        /// practice only an equal value is treated as unchanged.
        /// </summary>
        private const double SampleValueTolerance = 5e-323;

        private double _sampleValue;
        private NumberToStringConverterViewModel _selectedConverter;
        private readonly WeakEventReference<EventArgs> _weakEventHandler;
        #endregion // Fields.

        /// <summary>
        /// Default constructor
        /// </summary>
        internal NumberToStringConverterSettingsViewModel()
        {
            // Assigned through the property: the field starts at 0, so the value is stored and
            // notifications fire; Sample is still empty because nothing is selected.
            SampleValue = DefaultSampleValue;
            // An empty list lets SelectedConverterModel's lookup return null instead of failing
            // before SetConverters runs.
            Converters = new List<NumberToStringConverterViewModel>();
            // Created once so the same handler is both added and removed in SelectedConverter's
            // setter.
            _weakEventHandler = new WeakEventReference<EventArgs>(OnConfigChanged);
        }

        #region Properties

        public string Sample
        {
            // Recomputed on every read, which is why each input change raises a notification for
            // Sample.
            get { return GetSampleExample(); }
        }

        public IEnumerable<NumberToStringConverterViewModel> Converters { get; private set; }

        public NumberToStringConverterViewModel SelectedConverter
        {
            get { return _selectedConverter; }
            set
            {
                // Uses NumberToStringConverterViewModel's override, which compares the wrapped
                // models, so a new wrapper around an equal model is not a change and the old
                // instance is kept.
                if (Equals(_selectedConverter, value))
                {
                    return;
                }

                if (_selectedConverter != null)
                {
                    // Unhooked before switching so edits to the old configuration stop refreshing
                    // the sample.
                    _selectedConverter.Configuration.ConfigurationChanged -= _weakEventHandler.Handler;
                }

                _selectedConverter = value;

                if (_selectedConverter != null)
                {
                    _selectedConverter.Configuration.ConfigurationChanged += _weakEventHandler.Handler;
                }

                OnPropertyChanged(() => SelectedConverter);
                // This is the notification VmOnPropertyChanged reacts to.
                OnPropertyChanged(() => SelectedConverterModel);
                OnPropertyChanged(() => Sample);
            }
        }

        public INumberToStringConverter SelectedConverterModel
        {
            get
            {
                if (SelectedConverter == null)
                {
                    return null;
                }

                return SelectedConverter.ConverterModel;
            }
            set
            {
                // Searches again only when the value differs from the current model; when nothing
                // matches, the selection becomes null.
                if (SelectedConverter == null || !Equals(SelectedConverter.ConverterModel, value))
                {
                    SelectedConverter = Converters.FirstOrDefault((model => model.ConverterModel.Equals(value)));
                }

                if (SelectedConverter == null || value == null)
                {
                    return;
                }

                // Copies the incoming settings into the listed converter's configuration. A
                // notification is raised only when something was actually copied, which stops the
                // exchange with the control from repeating.
                bool configHasChanged = SelectedConverter.MakeConfigurationEquivalentTo(value.Configuration);

                if (configHasChanged)
                {
                    OnPropertyChanged(() => SelectedConverterModel);
                }
            }
        }

        public double SampleValue
        {
            get { return _sampleValue; }
            set
            {
                if (Math.Abs(_sampleValue - value) < SampleValueTolerance)
                {
                    return;
                }

                _sampleValue = value;
                OnPropertyChanged(() => SampleValue);
                OnPropertyChanged(() => Sample);
            }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// A null argument is ignored, leaving the current list and selection unchanged.
        /// </summary>
        public void SetConverters(IEnumerable<INumberToStringConverter> numberConverters)
        {
            if (numberConverters == null)
            {
                return;
            }

            // Select is deferred, so each enumeration of Converters builds fresh wrappers; because
            // equality compares the wrapped models, a fresh wrapper still counts as the same
            // selection.
            Converters = numberConverters.Select(converter => new NumberToStringConverterViewModel(converter));
            // Selects the first converter by default, or null when the sequence is empty.
            SelectedConverter = Converters.FirstOrDefault();

            OnPropertyChanged(() => Converters);
        }

        /// <summary>
        /// Raised when the selected converter's configuration changes; the second notification
        /// makes the control copy the model and refresh its validation ranges.
        /// </summary>
        private void OnConfigChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(() => Sample);
            OnPropertyChanged(() => SelectedConverterModel);
        }

        private string GetSampleExample()
        {
            return SelectedConverter != null ? SelectedConverter.Convert(_sampleValue) : string.Empty;
        }
        #endregion // Methods.
    }

    /// <summary>
    /// Wraps one converter model for binding. Its setters write straight into the model's own
    /// configuration object, so edits change the model itself rather than a copy.
    /// </summary>
    internal class NumberToStringConverterViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="converter">The converter to use</param>
        internal NumberToStringConverterViewModel(INumberToStringConverter converter)
        {
            ConverterModel = converter;
        }

        #region Properties

        public string DisplayName
        {
            get { return ConverterModel.DisplayName; }
        }

        internal INumberToStringConverter ConverterModel { get; private set; }

        public bool IsCustomizable
        {
            get { return ConverterModel.IsCustomizable; }
        }

        public bool UseSignificantFigures
        {
            get { return Configuration.UseSignificantFigures; }
            set
            {
                if (UseSignificantFigures == value)
                {
                    return;
                }

                Configuration.UseSignificantFigures = value;
                OnPropertyChanged(() => UseSignificantFigures);
            }
        }

        public byte SignificantFigures
        {
            // Reads through ConverterModel.Configuration, which is the same object the
            // Configuration property returns.
            get { return ConverterModel.Configuration.SignificantFigures; }
            set
            {
                if (SignificantFigures == value)
                {
                    return;
                }

                Configuration.SignificantFigures = value;
                OnPropertyChanged(() => SignificantFigures);
            }
        }

        public byte DecimalPlaces
        {
            get { return Configuration.DecimalPlaces; }
            set
            {
                if (DecimalPlaces == value)
                {
                    return;
                }

                Configuration.DecimalPlaces = value;
                OnPropertyChanged(() => DecimalPlaces);
            }
        }

        /// <summary>
        /// These bounds become the validation rule ranges in the owning control.
        /// </summary>
        public byte MinDecimalPlaces
        {
            get { return Configuration.MinimumDecimalPlaces; }
        }

        public byte MinSignificantFigures
        {
            get { return Configuration.MinimumSignificantFigures; }
        }

        public byte MaxDecimalPlaces
        {
            get { return Configuration.MaximumDecimalPlaces; }
        }

        public byte MaxSignificantFigures
        {
            get { return Configuration.MaximumSignificantFigures; }
        }

        internal NumberToStringConfiguration Configuration
        {
            get { return ConverterModel.Configuration; }
        }

        #endregion // Properties.

        #region Methods

        /// <summary>
        /// Returns true only when settings were actually copied; a null argument or an already
        /// equivalent configuration returns false without changes.
        /// </summary>
        internal bool MakeConfigurationEquivalentTo(NumberToStringConfiguration other)
        {
            if (other == null || Configuration.IsEquivalentTo(other))
            {
                return false;
            }

            Configuration.MakeEquivalentTo(other);

            return true;
        }

        internal string Convert(double value)
        {
            return ConverterModel.Convert(value);
        }

        /// <summary>
        /// Equality is decided by the wrapped model, and GetHashCode uses the same model, so two
        /// wrappers of one model are interchangeable as keys.
        /// </summary>
        protected bool Equals(NumberToStringConverterViewModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return ConverterModel.Equals(other.ConverterModel);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as NumberToStringConverterViewModel);
        }

        public override int GetHashCode()
        {
            return ConverterModel.GetHashCode();
        }
        #endregion // Methods.
    }

    #endregion // ViewModel
}
