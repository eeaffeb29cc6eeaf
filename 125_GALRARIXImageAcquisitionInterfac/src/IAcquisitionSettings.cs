/*
 * Settings expose their data only as an untyped object that callers must cast.
 */
using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.ImageAcquisitionInterface
{
    public interface IAcquisitionSettings
    {
        object GetAcquisitionData();
    }
}
