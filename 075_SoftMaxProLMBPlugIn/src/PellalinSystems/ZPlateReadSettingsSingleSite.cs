/*
 * Variant of ZPlateReadSettings that reports exactly one site regardless of site size or well
 * count, keeping every other setting from the base class.
 */
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.LMBPlugIn.Settings;


namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    class ZPlateReadSettingsSingleSite : ZPlateReadSettings    
    {

        public ZPlateReadSettingsSingleSite(IZReadParameters zReadParam) :
            base(zReadParam)
        { }

        protected override int CalculateSiteCount()
        {
            return 1;
        }
    }
}
