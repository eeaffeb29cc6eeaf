/*
 * Hands out connectors, either for a given comm server or for DefaultCommServer; the static
 * constructor fills that property from the default connection on first use, and callers may
 * replace it.
 */
namespace Gimli.Instrument
{
    using Apex.Remoting;

    public static class InstrumentConnectorFactory
    {
        static InstrumentConnectorFactory()
        {
            // An exception thrown here surfaces as a TypeInitializationException on first use of
            // the class.
            DefaultCommServer = InstrumentConnector.DefaultCommServerConnection;
        }

        public static ICommServer DefaultCommServer { get; set; }

        public static IInstrumentConnector GenerateInstrumentConnector(ICommServer commServer)
        {
            return InstrumentConnector.Generate(commServer);
        }

        public static IInstrumentConnector GenerateDefaultInstrumentConnector()
        {
            return InstrumentConnector.Generate(DefaultCommServer);
        }
    }
}
