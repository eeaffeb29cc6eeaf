using System;
using System.Collections.Generic;
using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Properties;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode
{
    /// <summary>
    ///     Implements <see cref="IReadModeElement" /> and <see cref="IAcquisitionPlanElement" />.
    /// </summary>
    public class TRFReadModeElement : BaseMaxlineElement, IReadModeElement
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersCommon;component/Resources/Icon_TRF.png";
        private const string ReadModeText = "TRF";

        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);


        /// <summary>
        ///     Constructor for the <see cref="TRFReadModeElement" /> class that uses some default description text and images.
        /// </summary>
        public TRFReadModeElement() : base(ImageSource, Resources.ToolTipAction, ReadModeText, ReadModeText)
        {
        }

        /// <summary>
        ///     Gets the read mode element.
        /// </summary>
        /// <returns></returns>
        public ReaderInterface.ReadMode GetReadMode()
        {
            // ReadStep matches this value against the modes the reader offers.
            return ReaderInterface.ReadMode.TimeResolved;
        }

        /// <summary>
        ///     Gets all the child steps for this element.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<BaseMaxlineStep> GetChildSteps()
        {
            // Integration comes before sensitivity, and this order is kept in the read step's
            // child list.
            return new List<BaseMaxlineStep>
            {
                new IntegrationStep(),
                new SensitivityStep()
            };
        }

        /// <summary>
        ///     Gets the bitmap icon URI.
        /// </summary>
        /// <returns></returns>
        public Uri GetBitmapIconUri()
        {
            return new Uri(ImageResourceName);
        }

        /// <summary>
        ///     Gets the bitmap icon URI.
        /// </summary>
        public Uri BitmapIconUri => new Uri(ImageResourceName);
    }
}
