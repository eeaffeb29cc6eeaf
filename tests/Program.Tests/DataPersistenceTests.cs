using System.Collections.ObjectModel;
using System.IO;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.DataPersistence;
using Xunit;

namespace Program.Tests
{
    public class DataPersistenceTests
    {
        /// <summary>
        /// The item serialized into a "Root" section of the given version, as the program saves it.
        /// </summary>
        internal static byte[] Write(ISerializableObject item, int version)
        {
            var writer = new BinaryDataWriter();
            writer.CreateMemoryWriter();
            var stream = (MemoryStream)writer.GetWriter().GetStream();
            ISectionWriter sectionWriter = writer.GetSectionWriter(new SectionObject("Root") { Version = version });
            item.Serialize(sectionWriter);
            sectionWriter.Done();
            writer.Done();
            return stream.ToArray();
        }

        /// <summary>
        /// A reader of the "Root" section of the bytes written by Write.
        /// </summary>
        internal static ISectionReader Read(byte[] bytes)
        {
            IComponentError error;
            return BinaryDataReader.CreateBinaryReader(new MemoryStream(bytes), out error, true).GetSectionReader("Root");
        }

        private static SerializableDocumentData SmallDocument()
        {
            var notes = new SerializableNoteSectionData
            {
                Name = "Notes1",
                ID = "note-id",
                IsSectionLocked = true,
                KnownWidth = 12.5,
                NotesContent = new byte[] { 1, 2, 3 },
                RecalculatePositionsOnLoad = true,
            };
            var experiment = new SerializableExperimentSectionData { Name = "Experiment1", LastSelectedSectionName = "Notes1", PlateSectionAutoReadDelayTime = 30 };
            experiment.SectionList.Add(notes);
            var document = new SerializableDocumentData { FileType = "Data", Name = "Doc", LastSelectedExperimentName = "Experiment1", ContentFactor = 1.5, IsClassicView = true, IsComparisonView = false };
            document.ExperimentList.Add(experiment);
            document.AutoExportSettingsData = new SerializableAutoSaveSettingsData { IsSaveDataAfterRead = false, AutoSaveLocations = new Collection<SerializableAutoSaveLocationData>() };
            document.AutoSaveSettingsData = new SerializableAutoSaveSettingsData { IsSaveDataAfterRead = true, AutoSaveLocations = new Collection<SerializableAutoSaveLocationData> { new SerializableAutoSaveLocationData { FileName = "auto.sda" } } };
            document.DocumentExtensionData = new Collection<SerializableDocumentExtension>();
            document.GxPData.AuditData.IsAuditTrailPrintLocked = true;
            return document;
        }

        [Fact]
        public void DocumentWithAnExperimentAndANoteSectionReadsBackThroughTheSectionReader()
        {
            byte[] bytes = Write(SmallDocument(), 1);

            var read = new SerializableDocumentData();
            Assert.True(read.Deserialize(Read(bytes)));

            Assert.Equal("Data", read.FileType);
            Assert.Equal("Doc", read.Name);
            Assert.Equal("Experiment1", read.LastSelectedExperimentName);
            Assert.Equal(1.5, read.ContentFactor);
            Assert.True(read.IsClassicView);
            Assert.True(read.GxPData.AuditData.IsAuditTrailPrintLocked);
            Assert.False(read.AutoExportSettingsData.IsSaveDataAfterRead);
            Assert.True(read.AutoSaveSettingsData.IsSaveDataAfterRead);
            Assert.Equal("auto.sda", Assert.Single(read.AutoSaveSettingsData.AutoSaveLocations).FileName);
            var experiment = Assert.Single(read.ExperimentList);
            Assert.Equal("Experiment1", experiment.Name);
            Assert.Equal("Notes1", experiment.LastSelectedSectionName);
            Assert.Equal(30, experiment.PlateSectionAutoReadDelayTime);
            var notes = Assert.IsType<SerializableNoteSectionData>(Assert.Single(experiment.SectionList));
            Assert.Equal("Notes1", notes.Name);
            Assert.Equal("note-id", notes.ID);
            Assert.True(notes.IsSectionLocked);
            Assert.Equal(12.5, notes.KnownWidth);
            Assert.Equal(new byte[] { 1, 2, 3 }, notes.NotesContent);
            Assert.True(notes.RecalculatePositionsOnLoad);
        }

        [Fact]
        public void UserFunctionsOfTheDocumentReadBackAsDocumentModelDescriptors()
        {
            var explicitFunction = new DocumentModelWrapper.ExplicitFunctionDescriptor("Line") { Formula = "A+B*x" };
            explicitFunction.FunctionDerivativeFormulas[1] = "x";
            var differential = new DocumentModelWrapper.DifferentialFunctionDescriptor("Decay", 2) { X0Formula = "0", ReferenceComponentIndex = 1, UseStiffIntegration = true };
            differential.DifferentialComponentDescriptors[1].mF0Formula = "A";
            differential.DifferentialComponentDescriptors[1].mJFormulas[0] = "-k";
            var document = SmallDocument();
            document.ExplicitFunctionDescriptors = new SerializableExplicitFunctionDescriptors(new ObservableCollection<DocumentModelWrapper.ExplicitFunctionDescriptor> { explicitFunction });
            document.FunctionDescriptors = new SerializableFunctionDescriptors(new ObservableCollection<DocumentModelWrapper.FunctionDescriptor> { new DocumentModelWrapper.FunctionDescriptor("Implicit") { Formula = "y=A" } });
            document.DifferentialFunctionDescriptors = new SerializableDifferentialFunctionDescriptors(new ObservableCollection<DocumentModelWrapper.DifferentialFunctionDescriptor> { differential });

            var read = new SerializableDocumentData();
            read.Deserialize(Read(Write(document, 1)));

            var line = Assert.Single(read.ExplicitFunctionDescriptors.FunctionDescriptors).GetFunctionDescriptor();
            Assert.Equal("Line", line.Name);
            Assert.Equal("A+B*x", line.Formula);
            Assert.Equal(new[] { "", "x", "", "", "" }, line.FunctionDerivativeFormulas);
            var implicitFunction = Assert.Single(read.FunctionDescriptors.FunctionDescriptors).GetFunctionDescriptor();
            Assert.Equal("Implicit", implicitFunction.Name);
            Assert.Equal("y=A", implicitFunction.Formula);
            var decay = Assert.Single(read.DifferentialFunctionDescriptors.FunctionDescriptors).GetFunctionDescriptor();
            Assert.Equal("Decay", decay.Name);
            Assert.Equal(2, decay.NumComponents);
            Assert.Equal(1, decay.ReferenceComponentIndex);
            Assert.True(decay.UseStiffIntegration);
            Assert.Equal("A", decay.DifferentialComponentDescriptors[1].mF0Formula);
            Assert.Equal(new[] { "-k", "" }, decay.DifferentialComponentDescriptors[1].mJFormulas);
        }

        [Fact]
        public void GxPDocumentPassesItsMd5CheckAndATamperedOneClearsTheAuditTrail()
        {
            var document = SmallDocument();
            document.IsGxPPluginAvailable = true;
            document.IsProtocolOrDataFile = true;
            byte[] bytes = Write(document, 1);

            var intact = new SerializableDocumentData { IsGxPPluginAvailable = true, IsProtocolOrDataFile = true };
            Assert.True(intact.Deserialize(Read(bytes)));
            Assert.Equal("Doc", intact.Name);
            Assert.True(intact.GxPData.AuditData.IsAuditTrailPrintLocked);

            // Change one byte of the document name inside the hashed data.
            int index = IndexOf(bytes, System.Text.Encoding.ASCII.GetBytes("Doc\0"));
            bytes[index] = (byte)'X';
            var tampered = new SerializableDocumentData { IsGxPPluginAvailable = true, IsProtocolOrDataFile = true };
            tampered.GxPData.AuditData.SerializableAudit.Add(new SerializableAudit { UserName = "someone" });
            Assert.False(tampered.Deserialize(Read(bytes)));
            Assert.Equal("Xoc", tampered.Name);
            Assert.Empty(tampered.GxPData.AuditData.SerializableAudit);
        }

        [Fact]
        public void SectionVersionDecidesWhichLayoutIsRead()
        {
            var section = new SerializableNoteSectionData { Name = "Notes1", ID = "note-id", KnownWidth = 12.5, KnownHeight = 4 };
            Assert.Equal(70100, section.Version);

            // Up to 60202 the section carries no ID.
            var v60100 = new SerializableBaseSectionData();
            v60100.Deserialize(Read(Write(section, 60100)));
            Assert.Equal("Notes1", v60100.Name);
            Assert.Equal(12.5, v60100.KnownWidth);
            Assert.Null(v60100.ID);

            // Up to 60002 the stored sizes are not trusted.
            var v60002 = new SerializableBaseSectionData();
            v60002.Deserialize(Read(Write(section, 60002)));
            Assert.Equal("Notes1", v60002.Name);
            Assert.True(double.IsNaN(v60002.KnownWidth));
            Assert.True(double.IsNaN(v60002.KnownHeight));
        }

        private static int IndexOf(byte[] data, byte[] pattern)
        {
            for (int i = 0; i + pattern.Length <= data.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }
}
