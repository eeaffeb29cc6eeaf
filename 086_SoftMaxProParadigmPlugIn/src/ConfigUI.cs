/*
 * Backs a WPF settings control for a reader model. The model-taking constructor makes the control
 * its own data context, so XAML bindings read the firmware version and display name from the
 * model. Bindings also use three dependency properties: the simulation flag, the instrument list
 * and the selected instrument. The simulation flag is seeded once from the model's IsSimulated
 * value.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using System.Diagnostics.CodeAnalysis;

namespace SoftMaxPro.ParadigmPlugIn
{
	/// <summary>
	/// Interaction logic for ConfigUI.xaml
	/// </summary>    
	public partial class ConfigUI
	{
		private Collection<InstrumentInfo> mInstruments;
		private InstrumentInfo mSelectedInstrument;
		private IParadigmReaderModel mModel;
		private bool mSimulationMode = false;
		public ConfigUI()
        {
			this.InitializeComponent();
        }

		/// <summary>
		/// Runs InitializeComponent through this() before setting DataContext, so the XAML bindings
		/// resolve against the properties below.
		/// </summary>
		public ConfigUI(IParadigmReaderModel model) : this()
		{
			this.mModel = model;
            DataContext = this;
            EnableSimulation = model.IsSimulated;
		}

		#region DependencyProperties

		/// <summary>
		/// Registration gives binding and change-notification support, with defaults of false for
		/// the flag and null for the list and selection.
		/// </summary>
		public static readonly DependencyProperty EnableSimulationProperty =
			DependencyProperty.Register("EnableSimulation", 
			typeof(bool), 
			typeof(ConfigUI),
            new PropertyMetadata(false));

		public static readonly DependencyProperty InstrumentsProperty = 
            DependencyProperty.Register("Instruments", 
            typeof(Collection<InstrumentInfo>), 
            typeof(ConfigUI),
            new PropertyMetadata(null));

		public static readonly DependencyProperty SelectedInstrumentProperty = 
            DependencyProperty.Register("SelectedInstrument", 
            typeof(InstrumentInfo),
            typeof(ConfigUI),
            new PropertyMetadata(null));
		#endregion

		/// <summary>
		/// Queries the model on every read, with no caching; needs the model constructor, because
		/// the parameterless one leaves mModel null.
		/// </summary>
		public string FirmwareVersion
		{
			get { return mModel.GetFirmwareVersion(); }
		}

		public string ModelName
		{
			get { return mModel.GetDisplayName(); }
		}
		
			
		/// <summary>
		/// WPF bindings set the dependency property directly and bypass these setters, so logic
		/// added to a setter won't run for bound changes.
		/// </summary>
		public bool EnableSimulation
		{
			get { return (bool) GetValue(EnableSimulationProperty); }
			set { SetValue(EnableSimulationProperty, value); }
		}
		
		public Collection<InstrumentInfo> Instruments
		{
			get { return(Collection<InstrumentInfo>) GetValue(InstrumentsProperty); }
			set { SetValue(InstrumentsProperty, value); }
		}

		public InstrumentInfo SelectedInstrument
		{
			get { return (InstrumentInfo) GetValue(SelectedInstrumentProperty); }
			set { SetValue(SelectedInstrumentProperty, value);}
		}
		
		private void Simulation_Click(object sender, RoutedEventArgs e)
		{
		}

	   
      private void UserControl_Loaded(object sender, RoutedEventArgs e)
      {
      }      
	}
}
