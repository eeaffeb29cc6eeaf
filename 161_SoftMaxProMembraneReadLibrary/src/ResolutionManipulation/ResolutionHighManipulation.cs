/*
 * Resolution strategy named "High". The base Execute scales by 8 in both directions, or by 16×8
 * when horizontal duplication is requested.
 */
namespace SoftMaxPro.MembraneReadLibrary.ResolutionManipulation
{
    internal class ResolutionHighManipulation : ResolutionManipulationBase, IResolutionManipulationStrategy
    {
        #region ResolutionManipulationBase Members

        public override int GetDuplicationMultiplier()
        {
            return 8;
        }

        public string GetResolutionName
        {
            get
            {
                return "High";
            }
        }

        #endregion
    }
}
