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
    public class LuminescenceReadModeElement : BaseMaxlineElement, IReadModeElement
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersCommon;component/Resources/Icon_LUM.png";
        private const string ReadModeText = "LUM";
        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);

        /// <summary>
        ///     Constructor for the <see cref="LuminescenceReadModeElement" /> class that uses some default description text and
        ///     images.
        /// </summary>
        public LuminescenceReadModeElement() : base(ImageSource, Resources.ToolTipAction, ReadModeText, ReadModeText)
        {
        }
    

    /// <summary>
    ///     Gets the read mode element.
    /// </summary>
    /// <returns></returns>
    public ReaderInterface.ReadMode GetReadMode()
        {
            
            // ReadStep matches this value against the modes the reader offers.
            return ReaderInterface.ReadMode.Luminescence;
        }

        /// <summary>
        ///     Gets all the child steps for this element.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<BaseMaxlineStep> GetChildSteps()
        {
            // The luminescence mode adds only the sensitivity step; a new list and new step are
            // built on each call.
            return new List<BaseMaxlineStep>
            {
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
