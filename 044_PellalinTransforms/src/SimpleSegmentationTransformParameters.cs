/*
 * Holds the inputs of the simple threshold transform that SegmentationTransform drives: integer
 * low and high thresholds, three flags and an optional site ROI. Low (default 0), high (200) and
 * Inclusive (true) are marked persistent, while FillHoles and ExcludeBorderObjects are hidden
 * instead. SegmentationTransform overwrites all five, plus the ROI, on each run.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Transforms
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SimpleSegmentationTransformParameters : InputParametersBase
    {
        public ValueParameter<int> LowThreshold { get; private set; }

        public ValueParameter<int> HighThreshold { get; private set; }

        public ValueParameter<bool> Inclusive { get; private set; }

        public ValueParameter<bool> FillHoles { get; private set; }

        public ValueParameter<bool> ExcludeBorderObjects { get; private set; }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly")]
        public SiteRoi SiteRoi
        {
            get
            {
                return _siteRoi;
            }
            // Keeps the ROI registered as a parameter of this set: the previous ROI is removed by
            // its ID before the new one is added, and assigning null only removes the old one.
            set
            {
                if (_siteRoi != null)
                {
                    RemoveParameter(_siteRoi.ID);
                }

                if (value != null)
                {
                    AddParameter(value);
                }
                _siteRoi = value;
            }
        }

        private const string LowThresholdId = "LowThreshold";
        
        private const string HighThresholdId = "HighThreshold";
        
        private const string InclusiveId = "InclusiveThreshold";
        
        private const string FillHolesId = "FillHoles";
        
        /// <summary>
        /// Private id constants whose string values match the public ids in
        /// SegmentationTransformParameters for the inclusive and border-exclusion settings.
        /// </summary>
        private const string ExcludeTouchingEdgeObjectsId = "ExcludeBorderObjects";
        
        private SiteRoi _siteRoi;

        public SimpleSegmentationTransformParameters()
        {
            LowThreshold = ValueParameter<int>.Create(this, LowThresholdId, UserStrings.LowThresholdDisplayName, UserStrings.LowThresholdDescription, 0);
            LowThreshold.SetIsPersistent(true);

            HighThreshold = ValueParameter<int>.Create(this, HighThresholdId, UserStrings.HighThresholdDisplayName, UserStrings.HighThresholdDescription, 200);
            HighThreshold.SetIsPersistent(true);

            Inclusive = ValueParameter<bool>.Create(this, InclusiveId, UserStrings.InclusiveDisplayName, UserStrings.InclusiveDescription, true);
            Inclusive.SetIsPersistent(true);

            FillHoles = ValueParameter<bool>.Create(this, FillHolesId, UserStrings.FillHolesDisplayName, UserStrings.FillHolesDescription, false);
            // Hidden rather than persisted, unlike the three parameters above.
            FillHoles.SetIsVisible(false);
            
            ExcludeBorderObjects = ValueParameter<bool>.Create(this, ExcludeTouchingEdgeObjectsId, UserStrings.ExcludeBorderObjectsDisplayName, UserStrings.ExcludeBorderObjectsDescription, false);
            ExcludeBorderObjects.SetIsVisible(false);
        }
    }
}
