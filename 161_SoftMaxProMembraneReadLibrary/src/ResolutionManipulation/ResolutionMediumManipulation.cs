/*
 * Resolution strategy named "Medium". The base Execute scales by 3 in both directions, or by 6×3
 * when horizontal duplication is requested.
 */
namespace SoftMaxPro.MembraneReadLibrary.ResolutionManipulation
{
    internal class ResolutionMediumManipulation : ResolutionManipulationBase, IResolutionManipulationStrategy
    {
        #region ResolutionManipulationBase Members

        public override int GetDuplicationMultiplier()
        {
            return 3;
        }

        public string GetResolutionName
        {
            get
            {
                return "Medium";
            }
        }

        #endregion
    }
}
