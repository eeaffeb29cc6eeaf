/*
 * Adds excitation, emission, focus, source and filter-cube ids and two display strings to
 * ImageData. The ImageChannel constructor takes only what ImageData takes from a channel, so these
 * seven fields keep their defaults.
 */
using System;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Models.Image
{
    [Serializable]
    public class ImageExtended : ImageData
    {
        public ImageExtended()
        {
        }

        public ImageExtended(ImageChannel channel)
            : base(channel)
        {
        }

        /// <summary>
        /// base(imageExt) binds to ImageData(ImageData), so the pixel array reference, the size and
        /// the bit depth are copied along with the seven fields declared here.
        /// </summary>
        public ImageExtended(ImageExtended imageExt)
            : base(imageExt)
        {
            Excitation = imageExt.Excitation;
            Emission = imageExt.Emission;
            Focus = imageExt.Focus;

            ExcitationSourceId = imageExt.ExcitationSourceId;
            FilterCubeId = imageExt.FilterCubeId;

            FilterDisplay = imageExt.FilterDisplay;
            DyeDisplay = imageExt.DyeDisplay;
        }

        public string FilterDisplay
        {
            get;
            set;
        }

        public string DyeDisplay
        {
            get;
            set;
        }

        public int Excitation
        {
            get;
            set;
        }

        public int Emission
        {
            get;
            set;
        }

        public int Focus
        {
            get;
            set;
        }

        public String ExcitationSourceId
        {
            get;
            set;
        }

        public String FilterCubeId
        {
            get;
            set;
        }
    }
}
