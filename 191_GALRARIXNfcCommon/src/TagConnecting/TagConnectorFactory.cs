/*
 * Builds tag connectors around a comm server. The static constructor fetches the default server
 * once, on first use of the class, and it can be replaced through DefaultCommServer. Each
 * connector comes from TagConnector.Generate, which throws ArgumentNullException for a null
 * server.
 */
using Apex.Remoting;

namespace GALRARIX.Nfc.Common.TagConnecting
{
	// Factory class for tagconnector
    public static class TagConnectorFactory
    {
        static TagConnectorFactory()
        {
            DefaultCommServer = TagConnector.DefaultCommServerConnection;
        }

        public static ICommServer DefaultCommServer { get; set; }

        public static ITagConnector GenerateNfcConnector(ICommServer commServer)
        {
            return TagConnector.Generate(commServer);
        }

        public static ITagConnector GenerateNfcConnector(ICommServer commServer, string targetModuleName)
        {
            return TagConnector.Generate(commServer, targetModuleName);
        }

        public static ITagConnector GenerateDefaultNfcConnector()
        {
            return TagConnector.Generate(DefaultCommServer);
        }
    }
}
