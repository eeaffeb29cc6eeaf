/*
 * Holds the reader configuration view, which binds to itself so that its markup can read the
 * EnableSimulation flag; the flag defaults to false unless the constructor that takes a flag is
 * used.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoftMaxPro.ReadersEmaxPlusGui
{
	public partial class EmaxPlusConfigUI
	{
		public EmaxPlusConfigUI()
		{
			InitializeComponent();
		}

		public EmaxPlusConfigUI(bool isSimulated) : this()
		{
			// Without this self-binding, markup bindings to EnableSimulation would have no source;
			// the parameterless constructor leaves DataContext unset.
			DataContext = this;
			EnableSimulation = isSimulated;
		}
		public bool EnableSimulation
		{
			get => (bool)GetValue( EnableSimulationProperty );
			set => SetValue( EnableSimulationProperty, value );
		}
		public static readonly DependencyProperty EnableSimulationProperty =
			DependencyProperty.Register( "EnableSimulation", typeof( bool ), typeof( EmaxPlusConfigUI ),
				new PropertyMetadata( false ) );
	}
}
