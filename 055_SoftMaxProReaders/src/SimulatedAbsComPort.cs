/*
 * Simulated serial port for the ABS that answers "!NVRAM" commands itself and passes every other
 * command to the 190 simulator. Its reported serial number comes from a one-line text file in the
 * program data folder when that file yields a non-empty value, and otherwise from the built-in
 * default.
 */
namespace SoftMaxPro.Readers
{
    using System;
    using System.IO;

    using GALRARIX.DeviceInterface;

    using SoftMaxPro.Utilities;

    public class SimulatedAbsComPort : Simulated190ComPort
    {
        private readonly string _mSerialNumber = "Abs00001";

        public SimulatedAbsComPort()
        {
            ReaderModel = "Abs";
            var sn = GetSerialNumberFromFile(Path.Combine(SettingsPersistence.GetProgramDataFolder(), "AbsSerial.txt"));
            if (!string.IsNullOrEmpty(sn))
            {
                _mSerialNumber = sn;
            }
        }

        public override CommunicationResponse SendCommand(object command)
        {
            var commandString = (command as SerialCommandBase)?.CommandString;
            // Matching on the "!NVRAM" prefix ignores case, and a null or empty command string
            // goes to the base.
            return !string.IsNullOrEmpty(commandString) && commandString.StartsWith("!NVRAM", StringComparison.CurrentCultureIgnoreCase) ? ProcessNvramCommand(commandString) : base.SendCommand(command);
        }

        private CommunicationResponse ProcessNvramCommand(string commandString)
        {
            var args = commandString.Split(' ');
            // Only a second token starting with "sernum" gets the serial number; any other NVRAM
            // parameter gets the plain OK response.
            return args[1].StartsWith(@"sernum", StringComparison.OrdinalIgnoreCase) ? SimulatedMaxlineComPort.GetCommandResponse(CommunicationResult.Ok, GetSerialNumberResponse()) : SimulatedMaxlineComPort.GetCommandResponse(CommunicationResult.Ok, OkCommandResponse);
        }

        private string GetSerialNumberResponse()
        {
            return $"{OkCommandResponse}{$"serial number = {_mSerialNumber}"}\r\n>";
        }

        public static string GetSerialNumberFromFile(string fileName)
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    return "";
                }
                using (var sr = new StreamReader(fileName))
                {
                    // An empty file gives null here and any read error gives an empty string, so
                    // callers fall back to the default either way.
                    return sr.ReadLine()?.Trim();
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
