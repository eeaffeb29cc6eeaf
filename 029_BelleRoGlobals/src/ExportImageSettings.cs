namespace BelleRo.Globals
{
    /// <summary>
    /// This class represents a class passed as an argument
    /// to scriptable exporting tasks.It encapsulates any
    /// project-specific options associated with exports of
    /// image data.
    /// </summary>
    public class ExportImageSettings
    {
        // The output file name including full path for the image to be exported.
        public string FileName { get; set; }

        // The type of image file to be exported.
        public ImageFileType FileType { get; set; }

        // The dots per inch resolution for the image to be exported.
        public int Dpi { get; set; }
    }
}
