/*
 * Pairs an NVRAM command parameter name with its current value.
 */
namespace SoftMaxPro.ReadersSpecL
{
    public class NvramValue
    {
        public string CommandParam { get; set; }
        public double Value { get; set; }
    }
}
