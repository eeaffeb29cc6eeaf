namespace GALRARIX.Nfc.Basic.StrTagConverting
{
    /// <summary>
    /// One pass band of a filter, as stored on its tag.
    /// </summary>
    public class FilterBand
    {
        public short CentralWavelengthOrTransition { get; set; }

        public byte Transmission { get; set; }

        public short Bandwidth { get; set; }
    }
}
