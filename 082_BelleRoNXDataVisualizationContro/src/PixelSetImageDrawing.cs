/*
 * Keeps an off-screen 32-bit buffer of pen colours and mirrors it into a WPF WriteableBitmap,
 * which an ImageDrawing shows at one image pixel per unit. WritePixel changes only the buffer and
 * reports each pixel's previous and new colour to the attached undo item. UpdateDrawing then
 * queues a copy of the whole buffer into the bitmap. GenerateMask reads the buffer back and turns
 * each pen colour into a small per-pixel label. An undo item must be attached with
 * SetUndoAndRedoItem before drawing, because WritePixel ignores every write while none is set.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BelleRo.ImageAnalysis.AdvancedProcessing;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.NX.DataVisualizationControls
{
    public class PixelSetImageDrawing : IDisposable
    {
        private Pixels32 _propertyPixels;
        private IUndoAndRedoItem _undoAndRedoItem;

        internal ImageDrawing ImageDrawing { get; private set; }

        /// <summary>
        /// Setting this replaces the buffer and disposes the old one, so no caller may keep using a
        /// previous buffer. Assigning null only releases the current one.
        /// </summary>
        internal Pixels32 DrawingPixels
        {
            get
            {
                return _propertyPixels;
            }
            private set
            {
                var oldPixels = _propertyPixels;
                _propertyPixels = value;

                if (oldPixels != null)
                {
                    oldPixels.Dispose();
                }
            }
        }

        internal int Width { get; private set; }
        internal int Height { get; private set; }

        private readonly WriteableBitmap _bitmap;
        private bool _alreadyDisposed;

        internal PixelSetImageDrawing(int width, int height)
        {
            ImageDrawing = new ImageDrawing();
            Width = width;
            Height = height;

            DrawingPixels = new Pixels32(width, height);
            // The bitmap's size is fixed here, and _UpdateWpfDrawing copies a rectangle the size
            // of the buffer into it, so the buffer must keep this width and height.
            _bitmap = new WriteableBitmap(Width, Height, 96, 96, PixelFormats.Bgra32, BitmapPalettes.Gray256);
            // Clear zeroes the buffer and copies it into the bitmap straight away, before the
            // bitmap becomes the ImageSource.
            Clear();

            ImageDrawing.Rect = new Rect(0, 0, Width, Height);
            ImageDrawing.ImageSource = _bitmap;
        }

        internal void SetUndoAndRedoItem(IUndoAndRedoItem undoAndRedoItem)
        {
            _undoAndRedoItem = undoAndRedoItem;
        }

        internal void Clear()
        {
            PixelOperations.ZeroPixels(DrawingPixels);
            _UpdateWpfDrawing();
        }

        /// <summary>
        /// Copies the full buffer synchronously, and the bitmap must be touched on the thread that
        /// owns it. UpdateDrawing queues this method through AppContext.BeginInvoke instead of
        /// calling it directly.
        /// </summary>
        private void _UpdateWpfDrawing()
        {
            _bitmap.WritePixels(
                new Int32Rect(0, 0, DrawingPixels.Width, DrawingPixels.Height),
                DrawingPixels.PixelData,
                DrawingPixels.BufferSize,
                DrawingPixels.Stride);
        }

        /// <summary>
        /// Returns before the bitmap changes. Each call queues its own full copy of the buffer.
        /// </summary>
        public void UpdateDrawing()
        {
            var action = new Action(_UpdateWpfDrawing);
            AppContext.BeginInvoke(action);
        }

        public void WritePixel(int x, int y, ArgbQuad color, bool drawBorder)
        {
            if (_undoAndRedoItem == null) return;

            // Coordinates outside the buffer are dropped, for example x = Width.
            if (y < 0 || y >= DrawingPixels.Height || x < 0 || x >= DrawingPixels.Width) return;

            var oldColor = DrawingPixels.GetPixelValue(x, y);

            // In border mode, a pixel that already holds either fill colour is left as it is and
            // records no undo state. This lets halo and edge passes paint only around an object.
            if (drawBorder && (oldColor == PixelSetRegion.DrawingColor || oldColor == PixelSetRegion.Drawing2Color))
                return;

            var point = new Point { X = x, Y = y };
            // The old colour is recorded before the write. The undo item keeps only the first old
            // colour for each point, so repeated writes still restore the colour the pixel had
            // before the edit.
            _undoAndRedoItem.AddUndoState(new Tuple<Point, ArgbQuad>(point, oldColor));

            ArgbQuad newColor = new ArgbQuad
            {
                A = color.A,
                R = color.R,
                G = color.G,
                B = color.B
            };

            DrawingPixels.SetPixelValue(x, y, newColor);
            _undoAndRedoItem.AddRedoState(new Tuple<Point, ArgbQuad>(point, newColor));
        }

        /// <summary>
        /// The labels are 1 for the removal or Drawing3 colour, 2 for DrawingColor, 3 for
        /// Drawing2Color and 0 for anything else, including cleared pixels. For example, a pixel
        /// equal to A200 R255 G200 B0 becomes 2. The method returns null once the buffer has been
        /// released.
        /// </summary>
        internal unsafe Pixels16 GenerateMask()
        {
            if (DrawingPixels == null) return null;

            ArgbQuad drawingPen = PixelSetRegion.DrawingColor;
            ArgbQuad removalPen = PixelSetRegion.RemovalColor;
            ArgbQuad drawingPen2 = PixelSetRegion.Drawing2Color;
            ArgbQuad drawingPen3 = PixelSetRegion.Drawing3Color;

            var mask = new Pixels16(DrawingPixels.Width, DrawingPixels.Height);

            for (var row = 0; row < mask.Height; ++row)
            {
                var drawingRow = DrawingPixels.ArgbRow(row);
                var maskRow = mask[row];

                for (var col = 0; col < mask.Width; ++col)
                {
                    if (drawingRow[col] == removalPen || drawingRow[col] == drawingPen3)
                        maskRow[col] = 1;
                    else if (drawingRow[col] == drawingPen)
                        maskRow[col] = 2;
                    else if (drawingRow[col] == drawingPen2)
                        maskRow[col] = 3;
                    else
                        maskRow[col] = 0; // unset
                }
            }

            return mask;
        }

        ~PixelSetImageDrawing()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only an explicit Dispose releases the buffer. The finalizer path just marks the object
        /// as disposed.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                DrawingPixels = null;
            }

            _alreadyDisposed = true;
        }
    }
}
