/*
 * A WPF user control that shows a reader model's firmware version and display name, and exposes a
 * simulation flag, an instrument list and a selected instrument as dependency properties for data
 * binding. The constructor that takes a model keeps that model, makes the control its own
 * DataContext so XAML bindings resolve against these properties, and sets the simulation flag from
 * the model's state.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace SoftMaxPro.FilterMaxPlugIn
{
    /// <summary>
    /// Interaction logic for ConfigUI.xaml
    /// </summary>
    public partial class ConfigUI : UserControl
    {
        private FilterMaxReaderModel mModel;

        public ConfigUI()
        {
            // Builds the elements declared in ConfigUI.xaml; the model constructor chains here
            // first so those elements exist before any properties are set.
            InitializeComponent();
        }

        public ConfigUI(FilterMaxReaderModel model)
            : this()
        {
            mModel = model;

            // Bindings target this control, not the model, so the model is reached only through
            // the wrapper properties below.
            DataContext = this;
            // A one-time copy at construction: later changes to the model's IsSimulated do not
            // update this property.
            EnableSimulation = model.IsSimulated;
        }

        /// <summary>
        /// Read from the model on every get, and mModel is assigned only by the model constructor.
        /// </summary>
        public string FirmwareVersion
        {
            get { return mModel.FirmwareVersion; }
        }

        public string ModelName
        {
            get { return mModel.DisplayName(); }
        }

        public static readonly DependencyProperty EnableSimulationProperty = DependencyProperty.Register
            ("EnableSimulation", typeof(bool), typeof(ConfigUI), new PropertyMetadata(false));
        public bool EnableSimulation
        {
            get { return (bool)GetValue(EnableSimulationProperty); }
            set { SetValue(EnableSimulationProperty, value); }
        }

        /// <summary>
        /// Stays null until a caller assigns a collection.
        /// </summary>
        public static readonly DependencyProperty InstrumentsProperty = DependencyProperty.Register
            ("Instruments", typeof (Collection<InstrumentInfo>), typeof (ConfigUI), new PropertyMetadata(null));
        public Collection<InstrumentInfo> Instruments
        {
            get { return (Collection<InstrumentInfo>) GetValue(InstrumentsProperty); }
            set { SetValue(InstrumentsProperty, value); }
        }

        public static readonly DependencyProperty SelectedInstrumentProperty = DependencyProperty.Register
            ("SelectedInstrument", typeof (InstrumentInfo), typeof (ConfigUI), new PropertyMetadata(null));
        public InstrumentInfo SelectedInstrument
        {
            get { return (InstrumentInfo) GetValue(SelectedInstrumentProperty); }
            set { SetValue(SelectedInstrumentProperty, value); }
        }

        #region Event Handlers

        private void Simulation_Click(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
        #endregion
    }
}
