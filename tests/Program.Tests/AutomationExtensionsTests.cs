/*
 * Checks two helpers: the conversion of instrument status values to text, and a WCF operation
 * behavior whose serializer writes a subclass of AutomationCommand where only the base type is
 * declared and reads that same subclass back. Each serializer test writes to a MemoryStream,
 * rewinds it and reads from the start.
 */
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using System.Xml;
using SoftMaxPro.AutomationExtensions;
using SoftMaxPro.AutomationInterface;
using Xunit;

namespace Program.Tests
{
    public class AutomationExtensionsTests
    {
        [Fact]
        public void InstrumentStatusConvertsByNameAndOutOfRangeIsUnknown()
        {
            Assert.Equal("Timeout", SMPInstrument.InstrumentStatusToString(SMPInstrumentStatus.Timeout));
            Assert.Equal("Offline", SMPInstrument.InstrumentStatusToString(SMPInstrumentStatus.Offline));
            // 42 matches no named status, and such a value turns into "Unknown" rather than into
            // its number.
            Assert.Equal("Unknown", SMPInstrument.InstrumentStatusToString((SMPInstrumentStatus)42));
        }

        [Fact]
        public void BehaviorSendsSubclassWhereInterfaceBaseTypeIsDeclared()
        {
            var behavior = new NetDataContractSerializerOperationBehavior(new OperationDescription("SendCommand", new ContractDescription("IAutomationService")));
            var names = new XmlDictionary();
            // The XmlDictionaryString overload, with AutomationCommand as the declared type; the
            // null last argument passes no known types.
            var serializer = behavior.CreateSerializer(typeof(AutomationCommand), names.Add("command"), names.Add("SoftMaxPro.AutomationInterface"), null);

            var stream = new MemoryStream();
            serializer.WriteObject(stream, new SMPAutomationCommand { Command = (int)Command.OpenDrawer, string1 = "Plate1", Arguments = new[] { "a" } });
            stream.Position = 0;
            // IsType demands the exact type, so a serializer that fell back to the declared base
            // type would fail here.
            var read = Assert.IsType<SMPAutomationCommand>(serializer.ReadObject(stream));

            Assert.Equal((int)Command.OpenDrawer, read.Command);
            Assert.Equal("Plate1", read.string1);
            Assert.Equal(new[] { "a" }, read.Arguments);
        }

        [Fact]
        public void BehaviorLeavesOtherTypesAndStringNamedOverloadAsDeclared()
        {
            var behavior = new NetDataContractSerializerOperationBehavior(new OperationDescription("SendCommand", new ContractDescription("IAutomationService")));
            var names = new XmlDictionary();
            var serializer = behavior.CreateSerializer(typeof(string), names.Add("text"), names.Add("urn:x"), null);
            var stream = new MemoryStream();
            serializer.WriteObject(stream, "hello");
            stream.Position = 0;
            Assert.Equal("hello", serializer.ReadObject(stream));

            // The string-named overload for InstrumentStatus: its serializer throws
            // SerializationException when handed an SMPInstrument.
            var plain = behavior.CreateSerializer(typeof(InstrumentStatus), "status", "urn:x", null);
            Assert.Throws<SerializationException>(() => plain.WriteObject(new MemoryStream(), new SMPInstrument()));
        }
    }
}
