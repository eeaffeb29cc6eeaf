/*
 * Models a rectangular read area in double coordinates that can hold a nested child region of
 * interest. ApplyRoi attaches a child whose Left and Top are offsets from this area's origin. Roi
 * and RoiCenter then resolve the chain recursively, adding up the offsets and taking the innermost
 * size. Without a child, Roi is the area itself.
 */
using System;
using Rect = System.Windows.Rect;
using Point = System.Windows.Point;

namespace SoftMaxPro.ParadigmPlugIn
{
	internal class MembraneReadArea
	{
		internal MembraneReadArea(double left, double top, double width, double height)
		{
			Left = left;
			Top = top;
			Width = width;
			Height = height;

		}

		internal MembraneReadArea(double width, double height)
			: this(0, 0, width, height)
		{ }

		internal MembraneReadArea(Rect initialArea)
			: this(initialArea.Left, initialArea.Top, initialArea.Width, initialArea.Height)
		{ }

		public double Left { get; private set; }

		public double Top { get; private set; }

		public double Width { get; private set; }

		public double Height { get; private set; }

		public Rect Roi { get { return GetRoiRect(); } }

		public Point RoiCenter
		{
			get
			{
				return new Point(RoiCenterX, RoiCenterY);
			}
		}

		public void ApplyRoi(MembraneReadArea membraneReadArea)
		{
			if (membraneReadArea == null || membraneReadArea.Roi.IsZeroArea())
				throw new InvalidOperationException("Region of interest cannot be null or zero size");

			// This compares the child's own Width and Height, not its resolved Roi, against this
			// area's size.
			if (membraneReadArea != null && (membraneReadArea.Width > Width || membraneReadArea.Height > Height))
				throw new InvalidOperationException("Region of interest cannot be bigger than the membrane");

			// Any earlier child is replaced, so applying again does not nest one level deeper.
			ChildRoi = membraneReadArea;
		}

		protected MembraneReadArea ChildRoi { get; set; }

		protected double RoiCenterX
		{
			get { return GetRoiLeft() + GetRoiWidth() / 2; }
		}

		protected double RoiCenterY
		{
			get { return GetRoiTop() + GetRoiHeight() / 2; }
		}

		private Rect GetRoiRect()
		{
			return new Rect(GetRoiLeft(), GetRoiTop(), GetRoiWidth(), GetRoiHeight());
		}

		private double GetRoiLeft()
		{
			// For example, an area with Left 10, a child with Left 2, and that child's own child
			// with Left 1 gives a Roi left of 13.
			return Left + (ChildRoi != null ? ChildRoi.GetRoiLeft() : 0);
		}

		private double GetRoiTop()
		{
			return Top + (ChildRoi != null ? ChildRoi.GetRoiTop() : 0);
		}

		private double GetRoiWidth()
		{
			return ChildRoi != null ? ChildRoi.GetRoiWidth() : Width;
		}

		private double GetRoiHeight()
		{
			return ChildRoi != null ? ChildRoi.GetRoiHeight() : Height;
		}
	}
}
