using System.Windows.Media.Imaging;

namespace BelleRo.Globals
{
    /// <summary>
    /// Initialize and Shutdown block on the external PowerPoint process.
    /// </summary>
    public interface IPowerPointDataExporter
    {
        #region Interfaces

        /// <summary>
        /// Initializes the power point data exporter.  This function
        /// blocks until the PowerPoint process is running.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Shuts down the powerpoint data exporter. This function
        /// blocks until the PowerPoint process is shutdown.
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Exports the data.
        /// </summary>
        /// <param name="slideTitle">The title of the slide..</param>
        void ExportData(string slideTitle, RenderTargetBitmap bitmap);

        /// <summary>
        /// Overload taking an image file path plus an aspect ratio instead of a bitmap.
        /// </summary>
        void ExportData(string slideTitle, string fileNamePath, double aspectRatio);

        #endregion
    }
}
