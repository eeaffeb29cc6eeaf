namespace SoftMaxPro.ReadersFlex3
{
    using SoftMaxPro.Readers;
    using SoftMaxPro.ReaderInterface;

    public partial class MaxlineCommandBuilder
    {
        /// <summary>
        /// The read type for !MODE: ENDPOINT, KINETIC with the interval in seconds and the number
        /// of reads, or a spectrum with its start, step and number of wavelengths (EXSPECTRUM or
        /// EMSPECTRUM for a fluorescence excitation or emission sweep).
        /// </summary>
        protected ReaderCommand GetModeCommand()
        {
            return MaxlineModeCommand.Build(mReaderCommands[ReaderCommandEnum.Mode], Settings);
        }
    }
}
