/*
 * Source image extended with the path of its image file.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using Experiment;
    
    [Serializable]
    public class SourceImage : SourceImageBase
    {
        public string ImageFilePath { get; set; }
        
        public SourceImage()
        {
        }

        /// <summary>
        /// Copies the base fields. ImageFilePath is taken only when the argument is itself a
        /// SourceImage, and stays null otherwise.
        /// </summary>
        public SourceImage(SourceImageBase image)
            : base(image)
        {
            var img = image as SourceImage;
            if (img != null)
            {
                ImageFilePath = img.ImageFilePath;
            }
        }
    }
}
