/*
 * Holds an instrument's name, status, port and simulation flag as plain settable properties.
 */
namespace SoftMaxPro.FilterMaxPlugIn
{
    public class InstrumentInfo
    {
        public string Name { get; set; }
        public string Status { get; set; }
        public bool Simulation { get; set; }
        public string Port { get; set; }
    }
}
