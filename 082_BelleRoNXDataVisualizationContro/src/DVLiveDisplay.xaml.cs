/*
 * A Border that recomputes its AspectRatio on every arrange pass. The value is the arranged size
 * limited by the desired size of the _cLiveImageDisplay child.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BelleRo.NX.DataVisualizationControls
{
	/// <summary>
	/// Interaction logic for DVLiveDisplay.xaml
	/// </summary>
	public partial class DVLiveDisplay : Border
	{
		public DVLiveDisplay()
		{
			InitializeComponent();
		}

		#region Properties
		/// <summary>
		/// Registered with no layout flags, so setting it during arrange does not by itself queue
		/// another layout pass.
		/// </summary>
		public static readonly DependencyProperty AspectRatioProperty =
  DependencyProperty.Register(
	  "AspectRatio", typeof(double),
	  typeof(DVLiveDisplay), 
	  new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.None));


		public double AspectRatio
		{
			get { return (double)GetValue(AspectRatioProperty); }
			set { SetValue(AspectRatioProperty, value); }
		} 
		#endregion


		#region LayoutoverrideMethods
		/// <summary>
		/// DesiredSize comes from the earlier measure pass, so the ratio reflects the child's
		/// wanted size capped by the final size.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			Size newSize = base.ArrangeOverride(finalSize);

			_UpdateAspectRatio(_cLiveImageDisplay, finalSize.Width, finalSize.Height);

			return newSize;
		}

		#endregion

		#region Helpers
		private void _UpdateAspectRatio(UIElement element, double width, double height)
		{
			//
			// Update the image container's AspectRatio to match the image's aspect ratio exactly to ensure
			// pixel-aligned display by not using Stretch = Uniform.
			//
			double constrainedWidth = Math.Min(width, element.DesiredSize.Width);
			double constrainedHeight = Math.Min(height, element.DesiredSize.Height);
			// For 800x600 arranged and 640x480 desired this gives 640 / 480, about 1.333; a zero
			// height gives infinity, or NaN when the width is zero too.
			AspectRatio = constrainedWidth / constrainedHeight;
		}

		#endregion


	}
}
