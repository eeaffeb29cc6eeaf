/*
 * Resolution strategy named "Low" with multiplier 1. Through the base Execute it keeps the size,
 * or doubles only the width when horizontal duplication is requested.
 */
namespace SoftMaxPro.MembraneReadLibrary.ResolutionManipulation
{
    internal class ResolutionDuplicateHorizontalManipulation : ResolutionManipulationBase, IResolutionManipulationStrategy
    {
        #region ResolutionManipulationBase Members

        public override int GetDuplicationMultiplier()
        {
            return 1;
        }

        public string GetResolutionName
        {
            get
            {
                return "Low";
            }
        }

        #endregion
    }
}
