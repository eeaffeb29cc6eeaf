/*
 * ABS Plus counterpart of the ABS simulator, built on the Plus384 simulator: it takes its serial
 * number from "AbsPlusSerial.txt" through the shared file reader and intercepts "!NVRAM" commands
 * the same way.
 */
namespace SoftMaxPro.Readers
{
    using System;
    using System.IO;

    using GALRARIX.DeviceInterface;

    using SoftMaxPro.Utilities;

    public class SimulatedAbsPlusComPort : SimulatedPlus384ComPort
    {
        private readonly string _mSerialNumber = "AbsPlus00001";

        public SimulatedAbsPlusComPort()
        {
            ReaderModel = "AbsPlus";
            // A missing, empty or unreadable file leaves the "AbsPlus00001" default in place.
            var sn = SimulatedAbsComPort.GetSerialNumberFromFile(Path.Combine(SettingsPersistence.GetProgramDataFolder(), "AbsPlusSerial.txt"));
            if (!string.IsNullOrEmpty(sn))
            {
                _mSerialNumber = sn;
            }
        }

        public override CommunicationResponse SendCommand(object command)
        {
            var commandString = (command as SerialCommandBase)?.CommandString;
            return !string.IsNullOrEmpty(commandString) && commandString.StartsWith("!NVRAM", StringComparison.CurrentCultureIgnoreCase) ? ProcessNvramCommand(commandString) : base.SendCommand(command);
        }

        private CommunicationResponse ProcessNvramCommand(string commandString)
        {
            var args = commandString.Split(' ');
            return args[1].StartsWith(@"sernum", StringComparison.OrdinalIgnoreCase) ? SimulatedMaxlineComPort.GetCommandResponse(CommunicationResult.Ok, GetSerialNumberResponse()) : SimulatedMaxlineComPort.GetCommandResponse(CommunicationResult.Ok, OkCommandResponse);
        }

        private string GetSerialNumberResponse()
        {
            // The reply ends in "serial number = <serial>" followed by CR LF and ">", the layout
            // that ParseNvramResponse in the ABS Plus model reads back by taking the text after
            // "=" minus the final character.
            return $"{OkCommandResponse}{$"serial number = {_mSerialNumber}"}\r\n>";
        }
    }
}
