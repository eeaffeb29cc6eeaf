namespace GALRARIX.Nfc.Operation.FilterPosMngmnt
{
    /// <summary>
    /// instance to check if last read filter
    /// value belongs to current slide
    /// </summary>
    public class SliderIntegrityCheckerFactory
    {
        public static ISliderIntegChecker GenerateSliderIntegrityChecker()
        {
            return SliderIntegrityChecker.Generate();
    }
    }
}
