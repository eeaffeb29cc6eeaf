using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using BelleRo.Utilities.BaseTypes;

namespace Pellalin.NX.Controls
{

   /// <summary>
   /// Panel that lays children out in fixed Rows by Columns tiles of equal size, scaled by zoom and
   /// shifted by pan and scroll inherited from the well display container.
   /// </summary>
   public class TilingUniformGrid : Panel
   {
      /* 
       * This is a custom UniformGrid, which hands out cells within a grid structure 
       * having a constant cell width and height.  It's customized so it can only display
       * consistently sized items and to provide padding.  It also currently uses fixed items in the 
       * grid, although this could be enhanced to allow the number of rows and columns to vary 
       * dynamically as items are added/removed from the Children collection.
       */

      public static readonly DependencyProperty ColumnsProperty =
      DependencyProperty.Register("Columns", typeof(int), typeof(TilingUniformGrid), new FrameworkPropertyMetadata(1,
         FrameworkPropertyMetadataOptions.AffectsMeasure |
         FrameworkPropertyMetadataOptions.AffectsArrange |
         FrameworkPropertyMetadataOptions.AffectsRender, _HandleColumnsChanged),
      (columns) => (int) columns > 0);

      public static readonly DependencyProperty RowsProperty =
      DependencyProperty.Register("Rows", typeof(int), typeof(TilingUniformGrid), new FrameworkPropertyMetadata(1,
         FrameworkPropertyMetadataOptions.AffectsMeasure |
         FrameworkPropertyMetadataOptions.AffectsArrange |
         FrameworkPropertyMetadataOptions.AffectsRender, _HandleRowsChanged),
      (rows) => (int) rows > 0);

      /// <summary>
      /// A change of row or column count needs only a redraw here since the metadata already forces
      /// measure and arrange.
      /// </summary>
      static void _HandleRowsChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
      {
         var grid = d as TilingUniformGrid;
         if (grid != null) {
            grid.InvalidateVisual();
         }
      }

      static void _HandleColumnsChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
      {
         var grid = d as TilingUniformGrid;
         if (grid != null) {
            grid.InvalidateVisual();
         }
      }

      public int Columns
      {
         get { return (int) GetValue(ColumnsProperty); }
         set { SetValue(ColumnsProperty, value); }
      }

      public int Rows
      {
         get { return (int) GetValue(RowsProperty); }
         set { SetValue(RowsProperty, value); }
      }

      // these are all fudge factors to allow our created cells (which are derived from dynamically
      // created grids) to behave more transparently (so the initial sizing of the grid is apparent
      // up the visual logical tree and not re-sized inside the cells).  The use of these factors looks
      // like they could be refined.
      double _x0;
      double _y0;
      double _lastMaximumDesiredWidth;
      double _lastMaximumDesiredHeight;
      double _effectiveHeight;
      double _effectiveWidth;

      /// <summary>
      /// These read attached values set by the well display container higher in the tree.
      /// </summary>
      double _Zoom { get { return (double) GetValue(WellDisplayContainer.ZoomProperty); } }
      double _Pan { get { return (double) GetValue(WellDisplayContainer.PanProperty); } }
      double _Scroll { get { return (double) GetValue(WellDisplayContainer.ScrollProperty); } }

      protected override Size MeasureOverride( Size availableSize )
      {
         base.MeasureOverride(availableSize);

         // Children are measured at one cell's share of the space, e.g. 600 wide over 3 columns
         // gives 200.
         Size stretchSize = new Size(availableSize.Width / Columns, availableSize.Height / Rows);
         var count = InternalChildren.Count;

         _lastMaximumDesiredWidth = 0;
         _lastMaximumDesiredHeight = 0;

         for (var i = 0; i < count; i++) {
            UIElement currentChild = InternalChildren[i];
            currentChild.Measure(stretchSize);

            Size desiredSize = currentChild.DesiredSize;
            if (_lastMaximumDesiredWidth < desiredSize.Width)
               _lastMaximumDesiredWidth = desiredSize.Width;
            if (_lastMaximumDesiredHeight < desiredSize.Height)
               _lastMaximumDesiredHeight = desiredSize.Height;
         }

         // An infinite size cannot be returned from measure, so a finite 2000 is substituted when
         // the parent offers unbounded space.
         if (double.IsInfinity(availableSize.Height)) {
            availableSize.Height = 2000;  // this is just so it'll draw something.
         }
         if (double.IsInfinity(availableSize.Width)) {
            availableSize.Width = 2000;  // this is just so it'll draw something.
         }
         return availableSize;
      }

      protected override Size ArrangeOverride( Size finalSize )
      {
         // Without any child having a positive desired size there is no aspect ratio, so all
         // children get an empty rect.
         if (_lastMaximumDesiredWidth > 0 && _lastMaximumDesiredHeight > 0) {
            // check to see which dimension will control the size, width or height
            var ratio = Rows*_lastMaximumDesiredHeight/(Columns*_lastMaximumDesiredWidth);
            var finalRatio = finalSize.Height/finalSize.Width;
            if (finalRatio > ratio) {
               // width will control the sizing
               _effectiveWidth = finalSize.Width;
               _effectiveHeight = _effectiveWidth*ratio;
               _y0 = _Scroll + (finalSize.Height - _effectiveHeight) / 2 - (_Zoom - 1) * _effectiveHeight / 2; // offset so zoom is pinned to center
               _x0 = _Pan - (_Zoom - 1) * _effectiveWidth / 2; // offset so zoom is pinned to center
            } else {
               // height will control the sizing
               _effectiveHeight = finalSize.Height;
               _effectiveWidth = _effectiveHeight/ratio;
               _x0 = _Pan + (finalSize.Width - _effectiveWidth) / 2 - (_Zoom - 1) * _effectiveWidth / 2; // offset so zoom is pinned to center
               _y0 = _Scroll - (_Zoom - 1) * _effectiveHeight / 2; // offset so zoom is pinned to center
            }

            // compute the cell dimensions to fill the area of the child area given
            // any zoom factors.
            var width = _Zoom*_effectiveWidth/Columns;
            var height = _Zoom*_effectiveHeight/Rows;
            var rect = new Rect(_x0, _y0, width, height);

            // The minus one keeps a tile that ends just at the right edge from starting another
            // column.
            var rightMostPoint = _x0 + _Zoom*_effectiveWidth - 1;
            foreach (UIElement element in InternalChildren) {
               element.Arrange(rect);
               // Collapsed children still get arranged but take no tile slot.
               if (element.Visibility != Visibility.Collapsed) {
                  // increment the tile x position by the grid width
                  // this aligns the positions with overhanging seams
                  rect.X += (width + 0.5);
                  if (rect.X >= rightMostPoint) {
                     // row wrap.
                     rect.Y += (height + 0.5);
                     rect.X = _x0;
                  }
               }
            }
         } else {
            var rect = new Rect(0, 0, 0, 0);
            foreach (UIElement element in InternalChildren) {
               element.Arrange(rect);
            }
         }
         // Effective size is raised after every arrange so the container can follow zoom and fit
         // changes.
         this.RaiseEvent(new GridEffectiveSizeChangedEventArgs(WellDisplayContainer.GridEffectiveSizeChangedEvent,
                                                               this, _effectiveWidth, _effectiveHeight));
         return finalSize;
      }

      /// <summary>
      /// Maps a screen point to source-image pixels by removing the tile origin and dividing by
      /// zoom times the source-to-screen ratio, then clamps into the image; e.g. origin 10, point
      /// 110, zoom 2, ratio 1 gives x 50.
      /// </summary>
      public Point GetPixelCoordinate(Point getPosition)
      {
         var sourceToScreenPixelRatio = (double) GetValue(WellDisplayContainer.SourceToScreenPixelRatioProperty);
         var zoom = _Zoom * sourceToScreenPixelRatio;
         var x = (-_x0 + getPosition.X)/zoom;
         var y = (-_y0 + getPosition.Y)/zoom;

         // clamp
         x = Math.Max(0, x);
         x = Math.Min(_effectiveWidth / sourceToScreenPixelRatio - 1, x);
         y = Math.Max(0, y);
         y = Math.Min(_effectiveHeight / sourceToScreenPixelRatio - 1, y);

         return new Point(x, y);
      }

      /// <summary>
      /// Same mapping as GetPixelCoordinate but unclamped, so it reports whether the point lies
      /// inside the image.
      /// </summary>
      public bool IsScreenPositionWithinImageArea( Point position )
      {
         var sourceToScreenPixelRatio = (double)GetValue(WellDisplayContainer.SourceToScreenPixelRatioProperty);
         var zoom = _Zoom * sourceToScreenPixelRatio;
         double x = (-_x0 + position.X) / zoom;
         double y = (-_y0 + position.Y) / zoom;
         return x >= 0 && y >= 0 && x < _effectiveWidth / sourceToScreenPixelRatio && y < _effectiveHeight / sourceToScreenPixelRatio;
      }
   }

}
