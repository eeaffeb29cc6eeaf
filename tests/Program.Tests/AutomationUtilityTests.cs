/*
 * Checks the automation connection helpers: ConnectionSettings turns a protocol, host, port and
 * path into a URI, an endpoint address and a streaming binding, and WCFKnownTypesHelper scans an
 * assembly file for types tagged with MDWCFKnownType under a contract name. The four tagged types
 * below are the scan targets. Two name the test contract in different letter case, one names
 * another contract and one names none.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using GALRARIX.AutomationUtility;
using Xunit;

namespace Program.Tests
{
    [MDWCFKnownType(ContractName = "IAutomationUtilityTestContract")]
    public class AutomationKnownCommand
    {
    }

    /// <summary>
    /// This lower-case contract name must still match, because the lookup ignores case.
    /// </summary>
    [MDWCFKnownType(ContractName = "iautomationutilitytestcontract")]
    public enum AutomationKnownState
    {
        Idle
    }

    [MDWCFKnownType(ContractName = "IOtherContract")]
    public class AutomationOtherContractType
    {
    }

    [MDWCFKnownType]
    public class AutomationTypeWithoutContract
    {
    }

    public class AutomationUtilityTests
    {
        private static ConnectionSettings Settings(ConnectionProtocol protocol)
        {
            // Only the protocol varies between calls, so each expected URI can be written out in
            // full.
            return new ConnectionSettings(protocol, "reader-pc", 8010, "SoftMaxAutomation", null, null);
        }

        [Fact]
        public void GetUriFollowsTheProtocolAndTheEndpointUsesIt()
        {
            Assert.Equal("net.tcp://reader-pc:8010/SoftMaxAutomation", Settings(ConnectionProtocol.TCP).GetUri().ToString());
            // The named-pipe URI carries no port.
            Assert.Equal("net.pipe://reader-pc/SoftMaxAutomation", Settings(ConnectionProtocol.Pipes).GetUri().ToString());
            Assert.Equal("http://reader-pc:8010/SoftMaxAutomation", Settings(ConnectionProtocol.Http).GetEndpointAddress().Uri.ToString());
            // A protocol value outside the enum gives a null URI rather than an exception.
            Assert.Null(Settings((ConnectionProtocol)9).GetUri());
        }

        [Fact]
        public void StreamingBindingPutsBinaryEncodingBeforeAStreamedTransport()
        {
            var elements = ((CustomBinding)Settings(ConnectionProtocol.TCP).GetStreamingBinding()).Elements;

            Assert.IsType<BinaryMessageEncodingBindingElement>(elements[0]);
            Assert.Equal(TransferMode.Streamed, ((TcpTransportBindingElement)elements[1]).TransferMode);
            // Over HTTP the streaming binding is a BasicHttpBinding rather than a CustomBinding,
            // so the cast above applies only to TCP.
            Assert.IsType<BasicHttpBinding>(Settings(ConnectionProtocol.Http).GetStreamingBinding());
        }

        [Fact]
        public void LoadKnownTypesCollectsTypesMarkedForTheContractIgnoringCase()
        {
            var types = WCFKnownTypesHelper.LoadKnownTypes(typeof(AutomationUtilityTests).Assembly.Location, "IAUTOMATIONUTILITYTESTCONTRACT");

            Assert.Equal(new[] { typeof(AutomationKnownCommand).FullName, typeof(AutomationKnownState).FullName },
                types.Select(t => t.FullName).OrderBy(n => n));
            // An empty contract name gives null, not an empty collection.
            Assert.Null(WCFKnownTypesHelper.LoadKnownTypes(typeof(AutomationUtilityTests).Assembly.Location, ""));
        }
    }
}
