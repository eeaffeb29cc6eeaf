/*
 * Displays a plate read legend whose XAML binds to a LegendData context. The LegendData
 * constructor chains to the default one, so InitializeComponent runs before DataContext is set.
 * Two Visibility dependency properties, both Visible by default, let a host hide the read-data and
 * temperature blocks independently.
 */
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
	/// <summary>
	/// Interaction logic for PlateReadLegend.xaml
	/// </summary>
	public partial class PlateReadLegend : UserControl
	{
		public PlateReadLegend(LegendData legendData)
			: this()
		{
			// Bindings in the XAML resolve against this LegendData instance.
			DataContext = legendData;
		}

		public PlateReadLegend()
		{
			InitializeComponent();
		}

		#region Dependancy properties

		/// <summary>
		/// The wrappers only forward to GetValue and SetValue, so values set through bindings or
		/// styles on the dependency property read back consistently here.
		/// </summary>
		public Visibility ReadInfoVisibility
		{
			get
			{
				return (Visibility)GetValue(ReadInfoVisibilityProperty);
			}
			set
			{
				SetValue(ReadInfoVisibilityProperty, value);
			}
		}

		public Visibility TemperatureInfoVisibility
		{
			get
			{
				return (Visibility)GetValue(TemperatureInfoVisibilityProperty);
			}
			set
			{
				SetValue(TemperatureInfoVisibilityProperty, value);
			}
		}

		///<summary>
		/// Visibility property for Read Data information block
		///</summary>
		public static readonly DependencyProperty ReadInfoVisibilityProperty =
			DependencyProperty.Register("ReadInfoVisibility",
										 typeof(Visibility),
										 typeof(PlateReadLegend),
										 new FrameworkPropertyMetadata(Visibility.Visible));

		///<summary>
		/// Visibility property for Temperature information block
		///</summary>
		public static readonly DependencyProperty TemperatureInfoVisibilityProperty =
			DependencyProperty.Register("TemperatureInfoVisibility",
										 typeof(Visibility),
										 typeof(PlateReadLegend),
										 new FrameworkPropertyMetadata(Visibility.Visible));

		#endregion
	}
}
