/*
 * Draws a single line in ForeColor along the top edge, or along the left edge when vertical.
 * LineStyles.Shadow3D adds a white line one pixel below it. Changing Direction swaps the control's
 * width and height so the long side follows the line.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Nordanix.Controls
{
	/// <summary>
	/// Summary description for LineControl.
	/// </summary>
	public class LineControl : System.Windows.Forms.UserControl
	{
		private LineDirection _direction = LineDirection.Horizontal;
		private LineStyles _style;

		private System.ComponentModel.Container components;

        public LineControl()
		{
			InitializeComponent();
		}

		public LineDirection Direction
		{
			get { return _direction; }
			set
			{
				// The guard stops setting the same direction twice from swapping the size back.
				if (_direction != value)
				{
					_direction = value;
					// For example, the default 100×8 horizontal control becomes 8×100 when made
					// vertical.
					this.Size = new System.Drawing.Size(this.Size.Height,this.Size.Width); // reverse the sizes
					this.Refresh();
				}

			}
		}

		public LineStyles LineStyle
		{
			get { return _style; }
			set
			{
				_style = value;
				this.Refresh();

			}
		}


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

		protected override void OnPaint(PaintEventArgs e)
		{
			// Draws along the edge of the control; a partial repaint is clipped by the graphics
			// to the invalidated part.
			int startX = this.ClientRectangle.X;
			int stopX;
			int startY = this.ClientRectangle.Y;
			int stopY;

			if (_direction == LineDirection.Horizontal)
			{
				// A horizontal line runs along y = top from the left edge to X + Width.
				stopX = this.ClientRectangle.X + this.ClientRectangle.Width;
				stopY = this.ClientRectangle.Y;
			}
			else
			{
				stopX = this.ClientRectangle.X;
				stopY = this.ClientRectangle.Y + this.ClientRectangle.Height;
			}
			e.Graphics.DrawLine(new Pen(this.ForeColor),startX,startY,stopX,stopY);
			if (_style == LineStyles.Shadow3D)
			{
				// The shadow is offset one pixel down in both directions, so for a vertical line
				// it lies along the same left edge, one pixel lower.
				e.Graphics.DrawLine(Pens.White,startX,startY+1,stopX,stopY+1);
			}
		}

		private void InitializeComponent()
		{
			// 
			// LineControl
			// 
            this.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.Name = "LineControl";
			this.Size = new System.Drawing.Size(100, 8);

		}
	}
}
