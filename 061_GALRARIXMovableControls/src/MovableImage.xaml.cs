using System.Windows.Controls;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows;
using System.Globalization;
using GALRARIX.MovableControls.Properties;
using GALRARIX.MovableControls.ViewModel;

namespace GALRARIX.MovableControls
{
    /// <summary>
    /// this is movable image control, it hosts an image , and
    /// it extends basic abstract movable content control. this
    /// movable image can be resized by resizedecorator control
    /// and it has movable buttons to standardize its location within the note section.
    /// </summary>
    public partial class MovableImage : MovableContentControl, IDisposable
    {
        #region FIELDS
        /// <summary>
        /// Kept open for the image's lifetime because CacheOption None makes the BitmapImage read
        /// from it on demand.
        /// </summary>
        MemoryStream mBitmapMemoryStream;
        bool disposed = false;
        MovableImageControlViewModel mMovableImageControlViewModel;
        #endregion

        #region CONSTRUCTORS
        
        /// <summary>
        /// constructor
        /// </summary>
        public MovableImage(MovableImageControlViewModel movableImageControlViewModel)
            :base(movableImageControlViewModel, 110)
        {
            // Stored separately from the base field so image-specific members such as ImagePath
            // and Content are reachable without casting.
            this.mMovableImageControlViewModel = movableImageControlViewModel;

            InitializeComponent();

            // A file path is loaded first; saved content, when present, then replaces it.
            if (!string.IsNullOrEmpty(mMovableImageControlViewModel.ImagePath))
            {
                SetImage();
            }            

            if (mMovableImageControlViewModel.Content != null)
            {
                MovableObjectsContent = Convert.FromBase64String(mMovableImageControlViewModel.Content);
            }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// cleanup method will be called to dispose of resources.
        /// </summary>
        void Cleanup()
        {
            // Detaching the stream before disposing keeps the image from reading a closed stream.
            if (this.movableImage.Source != null && ((BitmapImage)movableImage.Source).StreamSource != null)
            {
                ((BitmapImage)movableImage.Source).StreamSource = null;
            }

            if (mBitmapMemoryStream != null)
            {
                mBitmapMemoryStream.Dispose();
                mBitmapMemoryStream = null;
            }
        }

        /// <summary>
        /// Dispose calls cleanup function which disposes.
        /// </summary>
        public override void Dispose()
        {
            if (!this.disposed)
            {
                Cleanup();

                // Dispose can run more than once through OnDelete; the disposed flag makes later
                // calls do nothing.
                GC.SuppressFinalize(this);
                this.disposed = true;
            }
        }

        /// <summary>
        /// This virtual function needs to be overridden, if extra actions are needed other the destructing the object.
        /// As of now this will override only in image control for destructing and disposing streams caused by mouse event.
        /// </summary>
        public override bool OnDelete()
        {
            Dispose();
            // Returns true once disposed, allowing the container to remove the block.
            return disposed;
        }

        /// <summary>
        /// This function converts image to byte array
        /// </summary>
        void SetImage()
        {
            try
            {
                if (!string.IsNullOrEmpty(mMovableImageControlViewModel.ImagePath))
                {
                    // The file is re-encoded as JPEG into memory so the image no longer depends on
                    // the file, which is then released.
                    Bitmap bmp = new Bitmap(mMovableImageControlViewModel.ImagePath);
                    BitmapImage bmpImage = new BitmapImage();
                    mBitmapMemoryStream = new MemoryStream();
                    bmp.Save(mBitmapMemoryStream, ImageFormat.Jpeg);
                    bmpImage.BeginInit();
                    // Rewinds after Save, which leaves the stream at its end, so decoding starts
                    // at the first byte.
                    mBitmapMemoryStream.Seek(0, SeekOrigin.Begin);
                    bmpImage.CacheOption = BitmapCacheOption.None;
                    bmpImage.StreamSource = mBitmapMemoryStream;
                    bmpImage.EndInit();
                    this.movableImage.Source = bmpImage;
                    bmp.Dispose();
                    // Clearing the path keeps the file from being loaded again for this view
                    // model.
                    mMovableImageControlViewModel.ImagePath = string.Empty;
                }
            }
            catch (Exception)
            {
                // Any failure, including a missing file or unsupported format, is shown to the
                // user; the block then shows its saved content, if any, and otherwise no image.
                string messageToDisplay = string.Format(CultureInfo.CurrentCulture, Properties.Resources.InvalidImageFile, Path.GetFileName(mMovableImageControlViewModel.ImagePath));
                string caption = Properties.Resources.SoftMaxPro;
                MessageBox.Show(messageToDisplay, caption);
                mMovableImageControlViewModel.ImagePath = string.Empty;
            }
        }

        /// <summary>
        /// Gives the focus to the image when the mouse is pressed on it.
        /// </summary>
        void MovableImage_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //   very important 
            //   the image item actula does not get the focus as 
            //bg area is also catching the mouse down event 
            movableImage.Focus();
        }
        #endregion

        /// <summary>
        /// Bytes read back here are whatever the image stream holds, JPEG when loaded from a file.
        /// </summary>
        public override byte[] MovableObjectsContent
        {
            get
            {
                return ImageUtilities.ByteArrayFromImage(this.movableImage.Source as BitmapImage);
            }
            set
            {
                this.movableImage.Source = ImageUtilities.ImageFromByteArray(value);
            }
        }
    }
}
