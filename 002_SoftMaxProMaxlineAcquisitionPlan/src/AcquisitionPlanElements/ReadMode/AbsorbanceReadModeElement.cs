/*
 * Defines the absorbance read mode as a plan element that reports ReadMode.Absorbance and adds no
 * child steps. A single icon image is loaded per type and handed to the base element together with
 * the tooltip and the "ABS" text. The URI members build a new Uri from the same pack resource
 * string on every call.
 */
using System.Collections.Generic;
using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using System;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode
{
    using Properties;
    /// <summary>
    /// Represents the ABS Read Mode.
    /// </summary>
    public class AbsorbanceReadModeElement : BaseMaxlineElement, IReadModeElement
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersCommon;component/Resources/Icon_ABS.png";
        /// <summary>
        /// Passed as both of the last two base-constructor arguments, so the element's two text
        /// values are always identical.
        /// </summary>
        private const string ReadModeText = "ABS";

        /// <summary>
        /// Static, so the icon is loaded once when the type is first used and shared by every
        /// instance.
        /// </summary>
        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);

        /// <summary>
        /// Represents the ABS Read Mode.
        /// </summary>
        public AbsorbanceReadModeElement()
            : base(ImageSource, Resources.ToolTipAction, ReadModeText, ReadModeText)
        {
        }

        public ReaderInterface.ReadMode GetReadMode()
        {
            return ReaderInterface.ReadMode.Absorbance;
        }

        public IEnumerable<BaseMaxlineStep> GetChildSteps()
        {
            // Returns a new empty list on each call, so absorbance contributes no extra steps to
            // the plan, unlike the fluorescence modes which add a SensitivityStep.
            return new List<BaseMaxlineStep>();
        }

        public Uri GetBitmapIconUri()
        {
            return new Uri(ImageResourceName);
        }

        /// <summary>
        /// Gives the same value as GetBitmapIconUri, but as a new Uri instance on each read.
        /// </summary>
        public Uri BitmapIconUri
        {
            get { return new Uri(ImageResourceName); }
        }
    }
}
