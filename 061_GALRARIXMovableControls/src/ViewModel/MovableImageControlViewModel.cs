namespace GALRARIX.MovableControls.ViewModel
{
    /// <summary>
    ///   The Movable Image Control view model.
    /// </summary>
    public class MovableImageControlViewModel : MovableControlViewModel
    {
        /// <summary>
        ///   The image path
        /// </summary>
        private string mImagePath;

        /// <summary>
        ///   Instantiates MovableImageControlViewModel
        /// </summary>
        public MovableImageControlViewModel()
        {
        }

        /// <summary>
        ///   Instantiates MovableImageControlViewModel with Image Path
        /// </summary>
        /// <param name="imagePath"></param>
        public MovableImageControlViewModel(string imagePath)
        {
            // The path is stored as given; it is not checked for existence or image format here.
            mImagePath = imagePath;
        }

        /// <summary>
        /// Type of the ViewModel.
        /// </summary>
        public static string TypeString
        {
            get
            {
                // Matches ContentType of an instance, so a saved type name can be compared against
                // it to recognise image controls.
                return typeof(MovableImageControlViewModel).ToString();
            }
        }

        /// <summary>
        ///   Gets or sets the image path.
        /// </summary>
        /// <value>The image path.</value>
        public string ImagePath { get => mImagePath; set => mImagePath = value; }
    }
}
