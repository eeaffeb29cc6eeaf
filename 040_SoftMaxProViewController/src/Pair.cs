namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// The two file extensions of the GxP plug-in: protocol-and-data first, protocol second.
    /// </summary>
    internal class Pair<TDataFileExtention, TProtocolFileExtention>
    {
        public Pair(TDataFileExtention dataFileExtention, TProtocolFileExtention protocolFileExtention)
        {
            DataFileExtention = dataFileExtention;
            ProtocolFileExtention = protocolFileExtention;
        }

        public TDataFileExtention DataFileExtention { get; }

        public TProtocolFileExtention ProtocolFileExtention { get; }
    }
}
