/*
 * Composes the import feature with MEF and checks its options, command gating and import path. The
 * container scans the base folder for matching plug-in assemblies, and hand-written fakes stand in
 * for the host services it needs. Each test adds fake sources to the plugins manager. It then asks
 * the composed feature manager for its options, or reaches the internal operation factory through
 * its contract name. The fakes record what they were asked: licence ids, the import parameter,
 * assigned data, audits and notifications. Tests assert on those records after the call. xUnit
 * builds a new instance per test, so fakes and container never carry state between tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using GALRARIX.Import.Interfaces;
using SoftMaxPro.ImportFeature.Interfaces;
using SoftMaxPro.Services.Notification;
using Xunit;

namespace Program.Tests
{
    public class ImportPluginTests : IDisposable
    {
        /// <summary>
        /// Source whose feature id and name come from the constructor. The feature name is the name
        /// plus " feature", and a null feature id stands for a source that needs no licence.
        /// </summary>
        private class TestSource : IImportDataSource
        {
            private readonly string _name;
            private readonly int? _featureId;

            public TestSource(string name, int? featureId, TestOperation operation = null)
            {
                _name = name;
                _featureId = featureId;
                Operation = operation;
            }

            public TestOperation Operation { get; private set; }

            public int? GetFeatureId() { return _featureId; }
            public string GetFeatureName() { return _name + " feature"; }
            public string GetSourceName() { return _name; }

            /// <summary>
            /// Hands back the same stored operation on every call, or null if none was given, so a
            /// test can read its Parameter after the import.
            /// </summary>
            public IImportOperation CreateNewImportOperation() { return Operation; }
        }

        /// <summary>
        /// Operation that returns the data it was built with, unchanged, and keeps the parameter
        /// array it was called with.
        /// </summary>
        private class TestOperation : IImportOperation
        {
            private readonly IEnumerable<IImportData> _data;

            public TestOperation(IEnumerable<IImportData> data) { _data = data; }

            public string[] Parameter { get; private set; }

            public string GetOperationName() { return "Test import"; }

            public IEnumerable<IImportData> Import(string[] parameter)
            {
                Parameter = parameter;
                return _data;
            }
        }

        /// <summary>
        /// Metadata with fixed source and container names and null for every other getter; only its
        /// being non-null matters to the assignment test.
        /// </summary>
        private class TestMetaData : IImportMetaData
        {
            public string GetSourceInformation() { return "plate.xml"; }
            public string GetDataContainerName() { return "Plate1"; }
            public IReadMetaData GetReadMetaData() { return null; }
            public ITimePointMetaData GetTimePointMetaData() { return null; }
            public IWavelengthMetaData GetWavelengthMetaData() { return null; }
            public IWellScanMetaData GetWellScanMetaData() { return null; }
            public IEnumerable<KeyValuePair<string, string>> GetNameValuePairs() { return null; }
            public IEnumerable<KeyValuePair<string, string>> GetFormulaSystemValues() { return null; }
        }

        /// <summary>
        /// Data item wrapping a metadata object that may be null, which is how the assignment test
        /// builds an item without metadata.
        /// </summary>
        private class TestData : IImportData
        {
            private readonly IImportMetaData _metaData;

            public TestData(IImportMetaData metaData) { _metaData = metaData; }

            public IImportMetaData GetMetaData() { return _metaData; }
            public IImportPlateData GetImportedPlateData() { return null; }
        }

        private class TestPluginsManager : IImportPluginsManager
        {
            /// <summary>
            /// The feature manager reads this list, and Options appends to it, so sources
            /// accumulate if Options is called twice in one test.
            /// </summary>
            public readonly List<IImportDataSource> Sources = new List<IImportDataSource>();

            public IEnumerable<IImportDataSource> GetImportDataSources() { return Sources; }
        }

        /// <summary>
        /// Enablement is a flag and licensing is a set of feature ids. Asked logs every id checked,
        /// in call order and with repeats, so tests can prove a licence check did or did not
        /// happen.
        /// </summary>
        private class TestCommandController : ISmpImportCommandController
        {
            public bool Enabled = true;
            public readonly HashSet<int> Licensed = new HashSet<int>();
            public readonly List<int> Asked = new List<int>();

            public bool IsImportCommandEnabled() { return Enabled; }

            public bool IsImportLicensed(int importFeatureId)
            {
                Asked.Add(importFeatureId);
                return Licensed.Contains(importFeatureId);
            }
        }

        /// <summary>
        /// Both GxP rights default to granted, so only the theory turns them off. Audits keeps each
        /// audit key with its data.
        /// </summary>
        private class TestPermission : IGxPImportPermission
        {
            public bool NewSection = true;
            public bool Overwrite = true;
            public readonly List<KeyValuePair<string, string[]>> Audits = new List<KeyValuePair<string, string[]>>();

            public bool IsImportIntoNewSectionPermittedForCurrentUser() { return NewSection; }
            public bool IsImportToOverwritePermittedForCurrentUser() { return Overwrite; }
            public void AddAuditTrailMessage(string key, string[] auditData) { Audits.Add(new KeyValuePair<string, string[]>(key, auditData)); }
        }

        private class TestTarget : ISmpImportPlateDataTarget
        {
            public readonly List<IImportData> Data = new List<IImportData>();

            /// <summary>
            /// Appends rather than replaces, so a test can count how many items were assigned.
            /// </summary>
            public void SetImportedData(IImportData importedData) { Data.Add(importedData); }
        }

        private class TestTargetManager : ISmpImportTargetManager
        {
            public readonly TestTarget Target = new TestTarget();

            /// <summary>
            /// Always answers with the one shared Target and a null fail message, so every assigned
            /// item ends up in Target.Data.
            /// </summary>
            public ISmpImportPlateDataTarget GetPlateToImport(IImportMetaData importMetaData, out string importTargetFailMessage)
            {
                importTargetFailMessage = null;
                return Target;
            }
        }

        private class TestUserInteractivity : IUserInteractivity
        {
            public readonly List<string> Notified = new List<string>();

            public SoftMaxPro.Services.Notification.FileSelection GetFileSelection(string initialDirectory, string filterString) { return null; }

            /// <summary>
            /// Records the message text and always confirms, so a notification never blocks the
            /// flow under test.
            /// </summary>
            public ConfirmResponse Notify(NotificationParameters notificationParameters)
            {
                Notified.Add(notificationParameters.MessageText);
                return ConfirmResponse.Confirmed;
            }
        }

        private readonly TestPluginsManager _pluginsManager = new TestPluginsManager();
        private readonly TestCommandController _commandController = new TestCommandController();
        private readonly TestPermission _permission = new TestPermission();
        private readonly TestTargetManager _targetManager = new TestTargetManager();
        private readonly TestUserInteractivity _userInteractivity = new TestUserInteractivity();
        private readonly CompositionContainer _container;

        public ImportPluginTests()
        {
            // the host's own catalog pattern over the base folder, with the host's exports added
            _container = new CompositionContainer(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "SoftMaxPro*Import*.dll"));
            // Registers each fake under its interface contract, so imports in the scanned plug-in
            // parts are satisfied by these instances.
            _container.ComposeExportedValue<IImportPluginsManager>(_pluginsManager);
            _container.ComposeExportedValue<ISmpImportCommandController>(_commandController);
            _container.ComposeExportedValue<IGxPImportPermission>(_permission);
            _container.ComposeExportedValue<ISmpImportTargetManager>(_targetManager);
            _container.ComposeExportedValue<IUserInteractivity>(_userInteractivity);
        }

        public void Dispose()
        {
            // Disposing the container also releases the parts it created.
            _container.Dispose();
        }

        private IImportOption[] Options(params TestSource[] sources)
        {
            _pluginsManager.Sources.AddRange(sources);
            // GetExportedValue throws unless exactly one feature manager export exists. ToArray
            // fixes the order so tests can index options.
            return _container.GetExportedValue<IImportFeatureManager>().GetImports().ToArray();
        }

        [Fact]
        public void FeatureManagerOffersOneOptionPerSourceWithItsButtonAndLicence()
        {
            // One source licensed under id 5 and one with no feature id, in that order.
            var options = Options(new TestSource("SoftMax Pro Plate Format", 5), new TestSource("XML", null));

            // Each option's button text is the source name, and options keep the order of the
            // sources.
            Assert.Equal(new[] { "SoftMax Pro Plate Format", "XML" }, options.Select(option => option.ImportButtonText));
            Assert.Equal(new int?[] { 5, null }, options.Select(option => option.LicenseFeatureId));
            Assert.Equal("SoftMax Pro Plate Format feature", options[0].LicenseFeatureName);
            // Each source gets its own button image and tooltip key, pinned here by file name and
            // resource key.
            Assert.EndsWith("Import_Plate_Format.png", options[0].ImportButtonImage);
            Assert.EndsWith("Import_XML_Format.png", options[1].ImportButtonImage);
            Assert.Equal("ImportButtonPlateFormatTooltip", options[0].Tooltip);
            Assert.Equal("ImportButtonXMLTooltip", options[1].Tooltip);
        }

        // the factory the options share, exported under its own (internal) type's contract
        private ISmpImportOperationFactory Factory()
        {
            // Type.GetType returns null if the assembly or type can't be loaded, and the factory
            // lookup then fails.
            var contractName = AttributedModelServices.GetContractName(Type.GetType("SoftMaxPro.Import.SmpImportOperationFactory, SoftMaxPro.Import"));
            // Looked up as object because the exported type is not accessible from here; the
            // result is then cast to its public interface.
            return (ISmpImportOperationFactory)_container.GetExportedValue<object>(contractName);
        }

        [Fact]
        public void UnlicensedImportIsRefused()
        {
            // Feature id 5 is not in the Licensed set yet.
            var source = new TestSource("XML", 5);
            var command = Options(source).Single().ImportCommand;

            Assert.False(command.CanExecute(null));
            // The command asked the controller about id 5 exactly once before refusing.
            Assert.Equal(new[] { 5 }, _commandController.Asked);

            string message;
            // The refusal reason comes back through the out parameter as a resource key.
            Assert.False(Factory().GetSmpImportOperationController().ImportCommandCanExecute(source, out message));
            Assert.Equal("ImportCommand_NotLicensed_Message", message);

            // Licensing the id afterwards flips the same command to executable, so CanExecute
            // rereads the licence on each call.
            _commandController.Licensed.Add(5);
            Assert.True(command.CanExecute(null));
        }

        /// <summary>
        /// Trace of the rows: with no GxP right the message is the GxP one, and overwrite alone
        /// counts as a right. Adding disablement replaces it with NotPermitted, and adding no
        /// licence replaces that with NotLicensed. Checks run as GxP, enablement, then licence, and
        /// each failing check overwrites the message.
        /// </summary>
        [Theory]
        [InlineData(false, false, true, true, "ImportCommand_NoGxPPermission_Message")]
        [InlineData(false, true, true, true, "")]
        [InlineData(false, false, false, true, "ImportCommand_NotPermitted_Message")]
        [InlineData(false, false, false, false, "ImportCommand_NotLicensed_Message")]
        public void CanExecuteNeedsAGxPRightEnablementAndLicenceAndReportsTheLastFailure(bool newSection, bool overwrite, bool enabled, bool licensed, string expectedMessage)
        {
            _permission.NewSection = newSection;
            _permission.Overwrite = overwrite;
            _commandController.Enabled = enabled;
            // Id 5 matches the feature id of the source built below.
            if (licensed) _commandController.Licensed.Add(5);

            string message;
            var canExecute = Factory().GetSmpImportOperationController().ImportCommandCanExecute(new TestSource("XML", 5), out message);

            // An empty expected message stands for success, so the result and the message are
            // checked together.
            Assert.Equal(expectedMessage == "", canExecute);
            Assert.Equal(expectedMessage, message);
        }

        [Fact]
        public void SourceWithoutFeatureIdNeedsNoLicence()
        {
            // A null feature id.
            var command = Options(new TestSource("XML", null)).Single().ImportCommand;

            Assert.True(command.CanExecute(null));
            // No licence query was made at all for a source without a feature id.
            Assert.Empty(_commandController.Asked);
        }

        [Fact]
        public void ImportOperationAssignsDataWithMetaDataToItsPlate()
        {
            var data = new TestData(new TestMetaData());
            // The first item has no metadata and the second has, so only the second is expected to
            // reach the target.
            var operation = new TestOperation(new IImportData[] { new TestData(null), data });

            // The factory wraps the source's operation and forwards the parameter array to it.
            Factory().CreateSmpImportOperation(new TestSource("XML", 5, operation)).Import(new[] { "plate.xml" });

            Assert.Equal(new[] { "plate.xml" }, operation.Parameter);
            // Assert.Single returns the only item and Assert.Same checks it is the very object
            // passed in.
            Assert.Same(data, Assert.Single(_targetManager.Target.Data));
            Assert.Empty(_userInteractivity.Notified);
            // This path neither notifies the user nor writes an audit message.
            Assert.Empty(_permission.Audits);
        }
    }
}
