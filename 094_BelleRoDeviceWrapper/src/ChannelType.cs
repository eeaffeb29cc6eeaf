/*
 * Channel kinds whose declared order differs from numeric order: Digital24BitChannel is 4 and
 * Digital48BitChannel is 5.
 */
namespace BelleRo.DeviceWrapper
{
    public enum ChannelType
    {
        InvalidChannelType,
        StandardAnalogChannel,
        Digital8BitChannel,
        Digital16BitChannel,
        RgbSeparateChannel = 6,
        RgbCompositeChannel,
        Digital24BitChannel = 4,
        Digital48BitChannel
    }
}
