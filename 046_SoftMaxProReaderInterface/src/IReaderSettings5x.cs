/*
 * Declares the read settings of legacy 5.x files as one interface of getter methods, plus the
 * enums those getters return. A reader model's IReaderSettings5XConverter takes an instance and
 * builds its own ReaderSettingsBase from it. Almost every member is a parameterless getter; the
 * exceptions take an index, and one method stores a value. None of these enums sets explicit
 * values, so each counts from 0 in declaration order.
 */
namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// Read settings of the 5.x generation (legacy data files), read through getter methods.
    /// Indexes of the first column and row are 1-based.
    /// </summary>
    public interface IReaderSettings5x
    {
        /// <summary>
        /// The only member that takes a value instead of returning one; it overloads the getter
        /// below by its parameter list, so an implementation must keep both.
        /// </summary>
        void IsForCuvetteRead(bool value);
        bool IsForCuvetteRead();
        ReadType GetReadType();
        /// <summary>
        /// Two read mode views exist side by side: this returns the ReadMode type, while
        /// GetReadMode5X near the end returns the ReadMode5X enum declared below.
        /// </summary>
        ReadMode GetReadMode();
        bool FastKineticOn();
        short FirstColumnRead();
        short NumColumnsRead();
        int NumPoints();
        short FirstRowRead();
        short NumRowsRead();
        int NumWavelengths();
        bool UseReference();
        /// <summary>
        /// Indexed by a short, as are PathOffsetConstant, WellStatus, ExWavesRead and the GetWell
        /// methods; the Pmt and PMT getters further down take an int index instead.
        /// </summary>
        WavelengthRec WavesRead(short index);
        int FirstWavePosition();
        double TotalReadTime();
        double InterReadInterval();
        double GetKineticOverhead();
        TempControlRec TempSettings();
        AutomixRec AutomixSettings();
        bool SpeedRead();
        /// <summary>
        /// Returns AutoCalType, so an implementation with nothing to report would give AutoCalOff,
        /// its value 0.
        /// </summary>
        AutoCalType AutoCalibrate();
        int WavelengthStart();
        int WavelengthStop();
        int WavelengthStep();
        bool PrereadOn();
        bool SubtractPreread();
        bool UsePrereadData();
        bool SwapPreread();
        bool PathCorrectionOn();
        PathCorrectionType PathCorrection();
        bool UsePathCorrection();
        int NumPathCorrectionWaves();
        PathOffsetType PathOffset();
        double PathOffsetConstant(short index);
        bool WellStatus(short index);
        short TestRead();
        bool AutoReadNext();
        int Delay();
        bool IsTransmittanceEnabled();
        int StartIntegrationTime();
        int EndIntegrationTime();
        ExWavelengthRec ExWavesRead(short index);
        EmCutoffOptionType EmCutoffOption();
        SweepOptionType SweepOption();
        int ExWavelengthStart();
        int ExWavelengthStop();
        int ExWavelengthStep();
        short ReadingsPerWell();
        int VarPlateID();
        short PDis();
        int NumberWells();
        int NumberRows();
        int NumberCols();
        PMTSettingsType PMTSettings();
        CarriageSpeed CarriageSpeed();
        bool CalibrateBeforeRead();
        short ManualPMT();
        int WSWavelengthsUsed();
        ColWavePriorityType ColWavePriorityType();
        bool IsWavePriorityEnabled();
        bool NoExcitationFilter();
        short ReadFromBottom();
        short LumiIntegrationTime();
        FPCalcType GetFPCalcType();
        bool IsFPCalcAnisotropyEnabled();
        double GetGfactor();
        bool GetSettlingTime();
        short GetSettlingDuration();
        WellScanInfo WellScanInfo();
        double GetPreMeasureTime();
        double GetMainMeasureTime();
        double GetFastMeasureTime();
        short GetFastRepeatCount();
        bool GetDoShake();
        double GetShakeDuration();
        short GetShakeSpeed();
        short GetShakeDiameter();
        bool GetDoPreInject();
        bool GetDoMeasureInject();
        double GetPreDelayTime();
        double GetMeasureDelayTime();
        /// <summary>
        /// From here the values come in P and M pairs, each half read through its own getter.
        /// </summary>
        short GetVolumeInjectorP();
        short GetVolumeInjectorM();
        short GetInjectSpeedP();
        short GetInjectSpeedM();
        short GetShakeDurationP();
        short GetShakeDurationM();
        short GetNoOfBaselineP();
        short GetNoOfBaselineM();
        PothosShakeType GetPothosShakeType();
        int GetTargetReaderKind();
        bool GetDoShakeBetween();
        bool GetWellRead(short index);
        bool GetWellInjP(short index);
        bool GetWellInjM(short index);
        PothosVolType GetPMTVoltageType();
        PothosCalWave GetRLUCalWave();
        bool DarkAdapt();
        int DarkAdaptDelay();
        bool PMTselectAuto();
        short GetCombinedPmtRunSelSetting(int idx);
        short GetPMTRun(int idx);
        PothosPMTtype GetPMTselection(int idx);
        short GetPhotonCorrOption();
        PothosReadType GetPothosReadType();
        short GetPothosReadTypeIRAmbient();
        short GetBarcodeAppendToSectionName();
        short GetBarCodeFilenameOption();
        PothosApertureType GetPothosApertureSetting();
        /// <summary>
        /// Returns the enums declared at the end of this file rather than the ReadMode and ReadType
        /// of GetReadMode and GetReadType.
        /// </summary>
        ReadMode5X GetReadMode5X();
        ReadType5X GetReadType5X();
    }

    /// <summary>
    /// Members take values 0, 1 and 2 in order; inserting a member before another shifts the number
    /// of every member after it.
    /// </summary>
    public enum AutoCalType { AutoCalOff, AutoCalStandard, AutoCalCarRatio }

    public enum PathCorrectionType { PathLength, PathFluid }

    public enum PathOffsetType { NoOffset, LowestWavelength, UserInputValue }

    public enum DataMode { Absorbance, Transmittance }

    public enum EmCutoffOptionType { CutoffNone, CutoffAuto, CutoffManual }

    public enum SweepOptionType { NoSweep, WavelengthSweepEx, WavelengthSweepEm, WavelengthSweepST }

    /// <summary>
    /// NotSet is 0, so a default PMTSettingsType reads as NotSet.
    /// </summary>
    public enum PMTSettingsType { NotSet, Auto, LR, HR, Manual, ManualPerWell, ManualPerWavelength }

    public enum CarriageSpeed { Slow, Fast }

    /// <summary>
    /// Read order; Auto, ColumnPriority and WavelengthPriority follow each other.
    /// </summary>
    public enum ColWavePriorityType { UseDefault, Auto, ColumnPriority, WavelengthPriority }

    /// <summary>
    /// The type GetFPCalcType returns; IsFPCalcAnisotropyEnabled is a separate flag.
    /// </summary>
    public enum FPCalcType { POLARIZATION, ANISOTROPY }

    /// <summary>
    /// PothosNone (0) comes before PothosShakeOff (1), so the default value differs from an
    /// explicit off setting.
    /// </summary>
    public enum PothosShakeType { PothosNone, PothosShakeOff, PothosShakeLinear, PothosShakeOrbital }

    public enum PothosReadType { NO_MWL, MWL, MWL_IRAmbient }

    public enum PothosVolType { PothosPMTDefault, PothosPMTAutomatic, PothosPMTManual, PothosPMTCombined }

    public enum PothosApertureType { PothosApertureStandard, PothosApertureSensitive, PothosApertureUltrasensitive }

    public enum PothosCalWave { PothosCalWaveNone, PothosCalWave620, PothosCalWave665, PothosCalWave740 }

    public enum PothosPMTtype { PMTFirst, PMT1, PMT2, PMTBoth, POTHOS_PMT_TYPE_KNOWN }

    /// <summary>
    /// UNKNOWN comes first, so default(ReadMode5X) is UNKNOWN with value 0; a new mode must go at
    /// the end to keep the numbers of the others.
    /// </summary>
    public enum ReadMode5X
    {
        UNKNOWN, ABSORBANCE, FLUORESCENCE, LUMINESCENCE, FP, TRANSMITTANCE, ULTRAVIOLET, TIME_RESOLVED_FLUORESCENCE,
        LUMINESCENCE_COUNTING, ABSORBANCE_ALPHALIQUID, LUMINESCENCE_COUNTING_WHEEL, TIME_RESOLVED_FLUORESCENCE_LIQUID
    }

    /// <summary>
    /// STANDARD is 0 and MULTIREAD is 6; as in ReadMode5X, reordering changes these numbers.
    /// </summary>
    public enum ReadType5X { STANDARD, KINETIC, SPECTRUM, WELL, FAST_KINETIC, PLATE, MULTIREAD }
}
