using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController;
using System.Windows.Input;
using System.Windows.Interop;
using WinForms = System.Windows.Forms;

namespace SoftMaxProApp
{
	/// <summary>
	/// Interaction logic for ThreeDGraphWindow.xaml
	/// </summary>
	public partial class ThreeDGraphWindow : CustomizableWindow
	{
		#region Fields

		/// <summary>
		/// The P E3do.
		/// </summary>
		private readonly Pe3do mPe3Do;

		/// <summary>
		/// The three d graph window help command.
		/// </summary>
		public static RoutedCommand ThreeDGraphWindowHelpCommand = new RoutedCommand();
		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ThreeDGraphWindow"/> class.
		/// </summary>
		public ThreeDGraphWindow()
		{
			// This constructor never creates the chart, so mPe3Do stays null and the Loaded
			// handler would throw on it; only the data-source constructor gives a working window.
			this.InitializeComponent();

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ThreeDGraphWindow"/> class.
		/// </summary>
		/// <param name="dataSource">
		/// The data source.
		/// </param>
		public ThreeDGraphWindow(IThreeDGraphDataSource dataSource)
		{
			
			this.InitializeComponent();
			// The chart object must exist before Create3DChart, which writes every setting into
			// it.
			this.mPe3Do = new Pe3do();
			this.Create3DChart(dataSource);
		}

		#endregion

		#region Methods

		/// <summary>
		/// The create 3 d chart.
		/// </summary>
		/// <param name="dataSource">
		/// The data source.
		/// </param>
		private void Create3DChart(IThreeDGraphDataSource dataSource)
		{
			// Configure Control
			this.SetPeDataProperties(dataSource.NumberOfColumns, dataSource.NumberOfRows);

			// Both transfer arrays are sized to this product, e.g. 12 columns by 8 rows gives 96
			// values per array.
			var numberOfValues = dataSource.NumberOfColumns * dataSource.NumberOfRows;

			// Transferring data
			this.PerformTransferOfData(dataSource.GetRowsCollection(), dataSource.GetValuesCollection(), dataSource.GetColumnsCollection(), numberOfValues);
			// Data is sent first because it is written straight to the native handle, before any
			// appearance setting.
			this.SetPeColorProperties();
			this.SetPeLegendproperties();
			// String setup reads the subset and point counts set above, so it must follow
			// SetPeDataProperties.
			this.SetPeStringProperties(dataSource);
			this.SetPeFontProperties();
			this.SetPeUserInterfaceProperties();
			this.SetPeConfigureProperties();
			this.SetPePlotProperties();
			this.HideUnusedMenuItems();
			this.SetDpi();
			// The control is handed to the host only once fully configured, so it is first shown
			// already styled.
			this.windowsFormsHost.Child = this.mPe3Do;
		}

		/// <summary>
		/// The hide unused menu items.
		/// </summary>
		private void HideUnusedMenuItems()
		{
			this.mPe3Do.PeUserInterface.Menu.DataPrecision = MenuControl.Hide;
			this.mPe3Do.PeUserInterface.Menu.ShowLegend = MenuControl.Hide;
		}

		/// <summary>
		/// The set dpi.
		/// </summary>
		private void SetDpi()
		{
			// image of 3D graph has irregular spacing less dpi this makes better image
			this.mPe3Do.PeSpecial.DpiX = 600;
			// Both axes get the same value so exported images keep their aspect ratio.
			this.mPe3Do.PeSpecial.DpiY = 600;
		}

		/// <summary>
		/// The set pe plot properties.
		/// </summary>
		private void SetPePlotProperties()
		{
			this.mPe3Do.PePlot.MarkDataPoints = true;
			this.mPe3Do.PePlot.Option.ShadingStyle = ShadingStyle.White;
			this.mPe3Do.PePlot.Option.ShowBoundingBox = ShowBoundingBox.WhileRotating;
			this.mPe3Do.PePlot.Option.RotationDetail = RotationDetail.FullDetail;
			this.mPe3Do.PePlot.Option.AllowDataLabels = AllowDataLabels.None;
			this.mPe3Do.PePlot.Method = ThreeDGraphPlottingMethod.One;

			this.mPe3Do.PePlot.PolyMode = PolyMode.ThreeDBar;
		}

		/// <summary>
		/// Sets the configure properties.
		/// </summary>
		private void SetPeConfigureProperties()
		{
			// configure images to enable saving and printing
			this.mPe3Do.PeConfigure.PrepareImages = true;

			this.mPe3Do.PeConfigure.CacheBmp = true;
			this.mPe3Do.PeConfigure.TextShadows = TextShadows.Shadows;
			this.mPe3Do.PeConfigure.RenderEngine = RenderEngine.GdiPlus;
			this.mPe3Do.PeConfigure.AntiAliasGraphics = true;
			this.mPe3Do.PeConfigure.AntiAliasText = true;

			// Set again after the render options so images are prepared with the final settings.
			this.mPe3Do.PeConfigure.PrepareImages = true;
		}

		/// <summary>
		/// The set pe user interface properties.
		/// </summary>
		private void SetPeUserInterfaceProperties()
		{
			this.mPe3Do.PeUserInterface.Scrollbar.ViewingHeight = 20;
			// Opening view angle for the chart; the user can still rotate by dragging on either
			// axis.
			this.mPe3Do.PeUserInterface.Scrollbar.DegreeOfRotation = 275;
			this.mPe3Do.PeUserInterface.Allow.FocalRect = false;
			this.mPe3Do.PeUserInterface.Scrollbar.MouseDraggingX = true;
			this.mPe3Do.PeUserInterface.Scrollbar.MouseDraggingY = true;
		}

		/// <summary>
		/// The set pe font properties.
		/// </summary>
		private void SetPeFontProperties()
		{
			this.mPe3Do.PeFont.SizeAxisLabelCntl = (float)1.5;
			this.mPe3Do.PeFont.Label.Underline = true;
			this.mPe3Do.PeFont.Fixed = true;
			this.mPe3Do.PeFont.FontSize = Gigasoft.ProEssentials.Enums.FontSize.Large;
			this.mPe3Do.PeFont.MainTitle.Bold = true;
			this.mPe3Do.PeFont.SubTitle.Bold = true;
			this.mPe3Do.PeFont.Label.Bold = true;
		}

		/// <summary>
		/// The set pe string properties.
		/// </summary>
		/// <param name="dataSource">
		/// The data source.
		/// </param>
		private void SetPeStringProperties(IThreeDGraphDataSource dataSource)
		{
			this.mPe3Do.PeString.MainTitle = dataSource.Name;
			this.mPe3Do.PeString.SubTitle = string.Empty;
			this.mPe3Do.PeString.XAxisLabel = Properties.Resources.ThreeDGraphXAxisLabel;
			this.mPe3Do.PeString.YAxisLabel = Properties.Resources.ThreeDGraphYAxisLabel;
			this.mPe3Do.PeString.ZAxisLabel = Properties.Resources.ThreeDGraphZAxisLabel;

			// One label per subset; GetColumnLabels must return at least Subsets entries or
			// GetValue throws.
			for (int i = 0; i < this.mPe3Do.PeData.Subsets; i++)
			{
				this.mPe3Do.PeString.SubsetLabels[i] = (string)dataSource.GetColumnLabels().GetValue(i);
			}

			// One label per point; GetRowLabels must return at least Points entries.
			for (int i = 0; i < this.mPe3Do.PeData.Points; i++)
			{
				this.mPe3Do.PeString.PointLabels[i] = (string)dataSource.GetRowLabels().GetValue(i);
			}
		}

		/// <summary>
		/// The set pe legendproperties.
		/// </summary>
		private void SetPeLegendproperties()
		{
			this.mPe3Do.PeLegend.Style = SimpleLegendStyle.TwoLine;
			this.mPe3Do.PeLegend.Location = LegendLocation.Left;
			this.mPe3Do.PeLegend.ContourStyle = true;
		}

		/// <summary>
		/// The set pe color properties.
		/// </summary>
		private void SetPeColorProperties()
		{
			this.mPe3Do.PeColor.QuickStyle = QuickStyle.LightNoBorder;
			this.mPe3Do.PeColor.XZBackColor = System.Drawing.Color.FromArgb(255, 255, 255, 180);
			this.mPe3Do.PeColor.YBackColor = System.Drawing.Color.FromArgb(255, 255, 255, 180);
			this.mPe3Do.PeColor.GraphBackground = System.Drawing.Color.FromArgb(255, 255, 255, 230);
			this.mPe3Do.PeColor.GraphForeground = System.Drawing.Color.Black;
			this.mPe3Do.PeColor.BarBorderColor = System.Drawing.Color.Black;
			// Built from a single int, so this is an ARGB value with alpha 0, i.e. a transparent
			// desk.
			this.mPe3Do.PeColor.Desk = System.Drawing.Color.FromArgb(1);
			this.mPe3Do.PeColor.Text = System.Drawing.Color.Black;
		}

		/// <summary>
		/// The set pe data properties.
		/// </summary>
		/// <param name="numberOfRows">
		/// The number of rows.
		/// </param>
		/// <param name="numberOfColumns">
		/// The number of columns.
		/// </param>
		private void SetPeDataProperties(int numberOfRows, int numberOfColumns)
		{
			// Create3DChart passes columns first, so in practice Subsets equals the column count
			// and Points equals the row count despite these parameter names.
			this.mPe3Do.PeData.Subsets = numberOfRows; // number of subsets
			this.mPe3Do.PeData.Points = numberOfColumns; // number of points per subset
			// Data points equal to -9999 are treated by the chart as missing rather than plotted.
			this.mPe3Do.PeData.NullDataValue = -9999;
		}

		/// <summary>
		/// The perform transfer of data.
		/// </summary>
		/// <param name="xData">
		/// The x data.
		/// </param>
		/// <param name="yData">
		/// The y data.
		/// </param>
		/// <param name="zData">
		/// The z data.
		/// </param>
		/// <param name="numberOfValues">
		/// The number of values.
		/// </param>
		private void PerformTransferOfData(float[] xData, float[] yData, float[] zData, int numberOfValues)
		{
			// Raw property ids on the native chart handle; each array must hold at least
			// numberOfValues floats.
			Api.PEvsetW(this.mPe3Do.PeSpecial.HObject, 2140, yData, numberOfValues);
			Api.PEvsetW(this.mPe3Do.PeSpecial.HObject, 2135, xData, numberOfValues);
			Api.PEvsetW(this.mPe3Do.PeSpecial.HObject, 2900, zData, numberOfValues);
		}

		/// <summary>
		/// The three d graph help_ executed.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void ThreeDGraphHelp_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			{
				NavigateToHelpFile();
			}
		}

		private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
		{
			if (IsF1KeyDown(e.KeyboardDevice))
			{
				NavigateToHelpFile();
			}
		}

		private static void NavigateToHelpFile()
		{
			// show help
			var id = Properties.Resources.TopicId3DGraphWindow;
			// A null owner is passed; the topic id alone selects the page.
			DynamicHelp.ShowHelpTopic(null, id);
		}

		private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
		{
			return keyboardDevice.IsKeyDown(Key.F1);
		}

		private void CustomizableWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			// Text colour is reapplied after load and the image is rebuilt so the first paint uses
			// it.
			this.mPe3Do.PeColor.Text = System.Drawing.Color.FromArgb(255, 000, 000, 000);
			this.mPe3Do.PeFunction.ReinitializeResetImage();
			this.mPe3Do.Refresh();
		}
		#endregion
	}
}
