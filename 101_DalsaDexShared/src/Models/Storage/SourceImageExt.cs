/*
 * Source image extended with references to its pyramid storage, its experiment images actor and
 * its image provider.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using Common.Akka.Interfaces;
    using Interfaces.Image;
    
    [Serializable]
    public class SourceImageExt : SourceImage
    {
        public IImagePyramidStorage ImagePyramidStorage { get; set; }

        public IActor ExperimentImagesActor { get; set; }

        public IActor ImageProvider { get; set; }

        public SourceImageExt()
        {
        }

        /// <summary>
        /// Copies the image fields and path only; the three references stay null until assigned.
        /// </summary>
        public SourceImageExt(SourceImage image)
            : base(image)
        {
        }
    }
}
