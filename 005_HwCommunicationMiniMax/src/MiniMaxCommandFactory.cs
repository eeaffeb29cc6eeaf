/*
 * Builds the command objects the MiniMax firmware is driven with. Each static method picks a
 * command word and turns its arguments into one space-separated parameter string, then hands both
 * to FwCommand, sometimes with an extra number or a reply parser. Micrometre arguments pass
 * through UmToPellalinZUnits and temperature offsets through FocusOffsetTemperatureCToString
 * before formatting, and PROTOCOL's well map is encoded by MiniMaxCommandUtils. Firmware download
 * instead returns a MiniMaxCommandFwDownload, which runs its own exchange. The class holds no
 * state besides a constant, so its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GALRARIX.Hw.Communication.Fw.Interfaces;
using GALRARIX.Hw.Communication.PellalinFwProtocol;

namespace Hw.Communication.MiniMax
{
    /// <summary>
    /// The numeric values are cast to int and written into the PROTOCOL and ACQIMG parameter
    /// strings, so each member must keep the number shown.
    /// </summary>
    public enum AutoFocusMode
    { 
        Disable = 0,
        Bottom = 1,
        Top = 2,
        Adaptive = 3,
    }

    public static class MiniMaxCommandFactory
    {
        /// <summary>
        /// Mode sent by NVWRITE when the caller gives none, or gives an empty string.
        /// </summary>
        private const string DefaultNVRAMWriteMode = "image"; 

        public static IFwTypedCommand<string> CreateInitCommand()
        {
            return new FwCommand<string>("INI2", 10000);
        }
        
        public static IFwTypedCommand<string> CreateResetCommand()
        {
            return new FwCommand<string>("RESET");
        }
        
        public static IFwTypedCommand<string> CreateStatusCommand()
        {
            return new FwCommand<string>("STATUS");
        }
        
        public static IFwTypedCommand<MiniMaxHwInfo> CreateInfoCommand()
        {
            // The reply text is handed to MiniMaxHwInfo.ResponseParser, which produces the typed
            // MiniMaxHwInfo result.
            return new FwCommand<MiniMaxHwInfo>("INFO", MiniMaxHwInfo.ResponseParser);
        }
        
        public static IFwTypedCommand<string> CreateStopCommand()
        {
            return new FwCommand<string>("STOP");
        }

                
        public static IFwTypedCommand<string> CreateErrGetCommand()
        {
            return new FwCommand<string>("ERRGET");
        }

        public static IFwTypedCommand<string> CreateErrResetCommand()
        {
            return new FwCommand<string>("ERRRESET");
        }

        /// <summary>
        /// The wire order differs from the parameter order: image number, focus offset in Z units,
        /// excitation channel, exposure time, power, temperature text, EM filter. For example, (2,
        /// 25, 0, "A", "3", 800, 100) is sent as "2 250 A 100 800 NONE 3".
        /// </summary>
        public static IFwTypedCommand<string> CreateImageCommand(int imageNumber, int focusOffsetUm, double focusOffsetTemperatureC, string exChannel, string emFilterPosition, int illuminationChannelPower, int exposureTime)
        {
            // EM filter is the last parameter according to the interface agreement.
            return new FwCommand<string>("IMAGE", String.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5} {6}", imageNumber, UmToPellalinZUnits(focusOffsetUm), exChannel, exposureTime, illuminationChannelPower, FocusOffsetTemperatureCToString(focusOffsetTemperatureC), emFilterPosition), 500);
        }        
        
        public static IFwTypedCommand<string> CreateProtocolCommand(int numberOfImagesPerSite, int wellBottomThicknessUm, AutoFocusMode autoFocusMode, int numberOfSweepAxisSitesPerWell, int numberOfFeedAxisSitesPerWell, int numberOfWellsPerSweep, IEnumerable<bool> wellReadMap, int timeoutMS)
        {
            // Fields are number of images per site, well bottom thickness in Z units, autofocus
            // mode as its int value, sweep-axis sites, feed-axis sites, wells per sweep, then the
            // hex well map built for that same wells-per-sweep count.
            return new FwCommand<string>("PROTOCOL", numberOfImagesPerSite + " " + UmToPellalinZUnits(wellBottomThicknessUm) + " " + ((int) autoFocusMode) + " " + numberOfSweepAxisSitesPerWell + " " + numberOfFeedAxisSitesPerWell + " " + numberOfWellsPerSweep + " " + MiniMaxCommandUtils.ConvertWellReadMapToString(wellReadMap, numberOfWellsPerSweep), timeoutMS, true, null);
        }

        public static IFwTypedCommand<string> CreateAcquireImageCommand(int focusOffsetUm, double focusOffsetTemperatureC, int wellBottomThicknessUm, string exChannel, string emFilterPosition, int illuminationChannelPower, int exposureTime, AutoFocusMode autoFocusMode)
        {
            // The wait grows with the exposure, so an exposure of 500 gives 40500.
            var waitTimeoutMS = exposureTime + 40000;

            // Sends focus offset and well bottom thickness, both scaled to Z units, then channel,
            // exposure, the autofocus mode as an int, power, temperature text and EM filter.
            return new FwCommand<string>("ACQIMG", String.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5} {6} {7}", UmToPellalinZUnits(focusOffsetUm), UmToPellalinZUnits(wellBottomThicknessUm), exChannel, exposureTime, (int)autoFocusMode, illuminationChannelPower, FocusOffsetTemperatureCToString(focusOffsetTemperatureC), emFilterPosition), waitTimeoutMS);

        }

        public static IFwTypedCommand<string> CreateFWDownloadCommand(string fileName)
        {
            return new MiniMaxCommandFwDownload(fileName);
        }

        public static IFwTypedCommand<string> CreateLockCommand(bool open)
        {
            // The flag is sent as the word "open" or "close".
            return new FwCommand<string>("LOCK", open ? "open" : "close");
        }

        public static IFwTypedCommand<string> CreateFocusCommand(bool enable)
        {
            return new FwCommand<string>("FOCUS", enable ? "1" : "0");
        }

        public static IFwTypedCommand<string> CreateSimulateLMBCommand(bool simulate)
        {
            // All three SIM commands share one command word, and the first parameter token names
            // the part to simulate, so this sends "LMB 1" or "LMB 0".
            return new FwCommand<string>("SIM", "LMB " + (simulate ? "1" : "0"));
        }
 
        public static IFwTypedCommand<string> CreateSimulateCameraCommand(bool simulate)
        {
            return new FwCommand<string>("SIM", "CAM " + (simulate ? "1" : "0"));
        }

        public static IFwTypedCommand<string> CreateSimulateLAFCommand(bool simulate)
        {
            return new FwCommand<string>("SIM", "AF " + (simulate ? "1" : "0"));
        }

        public static IFwTypedCommand<string> CreateIllumCommand(string excitationChannel)
        {
            return new FwCommand<string>("ILLUM", excitationChannel);
        }
        
        /// <summary>
        /// Only the upper bound is tested here: 4096 throws ArgumentException, while 4095 and below
        /// are sent as given.
        /// </summary>
        public static IFwTypedCommand<string> CreatePowerCommand(int power)
        {
            if (power > 4095)
            {
                throw new ArgumentException("Illumination power is out of range.");    
            }

            return new FwCommand<string>("POWER", power.ToString(CultureInfo.InvariantCulture));
        }
        
        public static IFwTypedCommand<float> CreateGetTemperatureCommand(string excitationChannel)
        {
            // A null channel is sent as an empty parameter string rather than passed through as
            // null.
            return new FwCommand<float>("TEMP", excitationChannel ?? "");
        }

        public static IFwTypedCommand<string> CreateMoveAbsZCommand(int z)
        {
            // The value is sent as given, without the micrometre scaling that IMAGE and ACQIMG
            // apply; MOVR below does the same.
            return new FwCommand<string>("MOVA", z.ToString(CultureInfo.InvariantCulture));
        }

        public static IFwTypedCommand<string> CreateMoveRelZCommand(int z)
        {
            return new FwCommand<string>("MOVR", z.ToString(CultureInfo.InvariantCulture));
        }

        public static IFwTypedCommand<int> CreateGetZPositionCommand()
        {
            return new FwCommand<int>("POS");
        }
       
        public static IFwTypedCommand<T> CreateSetVarCommand<T>(string varName, T value)
        {
            // The value is formatted with the invariant culture,
            // like the other numeric commands.
            return new FwCommand<T>("VAR", String.Format(CultureInfo.InvariantCulture, "{0} {1}", varName, value));
        }

        /// <summary>
        /// Uses the same VAR word as the setter, so a parameter string holding only the name, with
        /// no value after it, is what sets a read apart from a write.
        /// </summary>
        public static IFwTypedCommand<T> CreateGetVarCommand<T>(string varName)
        {
            return new FwCommand<T>("VAR", varName);
        }

        public static IFwTypedCommand<string> CreateNVRAMWriteCommand()
        {
            return CreateNVRAMWriteCommand(DefaultNVRAMWriteMode);
        }

        public static IFwTypedCommand<string> CreateNVRAMWriteCommand(string mode)
        {
            // Null and empty both fall back to the default mode, so the command always carries a
            // parameter.
            if (string.IsNullOrEmpty(mode))
            {
                mode = DefaultNVRAMWriteMode;
            }
            return new FwCommand<string>("NVWRITE", mode, 10000);
        }

        /// <summary>
        /// Command word and parameters pass through with no formatting or checks.
        /// </summary>
        public static IFwTypedCommand<T> CreateGenericCommand<T>(string command, string parameters)
        {
            return new FwCommand<T>(command, parameters);
        }

        /// <summary>
        /// Multiplies by 10, so 25 µm becomes 250.
        /// </summary>
        private static int UmToPellalinZUnits(int um)
        {
            return um * 10;
        }

        private static string FocusOffsetTemperatureCToString(double focusOffsetTemperatureC)
        {
            // Written as a negated test so that zero, negative values and NaN all yield "NONE"; a
            // positive value is rounded to one decimal, so 23.46 becomes "23.5".
            if (!(focusOffsetTemperatureC > 0))
            {
                return "NONE";
            }
            return System.String.Format(CultureInfo.InvariantCulture, "{0:F1}", focusOffsetTemperatureC);

        }
    }
}
