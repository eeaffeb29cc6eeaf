namespace Apex.Remoting
{
    class SerialStxEtxDialogFactory
    {
        internal static SerialStxEtxDialog GenerateWithStandardReceiver(string ctrl, CommDevice dev)
        {
            // The port is always opened at 9600 here, whatever rate is configured for the device.
            ICommunicationPort port = SerialCommunicationPort.Generate(dev.ConnectPort.Name, 9600);
            return SerialStxEtxDialog.Generate(port, ctrl, dev, CommunicationReceiver.Generate(port, "\x0003"));
        }

    }
}
