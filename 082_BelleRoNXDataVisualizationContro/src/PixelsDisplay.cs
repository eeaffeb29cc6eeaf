/*
 * Shows a Pixels buffer as a WPF image: each PixelsSource change rebuilds Source, choosing
 * Indexed8 with the buffer's palette, Gray8, Bgr24 or Bgra32 from the bit depth. In live mode one
 * WriteableBitmap is kept and overwritten frame by frame until the size, depth, format or palette
 * colours change; otherwise a new BitmapSource is made each time. Before each allocation the
 * previous byte estimate is handed back through static delegates and the new one is requested, and
 * a refused request leaves either no image or an "OutOfMemory" resource image. Dispose and the
 * finalizer hand back the last estimate.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.NX.DataVisualizationControls
{
    public class PixelsDisplay : Image, IDisposable
    {
        /// <summary>
        /// Every change of the source buffer runs _UpdateFromPixels.
        /// </summary>
        public static readonly DependencyProperty PixelsSourceProperty =
            DependencyProperty.Register("PixelsSource",
            typeof (Pixels),
            typeof (PixelsDisplay),
            new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.AffectsRender,
                _OnPixelsSourceChanged));


        private static void _OnPixelsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PixelsDisplay image = (PixelsDisplay)d;
            image._UpdateFromPixels();
        }

        public Pixels PixelsSource
        {
            get { return (Pixels)GetValue(PixelsSourceProperty); }
            set
            {
                // Skips SetValue when the getter already returns this value; bindings and markup
                // set the property without passing through this setter.
                if (PixelsSource != value) 
                    SetValue(PixelsSourceProperty, value);
            }
        }

        /// <summary>
        /// Inherits lets a value set on an ancestor element flow down to this one.
        /// </summary>
        public static readonly DependencyProperty IsMostRecentClickOnSegmentationProperty =
            DependencyProperty.Register(
                "IsMostRecentClickOnSegmentation",
                typeof(bool),
                typeof(PixelsDisplay),
                new FrameworkPropertyMetadata(
                    false,
                    FrameworkPropertyMetadataOptions.Inherits
                    )
            );

        public bool IsMostRecentClickOnSegmentation
        {
            get { return (bool)GetValue(IsMostRecentClickOnSegmentationProperty); }
            set { SetValue(IsMostRecentClickOnSegmentationProperty, value); }
        }

        /// <summary>
        /// Switches the bitmap scaling mode between HighQuality and NearestNeighbor through
        /// _OnScalingModeChanged.
        /// </summary>
        public static readonly DependencyProperty HighQualityScalingProperty =
            DependencyProperty.Register("HighQualityScaling",
                typeof (bool),
                typeof (PixelsDisplay),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    _OnScalingModeChanged));

        public bool HighQualityScaling
        {
            get { return (bool)GetValue(HighQualityScalingProperty); }
            set { SetValue(HighQualityScalingProperty, value); }
        }

        /// <summary>
        /// PixelsWidth, PixelsHeight, _pixelsBitDepth and _pixelsPalette describe the buffer behind
        /// the current bitmap; live mode compares the next frame against them to decide whether the
        /// WriteableBitmap can be reused.
        /// </summary>
        public int PixelsWidth { get; private set; }
        public int PixelsHeight { get; private set; }

        private int _pixelsBitDepth;
        private BitmapPalette _pixelsPalette;
        /// <summary>
        /// Bytes last granted by the request delegate, 0 when none are held; this amount is handed
        /// back before the next allocation and on dispose.
        /// </summary>
        private long _previousMemoryUsage;

        public PixelsDisplay()
        {
            _previousMemoryUsage = 0;
            // Nearest-neighbour scaling matches HighQualityScaling's default of false.
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
        }

        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(PixelsDisplay));

        /// <summary>
        /// Passes false so only the memory estimate is handed back; Source is left alone because
        /// the finalizer runs off the UI thread that owns this element.
        /// </summary>
        ~PixelsDisplay()
        {
            Dispose(false);
        }

        public static readonly DependencyProperty IsInLiveModeProperty =
            DependencyProperty.Register("IsInLiveMode",
                typeof (bool),
                typeof (PixelsDisplay),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.None
                ));

        // IsInLiveMode
        // When in Live mode, use a WritableBitmap instead of a BitmapSource for the 
        // Source property of this Image
        public bool IsInLiveMode
        {
            get { return (bool)GetValue(IsInLiveModeProperty); }
            set { SetValue(IsInLiveModeProperty, value); }
        }

        private void _UpdateFromPixels()
        {
            Pixels pixels = PixelsSource;
            if (pixels != null) 
            {
                s_log.Debug("_UpdateFromPixels");

                BitmapPalette indexedPalette = BitmapPalettes.Gray256;
                PixelFormat pixelFormat;
                // Any other depth throws NotSupportedException before any memory accounting or
                // recorded state changes.
                switch (pixels.BitDepth)
                {
                    case 8:
                        PixelsIndexedColor indexedPixels = pixels as PixelsIndexedColor;
                        if (indexedPixels != null)
                        {
                            pixelFormat = PixelFormats.Indexed8;
                            indexedPalette = indexedPixels.Palette;
                        }
                        else
                        {
                            pixelFormat = PixelFormats.Gray8;
                        }
                        break;
                    case 24:
                        pixelFormat = PixelFormats.Bgr24;
                        break;
                    case 32:
                        pixelFormat = PixelFormats.Bgra32;
                        break;
                    default:
                        throw new NotSupportedException("PixelDisplay only supports 8-bit and 32-bit pixels");
                }

                if (IsInLiveMode)
                {
                    // Reuse existing writeableBitmap in many cases because creating a writeable bitmap is expensive 
                    WriteableBitmap writeableBitmap = Source as WriteableBitmap;
                    // A new bitmap is allocated only when none exists or the size, depth, format or
                    // palette colours have changed; each colour-mapped frame brings a new palette
                    // object, so the colours are compared. Otherwise the pixels are written into
                    // the existing one.
                    if ((writeableBitmap == null) ||
                        (pixels.Width != PixelsWidth) ||
                        (pixels.Height != PixelsHeight) ||
                        (pixels.BitDepth != _pixelsBitDepth) ||
                        (writeableBitmap.Format != pixelFormat) ||
                        !indexedPalette.Colors.SequenceEqual(_pixelsPalette.Colors))
                    {
                        // The previous estimate is returned before the new one is requested, so
                        // the two are never counted together; if the request is refused, the old
                        // share is already released and the bitmap is dropped.
                        long newMemoryUsage = _GetMemoryUsage(pixels.Width, pixels.Height, pixels.BitDepth);
                        if (s_removeMemoryPressureDelegate != null && _previousMemoryUsage != 0)
                        {
                            s_removeMemoryPressureDelegate(_previousMemoryUsage);
                        }

                        bool memorySuccess = true;
                        if (s_requestMemoryToUseDelegate != null)
                        {
                            memorySuccess = s_requestMemoryToUseDelegate(newMemoryUsage);
                        }

                        if (memorySuccess)
                        {
                            // make sure these get reset because writeableBitmap might end up
                            // null if we run out of memory
                            PixelsWidth = pixels.Width;
                            PixelsHeight = pixels.Height;
                            _pixelsBitDepth = pixels.BitDepth;
                            _pixelsPalette = indexedPalette;
                            writeableBitmap = new WriteableBitmap(PixelsWidth,
                                                PixelsHeight,
                                                96,
                                                96,
                                                pixelFormat,
                                            indexedPalette);
                            _previousMemoryUsage = newMemoryUsage;
                        }
                        else
                        {
                            // we ran out of memory
                            _previousMemoryUsage = 0;
                            writeableBitmap = null;
                        }
                    }

                    if (writeableBitmap != null)
                    {
                        // Copies the whole frame into the bitmap, new or reused, using the
                        // buffer's own stride and size.
                        writeableBitmap.WritePixels(new Int32Rect(0, 0, PixelsWidth, PixelsHeight), pixels.PixelData, pixels.BufferSize, pixels.Stride);
                    }
                    // After a refused request writeableBitmap is null, so Source becomes null.
                    Source = writeableBitmap;
                }
                else
                {
                    // Outside live mode every change allocates a new bitmap, so the accounting
                    // runs every time.
                    long newMemoryUsage = _GetMemoryUsage(pixels.Width, pixels.Height, pixels.BitDepth);
                    if (s_removeMemoryPressureDelegate != null && _previousMemoryUsage != 0)
                    {
                        s_removeMemoryPressureDelegate(_previousMemoryUsage);
                    }

                    bool memorySuccess = true;
                    if (s_requestMemoryToUseDelegate != null)
                    {
                        memorySuccess = s_requestMemoryToUseDelegate(newMemoryUsage);
                    }

                    if (memorySuccess)
                    {
                        _previousMemoryUsage = newMemoryUsage;
                        PixelsWidth = pixels.Width;
                        PixelsHeight = pixels.Height;
                        _pixelsBitDepth = pixels.BitDepth;

                        BitmapSource bm = BitmapSource.Create(PixelsWidth,
                                            PixelsHeight,
                                            96,
                                            96,
                                            pixelFormat,
                                            indexedPalette,
                                            pixels.PixelData,
                                            pixels.BufferSize,
                                            pixels.Stride);
                        Source = bm;
                    }
                    else
                    {
                        // we ran out of memory
                        _previousMemoryUsage = 0;
                        // If no such resource is found, Source keeps its previous image, and the
                        // recorded width, height and depth keep their previous values too.
                        var image = TryFindResource("OutOfMemory") as Image;
                        if (image != null)
                        {
                            Source = image.Source;
                        }
                    }
                }
            }
            else
            {
                // A null buffer hands back the held estimate, clears the image and zeroes the
                // recorded size and depth.
                if (s_removeMemoryPressureDelegate != null && _previousMemoryUsage != 0)
                {
                    s_removeMemoryPressureDelegate(_previousMemoryUsage);
                    _previousMemoryUsage = 0;
                }
                PixelsWidth = 0;
                PixelsHeight = 0;
                _pixelsBitDepth = 0;
                Source = null;
            }
        }

        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands",
            Justification = "Pixels' bitdepth has already been verified, and will be one of 8, 24, or 32")]
        private long _GetMemoryUsage(int width, int height, int depth)
        {
            // Bytes per pixel are rounded up: 8 bits give 1, 24 give 3, 32 give 4. Example: 640 x
            // 480 at 24 bits is 640*3 = 1920 bytes per row, times 480 = 921,600. Rows are not
            // padded to a stride here, and the height is multiplied only after widening to long.
            int size = width * ((depth + 7) / 8);
            return ((long)size) * height;
        }

        /// <summary>
        /// Installs accounting hooks shared by every PixelsDisplay: the first is asked for a byte
        /// count before an allocation and returns whether it may go ahead, the second takes back
        /// bytes no longer held. Either may be null; then requests succeed and nothing is handed
        /// back.
        /// </summary>
        public static void SetMemoryManagementDelegates(Func<long, bool> addMemoryPressure, Action<long> removeMemoryPressure)
        {
            s_requestMemoryToUseDelegate = addMemoryPressure;
            s_removeMemoryPressureDelegate = removeMemoryPressure;
        }
        private static Func<long, bool> s_requestMemoryToUseDelegate;
        private static Action<long> s_removeMemoryPressureDelegate;

        private bool _alreadyDisposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// _alreadyDisposed lets the estimate be handed back at most once, so Dispose followed by
        /// finalization cannot release the same bytes twice; Dispose also calls
        /// GC.SuppressFinalize.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
                return;

            if (isDisposing)
            {
                Source = null;
            }
            if (s_removeMemoryPressureDelegate != null && _previousMemoryUsage != 0)
            {
                s_removeMemoryPressureDelegate(_previousMemoryUsage);
            }
            _alreadyDisposed = true;
        }

        private static void _OnScalingModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PixelsDisplay image = (PixelsDisplay)d;
            // True maps to HighQuality and false to NearestNeighbor, the same mode the constructor
            // sets.
            var scalingMode = (bool) e.NewValue ? BitmapScalingMode.HighQuality : BitmapScalingMode.NearestNeighbor;
            RenderOptions.SetBitmapScalingMode(image, scalingMode);
        }
    }
}
