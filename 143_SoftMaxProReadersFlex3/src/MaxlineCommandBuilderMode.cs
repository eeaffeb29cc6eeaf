namespace SoftMaxPro.ReadersFlex3
{
    using System.Globalization;

    using SoftMaxPro.Readers;
    using SoftMaxPro.Readers.SettingsModel;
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
            var command = mReaderCommands[ReaderCommandEnum.Mode].Clone() as ReaderCommand;
            switch (Settings.ReadType)
            {
                case ReadType.Kinetic:
                    var kineticSettings = Settings.TimeBasedSettings as MaxlineKineticSettings;
                    command.CommandString += string.Format(CultureInfo.InvariantCulture, " KINETIC {0} {1}",
                        kineticSettings.TimeIntervalInSeconds, Settings.NumberOfTimeSamples);
                    break;
                case ReadType.Spectrum:
                    double start, step;
                    int steps;
                    Settings.GetSpectralWavelengthRange(out start, out step, out steps);
                    var sweep = Settings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;
                    string mode = sweep == null ? "SPECTRUM" :
                        sweep.mExcitationEmissionType == ExcitationEmission.ExcitationSweep ? "EXSPECTRUM" : "EMSPECTRUM";
                    command.CommandString += string.Format(CultureInfo.InvariantCulture, " {0} {1} {2} {3}", mode, start, step, steps);
                    break;
                default:
                    command.CommandString += " ENDPOINT";
                    break;
            }

            return command;
        }
    }
}
