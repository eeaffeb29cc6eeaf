/*
 * Holds fixed integer ids, grouped by area of the application, and resolves the full path of the
 * compiled help file from the application settings. The ids are plain constants with gaps and
 * out-of-order values, and a few values are shared, so a number does not always map back to a
 * single name. HelpFileName reads the configured name on each access, so a changed setting takes
 * effect on the next read.
 */
namespace Apex.Extensibility
{
    /// <summary>
    /// Diverse mapping ids
    /// </summary>
    public class HelpContext
    {
        #region Construction
        /// <summary>
        /// The private constructor keeps the class from being instantiated; everything it offers is
        /// static or const.
        /// </summary>
        private HelpContext()
        {
        }
        #endregion

        #region Constants
        public const int Welcome = 1;
        /// <summary>
        /// Shares the value 1 with Welcome, so code comparing against either id cannot tell the two
        /// apart.
        /// </summary>
        public const int Instrument_SelectionList = 1;
        public const int Protocol_SelectionList = 2;
        public const int Protocol_GeneralSettings = 3;
        /// <summary>
        /// Set to 95 rather than 4, which puts it out of numeric order among the protocol ids; the
        /// value 4 is not used.
        /// </summary>
        public const int Protocol_TechniqueType = 95;
        public const int Protocol_LabwareSelection = 5;
        public const int Protocol_LayoutSettings = 6;
        public const int Protocol_MethodSelection = 7;
        public const int Protocol_OutputSettings = 8;
        public const int Optimize_Read_Height_DTX = 9;

        public const int Method_SelectionList = 10;
        public const int DTX_Method_Technique = 11;
        public const int DTX_Method_Type = 12;
        public const int DTX_Method_Parameters = 13;
        public const int DTX_Method_Parameters_Absorbance = 14;
        public const int DTX_Method_Parameters_Lumi = 15;
        public const int DTX_Method_Parameters_FluoTop = 16;
        public const int DTX_Method_Parameters_FluoBot = 17;
        public const int DTX_Method_Parameters_Polarization = 18;
        public const int DTX_Method_Paramaters_TRFluo = 19;

        public const int Labware_SelectionList = 20;
        public const int Labware_PlateInfo = 21;
        public const int Labware_Lots = 22;
        public const int Labware_OptimizeSelectMethod = 23;
        public const int Labware_OptimizePrepareLabware = 24;
        public const int Labware_OptimizePerformOptimization = 25;
        public const int Labware_OptimizeSelectCenters = 26;
        public const int Labware_OptimizeVerifyCenters = 27;
        /// <summary>
        /// The sequence skips 28 here.
        /// </summary>
        public const int Instrument_Settings = 29;
        public const int Instrument_BasicSettings = 30;
        public const int Instrument_ManualControl = 31;
        public const int Instrument_FilterSlides = 32;
        public const int SoftwareSettings_Selection = 33;
        public const int SoftwareSettings_Language = 34;
        public const int SoftwareSettings_Print = 35;
        public const int SoftwareSettings_SimulatedData = 36;
        public const int SoftwareSettings_DataDirectory = 37;
        public const int Viewing_Measurement_Results = 38;
        public const int DataResults_Status = 39;
        public const int DataResults_RawData = 40;
        public const int DataResults_Graphs = 41;
        public const int DataResults_AreaScan = 42;
        public const int DataResults_LinearScan = 43;

        public const int Protocol_ScanSelectionResults = 44;
        /// <summary>
        /// After 44 the values jump to 50, leaving 45 to 49 unused.
        /// </summary>
        public const int Protocol_Variables = 50;
        public const int Protocol_Transformation = 51;
        public const int Creating_Protocols_Concentration = 52;
        public const int Protocol_Cutoff = 53;

        public const int User_SelectionList = 54;
        public const int Audit_Viewer = 55;
        /// <summary>
        /// Sign_Item takes 57; 56 is not assigned in this class.
        /// </summary>
        public const int Sign_Item = 57;

        public const int Protocol_DNAApplicationSelection = 58;
        public const int Result_DNADataReduction = 59;

        public const int Software_Settings_List_View = 60;
        public const int Software_Settings_Data_Format = 61;
        public const int Software_Settings_Database_Settings = 62;

        public const int Trash_Selection_List = 63;
        public const int Updater_tool = 64;
        public const int Updater_Tool_Add_Provider = 65;
        public const int Adding_New_Instrument_Dialog = 66;
        public const int PARADIGM_Instrument_Settings = 67;

        public const int PARADIGM_Installed_Detection_Cartridges = 68;
        public const int PARADIGM_Available_Detection_Cartridges = 69;
        public const int PARADIGM_Manual_Control = 70;
        public const int PARADIGM_Selecting_Detection_Cartridge = 71;
        public const int PARADIGM_Method_Type_Absorbance = 72;
        public const int PARADIGM_Fluorescence_Polarization = 73;
        public const int PARADIGM_Multimode_DC = 74;
        public const int PARADIGM_Multimode_DC_Method_Technique = 75;
        public const int PARADIGM_Multimode_DC_Method_Parameters_Lumi = 76;
        public const int PARADIGM_Multimode_DC_Method_Parameters_FI = 77;
        public const int PARADIGM_Multimode_DC_Method_Parameters_TRF = 78;
        public const int PARADIGM_FI_DC = 79;
        public const int PARADIGM_TRF_DC = 80;
        public const int PARADIGM_HTRF_DC = 81;
        public const int Selecting_Protocol_Type = 82;
        public const int Area_Scan_Method_Properties = 83;

        /// <summary>
        /// 84 and 85 are not assigned; the data reduction id follows 83 directly with 86.
        /// </summary>
        public const int Creating_Protocols_Data_Reduction = 86;

        public const int Creating_Protocols_Validation = 87;

        public const int Creating_Protocols_Template_Selection = 88;

        public const int Running_Protocols = 89;

        public const int Optimize_Read_Height_PARADIGM = 90;

        public const int Result_Viewer = 91;

        public const int Blanked_Data = 92;

        public const int Reduced_Data = 93;

        public const int Mean_Data = 94;

        /// <summary>
        /// 96 follows 94 because 95 is already taken by Protocol_TechniqueType.
        /// </summary>
        public const int PARADIGM_ALPHA_DC = 96;
        
        public const int PARADIGM_Lumi_DC = 97;
        public const int PARADIGM_FIDual_DC = 98;
        

        public const int PARADIGM_ALPHA_Method = 99;
        public const int PARADIGM_PhotoAct_DC = 100;
        public const int PARADIGM_Lumi_Dual_Method = 101;

        public const int PARADIGM_TuneOptimizer = 102;
        #endregion

        #region Constants.
        /// <summary>
        /// Uses 100, the same value as PARADIGM_PhotoAct_DC, so the two ids collide.
        /// </summary>
        public const int SAMI_Runtime_AboutBox = 100;
        #endregion

        /// <summary>
        /// Builds the full help file path as help directory + configured name + ".chm"; with no
        /// setting or an empty one, the result is the help directory followed by
        /// Multimode_Detection_Software_Help.chm.
        /// </summary>
        public static string HelpFileName
        {
            get
            {
                // The default name is passed to the settings indexer alongside the key.
                var fileName = Nordanix.Utilities.AppSetting.All.System["HelpFileName", "Multimode_Detection_Software_Help"].ToString();
                // An empty configured string would leave only ".chm" as the file name, so it is
                // replaced with the default.
                if (fileName == null || fileName.Length < 1)
                {
                    fileName = "Multimode_Detection_Software_Help";
                }
                // The name is appended directly to GetHelpDir, and no separator is inserted here.
                return Nordanix.ResourceReader.DirectoryLookup.GetHelpDir + fileName + ".chm";
            }
        }
    }

}
