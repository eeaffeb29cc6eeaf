namespace SoftMaxPro.ParadigmPlugIn
{
    using SoftMaxPro.ParadigmPlugIn.DeviceDetection;

    /// <summary>
    /// Factory class used for getting an instance of the Paradigm reader wrapper for SMP
    /// </summary>
    public static class ParadigmReaderFactory
    {
        /// <summary>
        /// Gets an instance of paradigm reader that's ready to transact in sendCommand events (i.e. does not launch comm server immediately)
        /// </summary>
        /// <param name="detector">An instrument detector.</param>
        /// <returns>An instance of the reader interface</returns>
        public static IParadigmReader GenerateParadigmReader(IInstrumentDetector detector)
        {
            // The false flag gives the manual reader; only the flag differs between the two
            // factory methods.
            return ParadigmReader.CreateReader(false, detector);
        }

        /// <summary>
        /// Gets an instance of paradigm reader that's ready to transact in sendCommand events (i.e. does not launch comm server immediately)
        /// </summary>
        /// <param name="detector">An instrument detector.</param>
        /// <returns>An instance of the reader interface</returns>
        public static IParadigmReader GenerateAutomatedParadigmReader(IInstrumentDetector detector)
        {
            // The true flag selects the automated reader; apart from this flag it is built from
            // the detector exactly as the manual one.
            return ParadigmReader.CreateReader(true, detector);
        }
    }
}
