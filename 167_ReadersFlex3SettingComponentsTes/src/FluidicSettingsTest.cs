using System;
using System.Collections.ObjectModel;
using GALRARIX.Utilities;
using GALRARIX.CommonComponents.PlateUtility;
using NUnit.Framework;
using SoftMaxPro.ReadersFlex3;
using SoftMaxPro.PlateLibrary;
using SoftMaxPro.CompoundSourceLibrary;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;
using SoftMaxPro.DataPersistence;


namespace ReadersFlex3SettingComponentsTest
{
    /// <summary>
    /// Tests for the Fluidic Settings - including the compound dispensing tables.
    /// </summary>
    [TestFixture]
    [Platform(Exclude = "Mono", Reason = "Every test sets up a Flex3Model, which needs WPF (PresentationFramework) at run time")]
    public class FluidicSettingsTest
    {
        private Flex3Model _mModel;
        private FluidicSettings _mSettings;

        /// <summary>
        /// Called before each unit test.
        /// </summary>
        [SetUp]
        public void Setup()
        {
            _mModel = new Flex3Model();
            _mSettings = new FluidicSettings();
            _mSettings.UpdatePlateTypeBasedSettings(new SoftMaxPro.Readers.SettingsModel.PlateDescriptor
            {
                Microplate = new Microplate
                {
                    PlateSpecification = new MicroplateSpecification { NumberOfColumns = 12, WellVolume = _mSettings.CompoundPlate.SourceSpecification.WellVolume }
                }
            });
        }

        #region Update and restore based on PlateType set in ReaderDataSettingsBaseAbstract

        /// <summary>
        /// Check that the default compound plate is the Beckman 96 well plate.
        /// </summary>
        [Test]
        public void ConstructorTest_DefaultFluidicSettingsCompoundPlateIsBeckman()
        {
            Assert.That(_mSettings.CompoundPlate, Is.Not.Null);
            Assert.That(_mSettings.CompoundPlate.CompoundSourceName, Is.EqualTo("Beckman 96 2.3mL"));
        }

        #endregion

        #region GetAutoFilledTipsCompoundAssignments
        /// <summary>
        /// Performs several permutations of checking for overflow.
        /// </summary>
        [Test]
        public void TestCheckForOverflowOnAssayWells_OverflowHappensEvenWithOneTipCompoundAssigned()
        {
            // The volume alone does not trigger overflow; these transfers assign a tip and
            // compound on column 1, which is what makes the volume count.
            _mSettings.NumberOfTransfers = 3;
            _mSettings.InitialAssayVolume = 2000;
            SetTransferVolumeForTransferNumberAndAssignTipAndCompoundOnColumn(1, 25, 1);
            SetTransferVolumeForTransferNumberAndAssignTipAndCompoundOnColumn(2, 25, 1);
            SetTransferVolumeForTransferNumberAndAssignTipAndCompoundOnColumn(3, 20, 1);
            // 2000 plus 25 + 25 + 20 stays under the well volume, so no overflow is reported.
            Assert.That(_mSettings.CheckForOverflowOnAssayWells(), Is.False);
            //  Cause overflow.
            SetTransferVolumeForTransferNumberAndAssignTipAndCompoundOnColumn(1, 150, 1);
            SetTransferVolumeForTransferNumberAndAssignTipAndCompoundOnColumn(2, 150, 1);
            SetTransferVolumeForTransferNumberAndAssignTipAndCompoundOnColumn(3, 150, 1);
            // Raising each transfer to 150 pushes the total past the well volume with only one
            // assigned column.
            Assert.That(_mSettings.CheckForOverflowOnAssayWells(), Is.True);
        }

        /// <summary>
        /// Performs several permutations of checking for overflow.
        /// </summary>
        [Test]
        public void TestCheckForOverflowOnAssayWells_NoOverflowIfNoTipsCompoundAreAssignedAtAll()
        {
            _mSettings.NumberOfTransfers = 3;
            _mSettings.InitialAssayVolume = 2000;
            SetTransferVolumeForTransferNumber(1, 50);
            SetTransferVolumeForTransferNumber(2, 50);
            SetTransferVolumeForTransferNumber(3, 50);
            Assert.That(_mSettings.CheckForOverflowOnAssayWells(), Is.False);
            //  Cause overflow.
            SetTransferVolumeForTransferNumber(1, 150);
            SetTransferVolumeForTransferNumber(2, 150);
            SetTransferVolumeForTransferNumber(3, 150);
            // Even 3 x 150 gives no overflow, because a transfer volume only counts where a tip
            // and compound are assigned.
            Assert.That(_mSettings.CheckForOverflowOnAssayWells(), Is.False);
        }       

        /// <summary>
        /// Performs several permutations of checking for overflow.
        /// </summary>
        [Test]
        public void TestCheckForOverflowOnAssayWells_NoOverflowIfNoTipCompoundAssignedOnReadColumns()
        {
            _mSettings.NumberOfTransfers = 3;
            //  Make sure reader settings know what the read columns are.
            var readAreaSettings = new SoftMaxPro.Readers.SettingsModel.ReadAreaSettings { SelectedRowColumns = CreateReadAreaColumns3and4() };
            _mSettings.UpdateReadAreaBasedSettings(readAreaSettings);
            _mSettings.InitialAssayVolume = 2000;

            //  This overflows
            SetTransferVolumeForTransferNumberAndAssignTipAndCompoundOnColumn(1, 50, 3);
            SetTransferVolumeForTransferNumberAndAssignTipAndCompoundOnColumn(2, 50, 3);
            SetTransferVolumeForTransferNumberAndAssignTipAndCompoundOnColumn(3, 50, 3);
            SetTransferVolumeForTransferNumberAndAssignTipAndCompoundOnColumn(1, 50, 4);
            SetTransferVolumeForTransferNumberAndAssignTipAndCompoundOnColumn(2, 50, 4);
            SetTransferVolumeForTransferNumberAndAssignTipAndCompoundOnColumn(3, 50, 4);

            //  Yep it overflows
            Assert.That(_mSettings.CheckForOverflowOnAssayWells(), Is.True);

            //  This doesn't overflow because tips and compounds are not assigned to the appropriate columns.
            SetTransferVolumeForTransferNumberAndDontAssignTipAndCompoundOnColumn(1, 150, 3);
            SetTransferVolumeForTransferNumberAndDontAssignTipAndCompoundOnColumn(2, 150, 3);
            SetTransferVolumeForTransferNumberAndDontAssignTipAndCompoundOnColumn(3, 150, 3);
            SetTransferVolumeForTransferNumberAndDontAssignTipAndCompoundOnColumn(1, 150, 4);
            SetTransferVolumeForTransferNumberAndDontAssignTipAndCompoundOnColumn(2, 150, 4);
            SetTransferVolumeForTransferNumberAndDontAssignTipAndCompoundOnColumn(3, 150, 4);

            // The larger 150 volumes no longer overflow because the assignments on the read
            // columns are cleared.
            Assert.That(_mSettings.CheckForOverflowOnAssayWells(), Is.False);
        }

        private Collection<RowColumnBase> CreateReadAreaColumns3and4()
        {
            // RowColumn takes 0-based indexes, so columns 2 and 3 here are plate columns 3 and 4.
            return new Collection<RowColumnBase> { new RowColumn(2, 2), new RowColumn(2, 3), new RowColumn(3, 2), new RowColumn(3, 3) };
        }

        private void SetTransferVolumeForTransferNumberAndAssignTipAndCompoundOnColumn(int transferNumber, double volume, int column)
        {
            // Transfer numbers and columns are 1-based in these helpers and converted to the
            // 0-based indexes that the settings use.
            var transferSetting = _mSettings.GetCompoundTransferSetting(transferNumber -1);
            transferSetting.TransferVolume = volume;
            // A compound value of 1 marks the column as assigned; 0 (as in the helper below) means
            // no compound.
            transferSetting.SetCompoundForAssayColumn(column - 1, 1);
            transferSetting.SetTipForAssayColumn(0, 1);     
        }
        private void SetTransferVolumeForTransferNumberAndDontAssignTipAndCompoundOnColumn(int transferNumber, double volume, int column)
        {
            var transferSetting = _mSettings.GetCompoundTransferSetting(transferNumber - 1);
            transferSetting.TransferVolume = volume;
            // Assigning 0 clears the compound, so this column no longer counts toward the overflow
            // check even with a large volume.
            transferSetting.SetCompoundForAssayColumn(column - 1, 0);    //  No compound assigned.
            transferSetting.SetTipForAssayColumn(0, 0);                 //  No tip assigned
        }

        private void SetTransferVolumeForTransferNumber(int transferNumber, double volume)
        {
            var transferSetting = _mSettings.GetCompoundTransferSetting(transferNumber - 1);
            transferSetting.TransferVolume = volume;
        }

        /// <summary>
        /// Test auto fill tips compound assignment when reading the full plate
        /// with three transfers.  Each transfer uses the same tip column.
        /// </summary>
        [Test]
        public void TestBestFitTipsCompoundAssignments_FullPlateRead_FullTipsColumns()
        {
            _mSettings.AvailableTipsFirstColumnIndex = 0;
            _mSettings.AvailableTipsLastColumnIndex = 11;
            _mSettings.NumberOfTransfers = 3;
            // Twelve zeros stand for "no tip or compound assigned" on every assay column before
            // auto-fill runs.
            Collection<int> emptyCol = new Collection<int>(new int[12]);
            //Confirm initial assignments of tips and compounds
            CompoundTransferSettings compoundTransferSetting;
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(0);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(1);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(2);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            //Call GenerateBestFitTipCompoundAssignments and confirm tips and compounds are assigned correctly
            _mSettings.GenerateBestFitTipCompoundAssignments(false);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(0);
            // With twelve tip columns and a full-plate read, each of the twelve assay columns gets
            // its own tip and compound column, all in the first transfer.
            VerifyTipsAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }));            
            VerifyCompoundAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }));            
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(1);
            // The later transfers stay unassigned (0) because the first transfer already covered
            // every column.
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(2);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
        }
        
        /// <summary>
        /// Test auto fill tips compound assignment when reading the partial plate
        /// with three transfers.  Each transfer uses the same tip column.
        /// </summary>
        [Test]
        public void TestBestFitTipsCompoundAssignments_PartialPlateRead_FullTipsColumns()
        {
            //Update Read Area Based Settings to be partial (2,0)-(2,5)
            var readAreaSettings = new SoftMaxPro.Readers.SettingsModel.ReadAreaSettings { SelectedRowColumns = CreateReadAreaColumns1to6() };
            _mSettings.UpdateReadAreaBasedSettings(readAreaSettings);
            //Update Fluidic Settings to fill 3 transfers with 12 full tip/compound columns available
            _mSettings.AvailableTipsFirstColumnIndex = 0;
            _mSettings.AvailableTipsLastColumnIndex = 11;
            _mSettings.NumberOfTransfers = 3;
            Collection<int> emptyCol = new Collection<int>(new int[12]);
            //Confirm initial assignments of tips and compounds
            CompoundTransferSettings compoundTransferSetting;
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(0);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(1);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(2);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            //Call GenerateBestFitTipCompoundAssignments and confirm tips and compounds are assigned correctly
            _mSettings.GenerateBestFitTipCompoundAssignments(false);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(0);
            // With six read columns and twelve tip/compound columns, the first transfer takes
            // columns 1 to 6 and the second takes 7 to 12; positions 7 to 12 of the assay side
            // stay 0 because they are not read.
            VerifyTipsAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 0, 0, 0, 0, 0, 0 }));
            VerifyCompoundAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 0, 0, 0, 0, 0, 0 }));
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(1);
            VerifyTipsAssignments(compoundTransferSetting, new Collection<int>(new[] { 7, 8, 9, 10, 11, 12, 0, 0, 0, 0, 0, 0 }));
            VerifyCompoundAssignments(compoundTransferSetting, new Collection<int>(new[] { 7, 8, 9, 10, 11, 12, 0, 0, 0, 0, 0, 0 }));
            // After two partial transfers all twelve tip/compound columns are used up, so the
            // third transfer gets no assignment.
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(2);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
        }

        private Collection<RowColumnBase> CreateReadAreaColumns1to6()
        {
            return new Collection<RowColumnBase> 
            { 
                new RowColumn(2, 0), 
                new RowColumn(2, 1), 
                new RowColumn(2, 2), 
                new RowColumn(2, 3),
                new RowColumn(2, 4),
                new RowColumn(2, 5)
            };
        }

        /// <summary>
        /// Test auto fill tips compound assignment when reading the full plate
        /// with three transfers.  Each transfer needs to recycle tip column
        /// numbers, since there are only 6
        /// </summary>
        [Test]
        public void TestBestFitTipsCompoundAssignments_FullPlateRead_RecycleTipsColumns()
        {
            _mSettings.AvailableTipsFirstColumnIndex = 0;
            _mSettings.AvailableTipsLastColumnIndex = 5;
            _mSettings.NumberOfTransfers = 3;
            Collection<int> emptyCol = new Collection<int>(new int[12]);
            //Confirm initial assignments of tips and compounds
            CompoundTransferSettings compoundTransferSetting;
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(0);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(1);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(2);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            //Call GenerateBestFitTipCompoundAssignments and confirm tips and compounds are assigned correctly
            _mSettings.GenerateBestFitTipCompoundAssignments(false);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(0);
            // With six tip columns for twelve assay columns, tips repeat 1 to 6 while compounds
            // still run 1 to 12 on the 96-well source, so all twelve columns fit in the first
            // transfer and transfers 2 and 3 stay empty.
            VerifyTipsAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 }));  //Tips recycled
            VerifyCompoundAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }));
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(1);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(2);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
        }     
   
        /// <summary>
        /// Test auto fill tips compound assignment when reading the partial plate
        /// with three transfers.  Each transfer needs to recycle tip column
        /// numbers, since there are only 6
        /// </summary>
        [Test]
        public void TestBestFitTipsCompoundAssignments_PartialPlateRead_RecycleTipsColumns()
        {
            //Update Read Area Based Settings to be partial (2,0)-(2,5)
            var readAreaSettings = new SoftMaxPro.Readers.SettingsModel.ReadAreaSettings { SelectedRowColumns = CreateReadAreaColumns1to6() };
            _mSettings.UpdateReadAreaBasedSettings(readAreaSettings);
            //Update Fluidic Settings to fill 3 transfers with 6 full tip/compound columns available
            _mSettings.AvailableTipsFirstColumnIndex = 0;
            _mSettings.AvailableTipsLastColumnIndex = 5;
            _mSettings.NumberOfTransfers = 3;
            Collection<int> emptyCol = new Collection<int>(new int[12]);
            //Confirm initial assignments of tips and compounds
            CompoundTransferSettings compoundTransferSetting;
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(0);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(1);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(2);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            //Call GenerateBestFitTipCompoundAssignments and confirm tips and compounds are assigned correctly
            _mSettings.GenerateBestFitTipCompoundAssignments(false);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(0);
            // Tips wrap back to 1..6 for the second transfer while compounds keep advancing to
            // 7..12.
            VerifyTipsAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 0, 0, 0, 0, 0, 0 }));  //Tips recycled
            VerifyCompoundAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 0, 0, 0, 0, 0, 0 }));
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(1);
            VerifyTipsAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 0, 0, 0, 0, 0, 0 })); //Tips recycled
            // Compound columns are not reused between transfers while unused ones remain on the
            // source, even though tip columns are.
            VerifyCompoundAssignments(compoundTransferSetting, new Collection<int>(new[] { 7, 8, 9, 10, 11, 12, 0, 0, 0, 0, 0, 0 }));
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(2);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
        }
        
        /// <summary>
        /// Test auto fill tips compound assignment when reading the full plate
        /// with three transfers.  Each transfer needs to recycle compound column
        /// numbers, since there are only 8
        /// </summary>
        [Test]
        public void TestBestFitTipsCompoundAssignments_BeckmanTrough_RecycleCompoundColumns()
        {
            // The library is built with true and looked up by source name and reader name; the
            // cast yields null if the entry is not a CompoundSource.
            CompoundSourceLibrary compoundLibrary = new CompoundSourceLibrary(true);
            // Replacing the compound plate changes how many compound columns are available, which
            // drives the wrap-around expected below.
            _mSettings.CompoundPlate = compoundLibrary.GetCompoundSource("Beckman 20mL Trough", "FlexstationIII") as CompoundSource;
            _mSettings.AvailableTipsFirstColumnIndex = 0;
            _mSettings.AvailableTipsLastColumnIndex = 5;
            _mSettings.NumberOfTransfers = 3;
            Collection<int> emptyCol = new Collection<int>(new int[12]);
            //Confirm initial assignments of tips and compounds
            CompoundTransferSettings compoundTransferSetting;
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(0);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(1);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(2);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            //Call GenerateBestFitTipCompoundAssignments and confirm tips and compounds are assigned correctly
            _mSettings.GenerateBestFitTipCompoundAssignments(false);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(0);
            VerifyTipsAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6  }));  //Tips recycled
            // The trough offers eight compound columns, so compounds wrap after 8 (1..8, then
            // 1..4), while tips wrap after 6; every transfer is filled rather than only the first.
            VerifyCompoundAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 1, 2, 3, 4 }));
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(1);
            VerifyTipsAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 })); //Tips recycled
            // Transfer 2 continues the compound sequence where transfer 1 stopped: transfer 1
            // ended at 4, so this one starts at 5 and wraps after 8.
            VerifyCompoundAssignments(compoundTransferSetting, new Collection<int>(new[] { 5, 6, 7, 8, 1, 2, 3, 4, 5, 6, 7, 8 }));  //Compounds recycled
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(2);
            VerifyTipsAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6}));  //Tips recycled
            // Transfer 3 continues from transfer 2's last compound column, 8, so it starts again
            // at 1 and matches transfer 1.
            VerifyCompoundAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 1, 2, 3, 4 })); //Compounds recycled
        }
        
        /// <summary>
        /// Test auto fill tips compound assignment when reading the full plate
        /// with three transfers.  Each transfer needs to recycle compound column
        /// numbers, since there are only 6
        /// </summary>
        [Test]
        public void TestBestFitTipsCompoundAssignments_WhatmanUniplate_RecycleCompoundColumns()
        {
            CompoundSourceLibrary compoundLibrary = new CompoundSourceLibrary(true);
            _mSettings.CompoundPlate = compoundLibrary.GetCompoundSource("Whatman 24 well Uniplate", "FlexstationIII") as CompoundSource;
            _mSettings.AvailableTipsFirstColumnIndex = 0;
            _mSettings.AvailableTipsLastColumnIndex = 5;
            _mSettings.NumberOfTransfers = 3;
            Collection<int> emptyCol = new Collection<int>(new int[12]);
            //Confirm initial assignments of tips and compounds
            CompoundTransferSettings compoundTransferSetting;
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(0);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(1);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(2);
            VerifyTipsAssignments(compoundTransferSetting, emptyCol);
            VerifyCompoundAssignments(compoundTransferSetting, emptyCol);
            //Call GenerateBestFitTipCompoundAssignments and confirm tips and compounds are assigned correctly
            _mSettings.GenerateBestFitTipCompoundAssignments(false);
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(0);
            VerifyTipsAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 }));  //Tips recycled
            // The 24-well source gives six compound columns, so compounds wrap after 6 exactly
            // like the tips, and every transfer repeats the same pattern.
            VerifyCompoundAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 }));
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(1);
            VerifyTipsAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 })); //Tips recycled
            VerifyCompoundAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 }));  //Compounds recycled
            compoundTransferSetting = _mSettings.GetCompoundTransferSetting(2);
            VerifyTipsAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 }));  //Tips recycled
            VerifyCompoundAssignments(compoundTransferSetting, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 })); //Compounds recycled
        }

        

        #endregion

        #region Fill tips and compound columns

        /// <summary>
        /// Test auto fill tips compound assignment when reading the full plate
        /// with three transfers.  Each transfer uses the same tip column.
        /// </summary>
        [Test]
        public void TestGetAutoFilledTipsCompoundAssignments_FullPlateRead_FullTipsColumns()
        {
            Collection<int> emptyCol = new Collection<int>(new int[12]);
            Collection<int> expectedAssayCols = new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12});
			// The static method works on 1-based column numbers, unlike the 0-based indexes of the
			// settings object above.
			CompoundSource compoundSource = new CompoundSourceLibrary(true).GetCompoundSource("Beckman 96 2.3mL", "FlexstationIII") as CompoundSource;
            int plateFirstAssayCol = 1;
            int plateLastAssayCol = 12;
            int numberOfTransfers = 3;
            int availTipFirstCol = 1;
            int availTipLastCol = 12;
            // One assignment array is returned per transfer; each array is indexed by position,
            // with the assay column stored in each entry.
            var tcaAssignments = FluidicSettings.GetAutoFilledTipsCompoundAssignments(
                                numberOfTransfers, availTipFirstCol, availTipLastCol, plateFirstAssayCol, plateLastAssayCol, compoundSource, false);
            //Confirm initial assignments of tips and compounds
            MatchTipsAssignments(tcaAssignments[0], new Collection<int>(new [] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }));
            MatchCompoundAssignments(tcaAssignments[0], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }));
            MatchAssayColumns(tcaAssignments[0], expectedAssayCols);
            MatchTipsAssignments(tcaAssignments[1], emptyCol);
            MatchCompoundAssignments(tcaAssignments[1], emptyCol);
            MatchAssayColumns(tcaAssignments[1], expectedAssayCols);
            MatchTipsAssignments(tcaAssignments[2], emptyCol);
            MatchCompoundAssignments(tcaAssignments[2], emptyCol);
            MatchAssayColumns(tcaAssignments[2], expectedAssayCols);
        }

        /// <summary>
        /// Test auto fill tips compound assignment when reading the partial plate
        /// with three transfers.  Each transfer uses the same tip column.
        /// </summary>
        [Test]
        public void TestGetAutoFilledTipsCompoundAssignments_PartialPlateRead_FullTipsColumns()
        {
            // Six entries, not twelve, because only six tip columns are available and the
            // assignments compared here hold six assay columns.
            Collection<int> emptyCol = new Collection<int>(new int[6]);			// the 6 columns that are the default in this test.
			CompoundSource compoundSource = new CompoundSourceLibrary(true).GetCompoundSource("Beckman 96 2.3mL", "FlexstationIII") as CompoundSource;
            int plateFirstAssayCol = 1;
            int plateLastAssayCol = 12;
            int numberOfTransfers = 3;
            int availTipFirstCol = 1;
            int availTipLastCol = 6;
            var tcaAssignments = FluidicSettings.GetAutoFilledTipsCompoundAssignments(
                                numberOfTransfers, availTipFirstCol, availTipLastCol, plateFirstAssayCol, plateLastAssayCol, compoundSource, false);
            //Confirm initial assignments of tips and compounds
            MatchTipsAssignments(tcaAssignments[0], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6 }));
            MatchCompoundAssignments(tcaAssignments[0], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6 }));
            MatchAssayColumns(tcaAssignments[0], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6 }));
            // The second transfer picks up the compound columns the first did not use, 7 to 12,
            // onto the same six assay columns.
            MatchTipsAssignments(tcaAssignments[1], new Collection<int>(new[] { 7, 8, 9, 10, 11, 12 }));
            MatchCompoundAssignments(tcaAssignments[1], new Collection<int>(new[] { 7, 8, 9, 10, 11, 12 }));
            MatchAssayColumns(tcaAssignments[1], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6 }));
            // Twelve compound columns are consumed by two transfers of six, so the third comes
            // back all zeros.
            MatchTipsAssignments(tcaAssignments[2], emptyCol);
            MatchCompoundAssignments(tcaAssignments[2], emptyCol);
            MatchAssayColumns(tcaAssignments[2], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6 }));
        }

        /// <summary>
        /// Test auto fill tips compound assignment when reading the full plate
        /// with three transfers.  Each transfer needs to recycle tip column
        /// numbers, since there are only 6
        /// </summary>
        [Test]
        public void TestGetAutoFilledTipsCompoundAssignments_FullPlateRead_RecycleTipsColumns()
        {
            //Confirm initial assignments of tips and compounds
            Collection<int> emptyCol = new Collection<int>(new int[12]);
            Collection<int> expectedAssayCols = new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 });
            CompoundSource compoundSource = new CompoundSourceLibrary(true).GetCompoundSource("Beckman 96 2.3mL", "FlexstationIII") as CompoundSource;
            int plateFirstAssayCol = 1;
            int plateLastAssayCol = 6;
            int numberOfTransfers = 3;
            int availTipFirstCol = 1;
            int availTipLastCol = 12;
            var tcaAssignments = FluidicSettings.GetAutoFilledTipsCompoundAssignments(
                                numberOfTransfers, availTipFirstCol, availTipLastCol, plateFirstAssayCol, plateLastAssayCol, compoundSource, false);
            //Confirm initial assignments of tips and compounds
            MatchTipsAssignments(tcaAssignments[0], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 }));  //Tip columns recycled
            MatchCompoundAssignments(tcaAssignments[0], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }));
            MatchAssayColumns(tcaAssignments[0], expectedAssayCols);
            MatchTipsAssignments(tcaAssignments[1], emptyCol);
            MatchCompoundAssignments(tcaAssignments[1], emptyCol);
            MatchAssayColumns(tcaAssignments[1], expectedAssayCols);
            MatchTipsAssignments(tcaAssignments[2], emptyCol);
            MatchCompoundAssignments(tcaAssignments[2], emptyCol);
            MatchAssayColumns(tcaAssignments[2], expectedAssayCols);
        }

        /// <summary>
        /// Test auto fill tips compound assignment when reading the partial plate
        /// with three transfers.  Each transfer needs to recycle tip column
        /// numbers, since there are only 6
        /// </summary>
        [Test]
        public void TestGetAutoFilledTipsCompoundAssignments_PartialPlateRead_RecycleTipsColumns()
        {
            CompoundSource compoundSource = new CompoundSourceLibrary(true).GetCompoundSource("Beckman 96 2.3mL", "FlexstationIII") as CompoundSource;
            int plateFirstAssayCol = 1;
            int plateLastAssayCol = 6;
            int numberOfTransfers = 3;
            int availTipFirstCol = 1;
            int availTipLastCol = 6;
            var tcaAssignments = FluidicSettings.GetAutoFilledTipsCompoundAssignments(
                                numberOfTransfers, availTipFirstCol, availTipLastCol, plateFirstAssayCol, plateLastAssayCol, compoundSource, false);
            //Confirm initial assignments of tips and compounds
            MatchTipsAssignments(tcaAssignments[0], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6 }));
            MatchCompoundAssignments(tcaAssignments[0], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6 }));
            MatchAssayColumns(tcaAssignments[0], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6}));
            // Tips wrap to 1..6 again while compounds advance to 7..12, so the tip column can
            // repeat across transfers but compound columns do not until the source runs out.
            MatchTipsAssignments(tcaAssignments[1], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6})); //Tip columns recycled
            MatchCompoundAssignments(tcaAssignments[1], new Collection<int>(new[] { 7, 8, 9, 10, 11, 12 }));
            MatchAssayColumns(tcaAssignments[1], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6 }));
            // Six entries match the six-column result returned for this configuration.
            Collection<int> emptyCol = new Collection<int>(new int[6]);
            MatchTipsAssignments(tcaAssignments[2], emptyCol);
            MatchCompoundAssignments(tcaAssignments[2], emptyCol);
            MatchAssayColumns(tcaAssignments[2], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6 }));
        }

        /// <summary>
        /// Test auto fill tips compound assignment when reading the full plate
        /// with three transfers.  Each transfer needs to recycle compound column
        /// numbers, since there are only 8
        /// </summary>
        [Test]
        public void TestGetAutoFilledTipsCompoundAssignments_BeckmanTrough_RecycleCompoundColumns()
        {
            Collection<int> expectedAssayCols = new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 });
            CompoundSource compoundSource = new CompoundSourceLibrary(true).GetCompoundSource("Beckman 20mL Trough", "FlexstationIII") as CompoundSource;
            int plateFirstAssayCol = 1;
            int plateLastAssayCol = 6;
            int numberOfTransfers = 3;
            int availTipFirstCol = 1;
            int availTipLastCol = 12;
            var tcaAssignments = FluidicSettings.GetAutoFilledTipsCompoundAssignments(
                                numberOfTransfers, availTipFirstCol, availTipLastCol, plateFirstAssayCol, plateLastAssayCol, compoundSource, false);
            //Confirm initial assignments of tips and compounds
            MatchTipsAssignments(tcaAssignments[0], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 }));  //Assigned to available tip columns
            // The trough has eight compound columns, so the sequence wraps after 8; tips wrap
            // after 6 because the assay range is 1 to 6.
            MatchCompoundAssignments(tcaAssignments[0], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 1, 2, 3, 4 }));
            MatchAssayColumns(tcaAssignments[0], expectedAssayCols);
            MatchTipsAssignments(tcaAssignments[1], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 })); //Refilled with previously used tips
            // The second transfer resumes compounds after the last one used (4), so it starts at
            // 5.
            MatchCompoundAssignments(tcaAssignments[1], new Collection<int>(new[] { 5, 6, 7, 8, 1, 2, 3, 4, 5, 6, 7, 8 }));  //Assigned to available compound columns
            MatchAssayColumns(tcaAssignments[1], expectedAssayCols);
            MatchTipsAssignments(tcaAssignments[2], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6}));  //Refilled with previously used tips
            // The third transfer resumes after 8 and so repeats the first transfer's pattern.
            MatchCompoundAssignments(tcaAssignments[2], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 1, 2, 3, 4 })); //Refilled with previously used compounds
            MatchAssayColumns(tcaAssignments[2], expectedAssayCols);
        }

        /// <summary>
        /// Test auto fill tips compound assignment when reading the full plate
        /// with three transfers.  Each transfer needs to recycle compound column
        /// numbers, since there are only 6
        /// </summary>
        [Test]
        public void TestGetAutoFilledTipsCompoundAssignments_WhatmanUniplate_RecycleCompoundColumns()
        {
            Collection<int> expectedAssayCols = new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 });
            CompoundSource compoundSource = new CompoundSourceLibrary(true).GetCompoundSource("Whatman 24 well Uniplate", "FlexstationIII") as CompoundSource;
            int plateFirstAssayCol = 1;
            int plateLastAssayCol = 6;
            int numberOfTransfers = 3;
            int availTipFirstCol = 1;
            int availTipLastCol = 12;
            var tcaAssignments = FluidicSettings.GetAutoFilledTipsCompoundAssignments(
                                numberOfTransfers, availTipFirstCol, availTipLastCol, plateFirstAssayCol, plateLastAssayCol, compoundSource, false);
            //Confirm initial assignments of tips and compounds
            MatchTipsAssignments(tcaAssignments[0], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 }));  //Assigned to available tip columns
            // With six compound columns on the 24-well source, compounds and tips both cycle 1 to
            // 6, giving the same pattern for every transfer.
            MatchCompoundAssignments(tcaAssignments[0], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 }));
            MatchAssayColumns(tcaAssignments[0], expectedAssayCols);
            MatchTipsAssignments(tcaAssignments[1], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 })); //Refilled with previously used tips
            MatchCompoundAssignments(tcaAssignments[1], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6})); //Refilled with available compound columns
            MatchAssayColumns(tcaAssignments[1], expectedAssayCols);
            MatchTipsAssignments(tcaAssignments[2], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6}));  //Refilled with previously used tips
            MatchCompoundAssignments(tcaAssignments[2], new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 })); //Refilled with previously used compounds
            MatchAssayColumns(tcaAssignments[2], expectedAssayCols);
        }
       
        #endregion
        
        #region Manual Fill tips and compound columns
        /// <summary>
        /// Test the ManuallyFillTipsColumnsAssignments function.  The Manual Fill feature assumes that only
        /// one tip and compound column is being used.
        /// </summary>
        [Test]
        public void TestManuallyFillTipsColumnsAssignments()
        {
            TipCompoundAssignment[] tcaAssignments = GetTipsAndCompoundAssignmentsForTest();
            TipCompoundAssignment[] tcaToBeFilled = new TipCompoundAssignment[4];
            tcaToBeFilled[0] = tcaAssignments[3];   //Tip/Compound Column 4            
            tcaToBeFilled[1] = tcaAssignments[4];   //Tip/Compound Column 5
            tcaToBeFilled[2] = tcaAssignments[5];   //Tip/Compound Column 6
            tcaToBeFilled[3] = tcaAssignments[6];   //Tip/Compound Column 7
            // Only the tip columns change: starting at 4, consecutive tip columns 4, 5, 6, 7 are
            // written into the four passed-in assignments, while compound and assay columns are
            // left as they were.
            FluidicSettings.ManuallyFillTipsColumnsAssignments(tcaToBeFilled, 4);
            //Assignment arrays should have changed for the values tested
            MatchTipsAssignments(tcaToBeFilled, new Collection<int>(new[] { 4, 5, 6, 7 }));
            MatchCompoundAssignments(tcaToBeFilled, new Collection<int>(new[] { 2, 2, 2, 2 }));
            MatchAssayColumns(tcaToBeFilled, new Collection<int>(new[] { 4, 5, 6, 7 }));
            //Verify the changes are seen in the full array
            MatchTipsAssignments(tcaAssignments, new Collection<int>(new[] { 1, 1, 1, 4, 5, 6, 7, 1, 1, 1, 1, 1 }));
            MatchCompoundAssignments(tcaAssignments, new Collection<int>(new[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 }));
            MatchAssayColumns(tcaAssignments, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }));
        }

        /// <summary>
        /// Test the Manual Fill function.  The Manual Fill feature assumes that only
        /// one tip and compound column is being used.
        /// </summary>
        [Test]
        public void TestManuallyFillCompoundColumnsAssignments()
        {
            TipCompoundAssignment[] tcaAssignments = GetTipsAndCompoundAssignmentsForTest();
            TipCompoundAssignment[] tcaToBeFilled = new TipCompoundAssignment[3];
            tcaToBeFilled[0] = tcaAssignments[5];   //Tip/Compound Column 6            
            tcaToBeFilled[1] = tcaAssignments[6];   //Tip/Compound Column 7
            tcaToBeFilled[2] = tcaAssignments[7];   //Tip/Compound Column 8
            // Mirror of the tip fill: compound columns 6, 7, 8 are written starting at 6, and tip
            // and assay columns keep their values.
            FluidicSettings.ManuallyFillCompoundColumnsAssignments(tcaToBeFilled, 6);
            //Assignment arrays should have changed for the values tested
            MatchTipsAssignments(tcaToBeFilled, new Collection<int>(new[] { 1, 1, 1 }));
            MatchCompoundAssignments(tcaToBeFilled, new Collection<int>(new[] { 6, 7, 8 }));
            MatchAssayColumns(tcaToBeFilled, new Collection<int>(new[] { 6, 7, 8 }));
            //Verify the changes are seen in the full array
            MatchTipsAssignments(tcaAssignments, new Collection<int>(new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
            // Positions 6 to 8 show the new compound columns through the shared objects; the rest
            // keep compound column 2.
            MatchCompoundAssignments(tcaAssignments, new Collection<int>(new[] { 2, 2, 2, 2, 2, 6, 7, 8, 2, 2, 2, 2 }));
            MatchAssayColumns(tcaAssignments, new Collection<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }));
        }
        #endregion

        #region NumberOfTransfers
        /// <summary>
        /// Verifies that the number of transfers starts at 0 and is changed by SetNumberOfTransfers.
        /// </summary>
        [Test]
        public void SetNumberOfTransfers_SetsNumberofTransfers()
        {
            FluidicSettings fluidicSettings = new FluidicSettings();
            fluidicSettings.UpdatePlateTypeBasedSettings(new SoftMaxPro.Readers.SettingsModel.PlateDescriptor(96));
            // A new settings object has no transfers until one is set.
            Assert.That(fluidicSettings.NumberOfTransfers, Is.EqualTo(0));
            fluidicSettings.SetNumberOfTransfers(1);
            Assert.That(fluidicSettings.NumberOfTransfers, Is.EqualTo(1));
        }

        /// <summary>
        /// This will make sure the default transfer settings give the right time. 
        /// </summary>
        [Test]
        public void SetNumberOfTransfers_AddsNewOnesFromDefaultTransferSettingsCollection()
        {
            FluidicSettings fluidicSettings = new FluidicSettings();
            fluidicSettings.UpdatePlateTypeBasedSettings(new SoftMaxPro.Readers.SettingsModel.PlateDescriptor(96));
            fluidicSettings.SetNumberOfTransfers(1);

            // Only TransferTime of this object is compared; the other fields document the default
            // values.
            var settings = new CompoundTransferSettings(0)
            {
                TransferTime = 17,
                PipetteHeight = 100.0,
                TransferRate = 1,
                TransferVolume = 25,   // In microliters
                TriturateAssay = false,
                TriturateCompound = false,
                TriturateCompoundVolume = 50, // in microliters
                TriturateCompoundCycles = 3,
                TriturateAssayVolume = 100, // in microliters
                TriturateAssayCycles = 3,
                TriturateAssayHeight = 100
            };
            Assert.That(fluidicSettings.GetCompoundTransferSetting(0).TransferTime, Is.EqualTo(settings.TransferTime), "Default settings not used.");
        }

        /// <summary>
        /// This will allow new settings in.
        /// </summary>
        [Test]
        public void SetNumberOfTransfers_WithMoreThanAvailable_RetainsExistingOnes()
        {
            FluidicSettings fluidicSettings = new FluidicSettings();
            fluidicSettings.UpdatePlateTypeBasedSettings(new SoftMaxPro.Readers.SettingsModel.PlateDescriptor(96));
            fluidicSettings.SetNumberOfTransfers(1);
            // This change must survive growing the list, since growing appends defaults rather
            // than rebuilding existing transfers.
            fluidicSettings.GetCompoundTransferSetting(0).TransferTime = 20;                          // Change a setting on one of them

            fluidicSettings.SetNumberOfTransfers(2);
            // Growing from one to two transfers keeps the first one and adds a default-valued
            // second.
            Assert.That(fluidicSettings.GetCompoundTransferSetting(0).TransferTime, Is.EqualTo(20), "Exsting transfer settings not retained");
            Assert.That(fluidicSettings.GetCompoundTransferSetting(1).TransferTime, Is.EqualTo(45), "Default settings not used.");
        }
        #endregion Add/remove transfers

        #region Private methods
        private TipCompoundAssignment[] GetTipsAndCompoundAssignmentsForTest()
        {
            TipCompoundAssignment[] tcaAssignments = new TipCompoundAssignment[12];
            for (int i = 0; i < 12; i++)
            {
                // Every assignment starts with tip column 1 and compound column 2, and assay
                // column i + 1, so assay columns are 1-based from 1 to 12.
                tcaAssignments[i] = new TipCompoundAssignment(1, 2, i + 1);
            }
            return tcaAssignments;
        }

        private void VerifyTipsAssignments(CompoundTransferSettings settings, Collection<int> values)
        {
            for (int i = 0; i < values.Count; i++)
            {
                Assert.That(settings.GetTipForAssayColumn(i), Is.EqualTo(values[i]));
            }
        }

        private void VerifyCompoundAssignments(CompoundTransferSettings settings, Collection<int> values)
        {
            for (int i = 0; i < values.Count; i++)
            {
                Assert.That(settings.GetCompoundForAssayColumn(i), Is.EqualTo(values[i]));
            }
        }

        private void MatchTipsAssignments(TipCompoundAssignment[] tcaAssignments, Collection<int> values)
        {
            for (int i = 0; i < values.Count; i++)
            {
                Assert.That(tcaAssignments[i].TipColumn, Is.EqualTo(values[i]));
            }
        }

        private void MatchCompoundAssignments(TipCompoundAssignment[] tcaAssignments, Collection<int> values)
        {
            for (int i = 0; i < values.Count; i++)
            {
                Assert.That(tcaAssignments[i].CompoundColumn, Is.EqualTo(values[i]));
            }
        }

        private void MatchAssayColumns(TipCompoundAssignment[] tcaAssignments, Collection<int> values)
        {
            for (int i = 0; i < values.Count; i++)
            {
                Assert.That(tcaAssignments[i].AssayColumn, Is.EqualTo(values[i]));
            }
        }
        #endregion Private methods

        /// <summary>
        /// This will test the minimum read time on the settings.
        /// 
        /// Load a known file with full reads, and a partial plate read, with transfers. 
        /// Verify the minimum read time, and the compound transfer minimum dispense times
        /// </summary>
        [Test]
        public void CalculateMinimumReadTimeAndCompoundTransferMinimumDispenseTimes_Test()
        {
            // The legacy file is converted on each run; a conversion that returns neither success
            // result gives null and the later indexing fails the test.
            SerializableDocumentData docData = GetSerializableDocumentData(@"TestData\FlexReads\Flex3MinimumDispenseAndReadTime.pda", _mModel);

            // experiment 1, section 0 -> full read
            VerifyMinimumCalculations(docData, 0, 0);
            VerifyMinimumCalculations(docData, 0, 1);
            VerifyMinimumCalculations(docData, 0, 2);
        }

        /// <summary>
        /// This will test the non flex transfer calculations
        /// </summary>
        [Test]
        [RequiresSTA]
        public void CalculateCompoundTransferMinimumDispenseTimes_NonFlexTest()
        {
            TestMinimumCalculationsInDataFile(@"TestData\FlexReads\TestNonFlexTrans.pda");
            TestMinimumCalculationsInDataFile(@"TestData\FlexReads\Flex3MinimumDispenseAndReadTime.pda");
        }

        /// <summary>
        /// Tests the minimum read time, and compound transfers in all of the experiments, sections, and plates of a file.
        /// </summary>
        /// <param name="filename"></param>
        private void TestMinimumCalculationsInDataFile(string filename)
        {
            SerializableDocumentData docData = GetSerializableDocumentData(filename, _mModel);

            for (int exp = 0; exp < docData.ExperimentList.Count; exp ++)
            {
                SerializableExperimentSectionData experiment = docData.ExperimentList[exp];
                for (int sec = 0; sec < experiment.SectionList.Count; sec ++)
                {
                    // An exact type match is used, so only plate sections are checked and other
                    // section kinds are skipped.
                    if (experiment.SectionList[sec].GetType() == typeof (SerializablePlateSectionData))
                    {
                        VerifyMinimumCalculations(docData, exp, sec);
                    }
                }
            }
        }

        /// <summary>
        /// This will compare the minimum saved in the datafile with the minimum calculated.
        /// </summary>
        /// <param name="docData">Document data passed in.</param>
        /// <param name="expIndex">Index of the experiment to check.</param>
        /// <param name="sectionIndex">Index of the section to check</param>
        private static void VerifyMinimumCalculations(SerializableDocumentData docData, int expIndex, int sectionIndex)
        {
            var plateSection = docData.ExperimentList[expIndex].SectionList[sectionIndex] as SerializablePlateSectionData;
            Assert.That(plateSection, Is.Not.Null);
            var settings = plateSection.CurrentReaderSettings as SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel.Flex3Settings;
            Assert.That(settings, Is.Not.Null);

            // The minimum read time must be recalculated before comparing, since the check reads
            // values produced by this call.
            settings.FluidicSettings.CalculateMinimumReadTime(settings.IsForFlexRead);

            // Run time is compared only for flex reads; non-flex sections still check the dispense
            // times below.
            if (settings.IsForFlexRead)
            {
                // The cast selects RunTimeInSeconds as declared on the reader settings base type.
                Assert.That(settings.RunTimeInSeconds, Is.EqualTo(settings.FluidicSettings.MinimumReadTime));
            }

            for( int cts = 0 ; cts < settings.FluidicSettings.NumberOfTransfers ; cts ++)
            {
               var ctSettings = settings.FluidicSettings.GetCompoundTransferSetting(cts);
               // The minimum dispense time calculated for each transfer must equal the transfer
               // time stored in the file.
               Assert.That(ctSettings.MinimumDispenseTime, Is.EqualTo(ctSettings.TransferTime));
            }
        }

        /// <summary>
        /// Ganked from ReaderFlex3T\Flex3Data\BaseDataStoreFactory.cs as this function really has nothing to do with the reader. 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public static SerializableDocumentData GetSerializableDocumentData(string fileName, SoftMaxPro.ReadersFlex3.Flex3Model model)
        {
            LegacyDataFileConverter.FileConverter converter = new LegacyDataFileConverter.FileConverter();

            // Both NoError and ConversionWarnings count as success; any other result falls through
            // to null.
            switch (converter.Convert(fileName, model))
            {
                case LegacyDataFileConverter.ConvertResult.Success:
                case LegacyDataFileConverter.ConvertResult.SuccessWithWarning:
                {
                    SerializableDocumentData docData = converter.GetSerializableDocumentData();
                    Assert.That(docData, Is.Not.Null);
                    return docData;
                }
            }
            return null;
        }
    }
}
