/*
 * Builds an STX/ETX dialog on a serial port from the device's port name and rate, with a receiver
 * that ends messages at ETX (0x03).
 */
namespace Apex.Remoting
{
    class SerialStxEtxDialogFactory
    {
        internal static SerialStxEtxDialog GenerateWithStandardReceiver(string ctrl, CommDevice dev)
        {
            ICommunicationPort port = SerialCommunicationPort.Generate(dev.ConnectPort.Name, dev.ConnectPort.BaudRate);
            return SerialStxEtxDialog.Generate(port, ctrl, dev, CommunicationReceiver.Generate(port, "\x0003"));
        }

    }
}
