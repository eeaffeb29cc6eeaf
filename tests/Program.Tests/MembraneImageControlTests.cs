/*
 * Tests how the membrane image plug-in names and places exported files and how its toolbar view
 * model handles the subtract value and the LUT choice. File names are built from the document,
 * experiment and plate names of an IPlateInfo, which a settable test class supplies here. The
 * folder is the document's path if there is one, else the last export folder, else the user's
 * Personal folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SoftMaxPro.MembraneImageControlPlugIn.Operations;
using SoftMaxPro.MembraneImageControlPlugIn.Toolbar;
using SoftMaxPro.ReaderInterface;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The membrane image control plug-in (170): the file names of its exports and the toolbar's
    /// subtract and LUT rules. The controls, and with them the plug-in's discovery through the
    /// plug-in manager (which loads every type of the assembly), need WPF and are not run.
    /// </summary>
    public class MembraneImageControlTests
    {
        /// <summary>
        /// A plain property bag lets each test set only the plate details it needs, leaving the
        /// rest null.
        /// </summary>
        private sealed class PlateInfo : IPlateInfo
        {
            public string DocumentName { get; set; }
            public string DocumentPath { get; set; }
            public string PlateName { get; set; }
            public string PlateID { get; set; }
            public string ExperimentName { get; set; }
            public string ExperimentID { get; set; }
            public bool PlateHasData { get; set; }
        }

        [Fact]
        public void ExportedImageIsNamedAfterDocumentExperimentAndPlate()
        {
            var plate = new PlateInfo { DocumentName = "Run1", ExperimentName = "", PlateName = "P2", DocumentPath = "" };
            IFileLocationInfo image = MembraneImageFileInfo.Generate("/last/export", plate);

            Assert.Equal("Run1_P2", image.FileName);
            Assert.Equal(Path.Combine("/last/export", "Run1_P2.tif"), image.FilePath);
            // With only a document name the result is Run1_, so the separator after the document
            // name stays even when nothing follows it.
            Assert.Equal("Run1_", ExportedDocumentNameGenerator.Generate(new PlateInfo { DocumentName = "Run1" }, "ImageData"));
        }

        [Fact]
        public void ExportFolderIsTheDocumentsThenTheLastExportThenPersonal()
        {
            var unnamed = new PlateInfo { DocumentPath = "/docs" };

            IFileLocationInfo inDocument = MembraneImageFileInfo.Generate("/last/export", unnamed);
            // With no document name the default base name ImageData is used, and the document's
            // folder wins over the last export folder.
            Assert.Equal(Path.Combine("/docs", "ImageData.tif"), inDocument.FilePath);

            unnamed.DocumentPath = null;
            // With neither a document path nor a last export folder, the Personal folder is used.
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), MembraneImageFileInfo.Generate("", unnamed).FileDirectory);
        }

        [Fact]
        public void AnalysisWorkbookIsAScanLaterCopyBesideTheDocumentOrInTheDataFolder()
        {
            var plate = new PlateInfo { DocumentName = "Run1", ExperimentName = "Exp", PlateName = "P2", DocumentPath = "/docs" };

            Assert.Equal(Path.Combine("/docs", "Run1_Exp_P2.xlsm"), MembraneExcelFileInfo.Generate(plate, "/appdata/7.1.0").FilePath);
            // With no document path the workbook is a fixed-name copy in the given data folder.
            Assert.Equal(Path.Combine("/appdata/7.1.0", "ScanLaterAnalysis.xlsm"), MembraneExcelFileInfo.Generate(new PlateInfo(), "/appdata/7.1.0").FilePath);
        }

        [Fact]
        public void ToolbarAppliesSubtractOnlyWhenTheNumberChanges()
        {
            var header = new ImageControlHeaderViewModel(new List<string> { "Gray", "Fire" }, "Gray");
            int changes = 0;
            header.SettingsChanged += (sender, args) => changes++;

            header.SubtractValue = "abc";
            header.SubtractValueNow();
            // Text that is not a number is not applied and raises no SettingsChanged.
            Assert.Equal(0, changes);

            header.SubtractValue = "12";
            header.SubtractValueNow();
            // Applying the same value twice raises the event only once.
            header.SubtractValueNow();
            Assert.Equal(1, changes);

            header.SubtractValue = "";
            header.SubtractValueNow();
            // Clearing the value counts as a change from 12.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void ToolbarKeepsOnlyKnownLutsAndFallsBackToTheDefault()
        {
            var header = new ImageControlHeaderViewModel(new List<string> { "Gray", "Fire" }, "Gray");

            header.SelectedLut = "Fire";
            header.SelectedLut = "Rainbow";
            // An unknown LUT is ignored, so the previous choice stays.
            Assert.Equal("Fire", header.SelectedLut);

            header.SelectedLut = null;
            // Null falls back to the default passed to the constructor.
            Assert.Equal("Gray", header.SelectedLut);
        }
    }
}
