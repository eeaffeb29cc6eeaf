/*
 * Checks the device-interface base types through small subclasses that fill only the abstract
 * members, with fixed return values. It covers the reader-model plugin's registration rules and
 * its per-call model construction, the text forms of descriptors and interface versions, the
 * serial command's copy constructor, and the public dispose path of a communication port. Each
 * test builds its own objects, so no state is shared between tests.
 */
using System;
using System.Collections.Generic;
using GALRARIX.DeviceInterface;
using Xunit;

namespace Program.Tests
{
    public class DeviceInterfaceTests
    {
        /// <summary>
        /// A minimal reader model whose name is fixed at construction, so a test can tell which
        /// registered factory built it.
        /// </summary>
        private class TestReaderModel : DeviceModelBase
        {
            private readonly string _name;

            public TestReaderModel(string name)
            {
                _name = name;
            }

            public override string GetName() { return _name; }
            public override string GetFamilyName() { return "Test"; }
            public override string DisplayName() { return _name; }
            public override string Uninitialize() { return string.Empty; }

            /// <summary>
            /// Reports no devices and hands back an empty array rather than null.
            /// </summary>
            public override bool IsDeviceConnected(out ConnectedDevice[] connectedDevices)
            {
                connectedDevices = new ConnectedDevice[0];
                return false;
            }
        }

        /// <summary>
        /// Adds nothing to the base command; the second constructor exposes the base copy
        /// constructor that the copy test exercises.
        /// </summary>
        private class TestCommand : SerialCommandBase
        {
            public TestCommand()
            {
            }

            public TestCommand(TestCommand original) : base(original)
            {
            }
        }

        /// <summary>
        /// Records the argument that the base dispose path passes to Dispose(bool). DisposedWith
        /// stays null until that call, so a true value shows the call came through the disposing
        /// branch.
        /// </summary>
        private class TestPort : Communication
        {
            public bool? DisposedWith;

            public override string Name { get { return "Test"; } }

            public override CommunicationResponse SendCommand(object command)
            {
                return null;
            }

            protected override void Dispose(bool disposing)
            {
                DisposedWith = disposing;
            }
        }

        [Fact]
        public void ReaderModelPluginBuildsAFreshModelForEachRegisteredDescriptor()
        {
            var m2 = new InstrumentDescription("M2", "Reader M2", "Maxline");
            var m5 = new InstrumentDescription("M5", "Reader M5", "Maxline");
            var plugin = new ReaderModelPlugin(new[]
            {
                new DescriptorBuilder(m2, () => new TestReaderModel("M2")),
                new DescriptorBuilder(m5, () => new TestReaderModel("M5"))
            });

            // The plugin reports its descriptors in the order they were registered, m2 then m5.
            Assert.Equal(new IInstrumentDescriptor[] { m2, m5 }, plugin.GetSupportedReaderModels());
            var first = plugin.GenerateReaderModelBase(m5);
            Assert.Equal("M5", first.GetName());
            // Each request runs the registered factory again, so two calls for m5 give two
            // distinct models.
            Assert.NotSame(first, plugin.GenerateReaderModelBase(m5));

            // Descriptors are matched by instance, not by their names.
            Assert.Null(plugin.GenerateReaderModelBase(new InstrumentDescription("M5", "Reader M5", "Maxline")));
        }

        [Fact]
        public void ReaderModelPluginRefusesMissingEmptyOrRepeatedDescriptors()
        {
            var m2 = new InstrumentDescription("M2", "Reader M2", "Maxline");
            Func<IDeviceModel> build = () => new TestReaderModel("M2");

            // A null list, an empty list and the same descriptor instance registered twice are
            // each refused at construction. A null descriptor is refused only when a model is
            // requested.
            Assert.Throws<ArgumentNullException>(() => new ReaderModelPlugin((ICollection<DescriptorBuilder>)null));
            Assert.Throws<ArgumentException>(() => new ReaderModelPlugin(new DescriptorBuilder[0]));
            Assert.Throws<ArgumentException>(() => new ReaderModelPlugin(new[] { new DescriptorBuilder(m2, build), new DescriptorBuilder(m2, build) }));
            Assert.Throws<ArgumentNullException>(() => new ReaderModelPlugin(new DescriptorBuilder(m2, build)).GenerateReaderModelBase(null));
        }

        [Fact]
        public void DescriptorAndInterfaceVersionTextForms()
        {
            Assert.Equal("Name:M5, Display Name:Reader M5, Family:Maxline", new InstrumentDescription("M5", "Reader M5", "Maxline").ToString());
            // The minor number prints as a whole number, so minor 10 gives 1.10 rather than 1.1.
            Assert.Equal("1.10", new InterfaceVersion(1, 10).ToString());
        }

        [Fact]
        public void SerialCommandCopyTakesEverySettingAndSharesTheTerminator()
        {
            var terminator = new[] { '\r', '\n' };
            var original = new TestCommand
            {
                CommandString = "!READ",
                CommandTimeout = 500,
                NumberOfTerminatingCharacters = 2,
                ReadUntilEndOfData = true,
                EndOfDataTimeout = 40
            };
            original.AssignTerminatingCharacter(terminator);

            var copy = new TestCommand(original);
            // Changing the caller's array after the copy is made shows that the original and the
            // copy share this terminator array.
            terminator[1] = '>';

            Assert.Equal(new[] { "!READ", "500", "2", "True", "40" },
                new[] { copy.CommandString, copy.CommandTimeout.ToString(), copy.NumberOfTerminatingCharacters.ToString(), copy.ReadUntilEndOfData.ToString(), copy.EndOfDataTimeout.ToString() });
            Assert.Equal(new[] { '\r', '>' }, copy.TerminatingCharacter());
        }

        [Fact]
        public void CommunicationDisposeReleasesManagedResources()
        {
            var port = new TestPort();

            // The public Dispose reaches Dispose(bool) with true.
            port.Dispose();

            Assert.True(port.DisposedWith);
        }
    }
}
