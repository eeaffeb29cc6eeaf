/*
 * Puts a LayoutViewBase plate grid inside a docked panel that scrolls once the grid would shrink
 * below its minimum cell size. pnlMatrix_Resize does all the sizing. It runs when the panel
 * resizes, when the grid reports a cell resize, and when SizeLayout is called. ScrollToA1 moves
 * the scroll position to a corner chosen by the plate orientation.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Apex.Extensibility.Layouts;

namespace Apex.LabwareLib.Graph
{
	public class LayoutView : System.Windows.Forms.UserControl
	{
		private LayoutViewBase layoutView2;
		private System.Windows.Forms.Panel pnlMatrix;
		private System.ComponentModel.Container components = null;

		public LayoutView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		// Matrix ----------------------------------------------------------
		public LayoutViewBase Matrix
		{
			get 
			{ 
				return layoutView2; 
			}
		}

		/// <summary>
		/// Landscape scrolls to the top-left corner, Portrait to the top-right, OppositeLandscape
		/// to the bottom-right and OppositePortrait to the bottom-left.
		/// </summary>
		public void ScrollToA1()
		{
			if (layoutView2.Orientation == PlateOrientation.Landscape)
				pnlMatrix.AutoScrollPosition = new Point(0, 0);
			if (layoutView2.Orientation == PlateOrientation.Portrait)
				pnlMatrix.AutoScrollPosition = new Point(layoutView2.Width, 0);
			if (layoutView2.Orientation == PlateOrientation.OppositeLandscape)
				pnlMatrix.AutoScrollPosition = new Point(layoutView2.Width,layoutView2.Height);
			if (layoutView2.Orientation == PlateOrientation.OppositePortrait)
				pnlMatrix.AutoScrollPosition = new Point(0,layoutView2.Height);
		}

		/// <summary>
		/// Hides the control's own BorderStyle and passes the value to the panel instead.
		/// </summary>
		[System.ComponentModel.DefaultValue(BorderStyle.None)]
		public new BorderStyle BorderStyle
		{
			get { return pnlMatrix.BorderStyle; }
			set { pnlMatrix.BorderStyle = value; }
		}
		// --------------------------------------------------------------------

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )	
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlMatrix = new System.Windows.Forms.Panel();
			this.layoutView2 = new Apex.LabwareLib.Graph.LayoutViewBase();
			this.pnlMatrix.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlMatrix
			// 
			this.pnlMatrix.Controls.Add(this.layoutView2);
			this.pnlMatrix.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMatrix.Location = new System.Drawing.Point(0, 0);
			this.pnlMatrix.Name = "pnlMatrix";
			this.pnlMatrix.Size = new System.Drawing.Size(392, 304);
			this.pnlMatrix.TabIndex = 0;
			this.pnlMatrix.Resize += new System.EventHandler(this.pnlMatrix_Resize);
			// 
			// layoutView2
			// 
			this.layoutView2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.layoutView2.ExtendedSelect = false;
			this.layoutView2.FocusedWell = new System.Drawing.Point(-1, -1);
			this.layoutView2.Location = new System.Drawing.Point(0, 0);
			this.layoutView2.MinCellHeight = 45;
			this.layoutView2.MinCellWidth = 45;
			this.layoutView2.Name = "layoutView2";
			this.layoutView2.PlateData = null;
			this.layoutView2.ResultPlateData = null;
			this.layoutView2.ShowHeaders = true;
			this.layoutView2.ShowState = false;
			this.layoutView2.Size = new System.Drawing.Size(392, 304);
			this.layoutView2.TabIndex = 0;
			this.layoutView2.WellData = null;
			this.layoutView2.CellResized += new Apex.LabwareLib.Graph.LayoutViewBase.CellResizedHandler(this.layoutView2_CellResized);
			// 
			// LayoutView
			// 
			this.Controls.Add(this.pnlMatrix);
			this.Name = "LayoutView";
			this.Size = new System.Drawing.Size(392, 304);
			this.pnlMatrix.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		public void SizeLayout()
		{
			this.pnlMatrix_Resize(null,null);
		}


		/// <summary>
		/// The scroll minimum is Columns times MinCellWidth by Rows times MinCellHeight. With 12
		/// columns, 8 rows and 45-pixel cells that is 540×360. A 400×300 panel is smaller (408 &lt;
		/// 540), so the grid becomes 532×352 and scrollbars appear. Otherwise the grid fills the
		/// panel width less 8.
		/// </summary>
		private void pnlMatrix_Resize(object sender, System.EventArgs e)
		{
			// Skipped in the designer, where the layout has no plate dimensions.
			if (DesignMode)
				return;

			pnlMatrix.Size = new Size(Width - pnlMatrix.Left - 8, Height - pnlMatrix.Top - 8);
			pnlMatrix.AutoScrollMinSize = new Size(layoutView2.Columns * Matrix.MinCellWidth, layoutView2.Rows * Matrix.MinCellHeight);

			if (pnlMatrix.Width + 8 < pnlMatrix.AutoScrollMinSize.Width || pnlMatrix.Height + 8 < pnlMatrix.AutoScrollMinSize.Height)
				layoutView2.Size = new Size(pnlMatrix.AutoScrollMinSize.Width - 8, pnlMatrix.AutoScrollMinSize.Height - 8);
			else
				layoutView2.Size = new Size(pnlMatrix.Width - 8, pnlMatrix.Height);

		}

		private void layoutView2_CellResized(SizeF size)
		{
			pnlMatrix_Resize(null,null);
		}


	}
}
