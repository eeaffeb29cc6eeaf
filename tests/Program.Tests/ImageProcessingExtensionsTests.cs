/*
 * Checks that imaging commands and notifications survive a DataContractSerializer round trip when
 * the serializer gets the known types the automation service loads from the imaging extensions dll
 * by contract name. The serializer is declared for the base message types, so derived messages are
 * only restored as their own classes through those known types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using GALRARIX.AutomationInterface;
using GALRARIX.AutomationUtility;
using GALRARIX.ImageProcessingExtensions;
using GALRARIX.ImagingDeviceInterface;
using Xunit;

namespace Program.Tests
{
    public class ImageProcessingExtensionsTests
    {
        private static T RoundTrip<T>(T message, ICollection<Type> knownTypes)
        {
            // The serializer is built for the declared type T, so a derived message is written and
            // read back as its own class only if it appears in knownTypes.
            var serializer = new DataContractSerializer(typeof(T), knownTypes);
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, message);
                // WriteObject leaves the stream at its end, so it is rewound before reading.
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }

        [Fact]
        public void AutomationServiceKnownTypesCarryImagingMessagesAsTheirOwnTypes()
        {
            // The automation server and client load these known types from the dll by contract name.
            var knownTypes = WCFKnownTypesHelper.LoadKnownTypes(typeof(ImageClientCommand).Assembly.Location, "IAutomationService");
            Assert.Contains(typeof(OpenExperimentCommand), knownTypes);
            Assert.Contains(typeof(ExperimentExistsReturn), knownTypes);
            Assert.Contains(typeof(ImagingWarning), knownTypes);

            var command = (OpenExperimentCommand)RoundTrip<AutomationCommand>(
                new OpenExperimentCommand(new NewExperimentParams { ExperimentName = "Cells", ExperimentPath = "/data" }), knownTypes);
            // An OpenExperimentCommand carries the LoadExperiment command type, and its parameters
            // come through the trip intact.
            Assert.Equal(ImageProcessingCommandType.LoadExperiment, command.Command);
            Assert.Equal("Cells", command.CommandParams.ExperimentName);

            var warning = (ImagingWarning)RoundTrip<NotificationInfo>(new ImagingWarning("Lamp warming up"), knownTypes);
            Assert.Equal(ImagingNotificationType.Warning, warning.NotificationType);
            Assert.Equal("Lamp warming up", warning.Message);
        }
    }
}
