/*
 * Round-trips document data through the binary section writer and reader: a small document with
 * one experiment and a note section, user function descriptors, the GxP hash check,
 * version-dependent section layouts, graph appearance settings, and a full document with a plate
 * section saved from live document objects and reopened into new ones. Write serializes an object
 * into a "Root" section of a chosen version in memory and Read opens that section again, so every
 * test pairs the two. Save and Open copy between the document model and the serializable classes,
 * plate values row by row per time point and wavelength. The last test sets static reader state
 * and clears it in finally, and reuses helpers from other test classes.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using DocumentModelWrapper;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.Import.ReaderSettings;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ReaderInterface;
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
            // The writer works in memory; the stream is taken before writing so its bytes can be
            // copied out after both Done calls.
            var writer = new BinaryDataWriter();
            writer.CreateMemoryWriter();
            var stream = (MemoryStream)writer.GetWriter().GetStream();
            // The version goes with the section and selects the layout the reader later takes, as
            // the version test shows.
            ISectionWriter sectionWriter = writer.GetSectionWriter(new SectionObject("Root") { Version = version });
            item.Serialize(sectionWriter);
            // The section is closed before the writer, so the stream holds the finished section
            // when ToArray copies it.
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
            // The error out value is not checked; the section is found by the name Write gave it.
            return BinaryDataReader.CreateBinaryReader(new MemoryStream(bytes), out error, true).GetSectionReader("Root");
        }

        /// <summary>
        /// A document with one experiment holding one note section, with its auto-export, auto-save
        /// and extension collections given explicitly; the first test reads back each value set
        /// here.
        /// </summary>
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
            // GxPData is not assigned here, so the document supplies it already built and only its
            // audit flag is set.
            document.GxPData.AuditData.IsAuditTrailPrintLocked = true;
            return document;
        }

        [Fact]
        public void DocumentWithAnExperimentAndANoteSectionReadsBackThroughTheSectionReader()
        {
            byte[] bytes = Write(SmallDocument(), 1);

            var read = new SerializableDocumentData();
            // Deserialize fills an empty instance and returns true for this unprotected document.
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
            // Derivative index 1 and Jacobian entry 0 of component 1 are set so the read-back
            // arrays show filled and empty slots: five derivative formulas with only index 1
            // filled, two Jacobian formulas for the two components.
            var explicitFunction = new DocumentModelWrapper.ExplicitFunctionDescriptor("Line") { Formula = "A+B*x" };
            explicitFunction.FunctionDerivativeFormulas[1] = "x";
            var differential = new DocumentModelWrapper.DifferentialFunctionDescriptor("Decay", 2) { X0Formula = "0", ReferenceComponentIndex = 1, UseStiffIntegration = true };
            differential.DifferentialComponentDescriptors[1].mF0Formula = "A";
            differential.DifferentialComponentDescriptors[1].mJFormulas[0] = "-k";
            var document = SmallDocument();
            // Each kind of function goes into its serializable collection; after reading,
            // GetFunctionDescriptor rebuilds the model descriptor from each entry.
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
            // Both flags turn on the MD5 check, and the reading instance gets the same two flags
            // before Deserialize.
            document.IsGxPPluginAvailable = true;
            document.IsProtocolOrDataFile = true;
            byte[] bytes = Write(document, 1);

            var intact = new SerializableDocumentData { IsGxPPluginAvailable = true, IsProtocolOrDataFile = true };
            Assert.True(intact.Deserialize(Read(bytes)));
            Assert.Equal("Doc", intact.Name);
            Assert.True(intact.GxPData.AuditData.IsAuditTrailPrintLocked);

            // Change one byte of the document name inside the hashed data.
            int index = IndexOf(bytes, System.Text.Encoding.ASCII.GetBytes("Doc\0"));
            // The bytes "Doc\0" are the name followed by a zero byte; replacing the first one
            // makes the name "Xoc" and no longer matches the stored hash.
            bytes[index] = (byte)'X';
            var tampered = new SerializableDocumentData { IsGxPPluginAvailable = true, IsProtocolOrDataFile = true };
            // An audit entry present before reading shows that a failed check empties the audit
            // list, while the rest of the document is still read and Deserialize returns false.
            tampered.GxPData.AuditData.SerializableAudit.Add(new SerializableAudit { UserName = "someone" });
            Assert.False(tampered.Deserialize(Read(bytes)));
            Assert.Equal("Xoc", tampered.Name);
            Assert.Empty(tampered.GxPData.AuditData.SerializableAudit);
        }

        [Fact]
        public void SectionVersionDecidesWhichLayoutIsRead()
        {
            var section = new SerializableNoteSectionData { Name = "Notes1", ID = "note-id", KnownWidth = 12.5, KnownHeight = 4 };
            // A new note section carries version 70100; writing it under older version numbers
            // makes the reader take the older layouts.
            Assert.Equal(70100, section.Version);

            // Up to 60202 the section carries no ID.
            var v60100 = new SerializableBaseSectionData();
            // 60100 is at or below 60202, so the ID is not read and stays null while the name and
            // width come through.
            v60100.Deserialize(Read(Write(section, 60100)));
            Assert.Equal("Notes1", v60100.Name);
            Assert.Equal(12.5, v60100.KnownWidth);
            Assert.Null(v60100.ID);

            // Up to 60002 the stored sizes are not trusted.
            var v60002 = new SerializableBaseSectionData();
            v60002.Deserialize(Read(Write(section, 60002)));
            Assert.Equal("Notes1", v60002.Name);
            // Both sizes come back NaN although 12.5 and 4 were written.
            Assert.True(double.IsNaN(v60002.KnownWidth));
            Assert.True(double.IsNaN(v60002.KnownHeight));
        }

        [Fact]
        public void GraphAppearanceReadsBackUnsetAndSetIntervalAngleAndDigits()
        {
            var unset = new SerializableGraphAppearanceData();
            // Nullable settings left unset read back as null, not zero, and set ones keep their
            // values.
            unset.Deserialize(Read(Write(new SerializableGraphAppearanceData(), 70100)));
            Assert.Null(unset.InclinationAngle);
            Assert.Null(unset.XInterval);
            Assert.Null(unset.SignificantDigit);

            var set = new SerializableGraphAppearanceData();
            set.Deserialize(Read(Write(new SerializableGraphAppearanceData { InclinationAngle = 45, XInterval = 2.5, SignificantDigit = 3 }, 70100)));
            Assert.Equal(45, set.InclinationAngle);
            Assert.Equal(2.5, set.XInterval);
            Assert.Equal(3, set.SignificantDigit);
        }

        /// <summary>
        /// The document's experiment with its note and plate sections, as the view controller's
        /// serialization model copies them: names, and the plate's raw values and times by time
        /// point and wavelength, well by well row by row, with the temperature of the first well.
        /// </summary>
        private static SerializableDocumentData Save(DocumentModelWrapper.Document document, DocumentModelWrapper.ExperimentSection experiment, NoteSection notes, PlateSection plate, ReaderSettingsBase readerSettings)
        {
            // The counts of time points and wavelengths are taken from well (0,0) and stand for
            // every well.
            var plateData = new SerializableDocumentPlateDataInfo
            {
                PlateName = plate.Name,
                NumberOfRows = plate.GetNumRows(),
                NumberOfColumns = plate.GetNumCols(),
                AvailableTimePoints = plate.GetNumKineticSamples(0, 0),
                NumberOfWavelengths = plate.GetNumSpectralSamples(0, 0),
            };
            for (ushort time = 0; time < plateData.AvailableTimePoints; time++)
            {
                var timePoint = new SerializableDocumentTimePointDataInfo { TimeIndex = time };
                for (ushort wavelength = 0; wavelength < plateData.NumberOfWavelengths; wavelength++)
                {
                    // The temperature is stored once per time point and wavelength, taken from
                    // well (0,0).
                    var data = new SerializableDocumentWavelengthDataInfo { WavelengthIndex = wavelength, Temperature = plate.GetMeasurementRaw(0, 0, time, wavelength).mTemperature };
                    data.MeasurementValues = new double[plateData.NumberOfRows * plateData.NumberOfColumns];
                    data.MeasurementTime = new double[data.MeasurementValues.Length];
                    for (int well = 0; well < data.MeasurementValues.Length; well++)
                    {
                        // Wells are numbered row by row: with 12 columns, well 95 is row 95 / 12 =
                        // 7, column 95 % 12 = 11, which is H12.
                        Measurement measurement = plate.GetMeasurementRaw((ushort)(well / plateData.NumberOfColumns), (ushort)(well % plateData.NumberOfColumns), time, wavelength);
                        data.MeasurementValues[well] = measurement.mValue;
                        data.MeasurementTime[well] = measurement.mTime;
                    }
                    timePoint.WavelengthsData.Add(data);
                }
                plateData.TimePointData.Add(timePoint);
            }

            var experimentData = new SerializableExperimentSectionData { Name = experiment.Name, LastSelectedSectionName = plate.Name };
            // The note section is saved with empty content; Open reads only its name.
            experimentData.SectionList.Add(new SerializableNoteSectionData { Name = notes.Name, NotesContent = new byte[0] });
            // The plate's reader settings are stored with it, and Open restores the plate's layout
            // through them before writing values.
            experimentData.SectionList.Add(new SerializablePlateSectionData { Name = plate.Name, HasData = true, CurrentReaderSettings = readerSettings, PlateLegendInfo = new SerializableReadInfoData(), PlateData = plateData });
            SerializableDocumentData documentData = SmallDocument();
            documentData.Name = document.Name;
            documentData.LastSelectedExperimentName = experiment.Name;
            // Starts from SmallDocument for its settings and GxP data, then replaces its
            // experiment with the one built here.
            documentData.ExperimentList.Clear();
            documentData.ExperimentList.Add(experimentData);
            return documentData;
        }

        /// <summary>
        /// A new document of the manager built from the saved data, as the view controller opens a
        /// file: the saved sections of the experiment inserted in their order and named, the plate
        /// configured by its restored reader settings and its values restored time point by time
        /// point, wavelength by wavelength.
        /// </summary>
        private static DocumentModelWrapper.Document Open(DocumentManager manager, SerializableDocumentData saved, out NoteSection notes, out PlateSection plate)
        {
            // NewDocument adds the document to the manager, which the test checks by count.
            DocumentModelWrapper.Document document = manager.NewDocument();
            document.Name = saved.Name;
            SerializableExperimentSectionData experimentData = saved.ExperimentList[0];
            DocumentModelWrapper.ExperimentSection experiment = document.AddExperimentSection();
            experiment.Name = experimentData.Name;
            // Insert positions 0 and 1 rebuild the saved order, notes before the plate.
            notes = experiment.InsertNoteSection(0);
            notes.Name = experimentData.SectionList.OfType<SerializableNoteSectionData>().Single().Name;
            plate = experiment.InsertPlateSection(1);
            SerializablePlateSectionData plateSection = experimentData.SectionList.OfType<SerializablePlateSectionData>().Single();
            plate.Name = plateSection.Name;
            // The restored reader settings configure the plate before any values are written to
            // it.
            plateSection.CurrentReaderSettings.Configure(plate);
            foreach (SerializableDocumentTimePointDataInfo timePoint in plateSection.PlateData.TimePointData)
            {
                foreach (SerializableDocumentWavelengthDataInfo wavelength in timePoint.WavelengthsData)
                    plate.SetMeasurementValuesForAllWells((ushort)timePoint.TimeIndex, (ushort)wavelength.WavelengthIndex, wavelength.MeasurementValues, wavelength.MeasurementTime, wavelength.Temperature);
            }
            return document;
        }

        [Fact]
        public void DocumentSavedWithItsSectionsOpensIntoANewDocumentWithTheSameNamesAndValues()
        {
            // The plate section is saved with its reader settings and opened with the settings
            // type the readers register; the saved reader model comes from a readers folder, and
            // changing the folder saves the last reader to the settings.
            SoftMaxPro.Utilities.SettingsUtility.SetSettingsPersistence(new ReaderFrameworkTests.MemorySettings());
            // A unique readers folder per run, removed in finally.
            string readersFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DataPersistenceTests_" + Guid.NewGuid().ToString("N"))).FullName;
            ReaderManager.ReadersFolder = readersFolder;
            ReaderManager.AddReaderSettingsFactory(new BasicReaderSettingsFactory<ImportedPlateDataSettings>());
            byte[] bytes;
            try
            {
                using (var manager = new DocumentManager())
                {
                    // Helpers of the other test classes supply endpoint reader settings and a
                    // document with one experiment holding a note and a plate section.
                    ReaderSettingsBase readerSettings = ImportedPlateDataSettingsTests.CreateEndpoint();
                    DocumentModelWrapper.Document document = DocumentModelWrapperTests.NewDocument(manager, readerSettings, out DocumentModelWrapper.ExperimentSection experiment, out NoteSection notes, out PlateSection plate);
                    // Writes one measurement into well H12 at wavelength 1; the reopened plate is
                    // expected to show its value 2.5 and time 30.0.
                    plate.SetMeasurement(7, 11, 0, 1, 2.5, double.NaN, 30.0, double.NaN, 25.5f);
                    // Only the bytes leave the using block, so the first manager and its document
                    // are gone before the reopen.
                    bytes = Write(Save(document, experiment, notes, plate, readerSettings), 1);
                }
            }
            finally
            {
                // Drops the reader manager the save started, as the reader tests expect to start
                // without one.
                ReaderManager.ReadersFolder = null;
                Directory.Delete(readersFolder);
            }

            var saved = new SerializableDocumentData();
            // Reading back outside the first manager makes the reopened document depend on the
            // saved data alone.
            Assert.True(saved.Deserialize(Read(bytes)));
            using (var manager = new DocumentManager())
            {
                // Opened in a second manager, which holds only this document.
                DocumentModelWrapper.Document opened = Open(manager, saved, out NoteSection notes, out PlateSection plate);

                Assert.Equal(1UL, manager.GetNumDocuments());
                // The names are the defaults the other test class gave the saved document, carried
                // through Save and Open.
                Assert.Equal("Document1", opened.Name);
                Assert.True(opened.ContainsExperiment("Experiment#1"));
                Assert.Equal(new[] { "Notes", "Plate1" }, saved.ExperimentList[0].SectionList.Select(section => section.Name));
                Assert.Equal(new[] { "Notes", "Plate1" }, new[] { notes.Name, plate.Name });
                Assert.IsType<ImportedPlateDataSettings>(((SerializablePlateSectionData)saved.ExperimentList[0].SectionList[1]).CurrentReaderSettings);
                Assert.Equal(new[] { 8, 12, 1, 2 }, new int[] { plate.GetNumRows(), plate.GetNumCols(), plate.GetNumKineticSamples(0, 0), plate.GetNumSpectralSamples(0, 0) });
                // All 96 wells at time 0, wavelength 0 must match the values set by the other test
                // class, read in row order.
                Assert.Equal(DocumentModelWrapperTests.WellValues, Enumerable.Range(0, 96).Select(i => plate.GetMeasurement((ushort)(i / 12), (ushort)(i % 12), 0, 0).mValue));
                Measurement h12 = plate.GetMeasurement(7, 11, 0, 1);
                Assert.Equal(new[] { 2.5, 30.0 }, new[] { h12.mValue, h12.mTime });
                Measurement a1 = plate.GetMeasurement(0, 0, 0, 0);
                // A1 keeps time 12.5 and temperature 25.5 at wavelength 0; A1 at wavelength 1 was
                // never given a value and reads NaN.
                Assert.Equal(new[] { 12.5, 25.5 }, new[] { a1.mTime, a1.mTemperature });
                Assert.True(double.IsNaN(plate.GetMeasurement(0, 0, 0, 1).mValue));
            }
        }

        /// <summary>
        /// Returns the first start index of pattern in data, or -1; the loop bound keeps every
        /// compared index inside data.
        /// </summary>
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
