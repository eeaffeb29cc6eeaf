/*
 * Defines the fluorescence polarization read mode as a plan element that reports
 * ReadMode.FluorescencePolarization. It contributes one sensitivity step to the plan. One icon per
 * type is loaded from the pack resource and passed to the base element along with the tooltip and
 * the "FP" text. The URI members rebuild a Uri from that same resource string on each call.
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
    /// Represents the FP Read Mode.
    /// </summary>
    public class FluoroscencePolarizationReadModeElement : BaseMaxlineElement, IReadModeElement
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersCommon;component/Resources/Icon_FP.png";
        /// <summary>
        /// Used for both text arguments of the base element.
        /// </summary>
        private const string ReadModeText = "FP";

        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);

        /// <summary>
        /// Represents the FluoroscencePolarization Read Mode.
        /// </summary>
        public FluoroscencePolarizationReadModeElement()
            : base(ImageSource, Resources.ToolTipAction, ReadModeText, ReadModeText)
        {
        }

        public ReaderInterface.ReadMode GetReadMode()
        {
            return ReaderInterface.ReadMode.FluorescencePolarization;
        }

        public IEnumerable<BaseMaxlineStep> GetChildSteps()
        {
            // Each call builds a new list holding a new SensitivityStep, so separate callers never
            // receive the same step object.
            return new List<BaseMaxlineStep> { new SensitivityStep() };
        }

        public Uri GetBitmapIconUri()
        {
            return new Uri(ImageResourceName);
        }

        /// <summary>
        /// Returns the same address as GetBitmapIconUri, as a new Uri instance on each read.
        /// </summary>
        public Uri BitmapIconUri
        {
            get { return new Uri(ImageResourceName); }
        }
    }
}
