/*
 * Extension methods that each test a WellTypes value against one member, so a caller can write
 * wellType.IsTextKind(). Each returns true only for that exact member and false for any other
 * value.
 */
namespace GALRARIX.PlateControl.ViewModel
{
    public static class WellTypesHelper
    {
        public static bool IsTextKind(this WellTypes wellType)
        {
            return wellType == WellTypes.TextWell;
        }

        public static bool IsGraphKind(this WellTypes wellType)
        {
            return wellType == WellTypes.GraphWell;
        }

        public static bool IsColorRampKind(this WellTypes wellType)
        {
            return wellType == WellTypes.ColorRampWell;
        }

        public static bool IsCircularKind(this WellTypes wellType)
        {
            return wellType == WellTypes.CircularWell;
        }

        public static bool IsMembraneKind(this WellTypes wellType)
        {
            return wellType == WellTypes.Membrane;
        }
        
    }
}
