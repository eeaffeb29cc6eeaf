/*
 * Always returns the ExEm variant, so Ex is on antenna B and Em on antenna C.
 */
namespace GALRARIX.Nfc.Operation.GimliAntennaSlideMapper
{
    public static class GimliAntennaSlideMapperFactory
    {
        public static IGimliAntennaSlideMapper GenerateGimliAntennaSlideMapper()
        {
            return GimliAntennaSlideMapperExEm.Generate();
        }

    }
}
