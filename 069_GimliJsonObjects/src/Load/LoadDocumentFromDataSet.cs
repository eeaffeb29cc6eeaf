/*
 * Rebuilds a Document object graph from a typed DocumentDs data set by walking its related rows
 * from the top down. Each DocumentGeneral row fills the document's fields, and its experiment
 * rows, each experiment's plate rows and each plate's snapshot rows become objects appended to
 * their parent's list. Plate settings come from the first settings row of a plate and its named
 * parameter rows. Snapshot settings come from named snapshot settings rows, each deserialized from
 * its Data column. The stored document version travels down the chain to the reader that decodes
 * serialized well blobs.
 */
using System;
using System.Collections.Generic;
using Gimli.JsonObjects.Datasets;
using Gimli.JsonObjects.DummyData;
using Gimli.JsonObjects.Deserialize;
using Gimli.JsonObjects.Labware;
using Gimli.JsonObjects.Settings;

namespace Gimli.JsonObjects.Load
{
    /// <summary>
    ///  Class to create a <see cref="Document"/> Object from the 
    ///  Data-Set used if the Document is loaded from DB.
    /// </summary>
    public class LoadDocumentFromDataSet
    {
        /// <summary>
        ///  This method will create a <see cref="Document"/> Object from the 
        ///  Data-Set used if the Document is loaded from the DB.
        /// </summary>
        /// <param name="docDs">Document Data-Set including all information about the protocol</param>
        /// <returns>Document instance created out of <paramref name="docDs"/></returns>
        public static Document Load(DocumentDs docDs)
        {
            // The loader has no fields, so a fresh instance per call shares nothing between loads.
            LoadDocumentFromDataSet loader = new LoadDocumentFromDataSet();
            return loader.CreateAndAddDocument(docDs);
        }

        private Document CreateAndAddDocument(DocumentDs docDs)
        {
            // A missing data set gives a null document rather than an empty one, so callers of
            // Load must check the result.
            if (docDs == null)
                return null;
            
            // With no DocumentGeneral rows, the new document is returned without any of the fields
            // below being set. With several rows, each row overwrites the previous row's values
            // and replaces Experiments with a new list, so the last row wins.
            Document doc = new Document();
            //Plates doesn't exist at this point, but all other items have to set
            foreach (DocumentDs.DocumentGeneralRow document in docDs.DocumentGeneral.Rows)
            {
                doc.Id = document.Id;
                doc.ProtocolName = document.ProtoclName;
                doc.DisplayName = document.DisplayName;
                doc.Timestamp = document.Timestamp;
                doc.IsSynchronized = document.IsSynchronized;
                doc.HasData = document.HasData;
                doc.NumberOfPlates = document.NumberOfPlates;
                doc.PercentMeasured = document.PercentMeasured;
                doc.UserNameGuid = document.UserId;
                doc.Notes = document.Notes;
                doc.IsProtected = document.IsProtected;
                // The column stores a tick count, which the DateTime(long) constructor turns back
                // into a date; PinDate below is read the same way.
                doc.LastUsedDate = new DateTime(document.LastUsedDate);
                doc.Experiments = new List<Experiment>();
                doc.IsPinned = document.IsPinned;
                // The Is...Null checks are needed because reading a null column through a typed
                // data set property throws. A missing slot becomes -1 and a missing pin name
                // becomes null.
                doc.PinSlot = document.IsPinSlotNull() ? -1 : document.PinSlot; 
                doc.PinName = document.IsPinNameNull() ? null : document.PinName;
                
                doc.Category = document.Category;

                doc.PinDate = new DateTime(document.PinDate);

                // Version of the stored document, needed for backward compatibility
                doc.Version = new Version(document.Version);

                // Experiments must already hold the new list here, because CreateAndAddExperiment
                // appends to document.Experiments.
                this.CreateAndAddExperiment(document, doc, doc.Version);
            }
            return doc;
        }

        private void CreateAndAddExperiment(DocumentDs.DocumentGeneralRow row, Document document, Version version)
        {
            foreach (DocumentDs.ExperimentsRow expRow in row.GetExperimentsRows())
            {
                // Plates starts empty so that CreateAndAddPlate can append to it. The experiment
                // is added to the document before its plates are built.
                Experiment exp = new Experiment { Id = expRow.ExperiemtnGuid, ExpName = expRow.ExperimentName, Plates = new List<Plate>() };
                document.Experiments.Add(exp);
                this.CreateAndAddPlate(expRow, exp, version);
            }
        }
        
        private void CreateAndAddPlate(DocumentDs.ExperimentsRow expRow, Experiment experiment, Version version)
        {
            foreach (DocumentDs.PlatesRow pltRow in expRow.GetPlatesRows())
            {
                Plate plate = new Plate { Id = pltRow.PlateGuid, PlateName = pltRow.PlateName, SnapShot = new List<Snapshot>() };
                
                // The microplate comes from GetMicroplateInformation. All other plate settings are
                // read only from the first settings row, which is null when the plate has none, so
                // the helpers then return their null or MinValue defaults.
                plate.Settings = new PlateSettings { Plate = this.GetMicroplateInformation(pltRow) };
                DocumentDs.SettingsRow[] settingsRows = pltRow.GetSettingsRows();
                DocumentDs.SettingsRow firstSettingsRow = settingsRows.Length > 0 ? settingsRows[0] : null;
                // The as casts yield null when the stored parameter deserializes to a different
                // GimliParameter subtype.
                plate.Settings.IsLidded = this.DeserializeParameter(firstSettingsRow, "IsLidded") as Gimli.JsonObjects.Parameter.GimliParameterBool;
                plate.Settings.Orientation = this.DeserializeParameter(firstSettingsRow, "Orientation") as Gimli.JsonObjects.Parameter.GimliParameterString;
                plate.Settings.MicroplateName = this.DeserializeString(firstSettingsRow, "MicroplateName");
                plate.Settings.WellCount = this.DeserializeString(firstSettingsRow, "WellCount");
                plate.Settings.Barcode = this.DeserializeString(firstSettingsRow, "Barcode");
                plate.Settings.UserName = this.DeserializeString(firstSettingsRow, "UserName");
                plate.Settings.InstrumentSerial = this.DeserializeString(firstSettingsRow, "InstrumentSerial");
                plate.Settings.InstrumentName = this.DeserializeString(firstSettingsRow, "InstrumentName");
                // MeasureDate is DateTime.MinValue when there is no settings row or no usable
                // MeasureDate entry.
                plate.Settings.MeasureDate = this.DeserializeDateTime(firstSettingsRow, "MeasureDate");
                experiment.Plates.Add(plate);
                // The plate is added before its snapshots are read. CreateAndAddSnapShot then
                // fills plate.SnapShot and also updates plate.Settings with the read mode.
                this.CreateAndAddSnapShot(pltRow, plate, version);
            }
        }

        /// <summary>
        /// Helper to find a string value in the settings.
        /// </summary>
        private string DeserializeString(DocumentDs.SettingsRow settingsRow, string name)
        {
            // No settings row gives null, while a settings row without a matching entry gives
            // string.Empty, so callers can tell the two cases apart. An entry with the right name
            // but null Data is skipped, and the search moves on to later entries.
            if (settingsRow == null)
                return null;

            foreach (DocumentDs.SettingsParameterRow pltRow in settingsRow.GetSettingsParameterRows())
            {
                if (pltRow.Name == name && !pltRow.IsDataNull())
                    return DocumentDeserialization.DeserializeObject<string>(pltRow.Data);
            }
            return string.Empty;
        }

        /// <summary>
        /// Helper to find a DateTime value in the settings.
        /// </summary>
        private DateTime DeserializeDateTime(DocumentDs.SettingsRow settingsRow, string name)
        {
            // Unlike DeserializeString, both the missing row and the missing entry give
            // DateTime.MinValue, so the two cases look the same to the caller.
            if (settingsRow == null)
                return DateTime.MinValue;

            foreach (DocumentDs.SettingsParameterRow pltRow in settingsRow.GetSettingsParameterRows())
            {
                if (pltRow.Name == name && !pltRow.IsDataNull())
                    return DocumentDeserialization.DeserializeObject<DateTime>(pltRow.Data);
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Helper to find a GimliParameter value in the settings.
        /// </summary>
        private Gimli.JsonObjects.Parameter.GimliParameter DeserializeParameter(DocumentDs.SettingsRow settingsRow, string name)
        {
            // Returns null for a missing row and for a missing entry alike. The first entry with
            // the given name and non-null Data wins.
            if (settingsRow == null)
                return null;

            foreach (DocumentDs.SettingsParameterRow pltRow in settingsRow.GetSettingsParameterRows())
            {
                if (pltRow.Name == name && !pltRow.IsDataNull())
                    return DocumentDeserialization.DeserializeObject<Gimli.JsonObjects.Parameter.GimliParameter>(pltRow.Data);
            }
            return null;
        }

        /// <summary>
        ///  This Method gets the Information about the microplate format used for
        ///  the measurement from the DB.
        /// </summary>
        /// <param name="pltRow">Plate row holding the settings.</param>
        /// <returns>The stored microplate, or a default one if none is stored.</returns>
        private Microplate GetMicroplateInformation(DocumentDs.PlatesRow pltRow)
        {
            // Only the first settings row and its first microplate row are looked at; any further
            // rows are ignored.
            DocumentDs.SettingsRow[] settingRow = pltRow.GetSettingsRows();
            if(settingRow.Length == 0)
                return PlateLibrary.MicroplateLibrary.GenerateDefaultPlate();
            
            DocumentDs.MicroplateRow []microplateRow = settingRow[0].GetMicroplateRows();
            // Missing settings or microplate rows give a default plate from the library.
            if(microplateRow == null || microplateRow.Length == 0)
                return PlateLibrary.MicroplateLibrary.GenerateDefaultPlate();

            // A microplate row that exists but has null Data gives null, not the default plate.
            return microplateRow[0].IsDataNull()
                ? null
                : DocumentDeserialization.DeserializeObject<Microplate>(microplateRow[0].Data);
        }

        /// <summary>
        /// Creates and adds the SnapShot for a specific plate row.
        /// </summary>
        /// <param name="pltRow">
        /// Contains the snapshot DataSet.
        /// </param>
        /// <param name="plate">
        /// The plate that contains the snapshot.
        /// </param>
        /// <param name="version">Version of the stored document.</param>
        private void CreateAndAddSnapShot(DocumentDs.PlatesRow pltRow, Plate plate, Version version)
        {
            foreach (DocumentDs.SnapShotsRow snapShotsRow in pltRow.GetSnapShotsRows())
            {
                // The "Deserialize" trace key times three phases of each snapshot: building the
                // object, reading the wells and reading the settings. The Stop call below closes
                // it.
                GimliTrace.Start("Deserialize");
                Snapshot snapShot = new Snapshot
                    {
                        Id = snapShotsRow.Id,
                        IncrementX = snapShotsRow.IncrementX,
                        IncrementY = snapShotsRow.IncrementY,
                        MaxXPos = snapShotsRow.MaxXPos,
                        MaxYPos = snapShotsRow.MaxYPos,
                        MinXPos = snapShotsRow.MinXPos,
                        MinYPos = snapShotsRow.MinYPos,
                        MaxValue = snapShotsRow.MaxValue,
                        MinValue = snapShotsRow.MinValue,
                        ReducedMaxValue = snapShotsRow.ReducedMaxValue,
                        ReducedMinValue = snapShotsRow.ReducedMinValue,
                        SnapshotDataName = snapShotsRow.SnapShotDataName
                    };
                GimliTrace.ElapsedRestart("Deserialize", "Creating SnapShot");

                // Checks, if the snap shots are split into wells and stored in the "WellSerialization" table.
                if (snapShotsRow.WellBasedSerialization)
                    this.CreateAndAddWells(snapShotsRow, snapShot);
                else
                    snapShot.Wells = RawBinaryReader.DeserializeWells(snapShotsRow.SerializedData, snapShotsRow.Size, version);

                // The flag above chooses between per-well rows and one serialized blob. Either
                // path replaces snapShot.Wells, and the blob path is the only consumer of the
                // version passed down from CreateAndAddDocument.
                GimliTrace.ElapsedRestart("Deserialize", "Data deserialized.");

                // Create new MeasurementSettings. Readmode is needed.
                var tmpMS = this.GetSettingsObject<MeasurementSettingsSerialize>(snapShotsRow, "Settings");
                // Without a stored "Settings" entry, snapShot.Settings keeps whatever the Snapshot
                // constructor gave it, and the assignments below write into that object.
                if (tmpMS != null)
                {
                    // Generate builds a settings object for the stored mode and type. Only the
                    // unit and the module fields are copied over from the serialized form.
                    snapShot.Settings = MeasurementSettings.Generate(tmpMS.MeasurementMode, tmpMS.MeasurementType);
                    snapShot.Settings.Unit = tmpMS.Unit;
                    snapShot.Settings.IsModuleUsed = tmpMS.IsModuleUsed;
                    snapShot.Settings.ModuleInformation = tmpMS.ModuleInformation;
                }

                // Load the additional settings
                snapShot.Settings.ReadArea          = this.GetSettingsObject<ReadAreaSettings>(snapShotsRow, "ReadArea");
                // Each of these lookups assigns default(T), which is null for reference types,
                // when no entry with that name exists. A missing entry therefore clears the value
                // that Generate set.
                snapShot.Settings.DetectionSetting  = this.GetSettingsObject<DetectionSettings>(snapShotsRow, "DetectionSetting");
                snapShot.Settings.Shake             = this.GetSettingsObject<ShakeSetting>(snapShotsRow, "Shake");
                snapShot.Settings.Kinetic           = this.GetSettingsObject<KineticSettings>(snapShotsRow, "Kinetic");
                snapShot.Settings.Wavelengths       = this.GetSettingsObject<WavelengthSettings>(snapShotsRow, "Wavelengths");
                // WellScan is replaced only when stored, so a missing entry keeps the value set by
                // Generate.
                var tmp                             = this.GetSettingsObject<WellScanSettings>(snapShotsRow, "WellScan");
                if (tmp != null)
                    snapShot.Settings.WellScan      = tmp;
                
                // ReductionSettings is null when the snapshot has no such entry.
                snapShot.ReductionSettings          = this.GetSettingsObject<DataReductionSettings>(snapShotsRow, "ReductionSettings");

                // Update the plate settings by the current measurement settings to ensure that they contain the correct read mode.
                plate.Settings.SetReadModeForValidation(snapShot.Settings.MeasurementMode);

                // Snapshots are appended in the order in which the plate row returns them.
                GimliTrace.Stop("Deserialize", "Deserialization Settings");
                plate.SnapShot.Add(snapShot);
            }
        }

        /// <summary>
        /// Creates and adds the wells of a snap shot.
        /// </summary>
        private void CreateAndAddWells(DocumentDs.SnapShotsRow snapShotsRow, Snapshot snapShot)
        {
            // Wells is rebuilt from scratch, with one Well per serialization row in row order.
            // Each row's data is unzipped and deserialized using that row's stored Size.
            snapShot.Wells = new List<Well>();

            foreach(DocumentDs.WellSerializationRow wellrow in snapShotsRow.GetWellSerializationRows())
            {
                snapShot.Wells.Add(DocumentDeserialization.UnzipAndDeserialize<Well>(wellrow.SerializedData, wellrow.Size));
            }
        }

        /// <summary>
        /// The first non-null row whose SettingsName matches name, compared with case-sensitive
        /// Equals, decides the result. If its Data is null, default(T) is returned at once without
        /// looking at later rows, unlike the plate settings helpers, which skip such rows. When no
        /// row matches, the result is also default(T).
        /// </summary>
        private T GetSettingsObject<T>(DocumentDs.SnapShotsRow snapRow, string name)
        {
            DocumentDs.SnapshotSettingsRow[] settings = snapRow.GetSnapshotSettingsRows();
            foreach (DocumentDs.SnapshotSettingsRow settingRow in settings)
            {
                // Null entries in the row array are skipped rather than dereferenced.
                if (settingRow == null)
                    continue;

                if (!settingRow.SettingsName.Equals(name))
                    continue;

                if (settingRow.IsDataNull())
                    return default(T);

                return DocumentDeserialization.DeserializeObject<T>(settingRow.Data);
            }
            return default(T);

        }
    }
}
