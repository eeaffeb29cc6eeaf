/*
 * Shows one plate result layer as a modal chart, either a 2D contour plot on canvas2D or a 3D bar
 * graph on canvas3D. Both canvases sit at the same place and size, and each Show method hides the
 * other one. Each Show method takes the first layer into the shared layer field, runs the matching
 * Init method, checks that the layer has any values, fills the chart's data grid from the 1-based
 * layer and well maps, and then calls ShowDialog. The window position is restored when the form is
 * built and saved when it closes.
 */
using System;
using Gigasoft.ProEssentials.Enums;
using System.Windows.Forms;
using System.Drawing;
using Apex.Extensibility.Data;
using Apex.Extensibility.Layouts;
using Nordanix.Utilities;

namespace Apex.LabwareLib.Graph
{
	/// <summary>
	/// Modal form holding both chart types; which one appears depends on whether Show2DGraph or
	/// Show3DGraph is called.
	/// </summary>
	public class LayerGraphView : Nordanix.Controls.MasterForm
	{
		/// <summary>
		/// Layer being drawn. The Show methods set it before InitGraph2D reads its minimum, maximum
		/// and size.
		/// </summary>
		private ResultLayer layer;
		private System.ComponentModel.IContainer components = null;
		#region Windows Form Designer generated code
		private System.Windows.Forms.Button btnClose;
		private Gigasoft.ProEssentials.Pe3do canvas3D;
		
		public LayerGraphView()
		{
			InitializeComponent();
			
			// window position
			Nordanix.Utilities.FormUtil.GetWindowPosition(this);
		}
		
		/// <summary>
		/// Draws a contour plot with one subset per row and one point per column. Layer and
		/// wellIdentifier are both indexed from 1, so grid cell [y,x] reads well [y+1,x+1].
		/// </summary>
		public void Show2DGraph(ResultLayer[] layers, WellIdentifierMap wellIdentifier)
		{
			if (layers.Length > 0)
				layer = layers[0];
			// Must run after layer is assigned, because the axis and Z ranges come from layer.
			InitGraph2D();
			bool modevalues= CheckIfValuesPresent( layer);
			
			canvas3D.Visible = false;
			canvas2D.Visible = true;
			
			// Readings matrix
			
				canvas2D.PeData.Subsets = layer.Rows;
				canvas2D.PeData.Points = layer.Columns;
				for (int y = 0;y < layer.Rows;y++)
				{
					for (int x = 0;x < layer.Columns;x++)
					{
						canvas2D.PeData.X[y,x] = (float) (x + 1);
						// Y is flipped so that row 1 is at the top of the plot. With 8 rows, y=0
						// gets Y=8 and y=7 gets Y=1.
						canvas2D.PeData.Y[y,x] = (float) (layer.Rows - y);
				
						// A cell is plotted as 0 in these cases: the well or its identifier is
						// missing, either one is excluded, the reading is dirty or missing
						// fluorescence or validation, the value is NaN, or the layer has no values
						// at all.
						if (layer[y + 1,x + 1] == null || wellIdentifier[y + 1,x + 1] == null ||  layer[y + 1, x + 1].Status == Nordanix.Analysis.AnalysisStatus.Excluded || layer[y + 1, x + 1].Status == Nordanix.Analysis.AnalysisStatus.Dirty
							|| layer[y + 1, x + 1].Status == Nordanix.Analysis.AnalysisStatus.MissingFluorescence || layer[y + 1, x + 1].Status == Nordanix.Analysis.AnalysisStatus.MissingValidation
							|| wellIdentifier[y + 1, x + 1].Status == Nordanix.Analysis.AnalysisStatus.Excluded || Double.IsNaN(layer[y + 1, x + 1].Value) || modevalues ==false)
							canvas2D.PeData.Z[y,x] = 0;
						else
						{
							canvas2D.PeData.Z[y,x] = (float) layer[y + 1, x + 1].Value;
						}

					}
				}

					// Reset again after filling the data, so the new Z values are drawn before the
					// dialog opens.
					canvas2D.PeFunction.ReinitializeResetImage();
					ShowDialog();
			
		}
	
		/// <summary>
		/// Draws a 3D bar graph. Bar height goes in Y, the column goes in X and the row goes in Z.
		/// </summary>
		public void Show3DGraph(ResultLayer[] layers, WellIdentifierMap wellIdentifier)
		{
			if (layers.Length > 0)
				layer = layers[0];

			InitGraph();
			bool modevalues= CheckIfValuesPresent( layer);
			canvas2D.Visible =  false;
			canvas3D.Visible = true;
			// Readings matrix
			canvas3D.PeData.Points = 0;
			canvas3D.PeData.Subsets = layer.Rows;
			canvas3D.PeData.Points = layer.Columns;
			for (int y = 0;y < layer.Rows;y++)
			{
				for (int x = 0;x < layer.Columns;x++)
				{
					// Columns are reversed along X. With 12 columns, column 1 (x=0) gets X=12 and
					// column 12 gets X=1.
					canvas3D.PeData.X[y,x] = (float) (layer.Columns - x);
					canvas3D.PeData.Z[y,x] = (float) (y + 1);  
						if (layer[y + 1, x + 1] == null || wellIdentifier[y + 1, x + 1] == null ||  layer[y + 1, x + 1].Status == Nordanix.Analysis.AnalysisStatus.Excluded || layer[y + 1, x + 1].Status == Nordanix.Analysis.AnalysisStatus.Dirty
							|| layer[y + 1, x + 1].Status == Nordanix.Analysis.AnalysisStatus.MissingFluorescence || layer[y + 1, x + 1].Status == Nordanix.Analysis.AnalysisStatus.MissingValidation
							|| wellIdentifier[y + 1, x + 1].Status == Nordanix.Analysis.AnalysisStatus.Excluded || Double.IsNaN(layer[y + 1, x + 1].Value) || modevalues ==false)

					{
						// Uses the same 0 that InitGraph sets as NullDataValue.
						canvas3D.PeData.Y[y,x] =  0;
					}
					else
					{
						canvas3D.PeData.Y[y,x] = (float) layer[y + 1,x + 1].Value;
					}
				}
			}	
			canvas3D.PeGrid.Option.ShowXAxis = ShowAxis.AxisLabels;
			canvas3D.PeFunction.ReinitializeResetImage();
			// show the form
			ShowDialog();
		}

		/// <summary>
		/// Returns true at the first well that is not null, has a non-zero Value and has non-empty
		/// Text. A NaN value also passes the != 0 test. An empty layer, or one with only zero or
		/// blank wells, returns false, and then every cell is drawn as 0.
		/// </summary>
		bool CheckIfValuesPresent( ResultLayer layer)
		{
			for (int y = 0;y < layer.Rows;y++)
			{
				for (int x = 0;x < layer.Columns;x++)
				{
					if (layer[y + 1, x + 1] != null && layer[y + 1, x + 1].Value != 0 && layer[y + 1, x + 1].Text != string.Empty)
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Sets up the contour chart. The manual X and Y scales run from 1 to Columns and from 1 to
		/// Rows, which match the coordinates Show2DGraph assigns. The Z scale spans the layer's
		/// minimum to maximum value.
		/// </summary>
		private void InitGraph2D()
		{
			canvas2D.PeLegend.ContourStyle=true;
			canvas2D.PePlot.Option.GraphDataLabels = false;
			canvas2D.PeConfigure.BorderTypes =   Gigasoft.ProEssentials.Enums.TABorder.Single| Gigasoft.ProEssentials.Enums.TABorder.Double ;
			this.canvas2D.PePlot.Allow.ContourColors = true;
			this.canvas2D.PePlot.Allow.ContourLines = true;
			canvas2D.PeLegend.Style = LegendStyle.LeftLegend;
			this.canvas2D.PePlot.Method = SGraphPlottingMethod.Contour;
			this.canvas2D.PeLegend.Location = LegendLocation.Bottom;
			this.canvas2D.PeLegend.Show = true;
			this.canvas2D.PeGrid.InFront = true;
			this.canvas2D.PeGrid.LineControl = GridLineControl.Both;
			this.canvas2D.PeConfigure.PrepareImages = true;
			this.canvas2D.PeConfigure.CacheBmp = true;
			this.canvas2D.PeFont.FontSize = FontSize.Medium;
			this.canvas2D.PeString.MainTitle = "";
			this.canvas2D.PeString.SubTitle = "";
			this.canvas2D.PeGrid.Option.ShowYAxis = ShowAxis.AxisLabels;
			this.canvas2D.PeGrid.Option.ShowXAxis = ShowAxis.AxisLabels;
			this.canvas2D.PeGrid.Configure.ManualMinX= 1;
			this.canvas2D.PeGrid.Configure.ManualMinY = 1;
			this.canvas2D.PeGrid.Configure.ManualMinZ = layer.MinimumValue;
			this.canvas2D.PeGrid.Configure.ManualMaxX= layer.Columns;
			this.canvas2D.PeGrid.Configure.ManualMaxY = layer.Rows;
			this.canvas2D.PeGrid.Configure.ManualMaxZ = layer.MaximumValue;
			this.canvas2D.PeGrid.Configure.ManualXAxisLine = 1;
			this.canvas2D.PeGrid.Configure.ManualYAxisLine = 1;
			this.canvas2D.PeGrid.Configure.ManualScaleControlX = ManualScaleControl.MinMax;
			this.canvas2D.PeGrid.Configure.ManualScaleControlY = ManualScaleControl.MinMax;
			this.canvas2D.PeGrid.Configure.YAxisWholeNumbers = true;
			this.canvas2D.PeGrid.Configure.GridLineMultiples = false;
			this.canvas2D.PeGrid.Configure.ManualXAxisTicknLine = true;
			this.canvas2D.PeGrid.Configure.ManualYAxisTicknLine = true;
			this.canvas2D.PeUserInterface.Allow.Customization = true;
			this.canvas2D.PeUserInterface.Allow.Popup = true;
			this.canvas2D.PeFont.FontSize = FontSize.Medium;
			this.canvas2D.PeUserInterface.Dialog.Axis = true;
			this.canvas2D.PeString.XAxisLabel = Nordanix.ResourceReader.Resources.Text.GetText("LayerGraphView_Columns");
			this.canvas2D.PeString.YAxisLabel = Nordanix.ResourceReader.Resources.Text.GetText("LayerGraphView_Rows");
			this.canvas2D.PeUserInterface.Allow.Popup = true;
			this.canvas2D.PeUserInterface.Allow.UserInterface = Gigasoft.ProEssentials.Enums.AllowUserInterface.All;
			this.canvas2D.PeFunction.ReinitializeResetImage();
			canvas2D.PeFunction.Reinitialize();
		}

		/// <summary>
		/// Resets canvas3D first and then applies the bar graph, legend, color and rotation
		/// settings. It does not set data ranges; the data comes from Show3DGraph.
		/// </summary>
		private void InitGraph()
		{    
			
			canvas3D.PeFunction.Reinitialize();
			canvas3D.PeUserInterface.Allow.Popup = true;
			canvas3D.PeUserInterface.Allow.UserInterface = Gigasoft.ProEssentials.Enums.AllowUserInterface.All;
			canvas3D.PePlot.PolyMode = Gigasoft.ProEssentials.Enums.PolyMode.UseQuads;
			canvas3D.PePlot.Method = Gigasoft.ProEssentials.Enums.ThreeDGraphPlottingMethod.BarGraph;
			canvas3D.PeLegend.Style = Gigasoft.ProEssentials.Enums.SimpleLegendStyle.LeftLegend;
			canvas3D.PeLegend.Location = LegendLocation.Bottom;
			canvas3D.PeLegend.ContourStyle = true;

			canvas3D.PeString.ZAxisLabel = Nordanix.Controls.PropertieClass.GetText("LayerGraphView_Rows");
			
			canvas3D.PeData.NullDataValue = 0;
			canvas3D.PeColor.BitmapGradientMode = false;
			canvas3D.PeColor.QuickStyle = QuickStyle.GreenRed;
			canvas3D.PePlot.MarkDataPoints = false;

			canvas3D.PeGrid.LineControl = GridLineControl.Both;
			canvas3D.PeGrid.LineControl = GridLineControl.Both;
			canvas3D.PeString.SubTitle = "";
			canvas3D.PeString.XAxisLabel =  Nordanix.Controls.PropertieClass.GetText("LayerGraphView_Columns");
			canvas3D.PeFont.MainTitle.Bold = true;
			canvas3D.PeFont.SubTitle.Bold = true;
			canvas3D.PeFont.Label.Bold = true;
			canvas3D.PeFont.FontSize = FontSize.Large;
			canvas3D.PeConfigure.CacheBmp = true;
			canvas3D.PeConfigure.PrepareImages = true;
			
			canvas3D.PeConfigure.TextShadows = TextShadows.Enabled;
			canvas3D.PeConfigure.BorderTypes =   Gigasoft.ProEssentials.Enums.TABorder.None;			
			canvas3D.PeUserInterface.Allow.FocalRect = false;
			canvas3D.PeUserInterface.RotationDetail = RotationDetail.Medium;
			canvas3D.PeUserInterface.RotationSpeed = 50;
			canvas3D.PeUserInterface.RotationIncrement = RotationIncrement.EveryFour;
		}
		#endregion

		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}
		/// <summary>
		/// Pairs with GetWindowPosition in the constructor, so the next instance opens at the saved
		/// position.
		/// </summary>
		private void LayerGraphView_FormClosing(object sender, FormClosingEventArgs e)
		{
			FormUtil.SaveWindowPosition(this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnClose = new System.Windows.Forms.Button();
			this.canvas3D = new Gigasoft.ProEssentials.Pe3do();
			this.canvas2D = new Gigasoft.ProEssentials.Pesgo();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btnClose.Location = new System.Drawing.Point(840, 652);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 0;
			this.btnClose.Text = Nordanix.ResourceReader.Resources.Text.GetText("LayerGraphView_Close");
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// canvas3D
			// 
			this.canvas3D.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.canvas3D.Location = new System.Drawing.Point(12, 12);
			this.canvas3D.Name = "canvas3D";
			this.canvas3D.Size = new System.Drawing.Size(899, 630);
			this.canvas3D.TabIndex = 1;
			this.canvas3D.Text = Nordanix.ResourceReader.Resources.Text.GetText("Graph");
			this.canvas3D.Visible = false;
			// 
			// canvas2D
			// 
			this.canvas2D.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.canvas2D.Location = new System.Drawing.Point(12, 12);
			this.canvas2D.Name = "canvas2D";
			this.canvas2D.Size = new System.Drawing.Size(899, 630);
			this.canvas2D.TabIndex = 2;
			this.canvas2D.Text = Nordanix.ResourceReader.Resources.Text.GetText("LayerGraphView_pesgo1");
			this.canvas2D.Visible = false;
			// 
			// LayerGraphView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(923, 683);
			this.Controls.Add(this.canvas2D);
			this.Controls.Add(this.canvas3D);
			this.Controls.Add(this.btnClose);
			this.Name = "LayerGraphView";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Nordanix.ResourceReader.Resources.Text.GetText("LayerGraphView_LayerGraphView");
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LayerGraphView_FormClosing);
			this.ResumeLayout(false);

		}
		#endregion
		private Gigasoft.ProEssentials.Pesgo canvas2D;
	}
}
