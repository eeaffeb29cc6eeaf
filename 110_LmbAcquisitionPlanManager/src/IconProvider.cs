/*
 * Turns measurement-technique names and read-type names into pack-URI image paths, and builds
 * BitmapImage objects from such paths. GetMeasTechImageResourceName compares its input against
 * localized resource strings and returns the empty string when nothing matches. GetReadTypeIcon
 * matches fixed names, hands the path to GetOtherThanAcqIcon and returns null otherwise.
 * GetOtherThanAcqIcon makes sure the name ends in ".png" and puts this assembly's Resources folder
 * in front of any name that has no slash.
 */
using System.Windows.Media.Imaging;
using SoftMaxPro.ParadigmPlugIn;

namespace LmbAcquisitionPlanManager
{
    internal static class IconProvider
    {
        #region Internal Methods

        /// <summary>
        /// String == is an ordinal, case-sensitive match, so input that differs from the resource
        /// text in case or spelling falls through to the empty string. Checks run in order and the
        /// first match wins.
        /// </summary>
        internal static string GetMeasTechImageResourceName(string searchCriteria)
        {
            if (searchCriteria == Properties.Resources.Fl)
            {
                return @"/SoftMaxPro.ReadersCommon;component/Resources/Icon_FLO.png";
            }

            if (searchCriteria == Properties.Resources.Abs)
            {
                return @"/SoftMaxPro.ReadersCommon;component/Resources/Icon_ABS.png";
            }

            if (searchCriteria == Properties.Resources.Lum)
            {
                return @"/SoftMaxPro.ReadersCommon;component/Resources/Icon_LUM.png";
            }

            if (searchCriteria == Properties.Resources.FP)
            {
                return @"/SoftMaxPro.ReadersCommon;component/Resources/Icon_FP.png";
            }

            if (searchCriteria == Properties.Resources.Alpha)
            {
                return @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_AlphaScreen.png";
            }

            if (searchCriteria == Properties.Resources.FRET)
            {
                return @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_FRET.png";
            }

            if (searchCriteria == Properties.Resources.TRFRET)
            {
                // The TRFRET and TRFDUAL names both resolve to the same Icon_TRFD.png path.
                return @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_TRFD.png";
            }

            if (searchCriteria == Properties.Resources.TRF)
            {
                return @"/SoftMaxPro.ReadersCommon;component/Resources/Icon_TRF.png";
            }

            if (searchCriteria == Properties.Resources.LUMDUAL)
            {
                return @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_BRET.png";
            }

            if (searchCriteria == Properties.Resources.TRFDUAL)
            {
                return @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_TRFD.png";
            }

            return string.Empty;
        }

        /// <summary>
        /// Only the four exact names below are matched, case-sensitively. Any other name, such as a
        /// differently cased "endpoint", returns null, so the caller gets no icon.
        /// </summary>
        internal static BitmapImage GetReadTypeIcon(string readTypeName)
        {
            if (readTypeName == @"Endpoint")
            {
                return GetOtherThanAcqIcon(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_Endpoint.png");
            }
            if (readTypeName == @"Kinetic")
            {
                return GetOtherThanAcqIcon(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_Kinetic.png");
            }
            if (readTypeName == @"Spectrum")
            {
                return GetOtherThanAcqIcon(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_Spectrum.png");
            }
            if (readTypeName == @"WellScan")
            {
                return GetOtherThanAcqIcon(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_WellScan.png");
            }
            return null;
        }

        internal static BitmapImage GetOtherThanAcqIcon(string imageResourceName)
        {
            // The suffix test ignores case. For example, "Icon_A" becomes "Icon_A.png", while
            // "Icon_A.PNG" is left unchanged.
            imageResourceName = imageResourceName
                + (imageResourceName.EndsWith(".png", System.StringComparison.OrdinalIgnoreCase)
                    ? string.Empty : ".png");

            // A slash marks a caller-supplied full path, which is used as is. A bare name such as
            // "Foo" becomes "/SoftMaxPro.LmbAcquisitionPlanManager;component/Resources/Foo.png".
            if (imageResourceName.Contains("/"))
            {
                return new BitmapImage(
                    new System.Uri(
                        imageResourceName,
                        System.UriKind.RelativeOrAbsolute));
            }

            return new BitmapImage(
                new System.Uri(
                    "/SoftMaxPro.LmbAcquisitionPlanManager;component/Resources/" 
                    + imageResourceName,
                    System.UriKind.RelativeOrAbsolute));
        }

        #endregion Internal Methods
    }
}
