/*
 * Picks value, time, their B variants, or reduced or normalized data.
 */
namespace SoftMaxPro.ViewController
{
    internal enum ValueOrTime
    {
        Value,
        Time,
        ValueB,
        TimeB,
        ReducedData,
        NormalizedData
    }
}
