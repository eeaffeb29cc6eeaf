/*
 * Value kinds numbered 0 to 7, with UnknownParameter kept apart at 0x64 (100).
 */
namespace BelleRo.DeviceWrapper
{
    public enum ParameterType
    {
        UnknownParameter = 0x64,
        UnknownType = 0,
        DoubleType = 1,
        IntegralType = 2,
        EnumerationType = 3,
        LogicalType = 4,
        StringType = 5,
        ActionType = 6,
        OtherType = 7
    }
}
