/*
 * Converts between the plate descriptions kept in the plate library and the labware objects used
 * for reading, and imports, loads and saves that library. CreateLabware turns a descriptor into a
 * labware with one lot, scaling every size by 1/10000 and writing any missing defaults back into
 * the descriptor. UpdateMicroplateFromOptimizedLabware copies optimized positions back,
 * multiplying by 10000, and saves them. ImportPlateType reads either a labware XML file or a plate
 * library file, asks the caller about name conflicts, and saves each plate. Every save rewrites
 * the whole library file at the path that GetLibraryFileName builds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Apex.LabwareLib;

using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.PlateLibrary;

using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.ExceptionLogging;

namespace SoftMaxPro.ParadigmPlugIn.Utilities
{
    /// <summary>
    /// Holds both instance and static helpers; ImportPlateType creates an instance only to call the
    /// two file-reading methods.
    /// </summary>
    public class LabwareUtil
    {
        /// <summary>
        /// This is a shared lock that stops the two conversion methods, CreateLabware and
        /// UpdateMicroplateFromOptimizedLabware, from running at the same time, because both read
        /// and write the descriptor's PlateSpecification in place.
        /// </summary>
        private static readonly object MLocker = new object();
        #region Instance Methods
        /// <summary>
        /// Builds the labware with no owner object and, if asked, turns on the two override flags
        /// afterwards. When the flag is false, the labware is returned just as the three-argument
        /// overload built it.
        /// </summary>
        public static Apex.Extensibility.Interfaces.ILabware CreateLabware(ParadigmPlateDescriptorSettings plate, Tuple<double, double> centerOfFirstWellXYOffsetUM, bool suppresLabwareErrors)
        {
            // The result is never null unless that overload throws before its try block, for
            // example when plate is null.
            var labware = CreateLabware(plate, null, centerOfFirstWellXYOffsetUM);
            if (suppresLabwareErrors)
            {
                // Set the LLD header requires labware
                labware.OverrideLabwareHeightError = true;

                // Set LLD - prevents detectn of heighest well and stopping read at a safe distance from bottom of labware.
                labware.OverrideReadWithoutPlate = true;
            }

            return labware;
        }

        /// <summary>
        /// The optional offset is added to the first-well centre before scaling. A null offset
        /// counts as (0, 0).
        /// </summary>
        public static Apex.Extensibility.Interfaces.ILabware CreateLabware(ParadigmPlateDescriptorSettings plate, object thisObject, Tuple<double, double> centerOfFirstWellXYOffsetUM = null)
        {
            lock (MLocker)
            {

                // Adds every MeasureTech value, so the created labware supports all measurement
                // techniques.
                MeasTechCollection JustAll = new MeasTechCollection();
                foreach (MeasureTech M in Enum.GetValues(typeof(MeasureTech))) JustAll.Add(M);
                // The well count is columns times rows, so a 12 x 8 plate gives 96. This line is
                // outside the try, so exceptions here reach the caller.
                ILabware labware = new Labware(plate.NumberOfCols * plate.NumberOfRows, JustAll, thisObject);
              
                try
                {
                    labware.Name = plate.Microplate.MicroplateName;
                    //Load labware from Microplate
                    labware.Wells_X = plate.NumberOfCols;
                    labware.Wells_Y = plate.NumberOfRows;

                    // A zero height falls back to 14500 and is stored in the descriptor, so later
                    // saves keep the default. Scaled by 1/10000, that gives 1.45.
                    if (plate.Microplate.PlateSpecification.PlateHeight == 0)
                        plate.Microplate.PlateSpecification.PlateHeight = 14500.0;
                    labware.PlateHeight_Z = plate.Microplate.PlateSpecification.PlateHeight / 10000.0;

                    // The lidded height is always worked out again from the plate height. For
                    // example, 14500 + 3000 = 17500, which gives 1.75.
                    plate.Microplate.PlateSpecification.PlateHeightWithLid = plate.Microplate.PlateSpecification.PlateHeight + 3000.0;

                    //SMX-3500 limit the max plate height to the foam pad to be used.
                    if (plate.Microplate.PlateSpecification.PlateHeightWithLid > 25000.0)
                        plate.Microplate.PlateSpecification.PlateHeightWithLid = 25000.0;

                    // After the cap, the lidded value is at most 25000 / 10000 = 2.5.
                    labware.PlateHeightWithLid_Z = plate.Microplate.PlateSpecification.PlateHeightWithLid / 10000.0;

                    // Zero and negative reading heights are both replaced by a default chosen from
                    // the well count.
                    if (plate.Microplate.PlateSpecification.ReadingHeight <= 0)
                        plate.Microplate.PlateSpecification.ReadingHeight = GetDefaultReadingHeightInHundredthOfMm(plate.NumberOfWells);

                    // For a 96-well plate using the default, this is 100 / 10000 = 0.01.
                    labware.DefaultReadingHeight_Z = plate.Microplate.PlateSpecification.ReadingHeight / 10000.0;

                    // A missing footprint falls back to 127700 x 85700, which gives 12.77 x 8.57
                    // after scaling.
                    if (plate.Microplate.PlateSpecification.PlateLength_X == 0)
                        plate.Microplate.PlateSpecification.PlateLength_X = 127700.0;
                    labware.PlateLength_X = plate.Microplate.PlateSpecification.PlateLength_X / 10000.0;

                    if (plate.Microplate.PlateSpecification.PlateLength_Y == 0)
                        plate.Microplate.PlateSpecification.PlateLength_Y = 85700.0;
                    labware.PlateLength_Y = plate.Microplate.PlateSpecification.PlateLength_Y / 10000.0;

                    if (string.IsNullOrEmpty(plate.Microplate.PlateSpecification.Label))
                        plate.Microplate.PlateSpecification.Label = PlateLabel.A.ToString();
                    // Enum.Parse throws if the stored label is not a PlateLabel name. The catch
                    // then stops the conversion here.
                    labware.LabelType = (PlateLabel)Enum.Parse(typeof(PlateLabel), plate.Microplate.PlateSpecification.Label);

                    //Labware Lot
                    ILabwareLot llwLot = new LabwareLot(null);

                    // Use any cascaded offset for opening scans.
                    var centerX = 0.0;
                    var centerY = 0.0;
                    // Without an offset, both centres stay 0.0, so only the stored first-well
                    // centre is used.
                    if (centerOfFirstWellXYOffsetUM != null)
                    {
                        centerX = centerOfFirstWellXYOffsetUM.Item1;
                        centerY = centerOfFirstWellXYOffsetUM.Item2;
                    }

                    // All four well reference points get the same value. For example, an offset of
                    // 500 with a centre of 14380 gives (500 + 14380) / 10000 = 1.488.
                    llwLot.Well1_X = llwLot.Well2_X = llwLot.Well3_X = llwLot.Well4_X = (centerX + plate.Microplate.PlateSpecification.CenterOfFirstWellX ) / 10000.0;
                    llwLot.Well1_Y = llwLot.Well2_Y = llwLot.Well3_Y = llwLot.Well4_Y = (centerY + plate.Microplate.PlateSpecification.CenterOfFirstWellY) / 10000.0;
                    // The well pitch is only scaled. No default is used when it is zero.
                    llwLot.WellDistance_X = plate.Microplate.PlateSpecification.DistanceBetweenWellsX / 10000.0;
                    llwLot.WellDistance_Y = plate.Microplate.PlateSpecification.DistanceBetweenWellsY / 10000.0;

                    // Width and length fall back to the diameter when zero, and the fallback is
                    // written back to the descriptor. Width feeds WellLength_X and length feeds
                    // WellWidth_Y.
                    if (plate.Microplate.PlateSpecification.WellWidth == 0)
                        plate.Microplate.PlateSpecification.WellWidth = plate.Microplate.PlateSpecification.WellDiameter;
                    llwLot.WellLength_X = plate.Microplate.PlateSpecification.WellWidth / 10000.0;
                    if (plate.Microplate.PlateSpecification.WellLength == 0)
                        plate.Microplate.PlateSpecification.WellLength = plate.Microplate.PlateSpecification.WellDiameter;
                    llwLot.WellWidth_Y = plate.Microplate.PlateSpecification.WellLength / 10000.0;

                    // A zero or negative depth becomes 0. The next check then keeps depth below
                    // plate height.
                    if (plate.Microplate.PlateSpecification.WellDepth > 0)
                        llwLot.WellDepth_Z = plate.Microplate.PlateSpecification.WellDepth / 10000.0;
                    else
                        llwLot.WellDepth_Z = 0;

                    //protect against labwares that failed validation with labware well depth greater than the plate height. 
                    //Apex will throw when reading a plate using a labware that supercedes WellHeight > PlateHeight, even if we calculate correctly 
                    //during labware operations. So we avoid saving such invalid labware.
                    if (llwLot.WellDepth_Z > labware.PlateHeight_Z)
                        llwLot.WellDepth_Z = labware.PlateHeight_Z - 0.01;


                    // The cast to int truncates, so 360.9 becomes 360.
                    labware.WellVolume = (int)plate.Microplate.PlateSpecification.WellVolume;

                    // An empty bottom shape defaults to Flat and an empty well shape defaults to
                    // Round. Both parse calls throw on names they do not recognize.
                    if (string.IsNullOrEmpty(plate.Microplate.PlateSpecification.WellBottomShape))
                        plate.Microplate.PlateSpecification.WellBottomShape = eWellBottomShape.Flat.ToString();
                    labware.WellBottomShape = (eWellBottomShape)Enum.Parse(typeof(eWellBottomShape), plate.Microplate.PlateSpecification.WellBottomShape);
                    labware.WellBottomThickness = (int)plate.Microplate.PlateSpecification.WellBottomThickness;

                    if (string.IsNullOrEmpty(plate.Microplate.PlateSpecification.WellShape))
                        plate.Microplate.PlateSpecification.WellShape = eWellShape.Round.ToString();
                    labware.WellShape = (eWellShape)Enum.Parse(typeof(eWellShape), plate.Microplate.PlateSpecification.WellShape);


                    //SMX-3662 protect against validation for 2mm rounded labware that was a square well (200u diameter, 400u depth, 3700u height)
                    //a double was entered in a dialog, that once converted to an int in Paradigm Rarebit Validation, rounded to the EXACT dimension of the plate (400)
                    //required an update of the validation and should be avoided for LLW submission.  Apex's validation in Labware.cs looking for the error did
                    //not catch it, making it an expenseive fix at this time.
                    if (llwLot.WellLength_X >= llwLot.WellDistance_X)
                        llwLot.WellLength_X = llwLot.WellDistance_X - 0.001;
                    // Each well size is kept just under the pitch. For example, a width of 0.45
                    // with a pitch of 0.45 becomes 0.449.
                    if (llwLot.WellWidth_Y >= llwLot.WellDistance_Y)
                        llwLot.WellWidth_Y = llwLot.WellDistance_Y - 0.001;
                    // Round wells get equal X and Y sizes by using the smaller one. For example,
                    // 0.64 and 0.66 both become 0.64. This runs after the pitch clamp, so the
                    // result still stays below both pitches.
                    if (labware.WellShape == eWellShape.Round)
                    {
                        if (llwLot.WellLength_X < llwLot.WellWidth_Y)
                            llwLot.WellWidth_Y = llwLot.WellLength_X;
                        else
                            llwLot.WellLength_X = llwLot.WellWidth_Y;
                    }

                    // The optimization data is copied unchanged, so a descriptor that was never
                    // optimized passes on whatever its specification holds.
                    llwLot.OptimizationTechnic = plate.Microplate.PlateSpecification.OptimizationTechnique;
                    llwLot.Orientation = plate.Microplate.PlateSpecification.PlateOrientation;
                    llwLot.DateOptimized = plate.Microplate.PlateSpecification.DateOptimized;
                    llwLot.Name = plate.Microplate.MicroplateName;

                    // The lot is attached only if every step above succeeded.
                    labware.addLabwareLot(llwLot, true);
                }
                catch (Exception x)
                {
                    // Only the message is traced. Unlike the save paths, nothing is passed to
                    // ExceptionLogger.
                    Trace.WriteLine("Converting Microplate -> Labware: " + x.Message);
                }
                return labware;
            }
        }

        /// <summary>
        /// Maps 96 wells to 100, 384 to 300 and 1536 to 500. Any other count, including zero, gets
        /// 100.
        /// </summary>
        public static double GetDefaultReadingHeightInHundredthOfMm(int numberOfWells)
        {
            switch (numberOfWells)
            {
                case 96:
                    return 100.0;
                case 384:
                    return 300.0;
                case 1536:
                    return 500.0;
            }
            return 100.0;
        }

        /// <summary>
        /// Reverses CreateLabware's scaling for the lot's first-well centre and pitch by
        /// multiplying by 10000. For example, 1.438 becomes 14380. The name, orientation and
        /// technique are also copied, and the optimization date is set to the current time.
        /// </summary>
        public static void UpdateMicroplateFromOptimizedLabware(ILabware readLabware, PlateDescriptor plateDescriptor, MicroplateLibrary library, string cartridge)
        {
            lock (MLocker)
            {
                // Only Well1 is read back, because CreateLabware gives all four reference points
                // the same value.
                plateDescriptor.Microplate.PlateSpecification.CenterOfFirstWellX = readLabware.CurrentLabwareLot.Well1_X * 10000.0;
                plateDescriptor.Microplate.PlateSpecification.CenterOfFirstWellY = readLabware.CurrentLabwareLot.Well1_Y * 10000.0;
                plateDescriptor.Microplate.PlateSpecification.DistanceBetweenWellsX = readLabware.CurrentLabwareLot.WellDistance_X * 10000.0;
                plateDescriptor.Microplate.PlateSpecification.DistanceBetweenWellsY = readLabware.CurrentLabwareLot.WellDistance_Y * 10000.0;
                plateDescriptor.Microplate.PlateSpecification.DateOptimized = DateTime.Now;
                plateDescriptor.Microplate.PlateSpecification.OptimizationTechnique = readLabware.CurrentLabwareLot.OptimizationTechnic;
                plateDescriptor.Microplate.PlateSpecification.PlateOrientation = readLabware.CurrentLabwareLot.Orientation;

                plateDescriptor.Microplate.MicroplateName = readLabware.Name;

                // Saving happens inside the lock. Save errors are logged by SaveMicroplate rather
                // than thrown.
                SaveMicroplate(plateDescriptor.Microplate, library);
            }
        }


        /// <summary>
        /// The folder is created and shared on every call, and then the fixed file name is added to
        /// the path.
        /// </summary>
        public static string GetLibraryFileName()
        {
            var path = SoftMaxPro.Constants.SMPConstants.GetSmpApplicationDataFolder() + "\\PlateLibrary";
            DirectoryUtility.CreateAndShareFolder(path);
            return path + "\\SpectraMaxParadigmPlates.plt";
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Save microplate to the microplate library and save the library to the default library file location.
        /// Any error is traced and logged.
        /// </summary>
        /// <param name="library">The microplatelibrary to save the microplate to.</param>
        /// <param name="mcp">The microplate to save.</param>
        public static void SaveMicroplate(Microplate mcp, MicroplateLibrary library)
        {
            // Adds or replaces the plate in the in-memory library first, then writes the whole
            // library to disk.
            try
            {
                library.SaveMicroplate(mcp);
                // The single-argument overload saves the full library to the path from
                // GetLibraryFileName.
                SaveMicroplate(library);
            }
            catch (Exception x)
            {
                Trace.WriteLine("Converting Saving Labware -> Microplate: " + x.Message);
                ExceptionLogger.LogException(x);                
            }
        }
            

        /// <summary>
        /// ImportPlateType treats a non-null result as a name conflict within the group.
        /// </summary>
        public static Microplate GetMicroplate(string name, MicroplateLibrary library, string groupName)
        {
            var plate = library.GetOptimizedOrFirstPlate(name, groupName);
            return plate;
        }

        /// <summary>
        /// Finds the first plate with the given well count in the group, then looks it up again by
        /// name through GetMicroplate.
        /// </summary>
        public static Microplate GetFirstPlateInfo(int wellNumber, MicroplateLibrary library, string groupName)
        {
              return GetMicroplate(library.GetFirstPlateInfo(wellNumber, groupName).MicroplateName, library, groupName);
        }
        /// <summary>
        /// Converts a labware XML file to a list of microplates
        /// </summary>
        /// <param name="filename">The labware XML file location</param>
        /// <param name="groupName">The group name to assign to all converted plates</param>
        /// <returns>A collection of microplates that match the names in file and their optimized values</returns>
        /// <remarks>Never returns null; on any error an empty list is returned.</remarks>
        public List<Microplate> ConvertLabwareToMicroplate(string filename, string groupName)
        {   
            // A missing file gives an empty list, which ImportPlateType treats as having nothing
            // to import.
            if (!System.IO.File.Exists(filename))
            {
                Trace.WriteLine("Failed loading Labware from XML file: " + filename + " does not exists");
                return new List<Microplate>(); 
            }
            try
            {
                DSLabware dsLabware = new DSLabware();
                dsLabware.ReadXml(filename);
                // An absent or empty Labware table is also reported as an empty list.
                if (dsLabware.Labware == null || dsLabware.Labware.Rows.Count == 0)
                {
                    Trace.WriteLine("Failed loading Labware from XML File: " + filename);
                    return new List<Microplate>();
                }
                
                foreach (DSLabware.LabwareRow row in dsLabware.Labware.Rows)
                {
                    if (row.IsGUIDNull()) row.GUID = Guid.NewGuid().ToString(); //a labware row without a GUID would not load
                }
                // Accepting the added GUIDs makes them count as loaded data before Labware.onLoad
                // reads the dataset.
                dsLabware.AcceptChanges();

                // The dataset is disposed right after loading, so the labware must not depend on
                // it later.
                Labware labware = new Labware(); labware.onLoad(dsLabware);
                dsLabware.Dispose();

                Microplate microplate = new Microplate();
                microplate.Manufacturer = "";
                microplate.MicroplateGroup = groupName;
                // The name joins the well count and the labware name. For example, 12 x 8 with the
                // name X gives "96 Well X".
                microplate.MicroplateName = string.Format("{0} Well {1}", labware.Wells_X * labware.Wells_Y, labware.Name);
                microplate.UserInformation = Properties.Resources.LabwareUtil_imported_fromMultiNode;

                microplate.PlateSpecification = new MicroplateSpecification();
                microplate.PlateSpecification.NumberOfColumns = labware.Wells_X;
                microplate.PlateSpecification.NumberOfRows = labware.Wells_Y;
                microplate.PlateSpecification.NumberOfWells = labware.Wells_X * labware.Wells_Y;
                // Sizes are multiplied by 10000, which is the reverse of CreateLabware's scaling.
                microplate.PlateSpecification.PlateHeight = labware.PlateHeight_Z * 10000.0;
                microplate.PlateSpecification.PlateLength_X = labware.PlateLength_X * 10000.0;
                microplate.PlateSpecification.PlateLength_Y = labware.PlateLength_Y * 10000.0;
                microplate.PlateSpecification.WellBottomShape = labware.WellBottomShape.ToString();
                microplate.PlateSpecification.WellShape = labware.WellShape.ToString();
                microplate.PlateSpecification.WellVolume = labware.WellVolume;
                microplate.PlateSpecification.WellBottomThickness = labware.WellBottomThickness;
                microplate.PlateSpecification.Label = labware.LabelType.ToString();
                //for Paradigm make sure the MaxHeight is equal to the defaul reading height.
                microplate.PlateSpecification.ReadingHeight = labware.DefaultReadingHeight_Z * 10000.0;
                // We are only going to be checking/dealing with absorbance type labwares
                microplate.PlateSpecification.IsClearBottom = labware.isMeasureTechSupported(MeasureTech.Absorbance);

                // For Z-Scan/Well scan centering ~ labware well info is used.
                microplate.PlateSpecification.WellDepth = labware.CurrentLabwareLot.WellDepth_Z * 10000.0;
                // Both WellLength and WellDiameter come from the lot's X size, and WellWidth comes
                // from its Y size.
                microplate.PlateSpecification.WellLength = labware.CurrentLabwareLot.WellLength_X * 10000.0;
                microplate.PlateSpecification.WellWidth = labware.CurrentLabwareLot.WellWidth_Y * 10000.0;
                microplate.PlateSpecification.WellDiameter = labware.CurrentLabwareLot.WellLength_X * 10000.0;

                microplate.PlateSpecification.PlateOrientation = labware.CurrentLabwareLot.Orientation;
                microplate.PlateSpecification.OptimizationTechnique = labware.CurrentLabwareLot.OptimizationTechnic;
                microplate.PlateSpecification.DistanceBetweenWellsX = labware.CurrentLabwareLot.WellDistance_X * 10000.0;
                microplate.PlateSpecification.DistanceBetweenWellsY = labware.CurrentLabwareLot.WellDistance_Y * 10000.0;
                microplate.PlateSpecification.CenterOfFirstWellX = labware.CurrentLabwareLot.Well1_X * 10000.0;
                microplate.PlateSpecification.CenterOfFirstWellY = labware.CurrentLabwareLot.Well1_Y * 10000.0;
                microplate.PlateSpecification.DateOptimized = labware.CurrentLabwareLot.DateOptimized;

                // An XML file always produces exactly one plate.
                var plates= new List<Microplate> { microplate };
                return plates;
            }
            catch (Exception x)
            {
                Trace.WriteLine("Loading Labware form XML File: " + x.Message);
                ExceptionLogger.LogException(x);
            }
            // Reached only after an exception, so failures also give an empty list instead of
            // null.
            return new List<Microplate>();
        }

        /// <summary>
        /// If loading fails, the plates of the newly constructed library are returned, so the
        /// caller still gets a list.
        /// </summary>
        public List<Microplate> ReadMicroplateFile(string fileName)
        {
            MicroplateLibrary microplateLibrary = new MicroplateLibrary();
            try
            {
                PlateLibrarySerializer plateLibrarySerializer = new PlateLibrarySerializer();
                microplateLibrary = plateLibrarySerializer.LoadPlateLibrary(fileName);
            }
            catch (Exception x)
            {
                Trace.WriteLine("Loading Labware form PLT File: " + x.Message);
                ExceptionLogger.LogException(x);
            }

            return new List<Microplate>(microplateLibrary.Plates);
        }

        /// <summary>
        /// Returning false tells ImportPlateType to stop the import at the conflicting plate.
        /// </summary>
        public delegate bool OverwriteOnPlateLibraryConflictDelegate(Microplate microplate);
        public delegate void UpdateAfterPlateLibraryChangeDelegate();

        public static void ImportPlateType(string fileName, string microplateGroup, MicroplateLibrary microplateLibrary, OverwriteOnPlateLibraryConflictDelegate overwriteOnPlateLibraryConflict, UpdateAfterPlateLibraryChangeDelegate updateAfterPlateLibraryChange)
        {
            var labwareUtil = new LabwareUtil();

            List<Microplate> plates;
            // The extension check ignores case and only tests the "xml" suffix. Every other name
            // is read as a plate library file.
            if (fileName.ToLower().EndsWith("xml"))
                plates = labwareUtil.ConvertLabwareToMicroplate(fileName, microplateGroup);
            else
                plates = labwareUtil.ReadMicroplateFile(fileName);

            // Returning here skips the update callback, so the caller is not notified of an import
            // that did nothing.
            if (plates.Count == 0) return; // Fail already reported or silent failure

            foreach (var plate in plates)
            {
                if (GetMicroplate(plate.MicroplateName, microplateLibrary, microplateGroup) != null)
                {
                    // If the caller declines, the import ends here. Plates saved earlier in the
                    // loop stay saved, and the update callback is not called.
                    if (!overwriteOnPlateLibraryConflict(plate))
                        return;
                } 

                // Each plate is saved separately, so the library file is rewritten once per
                // imported plate.
                SaveMicroplate(plate, microplateLibrary);
            }

            // Runs only after every plate in the list has been saved.
            updateAfterPlateLibraryChange();
        }

        /// <summary>
        /// Returns null if loading fails, so callers must check the result before using it.
        /// </summary>
        public static MicroplateLibrary LoadLibrary()
        {
            try
            {
                PlateLibrarySerializer plateLibrarySerializer = new PlateLibrarySerializer();
                // CustomFileName is static, so setting it here changes the path for every
                // PlateLibrarySerializer.
                PlateLibrarySerializer.CustomFileName = GetLibraryFileName();
                return plateLibrarySerializer.LoadPlateLibrary();
            }
            catch (Exception x)
            {
                Trace.WriteLine("Converting Saving Labware -> Microplate: " + x.Message);
                ExceptionLogger.LogException(x);
            }
            return null;
        }

        /// <summary>
        /// Writes the whole library to the shared library file. Errors are traced and logged, not
        /// thrown.
        /// </summary>
        public static void SaveMicroplate(MicroplateLibrary library)
        {
            try
            {
                PlateLibrarySerializer plateLibrarySerializer = new PlateLibrarySerializer();
                PlateLibrarySerializer.CustomFileName = GetLibraryFileName();
                plateLibrarySerializer.SavePlateLibrary(library);
            }
            catch (Exception x)
            {
                Trace.WriteLine("Converting Saving Labware -> Microplate: " + x.Message);
                ExceptionLogger.LogException(x);
            }
        }
        #endregion
    }
}
