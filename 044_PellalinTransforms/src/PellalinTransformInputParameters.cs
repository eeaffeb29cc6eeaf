/*
 * Base input parameter set that registers four parameters on itself: an application parameters
 * string, a collection of site ROIs, a collection of summary measurement attributes and a summary
 * description XML string. The two strings are marked persistent. GetRoiFromMetadata links plane
 * metadata to the ROI list by reading the plane's SiteX and SiteY values and returning the ROI
 * whose host site matches.
 */
namespace Pellalin.Transforms
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;

    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class PellalinTransformInputParameters : InputParametersBase
    {
        /// <summary>
        /// Identifiers passed to Create; SummaryDescriptionXmlId's value differs from its
        /// constant's name.
        /// </summary>
        public const string ApplicationParametersId = "ApplicationParametersId";
        public const string WellRoisId = "WellRois";
        public const string SummaryMeasurementAttributesId = "SummaryMeasurementAttributesId";
        public const string SummaryDescriptionXmlId = "SummaryInfoXmlId";

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly")]
        public CollectionParameter<SiteRoi> WellRois { get; private set; }

        public ValueParameter<string> ApplicationParameters { get; private set; }

        public ValueParameter<string> SummaryDescriptionXml { get; private set; }

        public CollectionParameter<MeasurementAttributeParameter> SummaryMeasurementAttributes { get; private set; }

        public PellalinTransformInputParameters()
        {
            this.ApplicationParameters = ValueParameter<string>.Create(this, ApplicationParametersId, string.Empty, string.Empty, string.Empty);
            // Only ApplicationParameters and SummaryDescriptionXml are marked persistent; the two
            // collections are not.
            this.ApplicationParameters.SetIsPersistent(true);
            this.WellRois = CollectionParameter<SiteRoi>.Create(this, WellRoisId, string.Empty, string.Empty);
            this.SummaryMeasurementAttributes = CollectionParameter<MeasurementAttributeParameter>.Create(this, SummaryMeasurementAttributesId, string.Empty, string.Empty);
            this.SummaryDescriptionXml = ValueParameter<string>.Create(this, SummaryDescriptionXmlId, string.Empty, string.Empty, string.Empty);
            this.SummaryDescriptionXml.SetIsPersistent(true);
        }

        /// <summary>
        /// Returns the first ROI whose host site coordinates both match, or null when none does.
        /// </summary>
        private SiteRoi _GetSiteRoi(int siteX, int siteY)
        {
            return WellRois.FirstOrDefault(
                p => p.HostSiteX.GetValue() == siteX
                  && p.HostSiteY.GetValue() == siteY);
        }

        /// <summary>
        /// Returns null when either key is missing or no ROI matches. Values are converted with the
        /// invariant culture, so a stored "3" becomes 3, while non-numeric text makes
        /// Convert.ToInt32 throw.
        /// </summary>
        public SiteRoi GetRoiFromMetadata(PlaneMetadata metadata)
        {
            if (metadata.Data.ContainsKey("SiteX") && metadata.Data.ContainsKey("SiteY"))
            {
                int siteX = Convert.ToInt32(metadata.Data["SiteX"], CultureInfo.InvariantCulture);
                int siteY = Convert.ToInt32(metadata.Data["SiteY"], CultureInfo.InvariantCulture);
                return this._GetSiteRoi(siteX, siteY);
            }

            return null;
        }
    }
}
