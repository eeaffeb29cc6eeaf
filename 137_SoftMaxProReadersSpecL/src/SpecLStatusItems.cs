namespace SoftMaxPro.ReadersSpecL
{
    /// <summary>
    /// Status items parsed from the SpecL status response.
    /// </summary>
    public class SpecLStatusItems
    {
        public SpecLReaderStatus Status;
        public DrawerOrientation DrawerStatus;
        public bool IsTempStatusFound;
        public bool TemperatureOn;
        public double TemperatureSetPoint;
        public double Temperature;
    }
}
