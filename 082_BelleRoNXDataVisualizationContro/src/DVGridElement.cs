using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelleRo.NX.DataVisualizationControls
{
	/// <summary>
	/// Stacks its image layers on top of each other. The image is fitted into the element, scaled
	/// by the inherited Zoom and centred on the image point (Pan + 0.5, Scroll + 0.5), the same
	/// fractions the ImageZoomControl shows; what falls outside is clipped. After each arrange the
	/// fitted scale and the aspect ratio bubble up as GridElementChanged, and derived displays are
	/// told through ArrangementChanged.
	/// </summary>
	public class DVGridElement : Panel
	{
		public static readonly DependencyProperty ZoomProperty =
			DVImageDisplayContainer.ZoomProperty.AddOwner(typeof(DVGridElement),
				new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty PanProperty =
			DVImageDisplayContainer.PanProperty.AddOwner(typeof(DVGridElement),
				new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty ScrollProperty =
			DVImageDisplayContainer.ScrollProperty.AddOwner(typeof(DVGridElement),
				new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.Inherits));

		private double _lastSourceToScreenPixelRatio = double.NaN;
		private double _lastAspectRatio = double.NaN;

		public DVGridElement()
		{
			ClipToBounds = true;
		}

		public double Zoom
		{
			get { return (double)GetValue(ZoomProperty); }
			set { SetValue(ZoomProperty, value); }
		}

		public double Pan
		{
			get { return (double)GetValue(PanProperty); }
			set { SetValue(PanProperty, value); }
		}

		public double Scroll
		{
			get { return (double)GetValue(ScrollProperty); }
			set { SetValue(ScrollProperty, value); }
		}

		/// <summary>
		/// The width this element was last arranged to.
		/// </summary>
		public double AvailableWidth { get; private set; }

		/// <summary>
		/// Called after every arrange, once the layers have their new place.
		/// </summary>
		protected virtual void ArrangementChanged()
		{
		}

		/// <summary>
		/// Size of the displayed image in source pixels: that of the first layer with a source.
		/// </summary>
		private Size _GetSourceSize()
		{
			foreach (UIElement child in InternalChildren)
			{
				var image = child as Image;
				if (image != null && image.Source != null && image.Source.Width > 0 && image.Source.Height > 0)
				{
					return new Size(image.Source.Width, image.Source.Height);
				}
			}
			return Size.Empty;
		}

		/// <summary>
		/// Screen units per source pixel when the whole image fits the given size; 1 when the size
		/// is unbounded.
		/// </summary>
		private static double _GetFitScale(Size sourceSize, Size size)
		{
			double scale = Math.Min(size.Width / sourceSize.Width, size.Height / sourceSize.Height);
			return double.IsInfinity(scale) ? 1.0 : scale;
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			Size sourceSize = _GetSourceSize();
			if (sourceSize.IsEmpty)
			{
				var desired = new Size();
				foreach (UIElement child in InternalChildren)
				{
					child.Measure(availableSize);
					desired.Width = Math.Max(desired.Width, child.DesiredSize.Width);
					desired.Height = Math.Max(desired.Height, child.DesiredSize.Height);
				}
				return desired;
			}

			double scale = _GetFitScale(sourceSize, availableSize);
			var fitted = new Size(sourceSize.Width * scale, sourceSize.Height * scale);
			var zoomed = new Size(fitted.Width * Zoom, fitted.Height * Zoom);
			foreach (UIElement child in InternalChildren)
			{
				child.Measure(zoomed);
			}
			return fitted;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			AvailableWidth = finalSize.Width;

			Size sourceSize = _GetSourceSize();
			double scale = 1.0;
			Rect layerRect = new Rect(finalSize);
			if (!sourceSize.IsEmpty)
			{
				scale = _GetFitScale(sourceSize, finalSize);
				double width = sourceSize.Width * scale * Zoom;
				double height = sourceSize.Height * scale * Zoom;
				layerRect = new Rect(finalSize.Width / 2.0 - (Pan + 0.5) * width,
									 finalSize.Height / 2.0 - (Scroll + 0.5) * height,
									 width, height);
			}

			foreach (UIElement child in InternalChildren)
			{
				child.Arrange(layerRect);
			}

			double aspectRatio = finalSize.Height > 0 ? finalSize.Width / finalSize.Height : 1.0;
			if (!scale.Equals(_lastSourceToScreenPixelRatio) || !aspectRatio.Equals(_lastAspectRatio))
			{
				_lastSourceToScreenPixelRatio = scale;
				_lastAspectRatio = aspectRatio;
				RaiseEvent(new GridElementChangedEventArgs(DVImageDisplayContainer.GridElementChangedEvent, this,
					scale, Zoom, aspectRatio));
			}

			ArrangementChanged();
			return finalSize;
		}
	}
}
